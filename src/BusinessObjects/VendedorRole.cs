/*
 * Security role whose members are Vendedor objects, letting the XAF permission system ask the role
 * for its users through IPermissionPolicyRoleWithUsers.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Persistent.Base;
using DevExpress.Persistent.BaseImpl;
using DevExpress.Persistent.BaseImpl.PermissionPolicy;
using DevExpress.ExpressApp.Security;
using DevExpress.ExpressApp.Model;

namespace Rallelia.MELVARIA.Cotizador.Module.BusinessObjects
{
    [ImageName("BO_Role")]
    [ModelDefault("Caption", "Rol Vendedor")]
    public class VendedorRole : PermissionPolicyRoleBase, IPermissionPolicyRoleWithUsers
    {
        public VendedorRole(Session session)
            : base(session)
        {
        }

        [Association("Vendedor-VendedorRoles")]
        [VisibleInDashboards(false)]
        [VisibleInDetailView(false)]
        [VisibleInListView(false)]
        [VisibleInLookupListView(false)]
        [VisibleInReports(false)]
        public XPCollection<MELVARIA.Vendedor> Vendedores
        {
            get { return GetCollection<MELVARIA.Vendedor>(nameof(Vendedores)); } 
        }
        /// <summary>
        /// Explicit interface member: it wraps Vendedores with OfType, so any member that is not an
        /// IPermissionPolicyUser is skipped, and the filter runs again each time the sequence is
        /// enumerated.
        /// </summary>
        IEnumerable<IPermissionPolicyUser> IPermissionPolicyRoleWithUsers.Users
        {
            get { return Vendedores.OfType<IPermissionPolicyUser>(); }
        }
    }
}
