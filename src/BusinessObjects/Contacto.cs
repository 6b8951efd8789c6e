/*
 * Stores one contact person of a client: name, phone, mail and role in the company, each shown in
 * every kind of view, plus a reference to the owning Cliente and the Cotizacion rows that point
 * back at this contact. Lookups display the contact by Nombre. Every setter goes through
 * SetPropertyValue, so the session records the change and raises a notification only when the new
 * value differs from the old one.
 */
using DevExpress.Xpo;
using DevExpress.Persistent.Base.Security;
using DevExpress.ExpressApp.Security;
using DevExpress.ExpressApp.DC;
using DevExpress.Persistent.BaseImpl;
using DevExpress.Persistent.Validation;
using DevExpress.ExpressApp;
using DevExpress.ExpressApp.Model;
using DevExpress.Persistent.Base;
using Rallelia.MELVARIA.Cotizador.Module.MELVARIA;

namespace Rallelia.MELVARIA.Cotizador.Module.BusinessObjects
{
    [XafDefaultProperty("Nombre")]
    public class Contacto : XPLiteObject
    {

        /// <summary>
        /// Generated by the database on first save and hidden from all views, so users never enter
        /// or see it; new objects hold 0 until committed.
        /// </summary>
        private int fIdContacto;
        [VisibleInListView(false)]
        [VisibleInLookupListView(false)]
        [VisibleInDashboards(false)]
        [VisibleInReports(false)]
        [VisibleInDetailView(false)]
        [Key(true)]
        public int IdContacto
        {
            get { return fIdContacto; }
            set { SetPropertyValue(nameof(IdContacto), ref fIdContacto, value); }
        }


        /// <summary>
        /// Nombre, Telefono, Mail and Rol carry no Size attribute, so each maps to the default XPO
        /// string column length; nothing here checks the phone or mail format.
        /// </summary>
        private string fNombre;
        
        [VisibleInDashboards(true)]
        [VisibleInDetailView(true)]
        [VisibleInListView(true)]
        [VisibleInLookupListView(true)]
        [VisibleInReports(true)]
        public string Nombre
        {
            get { return fNombre; }
            set { SetPropertyValue(nameof(Nombre), ref fNombre, value); }
        }

        private string fTelefono;

        [VisibleInDashboards(true)]
        [VisibleInDetailView(true)]
        [VisibleInListView(true)]
        [VisibleInLookupListView(true)]
        [VisibleInReports(true)]
        public string Telefono
        {
            get { return fTelefono; }
            set { SetPropertyValue(nameof(Telefono), ref fTelefono, value); }
        }

        private string fMail;
        
        [VisibleInDashboards(true)]
        [VisibleInDetailView(true)]
        [VisibleInListView(true)]
        [VisibleInLookupListView(true)]
        [VisibleInReports(true)]
        public string Mail
        {
            get { return fMail; }
            set { SetPropertyValue(nameof(Mail), ref fMail, value); }
        }


        private string fRol;
        
        [DisplayName("Rol en la empresa")]
        [VisibleInDashboards(true)]
        [VisibleInDetailView(true)]
        [VisibleInListView(true)]
        [VisibleInLookupListView(true)]
        [VisibleInReports(true)]
        public string Rol
        {
            get { return fRol; }
            set { SetPropertyValue(nameof(Rol), ref fRol, value); }
        }

        private MELVARIA.Cliente fClienteFK;
        /// <summary>
        /// Single end of ContactoReferencesCliente: assigning a Cliente also places this contact in
        /// that client's paired collection within the session, and setting null detaches it.
        /// </summary>
        [Association("ContactoReferencesCliente")]
        [DisplayName("Cliente")]
        public MELVARIA.Cliente ClienteFK
        {
            get { return fClienteFK; }
            set { SetPropertyValue(nameof(ClienteFK), ref fClienteFK, value); }
        }
        


        [Association("CotizacionReferencesContacto")]
        public XPCollection<Cotizacion> Cotizaciones
        {
            get { return GetCollection<Cotizacion>(nameof(Cotizaciones)); }
        }


        public Contacto(Session session)
            : base(session)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }        
    }
}
