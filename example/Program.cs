// Stands in for the host application that loads the module: it connects, sets the module up in the framework
// stand-in, updates the database, logs on as the Administrator that the updater creates, prints that user and its
// roles, and exits.
using System;
using DevExpress.ExpressApp;
using DevExpress.Persistent.Base.Security;
using DevExpress.Xpo.DB;
using Rallelia.MELVARIA.Cotizador.Module;
using Rallelia.MELVARIA.Cotizador.Module.MELVARIA;

namespace Cotizador.Example
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            ConnectionHelper.Connect(AutoCreateOption.DatabaseAndSchema);
            using (var application = new XafApplication { UserType = typeof(Vendedor) })
            {
                application.Modules.Add(new CotizadorModule());
                application.Setup();
                application.UpdateDatabase();
                application.Logon("Administrator", "");
                var user = (Vendedor)SecuritySystem.CurrentUser;
                Console.WriteLine("Usuario: " + user.UserName + " (Id " + SecuritySystem.CurrentUserId + ")");
                foreach (ISecurityRole role in ((ISecurityUserWithRoles)user).Roles)
                    Console.WriteLine("Rol: " + role.Name);
            }
        }
    }
}
