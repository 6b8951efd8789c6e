/*
 * Adds two single-selection actions to views of quote detail items, and keeps each changed
 * detail's product code in step with the product catalogue. "Copiar y Nuevo" copies the selected
 * detail into a fresh object space and opens the copy in an editable detail view. "Validar
 * detalle" copies the selected detail the same way. If the copy has no product code, it mails a
 * notice through the SMTP server named in the app settings and shows a message.
 * ObjectSpace_ObjectChanged runs while the controller is active, and also on the validation's own
 * object space; it looks up a product whose description contains the detail's typed code and fills
 * or clears CodigoProducto.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Net.Mail;
using System.Reflection;
using System.Security.Authentication;
using System.Windows.Forms;
using DevExpress.ExpressApp;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.DC;
using DevExpress.ExpressApp.Editors;
using DevExpress.ExpressApp.Model;
using DevExpress.Persistent.Base;
using DevExpress.Xpo;
using Rallelia.MELVARIA.Cotizador.Module.BusinessObjects;
using Rallelia.MELVARIA.Cotizador.Module.MELVARIA;

namespace Rallelia.MELVARIA.Cotizador.Module.Controllers
{
    public class DetalleCotizacionController : ViewController
    {
        /// <summary>
        /// Last detail seen by ObjectSpace_ObjectChanged. It is overwritten on each change to a
        /// detail and is read only inside that handler.
        /// </summary>
        DetalleCotizacion detalle;
        /// <summary>
        /// Set only after a notice mail has been sent. From then on the validation action does
        /// nothing for the lifetime of this controller instance, so repeated clicks send at most
        /// one mail.
        /// </summary>
        bool isExecuted;
        /// <summary>
        /// Null unless InitializeComponent has run; Dispose releases it only when it is set.
        /// </summary>
        private IContainer components = null;

        public DetalleCotizacionController()
        {
            // Limits activation to views of DetalleCotizacion objects; the change handler compares
            // against this same type.
            TargetObjectType = typeof(DetalleCotizacion);
            SimpleAction clonarDetalle = new SimpleAction(this, "Copiar y Nuevo", PredefinedCategory.Edit);
            // Both handlers read e.SelectedObjects[0], so the actions are enabled only when
            // exactly one object is selected.
            clonarDetalle.SelectionDependencyType = SelectionDependencyType.RequireSingleObject;
            clonarDetalle.ImageName = "MenuBar_CloneObject";
            clonarDetalle.Execute += clonarDetalle_Execute;

            SimpleAction validarDetalle = new SimpleAction(this, "Validar detalle", PredefinedCategory.Edit);
            validarDetalle.SelectionDependencyType = SelectionDependencyType.RequireSingleObject;
            validarDetalle.ImageName = "MenuBar_CloneObject";
            validarDetalle.Execute += validarDetalle_Execute;
        }
        private void clonarDetalle_Execute(Object sender, SimpleActionExecuteEventArgs e)
        {
            try
            {
                // The selected object is first fetched into a new object space, so the copy and
                // its edits stay apart from the current view's object space.
                Cloner dataCloner = new Cloner();
                IObjectSpace objectSpace = Application.CreateObjectSpace();
                object objectToClone = objectSpace.GetObject(e.SelectedObjects[0]);
                object cloneObj = dataCloner.CloneTo(objectToClone, typeof(DetalleCotizacion));
                DetailView detailView = Application.CreateDetailView(objectSpace, cloneObj);
                detailView.ViewEditMode = ViewEditMode.Edit;
                // Handing the view to ShowViewParameters lets the framework display it after the
                // action returns, rather than this code opening a window itself.
                e.ShowViewParameters.CreatedView = detailView;
            }
            catch (Exception) 
            { 
                // Every exception in the copy path ends here with the same save-first message; the
                // exception itself is neither shown nor logged.
                MessageBox.Show("Se debe guardar el ítem para poder copiarlo"); 
            }
        }

        private void validarDetalle_Execute(Object sender, SimpleActionExecuteEventArgs e)
        {
            try 
            {
                if (!isExecuted)
                {
                    Cloner dataCloner = new Cloner();
                    IObjectSpace objectSpace = Application.CreateObjectSpace();
                    // The handler is subscribed before the copy is made, so changes to objects in
                    // this new space can run the product lookup before CodigoProducto is checked
                    // below.
                    objectSpace.ObjectChanged += ObjectSpace_ObjectChanged;
                    object objectToClone = objectSpace.GetObject(e.SelectedObjects[0]);
                    DetalleCotizacion item = (DetalleCotizacion)dataCloner.CloneTo(objectToClone, typeof(DetalleCotizacion));
                    if (item != null)
                    {
                        // Only a copy without a product code triggers the notice; any non-null
                        // code is treated as a product that exists.
                        if (item.CodigoProducto == null)
                        {
                            // SMTP_Port must hold an integer text. Convert.ToInt32 turns a missing
                            // key into 0 and throws on non-numeric text, which lands in the catch
                            // below.
                            string server = System.Configuration.ConfigurationSettings.AppSettings["SMTP_Servidor"];
                            string port = System.Configuration.ConfigurationSettings.AppSettings["SMTP_Port"];
                            string userName = System.Configuration.ConfigurationSettings.AppSettings["SMTP_UserName"];
                            string password = System.Configuration.ConfigurationSettings.AppSettings["SMTP_Password"];
                            SmtpClient smtpClient = new SmtpClient(server, Convert.ToInt32(port));

                            smtpClient.UseDefaultCredentials = false;
                            smtpClient.Credentials = new System.Net.NetworkCredential(userName, password);

                            //SMTP Delivery Method  
                            smtpClient.DeliveryMethod = SmtpDeliveryMethod.Network;

                            // SSL Authentication
                            smtpClient.EnableSsl = true;
                            // The notice is sent from and to the configured SMTP user name, so
                            // that setting must also parse as a mail address; otherwise
                            // MailAddress throws.
                            MailMessage mailMessage = new MailMessage();
                            //Pass From Address  
                            mailMessage.From = new MailAddress(userName);

                            //Pass To Address  
                            mailMessage.To.Add(new MailAddress(userName));
                            //Pass Subject
                            mailMessage.Subject = "Cotizador - AVISO PRODUCTO";
                            //Allow HTML Body
                            mailMessage.IsBodyHtml = true;
                            // The body follows the quote's user and the copy's first glass,
                            // chamber and second glass. A null in any of these references throws,
                            // and the catch below then shows its message about saving the quote.
                            mailMessage.Body = "<p>El usuario <b>" + item.CotizacionFK.CotizadoPor.UserName
                                + "</b> está intentando cotizar el producto <b>" + item.VidrioUnoFK.DescripcionCompleta
                                + " " + item.CamaraFK.Descripcion + " " + item.VidrioDosFK.DescripcionCompleta + "</b>.</p>";
                            // Send blocks until the server answers. A failed send throws before
                            // isExecuted is set, so the action can be tried again.
                            smtpClient.Send(mailMessage);
                            MessageBox.Show("El producto que intenta cotizar no existe. Se envió un mail al administrador.");
                            isExecuted = true;
                        }
                        else
                        {
                            MessageBox.Show("El producto se encuentra cargado en nuestra base de datos.");
                        }
                    }
                }
            }
            catch (Exception) 
            {
                // Configuration, mail and missing-reference failures all end with this same
                // message; no error detail is kept.
                MessageBox.Show("Se debe guardar la Cotización asociada al detalle para poder realizar la validación");
            }
        }

        /// <summary>
        /// Fills CodigoProducto on a changed detail from the products of that detail's session. The
        /// exact type comparison skips changes to other objects, including subclasses of the target
        /// type. For example, a typed code "4+9+4" matches a product described as "DVH 4+9+4
        /// Incoloro" and copies that product's Codigo.
        /// </summary>
        private void ObjectSpace_ObjectChanged(Object sender, ObjectChangedEventArgs e)
        {
            if (e.Object.GetType() == TargetObjectType)
            {
                detalle = (DetalleCotizacion)e.Object;
                // The Where below runs as LINQ to Objects, so every Producto is loaded for each
                // change before matching.
                XPCollection<Producto> productos = new XPCollection<Producto>(detalle.Session);
                // Both texts are lowercased; the first containing description wins, and a blank
                // code matches no product.
                Producto producto = productos.Where(x => !String.IsNullOrWhiteSpace(detalle.CodigoNoPersistente2) && x.Descripcion.ToLower().Contains(detalle.CodigoNoPersistente2.ToLower())).FirstOrDefault();
                // A failed match clears any earlier code, so after each change CodigoProducto
                // reflects only the current typed text.
                if (producto != null)
                {
                    detalle.CodigoProducto = producto.Codigo;
                }
                else
                {
                    detalle.CodigoProducto = null;
                }    
            }
        }

        protected override void OnActivated()
        {
            base.OnActivated();
            // The handler is attached on every activation and detached in OnDeactivated.
            this.ObjectSpace.ObjectChanged += ObjectSpace_ObjectChanged;
        }
        protected override void OnViewControlsCreated()
        {
            base.OnViewControlsCreated();
        }
        protected override void OnDeactivated()
        {
            // Detaching mirrors the subscription in OnActivated, so a controller that is activated
            // again does not end up with the handler attached twice.
            this.ObjectSpace.ObjectChanged -= ObjectSpace_ObjectChanged;
            base.OnDeactivated();
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) 
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
        }
    }
}
