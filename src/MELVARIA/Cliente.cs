/*
 * Persistent customer record stored in the Clientes table, listed among the master tables and
 * shown by its RazonSocial. Its string properties carry Size limits that set column lengths; for
 * example, CUIT holds up to 13 characters. A customer points to one Vendedor and one Provincia,
 * and owns the quotes and contacts that reference it through named associations. Localidad is a
 * plain string here, not a reference to the Localidad class.
 */
using DevExpress.ExpressApp;
using DevExpress.ExpressApp.DC;
using DevExpress.ExpressApp.Model;
using DevExpress.Persistent.Base;
using DevExpress.Persistent.BaseImpl;
using DevExpress.Xpo;
using Rallelia.MELVARIA.Cotizador.Module.BusinessObjects;
using Rallelia.MELVARIA.Cotizador.Module.MELVARIA;
using System.ComponentModel;

namespace Rallelia.MELVARIA.Cotizador.Module.MELVARIA
{
    [DefaultClassOptions]
	[NavigationItem("Tablas Maestras")]
    [ImageName("BO_Customer")]
    [ModelDefault("Caption", "Clientes")]
    [XafDefaultProperty("RazonSocial")]
    [Persistent("Clientes")]
    public class Cliente : XPLiteObject
    {
        int fIdCliente;
        /// <summary>
        /// Database-generated key, hidden from every view, dashboard and report.
        /// </summary>
        [Key(true)]
        [VisibleInDetailView(false)]
        [VisibleInListView(false)]
        [VisibleInLookupListView(false)]
        [VisibleInDashboards(false)]
        [VisibleInReports(false)]
        public int IdCliente
        {
            get { return fIdCliente; }
            set { SetPropertyValue<int>("IdCliente", ref fIdCliente, value); }
        }

        string fCodigo;
        /// <summary>
        /// Adds Codigo to lookup lists, next to the RazonSocial display text.
        /// </summary>
        [VisibleInLookupListView(true)]
        [Size(20)]
        public string Codigo
        {
            get { return fCodigo; }
            set { SetPropertyValue<string>("Codigo", ref fCodigo, value); }
        }

        string fRazonSocial;
        [Size(50)]
        public string RazonSocial
        {
            get { return fRazonSocial; }
            set { SetPropertyValue<string>("RazonSocial", ref fRazonSocial, value); }
        }

        /// <summary>
        /// Size(13) fits a CUIT of 11 digits written with its two separators.
        /// </summary>
        string fCUIT;
        [VisibleInLookupListView(true)]
        [Size(13)]
        public string CUIT
        {
            get { return fCUIT; }
            set { SetPropertyValue<string>("CUIT", ref fCUIT, value); }
        }

        string fTelefono;
        [Size(20)]
        public string Telefono
        {
            get { return fTelefono; }
            set { SetPropertyValue<string>("Telefono", ref fTelefono, value); }
        }

        string fEmail;
        [Size(30)]
        public string Email
        {
            get { return fEmail; }
            set { SetPropertyValue<string>("Email", ref fEmail, value); }
        }

        string fDireccion;
        [Size(50)]
        public string Direccion
        {
            get { return fDireccion; }
            set { SetPropertyValue<string>("Direccion", ref fDireccion, value); }
        }

        /// <summary>
        /// With no Size attribute, this column gets XPO's default string length.
        /// </summary>
        string fLocalidad;
        public string Localidad
        {
            get { return fLocalidad; }
            set { SetPropertyValue<string>("Localidad", ref fLocalidad, value); }
        }

        Vendedor fVendedorFK;
        /// <summary>
        /// Many-to-one end of ClienteReferencesVendedor; XPO keeps the seller's matching collection
        /// in step when this is set.
        /// </summary>
        [DevExpress.Xpo.DisplayName("Vendedor")]
        [Association("ClienteReferencesVendedor")]
        public Vendedor VendedorFK
        {
            get { return fVendedorFK; }
            set { SetPropertyValue<Vendedor>("VendedorFK", ref fVendedorFK, value); }
        }

        string fCP;
        [Size(8)]
        public string CP
        {
            get { return fCP; }
            set { SetPropertyValue<string>("CP", ref fCP, value); }
        }

        Provincia fProvinciaFK;
        /// <summary>
        /// The province link is persisted and kept in its association, but it is hidden from every
        /// generated view and report, so the UI neither shows nor edits it.
        /// </summary>
        [DevExpress.Xpo.DisplayName("Provincia")]
        [VisibleInDetailView(false)]
        [VisibleInListView(false)]
        [VisibleInLookupListView(false)]
        [VisibleInDashboards(false)]
        [VisibleInReports(false)]
        [Association("ClienteReferencesProvincia")]
        public Provincia ProvinciaFK
        {
            get { return fProvinciaFK; }
            set { SetPropertyValue<Provincia>("ProvinciaFK", ref fProvinciaFK, value); }
        }

        /// <summary>
        /// Quotes whose customer reference points to this record, filled by XPO through the named
        /// association.
        /// </summary>
        [Association("CotizacionReferencesCliente")]
        public XPCollection<Cotizacion> Cotizaciones
        {
            get { return GetCollection<Cotizacion>("Cotizaciones"); }
        }

        /// <summary>
        /// Contacts come from the BusinessObjects namespace, not MELVARIA.
        /// </summary>
        [Association("ContactoReferencesCliente")]
        public XPCollection<Rallelia.MELVARIA.Cotizador.Module.BusinessObjects.Contacto> Contactos
        {
            get { return GetCollection<Rallelia.MELVARIA.Cotizador.Module.BusinessObjects.Contacto>("Contactos"); }
        }

        /// <summary>
        /// XPO uses this constructor whenever it creates or loads a customer in a session.
        /// </summary>
        public Cliente(DevExpress.Xpo.Session session) : base(session) { }
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }
}
