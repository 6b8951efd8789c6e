/*
 * Drives the application from Anfitrion.Iniciar through startup, logon and two actions of the
 * quote line detail view. Each test starts the application afresh, commits its own rows to the
 * shared database through a UnitOfWork, and then shows them. Anfitrion.Mostrar re-fetches a
 * committed object into a new object space, and Anfitrion.Responder collects the texts of the
 * message boxes an action raises. Numbers from Datos.Numero keep names and thicknesses unique, so
 * rows left by earlier tests cannot match the queries here.
 */
using System;
using System.Linq;
using System.Security.Authentication;
using DevExpress.ExpressApp;
using DevExpress.ExpressApp.Editors;
using DevExpress.ExpressApp.Security;
using DevExpress.Xpo;
using Rallelia.MELVARIA.Cotizador.Module;
using Rallelia.MELVARIA.Cotizador.Module.BusinessObjects;
using Rallelia.MELVARIA.Cotizador.Module.DatabaseUpdate;
using Rallelia.MELVARIA.Cotizador.Module.MELVARIA;
using Xunit;

namespace Cotizador.Tests
{
    public class AnfitrionTests
    {
        [Fact]
        public void ArranqueCargaModulosYCreaAdministrador()
        {
            XafApplication application = Anfitrion.Iniciar();
            var modulo = application.Modules.OfType<CotizadorModule>().Single();
            // The module count is the required module types plus the quote module itself, so setup
            // added no duplicate and no extra module.
            Assert.Equal(modulo.RequiredModuleTypes.Count + 1, application.Modules.Count);
            Assert.All(modulo.RequiredModuleTypes, t => Assert.Single(application.Modules, m => m.GetType() == t));
            // The quote module comes last, after every module it requires.
            Assert.Same(modulo, application.Modules.Last());
            Assert.IsType<Updater>(modulo.GetModuleUpdaters(application.CreateObjectSpace(), new Version(1, 0)).Single());

            // This second database update runs over data the first one already built; the Single
            // queries below then prove no second administrator role or user was added.
            application.UpdateDatabase();
            using (var uow = new UnitOfWork())
            {
                var rol = uow.Query<VendedorRole>().Single(r => r.Name == SecurityStrategy.AdministratorRoleName);
                var admin = uow.Query<Vendedor>().Single(v => v.UserName == "Administrator");
                Assert.True(rol.IsAdministrative);
                // Role and user link each other both ways, and each has exactly this one partner.
                Assert.Same(rol, admin.VendedorRoles.Single());
                Assert.Same(admin, rol.Vendedores.Single());
            }
        }

        [Fact]
        public void LogonAceptaYRechazaSegunUsuarioYContrasena()
        {
            XafApplication application = Anfitrion.Iniciar();
            int idAdmin;
            string nombre = "Vend" + Datos.Numero();
            using (var uow = new UnitOfWork())
            {
                idAdmin = uow.Query<Vendedor>().Single(v => v.UserName == "Administrator").IdVendedor;
                // Iniciar logged on as Administrator with an empty password, so the current user
                // id is that seller's key.
                Assert.Equal(idAdmin, SecuritySystem.CurrentUserId);
                var vendedor = new Vendedor(uow) { UserName = nombre };
                vendedor.SetPassword("vieja");
                // This seller is inactive with an empty password, so only the inactive flag can
                // make the logon below fail.
                new Vendedor(uow) { UserName = nombre + "inactivo", IsActive = false }.SetPassword("");
                uow.CommitChanges();
            }
            Assert.Throws<AuthenticationException>(() => application.Logon("Administrator", "otra"));
            Assert.Throws<AuthenticationException>(() => application.Logon(nombre + "inactivo", ""));
            application.Logon(nombre, "vieja");
            using (var uow = new UnitOfWork())
            {
                var vendedor = uow.Query<Vendedor>().Single(v => v.UserName == nombre);
                Assert.Equal(vendedor.IdVendedor, SecuritySystem.CurrentUserId);
                // In a session opened after the logon, a new quote takes the logged-on seller as
                // the one who quoted it.
                Assert.Same(vendedor, new Cotizacion(uow).CotizadoPor);
                // After this password change only the new password is accepted.
                vendedor.SetPassword("nueva");
                uow.CommitChanges();
            }
            Assert.Throws<AuthenticationException>(() => application.Logon(nombre, "vieja"));
            application.Logon(nombre, "nueva");
            application.Logon("Administrator", "");
        }

        [Fact]
        public void CopiarYNuevoGuardaUnaCopiaDeLaLinea()
        {
            XafApplication application = Anfitrion.Iniciar();
            DetalleCotizacion linea;
            using (var uow = new UnitOfWork())
            {
                // The line is committed before it is shown, because the action refuses an unsaved
                // item, as the last block checks.
                linea = new DetalleCotizacion(uow)
                {
                    CotizacionFK = new Cotizacion(uow) { NumeroCotizacion = Datos.Numero() },
                    VidrioUnoFK = Datos.Vidrio(uow, "FLOAT", "GRIS", "4", 5),
                    VidrioDosFK = Datos.Vidrio(uow, "FLOAT", "BRONCE", "5", 6),
                    CamaraFK = Datos.Camara(uow, 12, 2),
                    Ancho = 700, Alto = 900, Cantidad = 4
                };
                uow.CommitChanges();
            }
            DetalleCotizacion enVista;
            Frame frame = Anfitrion.Mostrar(application, linea, out enVista);
            // DoExecute returns the execution arguments; the created view must be a detail view in
            // edit mode over a separate object space.
            var vista = Assert.IsType<DetailView>(frame.GetAction("Copiar y Nuevo").DoExecute().ShowViewParameters.CreatedView);
            Assert.Equal(ViewEditMode.Edit, vista.ViewEditMode);
            Assert.NotSame(frame.View.ObjectSpace, vista.ObjectSpace);
            // Committing that separate object space is what stores the copy, so its key becomes
            // non-zero and differs from the original's.
            vista.ObjectSpace.CommitChanges();

            var copia = (DetalleCotizacion)vista.CurrentObject;
            Assert.NotEqual(0, copia.IdDetalleCotizacion);
            Assert.NotEqual(linea.IdDetalleCotizacion, copia.IdDetalleCotizacion);
            using (var uow = new UnitOfWork())
            {
                var guardada = uow.GetObjectByKey<DetalleCotizacion>(copia.IdDetalleCotizacion);
                Assert.Equal(linea.CotizacionFK.IdCotizacion, guardada.CotizacionFK.IdCotizacion);
                // The quote now holds two lines: the original and its copy.
                Assert.Equal(2, guardada.CotizacionFK.Detalles.Count);
                Assert.Equal(linea.VidrioUnoFK.IdVidrio, guardada.VidrioUnoFK.IdVidrio);
                Assert.Equal(linea.VidrioDosFK.IdVidrio, guardada.VidrioDosFK.IdVidrio);
                Assert.Equal(linea.CamaraFK.IdCamara, guardada.CamaraFK.IdCamara);
                // The array is double[], so Cantidad 4 is compared as 4.0.
                Assert.Equal(new[] { 700.0, 900.0, 4 }, new[] { guardada.Ancho, guardada.Alto, guardada.Cantidad });
            }

            // A line never committed makes the action show one message box instead of opening a
            // view.
            using (var uow = new UnitOfWork())
            {
                var nueva = new DetalleCotizacion(uow);
                Frame frameNueva = application.ShowView(application.CreateDetailView(application.CreateObjectSpace(), nueva));
                Assert.Equal(new[] { "Se debe guardar el ítem para poder copiarlo" },
                    Anfitrion.Responder(() => frameNueva.GetAction("Copiar y Nuevo").DoExecute()));
            }
        }

        [Fact]
        public void EditarVidriosYCamaraBuscaElProducto()
        {
            XafApplication application = Anfitrion.Iniciar();
            // A fresh number used as glass thickness makes the product description below unique in
            // the shared database.
            string e1 = Datos.Numero().ToString();
            DetalleCotizacion linea;
            Vidrio gris, bronce, otro;
            Camara camara;
            using (var uow = new UnitOfWork())
            {
                linea = new DetalleCotizacion(uow) { Cantidad = 1 };
                gris = Datos.Vidrio(uow, "FLOAT", "GRIS", e1, 5);
                bronce = Datos.Vidrio(uow, "FLOAT", "BRONCE", "4", 6);
                otro = Datos.Vidrio(uow, "FLOAT", "BRONCE", e1 + "9", 6);
                camara = Datos.Camara(uow, 15, 2);
                // The description names the gray e1 glass, the chamber of 15 and the bronze 4
                // glass, in that order.
                new Producto(uow) { Codigo = "DVH" + e1, Descripcion = "DVH F" + e1 + "GR/CAM 15/F4BR" };
                uow.CommitChanges();
            }
            DetalleCotizacion enVista;
            Frame frame = Anfitrion.Mostrar(application, linea, out enVista);
            IObjectSpace os = frame.View.ObjectSpace;
            enVista.Cantidad = 2;
            // With no glass or chamber set, the product code is still null.
            Assert.Null(enVista.CodigoProducto);
            enVista.VidrioUnoFK = (Vidrio)os.GetObject(gris);
            enVista.CamaraFK = (Camara)os.GetObject(camara);
            // Setting the last of the three fields through the view's object space fills
            // CodigoProducto with the stored product's code.
            enVista.VidrioDosFK = (Vidrio)os.GetObject(bronce);
            Assert.Equal("DVH" + e1, enVista.CodigoProducto);
            // A second glass with a thickness no product names clears the code again.
            enVista.VidrioDosFK = (Vidrio)os.GetObject(otro);
            Assert.Null(enVista.CodigoProducto);
        }
    }
}
