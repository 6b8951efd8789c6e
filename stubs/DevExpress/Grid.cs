// Stand-in for the grid control's CSV export (XtraGrid) and the printing and xlsx classes (XtraPrinting), which
// are holders here; and the editor repository item that the importer names.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraPrinting;

namespace DevExpress.XtraGrid
{
    public class GridControl : Component
    {
        Views.Grid.GridView mainView;

        public BindingContext BindingContext { get; set; }
        public object DataSource { get; set; }

        public Views.Grid.GridView MainView
        {
            get { return mainView; }
            set { mainView = value; value.GridControl = this; }
        }

        /// <summary>
        /// Does nothing here, whereas the grid control's ForceInitialize finishes initializing the
        /// control and its data binding.
        /// </summary>
        public void ForceInitialize() { }

        /// <summary>A header line of captions, then a line per item, fields joined by the separator.</summary>
        public void ExportToCsv(string filePath, CsvExportOptions options)
        {
            // Writes the DataSource items unformatted, while the grid exports its view's visible
            // rows as formatted.
            var lines = new List<string> { string.Join(options.Separator, mainView.Columns.Select(c => Field(c.Key, options))) };
            foreach (object item in (IEnumerable)DataSource)
                lines.Add(string.Join(options.Separator, mainView.Columns.Select(c => Field(Convert.ToString(c.Value(item)), options))));
            File.WriteAllText(filePath, string.Join("\r\n", lines) + "\r\n");
        }

        static string Field(string text, CsvExportOptions options)
        {
            return options.QuoteStringsWithSeparators && text.Contains(options.Separator) ? "\"" + text.Replace("\"", "\"\"") + "\"" : text;
        }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public class GridView
    {
        public GridView() { Columns = new List<KeyValuePair<string, Func<object, object>>>(); }

        public GridControl GridControl { get; internal set; }

        /// <summary>The columns as caption and value reader.</summary>
        public List<KeyValuePair<string, Func<object, object>>> Columns { get; private set; }

        /// <summary>One column per public property of the items, or one "Column" for plain values.</summary>
        public void PopulateColumns()
        {
            Columns.Clear();
            // Columns come from the first item's runtime type, unlike the grid, which reads the
            // data source's field list.
            object first = ((IEnumerable)GridControl.DataSource).Cast<object>().FirstOrDefault();
            if (first == null || first is string || first.GetType().IsPrimitive)
                Columns.Add(new KeyValuePair<string, Func<object, object>>("Column", item => item));
            else
                foreach (var property in first.GetType().GetProperties())
                    Columns.Add(new KeyValuePair<string, Func<object, object>>(property.Name, item => property.GetValue(item, null)));
        }
    }
}

namespace DevExpress.XtraPrinting
{
    public class CsvExportOptions
    {
        public CsvExportOptions() { Separator = ","; }
        public string Separator { get; set; }
        public bool QuoteStringsWithSeparators { get; set; }
    }

    public enum XlsxExportMode { SingleFile, SingleFilePageByPage, DifferentFiles }

    public class XlsxExportOptions { public XlsxExportMode ExportMode { get; set; } }

    public class PrintingSystemBase : Component { }

    public class PrintableComponentLinkBase { public IComponent Component { get; set; } }
}

namespace DevExpress.XtraPrintingLinks
{
    public class CompositeLinkBase
    {
        public CompositeLinkBase() { Links = new List<object>(); }
        public DevExpress.XtraPrinting.PrintingSystemBase PrintingSystemBase { get; set; }
        public IList<object> Links { get; private set; }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItem { }
}
