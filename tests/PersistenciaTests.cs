/*
 * Checks that Cotizador business objects survive an XPO round trip. A client with its contact and
 * seller is written in one unit of work and read back through a fresh data layer, once with a
 * thread-safe connection and once with a plain one. The second test covers the many-to-many link
 * between sellers and roles, change notification through an XAF object space, and distinct keys
 * for records committed separately.
 */
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Rallelia.MELVARIA.Cotizador.Module.BusinessObjects;
using Rallelia.MELVARIA.Cotizador.Module.MELVARIA;
using Xunit;

namespace Cotizador.Tests
{
    public class PersistenciaTests
    {
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ClienteConContactoYVendedorSeLeeEnOtraUnidad(bool threadSafe)
        {
            // Each case connects with the database and schema created as needed, once with
            // threadSafe false and once true.
            ConnectionHelper.Connect(AutoCreateOption.DatabaseAndSchema, threadSafe);
            string nombre = "Cliente " + Datos.Numero();
            int idCliente, idContacto, idVendedor;
            using (var uow = new UnitOfWork())
            {
                var vendedor = new Vendedor(uow) { UserName = nombre };
                var cliente = new Cliente(uow) { RazonSocial = nombre, VendedorFK = vendedor };
                var contacto = new Contacto(uow) { Nombre = "Ana " + nombre, ClienteFK = cliente };
                uow.CommitChanges();
                // The keys are read after CommitChanges, and all three are then asserted to be
                // nonzero.
                idCliente = cliente.IdCliente; idContacto = contacto.IdContacto; idVendedor = vendedor.IdVendedor;
            }
            // This unit is disposed without CommitChanges, so its client must not reach the
            // database, as the StartsWith query below checks.
            using (var sinGuardar = new UnitOfWork())
                new Cliente(sinGuardar) { RazonSocial = nombre + " sin guardar" };

            Assert.NotEqual(0, idCliente);
            Assert.NotEqual(0, idContacto);
            Assert.NotEqual(0, idVendedor);
            // A new data layer with AutoCreateOption.None reads what the first unit stored without
            // creating any schema.
            using (var uow = new UnitOfWork(ConnectionHelper.GetDataLayer(AutoCreateOption.None)))
            {
                var cliente = uow.GetObjectByKey<Cliente>(idCliente);
                var vendedor = uow.GetObjectByKey<Vendedor>(idVendedor);
                Assert.Equal(nombre, cliente.RazonSocial);
                // Within one unit of work a key maps to one object, so the reference and the
                // lookup are the same instance.
                Assert.Same(vendedor, cliente.VendedorFK);
                Assert.Equal(new[] { idContacto }, cliente.Contactos.Select(c => c.IdContacto));
                Assert.Same(cliente, cliente.Contactos.Single().ClienteFK);
                Assert.Equal(new[] { cliente }, vendedor.Clientes);
                Assert.Empty(uow.Query<Cliente>().Where(c => c.RazonSocial.StartsWith(nombre + " sin")));
                // A null or nonexistent key yields null rather than an exception.
                Assert.Null(uow.GetObjectByKey<Cliente>(null));
                Assert.Null(uow.GetObjectByKey<Cliente>(-1));
            }
        }

        [Fact]
        public void MuchosAMuchosSeVeDesdeAmbosLadosYSoloCambiosRealesNotifican()
        {
            Datos.Conectar();
            int idVendedor;
            using (var uow = new UnitOfWork())
            {
                var vendedor = new Vendedor(uow) { UserName = "V" + Datos.Numero() };
                vendedor.VendedorRoles.Add(new VendedorRole(uow) { Name = "R" + vendedor.UserName });
                // The association is already visible from the role side before any commit.
                Assert.Equal(vendedor.UserName, vendedor.VendedorRoles.Single().Vendedores.Single().UserName);
                uow.CommitChanges();
                idVendedor = vendedor.IdVendedor;
            }
            using (var uow = new UnitOfWork())
            {
                var vendedor = uow.GetObjectByKey<Vendedor>(idVendedor);
                var rol = vendedor.VendedorRoles.Single();
                Assert.Equal("R" + vendedor.UserName, rol.Name);
                Assert.Same(vendedor, rol.Vendedores.Single());
                int cambios = 0;
                var espacio = new DevExpress.ExpressApp.Xpo.XPObjectSpace(uow);
                espacio.ObjectChanged += (s, e) => cambios++;
                // Assigning the current value raises no ObjectChanged; only a real change counts.
                vendedor.UserName = vendedor.UserName;
                Assert.Equal(0, cambios);
                vendedor.UserName += "x";
                Assert.Equal(1, cambios);
            }
            string tipo = "T" + idVendedor;
            // Two units each commit one TipoVendedor, and the final count checks that they
            // received two distinct keys.
            for (int i = 0; i < 2; i++)
                using (var uow = new UnitOfWork())
                {
                    new TipoVendedor(uow) { Descripcion = tipo + i };
                    uow.CommitChanges();
                }
            using (var uow = new UnitOfWork())
                Assert.Equal(2, uow.Query<TipoVendedor>().Where(t => t.Descripcion.StartsWith(tipo)).Select(t => t.IdTipoVendedor).Distinct().Count());
        }
    }
}
