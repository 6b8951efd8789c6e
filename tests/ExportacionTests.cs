/*
 * Checks the Exportar and Exportar todas actions, which write the lines of approved quotes to a
 * file picked in a save dialog and then set those quotes' Sincronizado date. Each test instance
 * switches the thread culture to es-ES and picks a unique temp file path; Dispose restores the
 * culture and deletes the file. Cotizacion builds a quote with two lines, and Linea rebuilds the
 * exact text the export should write for each line, so the file can be compared line by line.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using DevExpress.ExpressApp;
using DevExpress.Xpo;
using Rallelia.MELVARIA.Cotizador.Module.BusinessObjects;
using Rallelia.MELVARIA.Cotizador.Module.Logic;
using Rallelia.MELVARIA.Cotizador.Module.MELVARIA;
using Xunit;

namespace Cotizador.Tests
{
    /// <summary>Runs under a culture whose DateTime.ToString() starts "dd/MM/yyyy", as the export expects.</summary>
    public class ExportacionTests : IDisposable
    {
        /// <summary>
        /// Culture at construction, which Dispose restores.
        /// </summary>
        readonly CultureInfo cultura = Thread.CurrentThread.CurrentCulture;
        readonly string archivo = Path.Combine(Path.GetTempPath(), "cotizaciones-" + Guid.NewGuid() + ".csv");

        public ExportacionTests() { Thread.CurrentThread.CurrentCulture = new CultureInfo("es-ES"); }

        public void Dispose()
        {
            Thread.CurrentThread.CurrentCulture = cultura;
            // File.Delete does not throw when the file is absent, as after a cancelled export.
            File.Delete(archivo);
        }

        static Cotizacion Cotizacion(Session s, Vendedor vendedor, string estado)
        {
            var cot = new Cotizacion(s)
            {
                NumeroCotizacion = Datos.Numero(), VendedorFK = vendedor, EstadoFK = new Estado(s) { Descripcion = estado },
                ClienteFK = new Cliente(s) { RazonSocial = "Cliente", Codigo = "C" + Datos.Numero() },
                FechaEmision = new DateTime(2024, 3, 5, 10, 0, 0), FechaEstimada = new DateTime(2024, 4, 10)
            };
            var camara = Datos.Camara(s, 12, 2);
            // Only the first line's chamber has a glue and only that line has a border, so the two
            // lines cover both the filled and the empty flag fields.
            camara.PegamentoFK = new Pegamento(s) { IdPegamento = Datos.Numero(), Descripcion = "Silicona" };
            new DetalleCotizacion(s) { CotizacionFK = cot, VidrioUnoFK = Datos.Vidrio(s, "FLOAT", "GRIS", "4", 1), VidrioDosFK = Datos.Vidrio(s, "FLOAT", "GRIS", "4", 1), CamaraFK = camara, BordeFK = new Borde(s) { Descripcion = "Templado" }, Ancho = 1200, Alto = 800, Cantidad = 2 };
            // The second line has a single glass and a different chamber.
            new DetalleCotizacion(s) { CotizacionFK = cot, VidrioUnoFK = Datos.Vidrio(s, "FLOAT", "GRIS", "4", 1), CamaraFK = Datos.Camara(s, 9, 2), Ancho = 300, Alto = 400, Cantidad = 5 };
            return cot;
        }

        /// <summary>The line the export writes for a quote line: 13 tab-separated fields, quoted since they hold the separator.</summary>
        static string Linea(Cotizacion cot, DetalleCotizacion d)
        {
            // S marks a chamber with glue and T a line with a border; otherwise the field is
            // empty.
            string pegamento = d.CamaraFK.PegamentoFK == null ? "" : "S", borde = d.BordeFK == null ? "" : "T";
            // The date fields are fixed strings matching the dates set in Cotizacion in two-digit
            // form, and the numbers format under the current es-ES culture.
            return "\"" + string.Join("\t", cot.NumeroCotizacion, d.IdDetalleCotizacion, cot.ClienteFK.Codigo, "05/03/24", d.Codigo, d.AreaUnitaria,
                d.AreaUnitariaFACT, "10/04/24", d.Cantidad, d.Alto, d.Ancho, pegamento, borde) + "\"";
        }

        [Fact]
        public void ExportarEscribeUnaLineaPorDetalleSoloSiEstaAprobada()
        {
            XafApplication application = Anfitrion.Iniciar();
            Cotizacion aprobada, rechazada;
            using (var uow = new UnitOfWork())
            {
                aprobada = Cotizacion(uow, null, "Aprobado");
                rechazada = Cotizacion(uow, null, "Rechazado");
                uow.CommitChanges();
            }
            Cotizacion enVista;
            Frame frame = Anfitrion.Mostrar(application, aprobada, out enVista);
            // Responder types the temp path into the save dialog and confirms it.
            Assert.Equal(new[] { "Los datos fueron exportados correctamente" }, Anfitrion.Responder(() => frame.GetAction("Exportar").DoExecute(), archivo));
            // One line per detail, ordered by detail key.
            Assert.Equal(aprobada.Detalles.OrderBy(d => d.IdDetalleCotizacion).Select(d => Linea(aprobada, d)), File.ReadAllLines(archivo));

            File.Delete(archivo);
            // With no path Responder cancels the dialog, and the export reports the cancellation.
            Assert.Equal(new[] { "Se canceló la exportación" }, Anfitrion.Responder(() => Anfitrion.Mostrar(application, aprobada, out enVista).GetAction("Exportar").DoExecute()));
            // A rejected quote is refused before any file is written, even with a path given.
            Assert.Equal(new[] { "No se permite exportar cotizaciones que no fueron aprobadas" },
                Anfitrion.Responder(() => Anfitrion.Mostrar(application, rechazada, out enVista).GetAction("Exportar").DoExecute(), archivo));
            Assert.False(File.Exists(archivo));
            using (var uow = new UnitOfWork())
            {
                // Only the exported quote has Sincronizado set; the rejected one keeps
                // default(DateTime).
                Assert.NotEqual(default(DateTime), uow.GetObjectByKey<Cotizacion>(aprobada.IdCotizacion).Sincronizado);
                Assert.Equal(default(DateTime), uow.GetObjectByKey<Cotizacion>(rechazada.IdCotizacion).Sincronizado);
            }
        }

        [Fact]
        public void ExportarTodasSoloLasAprobadasDelVendedor()
        {
            XafApplication application = Anfitrion.Iniciar();
            string nombre = "Exportador" + Datos.Numero();
            Cotizacion[] aprobadas;
            Cotizacion rechazada;
            using (var uow = new UnitOfWork())
            {
                // A new seller with an empty password, so the test can log on as that seller.
                var vendedor = new Vendedor(uow) { UserName = nombre };
                vendedor.SetPassword("");
                aprobadas = new[] { Cotizacion(uow, vendedor, "Aprobado"), Cotizacion(uow, vendedor, "Aprobado") };
                rechazada = Cotizacion(uow, vendedor, "Rechazado");
                uow.CommitChanges();
            }
            application.Logon(nombre, "");
            Cotizacion enVista;
            // The shown quote is the rejected one; cancelling the dialog leaves every approved
            // quote without a Sincronizado date.
            Frame frame = Anfitrion.Mostrar(application, rechazada, out enVista);
            Assert.Equal(new[] { "Se canceló la exportación" }, Anfitrion.Responder(() => frame.GetAction("Exportar todas").DoExecute()));
            using (var uow = new UnitOfWork())
                Assert.All(aprobadas, c => Assert.Equal(default(DateTime), uow.GetObjectByKey<Cotizacion>(c.IdCotizacion).Sincronizado));
            Anfitrion.Responder(() => frame.GetAction("Exportar todas").DoExecute(), archivo);
            // Lines of both approved quotes in array order, then by detail key; the rejected
            // quote's lines are absent.
            Assert.Equal(aprobadas.SelectMany(c => c.Detalles.OrderBy(d => d.IdDetalleCotizacion).Select(d => Linea(c, d))), File.ReadAllLines(archivo));
            using (var uow = new UnitOfWork())
            {
                Assert.All(aprobadas, c => Assert.NotEqual(default(DateTime), uow.GetObjectByKey<Cotizacion>(c.IdCotizacion).Sincronizado));
                Assert.Equal(default(DateTime), uow.GetObjectByKey<Cotizacion>(rechazada.IdCotizacion).Sincronizado);
            }
        }

        [Fact]
        public void CambiarFormatoFechasDejaDiaMesYAnioCorto()
        {
            // Drops the time of day and keeps only the last two digits of the year.
            Assert.Equal("05/03/24", Exportacion.cambiarFormatoFechas(new DateTime(2024, 3, 5, 10, 0, 0)));
            Assert.Equal("31/12/99", Exportacion.cambiarFormatoFechas(new DateTime(1999, 12, 31)));
        }
    }
}
