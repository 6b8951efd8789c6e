/*
 * Quotation status lookup stored in table Estados and listed under Tablas Maestras: a description
 * of up to 20 characters, two boolean flags, and the Cotizacion rows currently in that status.
 */
using DevExpress.Xpo;
using DevExpress.ExpressApp;
using DevExpress.ExpressApp.Model;
using DevExpress.Data.Filtering;
using DevExpress.Persistent.Base;
using DevExpress.ExpressApp.DC;
using DevExpress.Persistent.BaseImpl;

namespace Rallelia.MELVARIA.Cotizador.Module.MELVARIA
{
    [XafDefaultProperty("Descripcion")]
    [DefaultClassOptions()]
    [NavigationItem("Tablas Maestras")]
    [ImageName("Action_Change_State")]
    [Persistent("Estados")]

    [ModelDefault("Caption", "Estados de Cotizaciones")]
    public class Estado : XPLiteObject
    {
        private int fIdEstado;
        
        [VisibleInListView(false)]
        [VisibleInLookupListView(false)]
        [VisibleInDashboards(false)]
        [VisibleInReports(false)]
        [VisibleInDetailView(false)]
        [Key(true)]

        public int IdEstado
        {
            get { return fIdEstado; }
            set { SetPropertyValue(nameof(IdEstado), ref fIdEstado, value); }
        }


        private string fDescripcion;
        [Size(20)]
        public string Descripcion
        {
            get { return fDescripcion; }
            set { SetPropertyValue(nameof(Descripcion), ref fDescripcion, value); }
        }


        /// <summary>
        /// Stored as plain bools that start false for new rows; this class reads neither
        /// SincronizarConERP nor Ganado itself.
        /// </summary>
        private bool fSincronizarConERP;
        
        public bool SincronizarConERP
        {
            get { return fSincronizarConERP; }
            set { SetPropertyValue(nameof(SincronizarConERP), ref fSincronizarConERP, value); }
        }


        private bool fGanado;
        public bool Ganado
        {
            get { return fGanado; }
            set { SetPropertyValue(nameof(Ganado), ref fGanado, value); }
        }


        /// <summary>
        /// The Cotizacion side holds the reference, so changing a quotation's status moves it from
        /// one Estado's collection to another's.
        /// </summary>
        [Association("CotizacionReferencesEstado")]
        public XPCollection<Cotizacion> Cotizaciones
        {
            get { return GetCollection<Cotizacion>(nameof(Cotizaciones)); }
        }


        public Estado(Session session)
            : base(session)
        {
        }

        /// <summary>
        /// Runs only when a new Estado is created, not when one is loaded, and sets no defaults, so
        /// both flags begin false.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }
}
