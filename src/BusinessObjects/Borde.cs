/*
 * Persists a border option as a small lookup row: a database-generated integer key, a description
 * of up to 20 characters that lookups display, and the many side of the link to the quotation
 * detail lines that use this border.
 */
using DevExpress.Xpo;
using DevExpress.Persistent.Base;
using DevExpress.Persistent.Base.Security;
using DevExpress.ExpressApp.Security;
using DevExpress.ExpressApp.DC;
using DevExpress.Persistent.BaseImpl;
using DevExpress.Persistent.Validation;
using DevExpress.ExpressApp;
using DevExpress.ExpressApp.Model;

namespace Rallelia.MELVARIA.Cotizador.Module.BusinessObjects
{    
    [XafDefaultProperty("Descripcion")]
    public class Borde: XPLiteObject
    {
        /// <summary>
        /// Key(true) makes the database generate the id on first save, so a new Borde holds 0 until
        /// it is committed; the id is hidden from every view.
        /// </summary>
        private int fIdBorde;
        [VisibleInListView(false)]
        [VisibleInLookupListView(false)]
        [VisibleInDashboards(false)]
        [VisibleInReports(false)]
        [VisibleInDetailView(false)]
        [Key(true)]
        public int IdBorde
        {
            get { return fIdBorde; }
            set { SetPropertyValue(nameof(IdBorde), ref fIdBorde, value); }
        }


        private string fDescripcion;
        [Size(20)]
        public string Descripcion
        {
            get { return fDescripcion; }
            set { SetPropertyValue(nameof(Descripcion), ref fDescripcion, value); }
        }


        /// <summary>
        /// XPO pairs this collection with the reference on the detail line through the shared
        /// association name, and loads it from the session on first read.
        /// </summary>
        [Association("DetalleCotizacionReferencesBorde")]
        public XPCollection<MELVARIA.DetalleCotizacion> Detalles
        {
            get { return GetCollection<MELVARIA.DetalleCotizacion>(nameof(Detalles)); }
        }

        public Borde(Session session)
            : base(session)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }
}
