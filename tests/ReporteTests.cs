/*
 * Drives the custom report print action in an XAF application and checks what it writes to the
 * console. The test shows one quotation, prints once before and once after a Cotizacion report
 * definition exists, and expects the output to be filtered to the quotation on view.
 */
using System;
using System.IO;
using DevExpress.ExpressApp;
using DevExpress.Persistent.BaseImpl;
using DevExpress.Xpo;
using Rallelia.MELVARIA.Cotizador.Module.MELVARIA;
using Xunit;

namespace Cotizador.Tests
{
    public class ReporteTests
    {
        /// <summary>Runs the action and returns what it printed to standard output, and what it threw.</summary>
        static string Imprimir(Frame frame, out Exception error)
        {
            // Console.Out is swapped for a StringWriter and restored in finally, so an action that
            // throws still leaves the console as it was.
            TextWriter salida = Console.Out;
            var texto = new StringWriter();
            Console.SetOut(texto);
            error = null;
            try { frame.GetAction("Imprimir reporte personalizado").DoExecute(); }
            catch (Exception ex) { error = ex; }
            finally { Console.SetOut(salida); }
            return texto.ToString();
        }

        [Fact]
        public void ImprimirReporteMuestraSoloLaCotizacionElegida()
        {
            XafApplication application = Anfitrion.Iniciar();
            int numero = Datos.Numero();
            Cotizacion siete, ocho;
            using (var uow = new UnitOfWork())
            {
                siete = new Cotizacion(uow) { NumeroCotizacion = numero, Obra = "Obra siete" };
                ocho = new Cotizacion(uow) { NumeroCotizacion = numero + 1, Obra = "Obra ocho" };
                uow.CommitChanges();
            }
            Cotizacion enVista;
            Frame frame = Anfitrion.Mostrar(application, siete, out enVista);
            Exception error;
            // With no report definition stored, the action prints nothing and throws.
            Assert.Equal("", Imprimir(frame, out error));
            Assert.NotNull(error);

            using (var uow = new UnitOfWork())
            {
                // A stored report whose DataType is Cotizacion gives the action a report to find.
                new ReportDataV2(uow) { DisplayName = "Cotizacion", DataType = typeof(Cotizacion) };
                uow.CommitChanges();
            }
            string[] vista = Imprimir(frame, out error).Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Null(error);
            Assert.Equal("Report: Cotizacion", vista[0]);
            // The criteria uses the shown quotation's number, so the second quotation, numbered
            // one higher, is left out, leaving three lines: name, criteria and one data row.
            Assert.Equal("Criteria: NumeroCotizacion = " + numero, vista[1]);
            Assert.Equal(3, vista.Length);
            Assert.Contains("IdCotizacion=" + siete.IdCotizacion + ";", vista[2]);
            Assert.Contains("Obra=Obra siete;", vista[2]);
        }
    }
}
