/*
 * Brings the security data to a usable state after each schema update. It makes sure an
 * administrative VendedorRole and a Vendedor named Administrator exist, links the user to the role
 * when it creates the user, and commits. A later run finds both records and changes nothing.
 * CreateDefaultRole separately finds or builds a Default PermissionPolicyRole with a fixed set of
 * permissions.
 */
using System;
using DevExpress.ExpressApp;
using DevExpress.Data.Filtering;
using DevExpress.Persistent.Base;
using DevExpress.ExpressApp.Updating;
using DevExpress.ExpressApp.Security;
using Rallelia.MELVARIA.Cotizador.Module.BusinessObjects;
using DevExpress.Persistent.BaseImpl;
using DevExpress.Persistent.BaseImpl.PermissionPolicy;
using Rallelia.MELVARIA.Cotizador.Module.MELVARIA;

namespace Rallelia.MELVARIA.Cotizador.Module.DatabaseUpdate {
    // For more typical usage scenarios, be sure to check out https://www.devexpress.com/xaf-docs/DevExpress.ExpressApp.Updating.ModuleUpdater
    public class Updater : ModuleUpdater {
    public Updater(IObjectSpace objectSpace, Version currentDBVersion) : 
            base(objectSpace, currentDBVersion) {
        }
        public override void UpdateDatabaseAfterUpdateSchema() {
            base.UpdateDatabaseAfterUpdateSchema();

            // If a role with the Administrators name doesn't exist in the database, create this role
            VendedorRole adminRole = ObjectSpace.FindObject<VendedorRole>(new BinaryOperator("Name", SecurityStrategy.AdministratorRoleName));

            // The role is looked up by the framework's administrator role name, so later runs
            // reuse it instead of adding a second one.
            if (adminRole == null)
            {
                adminRole = ObjectSpace.CreateObject<VendedorRole>();
                adminRole.Name = SecurityStrategy.AdministratorRoleName;
                // IsAdministrative grants the role full access, so no per-type permissions are
                // added to it.
                adminRole.IsAdministrative = true;
                adminRole.Save();
            }
            
            // Granting admin role
            Vendedor userAdmin = ObjectSpace.FindObject<Vendedor>(new BinaryOperator("UserName", "Administrator"));
            // An existing Administrator user is left as it is; the role link is added only when
            // the user is created here.
            if (userAdmin == null) {
                userAdmin = ObjectSpace.CreateObject<Vendedor>();
                userAdmin.UserName = "Administrator";
                // Set a password if the standard authentication type is used
                userAdmin.SetPassword("");
                userAdmin.VendedorRoles.Add(adminRole);
            }

            // This single commit stores the new role and the new user together.
            ObjectSpace.CommitChanges(); //This line persists created object(s).

        }
        public override void UpdateDatabaseBeforeUpdateSchema() {
            base.UpdateDatabaseBeforeUpdateSchema();
        }

        /// <summary>
        /// Returns the existing Default role unchanged if there is one. Otherwise the new role is
        /// created in ObjectSpace but not committed here, so it is saved only when a caller
        /// commits.
        /// </summary>
        PermissionPolicyRole CreateDefaultRole()
        {
            PermissionPolicyRole defaultRole = ObjectSpace.FindObject<PermissionPolicyRole>(new BinaryOperator("Name", "Default"));
            if (defaultRole == null)
            {
                // If a role doesn't exist in the database, create this role
                defaultRole = ObjectSpace.CreateObject<PermissionPolicyRole>();
                defaultRole.Name = "Default";

                // The criteria [Oid] = CurrentUserId() limits these user permissions to the
                // signed-in user's own record. The user may read that record and write only its
                // two password-related members.
                defaultRole.AddObjectPermission<PermissionPolicyUser>(SecurityOperations.Read, "[Oid] = CurrentUserId()", SecurityPermissionState.Allow);
                defaultRole.AddNavigationPermission(@"Application/NavigationItems/Items/Default/Items/MyDetails", SecurityPermissionState.Allow);
                defaultRole.AddMemberPermission<PermissionPolicyUser>(SecurityOperations.Write, "ChangePasswordOnFirstLogon", "[Oid] = CurrentUserId()", SecurityPermissionState.Allow);
                defaultRole.AddMemberPermission<PermissionPolicyUser>(SecurityOperations.Write, "StoredPassword", "[Oid] = CurrentUserId()", SecurityPermissionState.Allow);
                // Reading roles is denied. The ModelDifference and ModelDifferenceAspect types,
                // which hold model customizations, get read, write and create access.
                defaultRole.AddTypePermissionsRecursively<PermissionPolicyRole>(SecurityOperations.Read, SecurityPermissionState.Deny);
                defaultRole.AddTypePermissionsRecursively<ModelDifference>(SecurityOperations.ReadWriteAccess, SecurityPermissionState.Allow);
                defaultRole.AddTypePermissionsRecursively<ModelDifferenceAspect>(SecurityOperations.ReadWriteAccess, SecurityPermissionState.Allow);
                defaultRole.AddTypePermissionsRecursively<ModelDifference>(SecurityOperations.Create, SecurityPermissionState.Allow);
                defaultRole.AddTypePermissionsRecursively<ModelDifferenceAspect>(SecurityOperations.Create, SecurityPermissionState.Allow);
            }
            return defaultRole;
        }
    }
}
