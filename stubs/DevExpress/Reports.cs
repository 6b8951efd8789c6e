// Stand-in for the report renderer (ReportsV2): nothing is laid out or drawn. A stored report record names a
// data type; a preview loads the objects of that type that meet the criteria and prints them as plain text.
using System;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.ExpressApp.Xpo;
using DevExpress.Persistent.BaseImpl;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;

namespace DevExpress.Persistent.BaseImpl
{
    public class ReportDataV2 : BaseObject, DevExpress.ExpressApp.ReportsV2.IReportDataV2
    {
        string displayName;
        string dataTypeName;

        public ReportDataV2(Session session) : base(session) { }

        public string DisplayName
        {
            get { return displayName; }
            set { SetPropertyValue("DisplayName", ref displayName, value); }
        }

        public string DataTypeName
        {
            get { return dataTypeName; }
            set { SetPropertyValue("DataTypeName", ref dataTypeName, value); }
        }

        [NonPersistent]
        public Type DataType
        {
            get { return dataTypeName == null ? null : Type.GetType(dataTypeName); }
            set { DataTypeName = value == null ? null : value.AssemblyQualifiedName; }
        }
    }
}

namespace DevExpress.ExpressApp.ReportsV2
{
    public interface IReportDataV2
    {
        string DisplayName { get; }
        Type DataType { get; }
    }

    public class ReportObjectSpaceProvider
    {
        readonly XafApplication application;

        public ReportObjectSpaceProvider(XafApplication application) { this.application = application; }

        public IObjectSpace CreateObjectSpace(Type type) { return application.CreateObjectSpace(); }
    }

    /// <summary>A report's handle is the key of its stored record.</summary>
    public class ReportStorage
    {
        public string GetReportContainerHandle(IReportDataV2 reportData)
        {
            if (reportData == null) throw new ArgumentNullException("reportData");
            return ClassMeta.Of(reportData.GetType()).KeyOf(reportData).ToString();
        }
    }

    public static class ReportDataProvider
    {
        static ReportDataProvider() { ReportsStorage = new ReportStorage(); }

        /// <summary>Set up by the application.</summary>
        public static ReportObjectSpaceProvider ReportObjectSpaceProvider { get; set; }
        public static ReportStorage ReportsStorage { get; set; }
    }

    /// <summary>Held by every frame.</summary>
    public class ReportServiceController : ViewController
    {
        /// <summary>Prints the report's name, the criteria and one line per object that meets them.</summary>
        public void ShowPreview(string reportContainerHandle, CriteriaOperator criteria)
        {
            var objectSpace = (XPObjectSpace)ReportDataProvider.ReportObjectSpaceProvider.CreateObjectSpace(typeof(ReportDataV2));
            var report = objectSpace.Session.GetObjectByKey<ReportDataV2>(new Guid(reportContainerHandle));
            Console.WriteLine("Report: " + report.DisplayName);
            Console.WriteLine("Criteria: " + criteria);
            foreach (object obj in objectSpace.GetObjects(report.DataType).Where(criteria.Fit))
                Console.WriteLine(string.Join("; ", ClassMeta.Of(obj.GetType()).Stored.Select(p => p.Name + "=" + p.GetValue(obj, null))));
        }
    }
}
