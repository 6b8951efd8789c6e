/*
 * Checks the two validation actions that send a mail notice when a quote line's product or a
 * quote's client code is missing. Ejecutar runs an action through Anfitrion.Responder and compares
 * the mailbox folder's .eml files before and after, so it returns only the messages sent during
 * that action. Cabecera, Cuerpo and Remitente then read headers and body straight from the raw
 * message text. The tests need each sent message written as a file into that folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DevExpress.ExpressApp;
using DevExpress.Xpo;
using Rallelia.MELVARIA.Cotizador.Module.BusinessObjects;
using Rallelia.MELVARIA.Cotizador.Module.MELVARIA;
using Xunit;

namespace Cotizador.Tests
{
    /// <summary>Needs the SMTP stand-in started (stubs/smtp/start.sh), which writes each message to the folder below.</summary>
    public class CorreoTests
    {
        /// <summary>
        /// Expected inside both the From and To headers of every notice.
        /// </summary>
        const string Usuario = "avisos@cotizador.test";
        /// <summary>
        /// Taken from the SMTP_MAILDIR environment variable when it is set, otherwise a fixed temp
        /// folder.
        /// </summary>
        static readonly string Buzon = Environment.GetEnvironmentVariable("SMTP_MAILDIR") ?? "/tmp/cotizador-mail";

        /// <summary>Runs the action and returns the message box texts and the raw messages that arrived meanwhile.</summary>
        static List<string> Ejecutar(Frame frame, string accion, out List<string> correos)
        {
            // File names present before the action; a file counts as a new message only if absent
            // here, so mail from earlier tests is ignored.
            var antes = new HashSet<string>(Directory.GetFiles(Buzon, "*.eml"));
            List<string> mensajes = Anfitrion.Responder(() => frame.GetAction(accion).DoExecute());
            correos = Directory.GetFiles(Buzon, "*.eml").Where(f => !antes.Contains(f)).Select(File.ReadAllText).ToList();
            return mensajes;
        }

        /// <summary>The header's value; the body decoded from base64, which the module's HTML notices use.</summary>
        static string Cabecera(string correo, string nombre)
        {
            // Splits on CRLF and returns the rest of the first line that begins with the name and
            // a colon-space; a missing header makes First throw InvalidOperationException.
            return correo.Split(new[] { "\r\n" }, StringSplitOptions.None).First(l => l.StartsWith(nombre + ": ")).Substring(nombre.Length + 2);
        }

        static string Cuerpo(string correo)
        {
            // The body starts after the first blank line that ends the headers; it is decoded from
            // base64 as UTF-8 only when the transfer encoding header says base64.
            string cuerpo = correo.Substring(correo.IndexOf("\r\n\r\n") + 4).Trim();
            return Cabecera(correo, "Content-Transfer-Encoding") == "base64" ? System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(cuerpo)) : cuerpo;
        }

        static void Remitente(string correo, string asunto)
        {
            Assert.Equal(asunto, Cabecera(correo, "Subject"));
            // Contains rather than Equal, so a display name or angle brackets around the address
            // still match.
            Assert.Contains(Usuario, Cabecera(correo, "From"));
            Assert.Contains(Usuario, Cabecera(correo, "To"));
        }

        [Fact]
        public void ValidarDetalleAvisaPorCorreoSiElProductoNoExiste()
        {
            XafApplication application = Anfitrion.Iniciar();
            // A unique glass thickness, so only the product created below can match a line built
            // with it.
            string e1 = Datos.Numero().ToString();
            DetalleCotizacion sinProducto, conProducto;
            using (var uow = new UnitOfWork())
            {
                var cot = new Cotizacion(uow) { NumeroCotizacion = Datos.Numero() };
                var camara = Datos.Camara(uow, 20, 3);
                sinProducto = new DetalleCotizacion(uow) { CotizacionFK = cot, VidrioUnoFK = Datos.Vidrio(uow, "FLOAT", "GRIS", e1, 1), VidrioDosFK = Datos.Vidrio(uow, "FLOAT", "INCOLORO", "4", 1), CamaraFK = camara, Cantidad = 1 };
                conProducto = new DetalleCotizacion(uow) { CotizacionFK = cot, VidrioUnoFK = Datos.Vidrio(uow, "FLOAT", "BRONCE", e1, 1), VidrioDosFK = Datos.Vidrio(uow, "FLOAT", "INCOLORO", "4", 1), CamaraFK = camara, Cantidad = 1 };
                // This description fits conProducto (bronze e1, chamber 20, colourless 4), not
                // sinProducto, whose first glass is gray.
                new Producto(uow) { Codigo = "P" + e1, Descripcion = "DVH F" + e1 + "BR/CAM 20/F4INC" };
                uow.CommitChanges();
            }
            DetalleCotizacion enVista;
            Frame frame = Anfitrion.Mostrar(application, sinProducto, out enVista);
            List<string> correos;
            // The line without a product gives exactly one message box and exactly one mail.
            Assert.Equal(new[] { "El producto que intenta cotizar no existe. Se envió un mail al administrador." }, Ejecutar(frame, "Validar detalle", out correos));
            string correo = Assert.Single(correos);
            Remitente(correo, "Cotizador - AVISO PRODUCTO");
            string cuerpo = Cuerpo(correo);
            // The body names the logged-on user in bold, then the first glass, chamber and second
            // glass descriptions joined by spaces.
            Assert.Contains("<b>Administrator</b>", cuerpo);
            Assert.Contains(sinProducto.VidrioUnoFK.DescripcionCompleta + " " + sinProducto.CamaraFK.Descripcion + " " + sinProducto.VidrioDosFK.DescripcionCompleta, cuerpo);
            // A second run on the same line raises no message box and sends no mail.
            Assert.Empty(Ejecutar(frame, "Validar detalle", out correos));
            Assert.Empty(correos);

            frame = Anfitrion.Mostrar(application, conProducto, out enVista);
            Assert.Equal(new[] { "El producto se encuentra cargado en nuestra base de datos." }, Ejecutar(frame, "Validar detalle", out correos));
            Assert.Empty(correos);

            using (var uow = new UnitOfWork())
            {
                // A line with no saved quote is refused with its own message, and no mail goes
                // out.
                frame = application.ShowView(application.CreateDetailView(application.CreateObjectSpace(), new DetalleCotizacion(uow)));
                Assert.Equal(new[] { "Se debe guardar la Cotización asociada al detalle para poder realizar la validación" }, Ejecutar(frame, "Validar detalle", out correos));
                Assert.Empty(correos);
            }
        }

        [Fact]
        public void ValidarCotizacionAvisaPorCorreoSiElClienteNoTieneCodigo()
        {
            XafApplication application = Anfitrion.Iniciar();
            Cotizacion sinCodigo, conCodigo, cotizada;
            using (var uow = new UnitOfWork())
            {
                // Both quotes share one Aprobado state; cotizada gets a Cotizado state and the
                // same client without code.
                var aprobado = new Estado(uow) { Descripcion = "Aprobado" };
                // The numbered business name makes the client named in the mail body unique.
                sinCodigo = new Cotizacion(uow) { EstadoFK = aprobado, ClienteFK = new Cliente(uow) { RazonSocial = "Sin Codigo " + Datos.Numero() } };
                conCodigo = new Cotizacion(uow) { EstadoFK = aprobado, ClienteFK = new Cliente(uow) { RazonSocial = "Con Codigo", Codigo = "C1" } };
                cotizada = new Cotizacion(uow) { EstadoFK = new Estado(uow) { Descripcion = "Cotizado" }, ClienteFK = sinCodigo.ClienteFK };
                uow.CommitChanges();
            }
            Cotizacion enVista;
            List<string> correos;
            Assert.Equal(new[] { "El cliente al que intenta cotizar no tiene código asociado. Se ha enviado un mail al administrador para poder cotizar." },
                Ejecutar(Anfitrion.Mostrar(application, sinCodigo, out enVista), "Validar Cotización", out correos));
            string correo = Assert.Single(correos);
            Remitente(correo, "Cotizador - AVISO CLIENTE");
            Assert.Contains("<b>Administrator</b>", Cuerpo(correo));
            Assert.Contains("<b>" + sinCodigo.ClienteFK.RazonSocial + "</b>", Cuerpo(correo));

            // A client with a code gets only a confirming message and no mail.
            Assert.Equal(new[] { "El cliente existe." }, Ejecutar(Anfitrion.Mostrar(application, conCodigo, out enVista), "Validar Cotización", out correos));
            Assert.Empty(correos);
            // cotizada also has a client without code, yet only the state message appears and no
            // mail goes out, so the state check runs first.
            Assert.Equal(new[] { "Sólo se pueden validar cotizaciones que estén guardadas y con estado aprobado." },
                Ejecutar(Anfitrion.Mostrar(application, cotizada, out enVista), "Validar Cotización", out correos));
            Assert.Empty(correos);
        }
    }
}
