/*
 * Seller record that also serves as the application's security user. It implements the standard
 * and Active Directory authentication interfaces and the role-based permission interfaces.
 * SetPassword stores the hash in Contrasena through StoredPassword, and ComparePassword checks a
 * plain text against that hash. The roles come from VendedorRoles and are exposed both as an
 * ISecurityRole list and as an IPermissionPolicyRole sequence. The record also links sellers to
 * their type, clients and quotes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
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
using DevExpress.Persistent.Base.Security;
using DevExpress.ExpressApp.Security;
using Rallelia.MELVARIA.Cotizador.Module.BusinessObjects;
using DisplayNameAttribute = DevExpress.Xpo.DisplayNameAttribute;

namespace Rallelia.MELVARIA.Cotizador.Module.MELVARIA {
    [DefaultClassOptions, Persistent("Vendedores"), ModelDefault("Caption", "Vendedores"), NavigationItem("Tablas Maestras"), XafDefaultProperty("UserName"), ImageName("BO_Employee")]
    public class Vendedor : XPLiteObject, ISecurityUser, IAuthenticationStandardUser, IAuthenticationActiveDirectoryUser, ISecurityUserWithRoles, IPermissionPolicyUser {
        private int fIdVendedor;
        private string fUsuario;
        private string fContrasena;
        /// <summary>
        /// isActive starts true, so a new seller is active and the role rule below applies on its
        /// first save.
        /// </summary>
        private TipoVendedor fTipoVendedorFK; private bool isActive = true;
        /// <summary>
        /// userName starts as an empty string, not null.
        /// </summary>
        private string userName = String.Empty;
        private bool changePasswordOnFirstLogon;
        private string storedPassword;

        public Vendedor(Session session) : base(session) { }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        /// <summary>
        /// Generated by XPO on save and hidden from every view.
        /// </summary>
        [DevExpress.Xpo.Key(true), VisibleInDashboards(false), VisibleInDetailView(false), VisibleInListView(false), VisibleInLookupListView(false), VisibleInReports(false)]
        public int IdVendedor
        {
            get { return fIdVendedor; }
            set { SetPropertyValue("IdVendedor", ref fIdVendedor, value); }
        }

        /// <summary>
        /// A separate hidden column. UserName, not this property, is the member the authentication
        /// interfaces read.
        /// </summary>
        [Size(20), VisibleInDashboards(false), VisibleInDetailView(false), VisibleInListView(false), VisibleInLookupListView(false), VisibleInReports(false)]
        public string Usuario
        {
            get { return fUsuario; }
            set { SetPropertyValue("Usuario", ref fUsuario, value); }
        }

        /// <summary>
        /// Holds the password hash. Browsable(false) keeps it off forms, and Size(Unlimited) gives
        /// the column room for the hash text.
        /// </summary>
        [Browsable(false), Size(SizeAttribute.Unlimited), Persistent, SecurityBrowsable]
        public string Contrasena
        {
            get { return fContrasena; }
            set { SetPropertyValue("Contrasena", ref fContrasena, value); }
        }

        [Association("VendedorReferencesTipoVendedor"), DisplayName("Tipo Vendedor")]
        public TipoVendedor TipoVendedorFK
        {
            get { return fTipoVendedorFK; }
            set { SetPropertyValue("TipoVendedorFK", ref fTipoVendedorFK, value); }
        }

        [VisibleInDashboards(false), VisibleInDetailView(false), VisibleInListView(false), VisibleInLookupListView(false), VisibleInReports(false)]
        public bool IsActive
        {
            get { return isActive; }
            // Also used as the TargetCriteria of the role rule, so inactive sellers may be saved
            // without roles.
            set { SetPropertyValue("IsActive", ref isActive, value); }
        }

        [DisplayName("Usuario")]
        public string UserName
        {
            get { return userName; }
            set { SetPropertyValue("UserName", ref userName, value); }
        }

        /// <summary>
        /// Part of the standard authentication interface; it is stored with the seller.
        /// </summary>
        public bool ChangePasswordOnFirstLogon
        {
            get { return changePasswordOnFirstLogon; }
            set { SetPropertyValue("ChangePasswordOnFirstLogon", ref changePasswordOnFirstLogon, value); }
        }

        /// <summary>
        /// Protected alias over Contrasena, so the hash written by SetPassword is persisted in the
        /// Contrasena column.
        /// </summary>
        [DisplayName("Contraseña")]
        protected string StoredPassword
        {
            get { return Contrasena; }
            set { Contrasena = value; }
        }

        public bool ComparePassword(string password)
        {
            // Passes the stored hash and the plain text to the PasswordCryptographer verify
            // delegate and returns its result.
            return PasswordCryptographer.VerifyHashedPasswordDelegate(StoredPassword, password);
        }
        public void SetPassword(string password)
        {
            // Hashes the plain text before storing it. OnChanged then raises a change for
            // "StoredPassword", because the Contrasena setter raises it only under its own name.
            StoredPassword = PasswordCryptographer.HashPasswordDelegate(password);
            OnChanged("StoredPassword");
        }
        // ISecurityUserWithRoles
        IList<ISecurityRole> ISecurityUserWithRoles.Roles
        {
            get
            {
                // Builds a new list on every read, copying the current VendedorRoles, so changes
                // to the returned list do not touch the association.
                IList<ISecurityRole> roles = new List<ISecurityRole>();
                foreach (VendedorRole role in VendedorRoles)
                {
                    roles.Add(role);
                }
                return roles;
            }
        }
        /// <summary>
        /// On save, an active seller must have at least one role; TargetCriteria exempts inactive
        /// ones.
        /// </summary>
        [Association("Vendedor-VendedorRoles")]
        [RuleRequiredField("VendedorRoleIsRequired", DefaultContexts.Save, TargetCriteria = "IsActive",
            CustomMessageTemplate = "An active employee must have at least one role assigned")]
        public XPCollection<VendedorRole> VendedorRoles
        {
            get { return GetCollection<VendedorRole>("VendedorRoles"); }
        }

        IEnumerable<IPermissionPolicyRole> IPermissionPolicyUser.Roles
        {
            // OfType yields only the roles that implement IPermissionPolicyRole and is evaluated
            // when enumerated.
            get { return VendedorRoles.OfType<IPermissionPolicyRole>(); }
        }

        /// <summary>
        /// Clients assigned to this seller; the name must match the one on Cliente's reference.
        /// </summary>
        [Association("ClienteReferencesVendedor")]
        public XPCollection<Cliente> Clientes
        {
            get { return GetCollection<Cliente>("Clientes"); }
        }

        /// <summary>
        /// Quotes owned by this seller, linked through the matching association name.
        /// </summary>
        [Association("CotizacionReferencesVendedor")]
        public XPCollection<Cotizacion> Cotizaciones
        {
            get { return GetCollection<Cotizacion>("Cotizaciones"); }
        }
    }
}
