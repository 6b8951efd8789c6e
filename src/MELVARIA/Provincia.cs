/*
 * Province lookup stored in table Provincias under Tablas Maestras, displayed by Nombre, and
 * owning two collections: the clients located in it and its cities.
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
    [XafDefaultProperty("Nombre")]
    [DefaultClassOptions()]
    [NavigationItem("Tablas Maestras")]
    [ImageName("BO_Localization")]
    [Persistent("Provincias")]

    [ModelDefault("Caption", "Provincias")]

    public class Provincia : XPLiteObject
    {
        private int fIdProvincia;
        [VisibleInListView(false)]
        [VisibleInLookupListView(false)]
        [VisibleInDashboards(false)]
        [VisibleInReports(false)]
        [VisibleInDetailView(false)]
        [Key(true)]
        public int IdProvincia
        {
            get { return fIdProvincia; }
            set { SetPropertyValue(nameof(IdProvincia), ref fIdProvincia, value); }
        }

        private string fNombre;

        /// <summary>
        /// Limited to 30 characters, the same width as the city name in Localidad.
        /// </summary>
        [Size(30)]
        public string Nombre
        {
            get { return fNombre; }
            set { SetPropertyValue(nameof(Nombre), ref fNombre, value); }
        }

        /// <summary>
        /// Hidden from every view, so a province's detail view shows its cities but not its
        /// clients; code can still walk from a province to its clients through this association.
        /// </summary>
        [Association("ClienteReferencesProvincia")]
        [VisibleInListView(false)]
        [VisibleInLookupListView(false)]
        [VisibleInDashboards(false)]
        [VisibleInReports(false)]
        [VisibleInDetailView(false)]
        public XPCollection<Cliente> Clientes
        {
            get { return GetCollection<Cliente>(nameof(Clientes)); }
        }

        /// <summary>
        /// Other end of ProvinciaFK in Localidad; adding a city here sets that reference on the
        /// city.
        /// </summary>
        [Association("LocalidadReferencesProvincia")]
        public XPCollection<Localidad> Localidades
        {
            get { return GetCollection<Localidad>(nameof(Localidades)); }
        }

        public Provincia(Session session)
            : base(session)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }
}
