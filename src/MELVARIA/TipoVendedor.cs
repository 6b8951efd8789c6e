/*
 * Master-data record for seller types. It holds a short description used as the object's display
 * text and is linked one-to-many to Vendedor through a shared association name.
 */
using DevExpress.ExpressApp;
using DevExpress.ExpressApp.DC;
using DevExpress.ExpressApp.Editors;
using DevExpress.ExpressApp.Model;
using DevExpress.Persistent.Base;
using DevExpress.Persistent.BaseImpl;
using DevExpress.Xpo;
using DevExpress.ExpressApp.Validation;
using DevExpress.Persistent.Validation;
using DevExpress.Xpo.DB;

namespace Rallelia.MELVARIA.Cotizador.Module.MELVARIA {
    /// <summary>
    /// DefaultClassOptions and NavigationItem put the type in the navigation group with its own
    /// views; the table name is given by Persistent.
    /// </summary>
    [DefaultClassOptions, Persistent("TipoVendedor"), ModelDefault("Caption", "Tipos de Vendedores"), NavigationItem("Tablas Maestras"), XafDefaultProperty("Descripcion"), ImageName("BO_Category")]
    public class TipoVendedor : XPLiteObject {
        private int fIdTipoVendedor;
        private string fDescripcion;

        public TipoVendedor(Session session) : base(session) { }

        /// <summary>
        /// Adds nothing to the base initialisation; new rows start with an empty description.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        /// <summary>
        /// Generated by XPO on save and hidden from every view.
        /// </summary>
        [DevExpress.Xpo.Key(true), VisibleInDashboards(false), VisibleInDetailView(false), VisibleInListView(false), VisibleInLookupListView(false), VisibleInReports(false)]
        public int IdTipoVendedor
        {
            get { return fIdTipoVendedor; }
            set { SetPropertyValue("IdTipoVendedor", ref fIdTipoVendedor, value); }
        }

        /// <summary>
        /// Size limits the database column to 20 characters.
        /// </summary>
        [Size(20)]
        public string Descripcion
        {
            get { return fDescripcion; }
            set { SetPropertyValue("Descripcion", ref fDescripcion, value); }
        }

        /// <summary>
        /// The other end is Vendedor.TipoVendedorFK; both sides must use this association name.
        /// </summary>
        [Association("VendedorReferencesTipoVendedor")]
        public XPCollection<Vendedor> Vendedores
        {
            get { return GetCollection<Vendedor>("Vendedores"); }
        }
    }
}
