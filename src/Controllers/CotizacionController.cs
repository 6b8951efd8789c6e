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
        private bool isExecuted = false;
        private System.ComponentModel.IContainer components = null;

        public CotizacionController()
        {
            // Set Target of the controller
            TargetObjectType = typeof(Cotizacion);

            // Create a simple button that aprove a cotizacion
            SimpleAction aprobarCotizacionSimpleAction = new SimpleAction(this, "Validar Cotización", PredefinedCategory.Edit);
            aprobarCotizacionSimpleAction.SelectionDependencyType = SelectionDependencyType.RequireSingleObject;
            aprobarCotizacionSimpleAction.ImageName = "Action_Grant";
            aprobarCotizacionSimpleAction.Execute += action_Execute;
            // Set Target of the controller
            TargetObjectType = typeof(Cotizacion);

            // Create a simple button that previews the cotizacion report
            SimpleAction reporteCotizacionSimpleAction = new SimpleAction(this, "Imprimir reporte personalizado", PredefinedCategory.Edit);
            reporteCotizacionSimpleAction.SelectionDependencyType = SelectionDependencyType.RequireSingleObject;
            reporteCotizacionSimpleAction.ImageName = "Action_Printing_Preview";
            reporteCotizacionSimpleAction.Execute += action_Execute3;
        }
        private void action_Execute(System.Object sender, DevExpress.ExpressApp.Actions.SimpleActionExecuteEventArgs e)
        {
            try
            {
                if (!isExecuted)
                {
                    Cloner Clonador = new Cloner();

                    IObjectSpace objs = this.Application.CreateObjectSpace();

                    object selectedObject = objs.GetObject(e.SelectedObjects[0]);

                    object clonedObject = Clonador.CloneTo(selectedObject, typeof(Cotizacion));
                    Cotizacion cotizacion = (Cotizacion)clonedObject;
                    if (cotizacion != null)
                    {
                        if (cotizacion.EstadoFK.Descripcion == "Aprobado")
                        {

                            if (cotizacion.ClienteFK != null) // con estos ifs ya es suficiente para andar
                            {
                                if (cotizacion.ClienteFK.Codigo == null)
                                {
                                    string SMTP_Server = System.Configuration.ConfigurationSettings.AppSettings["SMTP_Servidor"];
                                    string SMTP_Port = System.Configuration.ConfigurationSettings.AppSettings["SMTP_Port"];
                                    string SMTP_UserName = System.Configuration.ConfigurationSettings.AppSettings["SMTP_UserName"];
                                    string SMTP_Password = System.Configuration.ConfigurationSettings.AppSettings["SMTP_Password"];

                                    var client = new SmtpClient(SMTP_Server, Convert.ToInt32(SMTP_Port));
                                    client.UseDefaultCredentials = false;
                                    client.Credentials = new System.Net.NetworkCredential(SMTP_UserName, SMTP_Password);
                                    client.DeliveryMethod = SmtpDeliveryMethod.Network;
                                    client.EnableSsl = true;

                                    MailMessage mailMessage = new MailMessage();
                                    mailMessage.From = new MailAddress(SMTP_UserName);
                                    mailMessage.To.Add(new MailAddress(SMTP_UserName));
                                    mailMessage.Subject = "Cotizador - AVISO CLIENTE";
                                    mailMessage.IsBodyHtml = true;
                                    mailMessage.Body = "<p>El usuario <b>" + cotizacion.CotizadoPor.UserName + "</b> está intentando cotizarle al cliente <b>" + cotizacion.ClienteFK.RazonSocial + "</b>.</p>";

                                    client.Send(mailMessage);
                                    MessageBox.Show("El cliente al que intenta cotizar no tiene código asociado. Se ha enviado un mail al administrador para poder cotizar.");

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
                MessageBox.Show("Sólo se pueden validar cotizaciones que estén guardadas y con estado aprobado.");
            }
        }

        private void action_Execute3(System.Object sender, DevExpress.ExpressApp.Actions.SimpleActionExecuteEventArgs e)
        {
            try
            {
                IObjectSpace os = DevExpress.ExpressApp.ReportsV2.ReportDataProvider.ReportObjectSpaceProvider.CreateObjectSpace(typeof(ReportDataV2));
                Cotizacion cotizacion = os.GetObject(e.SelectedObjects[0]) as Cotizacion;
                IReportDataV2 portadaReport = os.FindObject<ReportDataV2>(CriteriaOperator.Parse("[DisplayName] = 'Cotizacion'"));
                string handle = ReportDataProvider.ReportsStorage.GetReportContainerHandle(portadaReport);
                ReportServiceController controller = Frame.GetController<ReportServiceController>();
                if (controller != null)
                {
                    CriteriaOperator cO = CriteriaOperator.Parse(String.Format("NumeroCotizacion = {0}", cotizacion.NumeroCotizacion));

                    controller.ShowPreview(handle, cO);

                }
            }catch(Exception ex)
            {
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
