/*
 * Master-data product record stored in table Producto with its own navigation entry under Tablas
 * Maestras: a code used as its display text, a free description, and the quotation detail lines
 * that reference it.
 */
using System;
using DevExpress.Xpo;
using DevExpress.Persistent.Base.Security;
using DevExpress.ExpressApp.Security;
using DevExpress.ExpressApp.DC;
using DevExpress.Persistent.BaseImpl;
using DevExpress.Persistent.Validation;
using DevExpress.ExpressApp;
using DevExpress.ExpressApp.Model;
using DevExpress.Persistent.Base;

namespace Rallelia.MELVARIA.Cotizador.Module.BusinessObjects
{   
    [DefaultClassOptions()]
    [Persistent("Producto")]
    [NavigationItem("Tablas Maestras")]
    [ImageName("BO_Product_Group")]
    [XafDefaultProperty("Codigo")]
    public class Producto : XPLiteObject
    {
        /// <summary>
        /// Database-generated key, hidden from every view; Codigo, not this id, is what users see
        /// and pick.
        /// </summary>
        private int fIdProducto;
        [Key(true)]
        [VisibleInListView(false)]
        [VisibleInLookupListView(false)]
        [VisibleInDashboards(false)]
        [VisibleInReports(false)]
        [VisibleInDetailView(false)]
        public int IdProducto
        {
            get { return fIdProducto; }
            set { SetPropertyValue(nameof(IdProducto), ref fIdProducto, value); }
        }


        /// <summary>
        /// No Size attribute, so the default XPO string length applies; nothing here enforces
        /// uniqueness, so two products can share a code and show the same text in lookups.
        /// </summary>
        private string fCodigo;
        public string Codigo
        {
            get { return fCodigo; }
            set { SetPropertyValue(nameof(Codigo), ref fCodigo, value); }
        }


        private string fDescripcion;
        public string Descripcion
        {
            // Returned as stored, so saving keeps its capitals; the product lookups lower-case it
            // where they compare.
            get { return fDescripcion; }
            set { SetPropertyValue(nameof(Descripcion), ref fDescripcion, value); }
        }


        /// <summary>
        /// Filled lazily from the session the first time it is read.
        /// </summary>
        [Association("DetalleCotizacionReferencesProducto")]
        public XPCollection<MELVARIA.DetalleCotizacion> Detalles
        {
            get { return GetCollection<MELVARIA.DetalleCotizacion>(nameof(Detalles)); }
        }

        public Producto(Session session)
            : base(session)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }
}
