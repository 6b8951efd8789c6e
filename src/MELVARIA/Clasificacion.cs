/*
 * Persistent lookup class whose records carry a generated id and a description of at most 30
 * characters, which is used as their display text. Through the ClasificacionReferencesVidrio
 * association, each record gathers the Vidrio records that point to it. It has no
 * DefaultClassOptions or navigation attribute of its own.
 */
using DevExpress.ExpressApp.DC;
using DevExpress.Persistent.Base;
using DevExpress.Persistent.BaseImpl;
using DevExpress.Xpo;

namespace Rallelia.MELVARIA.Cotizador.Module.MELVARIA
{
    [XafDefaultProperty("Descripcion")]
    public class Clasificacion : XPLiteObject
    {
        int fIdClasificacion;
        /// <summary>
        /// Database-generated key, hidden from every view, dashboard and report.
        /// </summary>
        [Key(true)]
        [VisibleInDetailView(false)]
        [VisibleInListView(false)]
        [VisibleInLookupListView(false)]
        [VisibleInDashboards(false)]
        [VisibleInReports(false)]
        public int IdClasificacion
        {
            get { return fIdClasificacion; }
            set { SetPropertyValue<int>("IdClasificacion", ref fIdClasificacion, value); }
        }
        
        string fDescripcion;
        [VisibleInLookupListView(true)]
        [Size(30)]
        public string Descripcion
        {
            get { return fDescripcion; }
            set { SetPropertyValue<string>("Descripcion", ref fDescripcion, value); }
        }

        /// <summary>
        /// Collection end of the association, filled by XPO from Vidrio records and hidden from
        /// every view and report.
        /// </summary>
        [Association("ClasificacionReferencesVidrio")]
        [VisibleInDetailView(false)]
        [VisibleInListView(false)]
        [VisibleInLookupListView(false)]
        [VisibleInDashboards(false)]
        [VisibleInReports(false)]
        public XPCollection<Vidrio> Vidrios
        {
            get { return GetCollection<Vidrio>("Vidrios"); }
        }

        public Clasificacion(DevExpress.Xpo.Session session) : base(session) { }
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }
}
