/*
 * Adds two buttons to views of Cotizacion objects, and each button works on exactly one selected
 * record. The validation button loads the selected quote into a new object space. When the quote
 * is approved and its client has no Codigo, it emails the SMTP account named in the application
 * settings and tells the user in a message box. After that, isExecuted stops the button from doing
 * anything more. The print button finds the stored report named Cotizacion and opens its preview,
 * filtered to the selected quote's NumeroCotizacion.
 */
using DevExpress.ExpressApp;
using DevExpress.ExpressApp.Actions;
using DevExpress.Persistent.Base;
using Rallelia.MELVARIA.Cotizador.Module.BusinessObjects;
using System;
using System.ComponentModel;
using System.Net.Mail;
using System.Linq;
using System.Windows.Forms;
using System.Configuration;
using DevExpress.Data.Filtering;
using DevExpress.ExpressApp.ReportsV2;
using DevExpress.Persistent.BaseImpl;
using Rallelia.MELVARIA.Cotizador.Module.MELVARIA;

namespace Rallelia.MELVARIA.Cotizador.Module.Controllers
{
    public class CotizacionController : ViewController
    {
        /// <summary>
        /// Set only after the notification email has been sent. While it is true,
        /// validarCotizacion_Execute skips all its work without any message, so one controller
        /// instance sends at most one email.
        /// </summary>
        private bool isExecuted = false;
        private System.ComponentModel.IContainer components = null;

        public CotizacionController()
        {
            // Set Target of the controller
            TargetObjectType = typeof(Cotizacion);

            // Create a simple button that validates an approved cotizacion
            SimpleAction validarCotizacionSimpleAction = new SimpleAction(this, "Validar Cotización", PredefinedCategory.Edit);
            // RequireSingleObject keeps the action disabled unless exactly one object is selected,
            // which is what lets both handlers read e.SelectedObjects[0] without checking the
            // count.
            validarCotizacionSimpleAction.SelectionDependencyType = SelectionDependencyType.RequireSingleObject;
            validarCotizacionSimpleAction.ImageName = "Action_Grant";
            validarCotizacionSimpleAction.Execute += validarCotizacion_Execute;

            // Create a simple button that previews the cotizacion report
            SimpleAction reporteCotizacionSimpleAction = new SimpleAction(this, "Imprimir reporte personalizado", PredefinedCategory.Edit);
            reporteCotizacionSimpleAction.SelectionDependencyType = SelectionDependencyType.RequireSingleObject;
            reporteCotizacionSimpleAction.ImageName = "Action_Printing_Preview";
            reporteCotizacionSimpleAction.Execute += reporteCotizacion_Execute;
        }
        private void validarCotizacion_Execute(Object sender, SimpleActionExecuteEventArgs e)
        {
            try
            {
                if (!isExecuted)
                {
                    Cloner clonador = new Cloner();

                    IObjectSpace objectSpace = this.Application.CreateObjectSpace();

                    object selectedObject = objectSpace.GetObject(e.SelectedObjects[0]);

                    Cotizacion cotizacion = (Cotizacion)clonador.CloneTo(selectedObject, typeof(Cotizacion));
                    if (cotizacion != null)
                    {
                        // The state is compared by its description text, which must be exactly
                        // "Aprobado". A null EstadoFK throws and lands in the catch, which shows
                        // the same message as a quote that is not approved.
                        if (cotizacion.EstadoFK.Descripcion == "Aprobado")
                        {

                            // When no client is assigned, nothing happens and no message is shown.
                            if (cotizacion.ClienteFK != null) // con estos ifs ya es suficiente para andar
                            {
                                // A null Codigo is what triggers the notice; ImportadorClientes
                                // stores null here when the imported code cell is empty.
                                if (cotizacion.ClienteFK.Codigo == null)
                                {
                                    // All four SMTP values come from the appSettings section of
                                    // the application configuration. A port that is not numeric
                                    // makes Convert.ToInt32 throw, and the user then sees the
                                    // not-approved message from the catch.
                                    string server = System.Configuration.ConfigurationSettings.AppSettings["SMTP_Servidor"];
                                    string port = System.Configuration.ConfigurationSettings.AppSettings["SMTP_Port"];
                                    string userName = System.Configuration.ConfigurationSettings.AppSettings["SMTP_UserName"];
                                    string password = System.Configuration.ConfigurationSettings.AppSettings["SMTP_Password"];

                                    var client = new SmtpClient(server, Convert.ToInt32(port));
                                    client.UseDefaultCredentials = false;
                                    client.Credentials = new System.Net.NetworkCredential(userName, password);
                                    client.DeliveryMethod = SmtpDeliveryMethod.Network;
                                    client.EnableSsl = true;

                                    MailMessage mailMessage = new MailMessage();
                                    mailMessage.From = new MailAddress(userName);
                                    // Sender and recipient are both the configured SMTP user name,
                                    // so the notice goes to the same account that sends it.
                                    mailMessage.To.Add(new MailAddress(userName));
                                    mailMessage.Subject = "Cotizador - AVISO CLIENTE";
                                    mailMessage.IsBodyHtml = true;
                                    // The HTML body joins the quoting user's UserName and the
                                    // client's RazonSocial inside bold tags; a null CotizadoPor
                                    // throws here.
                                    mailMessage.Body = "<p>El usuario <b>" + cotizacion.CotizadoPor.UserName + "</b> está intentando cotizarle al cliente <b>" + cotizacion.ClienteFK.RazonSocial + "</b>.</p>";

                                    client.Send(mailMessage);
                                    MessageBox.Show("El cliente al que intenta cotizar no tiene código asociado. Se ha enviado un mail al administrador para poder cotizar.");

                                    // Set only after Send returns, so a failed send leaves the
                                    // flag false and the button can be used again.
                                    isExecuted = true;
                                }
                                else
                                {
                                    MessageBox.Show("El cliente existe.");
                                }
                            }
                        }
                        else
                        {
                            MessageBox.Show("Sólo se pueden validar cotizaciones que estén guardadas y con estado aprobado.");
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any failure in the validation, including an SMTP error, is reported with this
                // one message.
                MessageBox.Show("Sólo se pueden validar cotizaciones que estén guardadas y con estado aprobado.");
            }
        }

        private void reporteCotizacion_Execute(Object sender, SimpleActionExecuteEventArgs e)
        {
            try
            {
                IObjectSpace os = ReportDataProvider.ReportObjectSpaceProvider.CreateObjectSpace(typeof(ReportDataV2));
                Cotizacion cotizacion = os.GetObject(e.SelectedObjects[0]) as Cotizacion;
                // The report is picked by its DisplayName being exactly Cotizacion.
                IReportDataV2 portadaReport = os.FindObject<ReportDataV2>(CriteriaOperator.Parse("[DisplayName] = 'Cotizacion'"));
                string handle = ReportDataProvider.ReportsStorage.GetReportContainerHandle(portadaReport);
                ReportServiceController controller = Frame.GetController<ReportServiceController>();
                // Without a ReportServiceController in the current frame, no preview opens and no
                // message appears.
                if (controller != null)
                {
                    // The filter is built as text from the quote number. For example, quote 125
                    // gives the criteria NumeroCotizacion = 125, and the preview shows only that
                    // quote.
                    CriteriaOperator criteria = CriteriaOperator.Parse(String.Format("NumeroCotizacion = {0}", cotizacion.NumeroCotizacion));

                    controller.ShowPreview(handle, criteria);

                }
            }catch(Exception ex)
            {
                // Any failure is rethrown as a plain Exception that carries only the original
                // message.
                throw new Exception(ex.Message);
            }
        }

        protected override void OnActivated()
        {
            base.OnActivated();            
            // Perform various tasks depending on the target View.
        }
        protected override void OnViewControlsCreated()
        {
            base.OnViewControlsCreated();
            // Access and customize the target View control.
        }
        protected override void OnDeactivated()
        {
            base.OnDeactivated();
            // Unsubscribe from previously subscribed events and release other references and resources.
        }
        protected override void Dispose(bool disposing)
        {
            // The container exists only after InitializeComponent has assigned it; otherwise only
            // the base class disposes.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
#region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
#endregion
    }
}
