/*
 * A persisted quotation object shown in XAF, whose money figures are recomputed from its detail
 * lines on every read. Neto sums the lines, ServEntrega adds 6% of Neto when delivery is on,
 * ImpIVA takes 21% of both, and TotalCotizacion adds all three. The contact phone and mail come
 * from the chosen contact, and the delivery place comes from the client. Two actions write detail
 * rows as tab-separated text to a file picked in a save dialog: one exports this quotation, the
 * other exports every approved quotation of its seller. Each then rereads the file to drop the
 * header and stamps Sincronizado. SendMail sends at most one notice per instance when the client
 * has no code.
 */
using DevExpress.ExpressApp;
using DevExpress.ExpressApp.DC;
using DevExpress.ExpressApp.Model;
using DevExpress.Persistent.Base;
using DevExpress.ExpressApp.ConditionalAppearance;
using System;
using System.Linq;
using DevExpress.ExpressApp.SystemModule;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using System.Windows.Forms;
using DevExpress.XtraPrintingLinks;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using System.Collections.Generic;
using Rallelia.MELVARIA.Cotizador.Module.BusinessObjects;
using DevExpress.XtraPrinting;
using Rallelia.MELVARIA.Cotizador.Module.Logic;
using System.Data.Odbc;
using DevExpress.ExpressApp.ReportsV2;
using System.Data.SqlClient;

namespace Rallelia.MELVARIA.Cotizador.Module.MELVARIA
{
    /// <summary>
    /// Each list filter keeps quotations whose seller's IdVendedor equals the logged-in user's id.
    /// Three of them also match the state by its Descripcion text, so a state record with different
    /// text falls out of those filters.
    /// </summary>
    [DefaultClassOptions]
    [Persistent("Cotizaciones")]
    [ModelDefault("Caption", "Cotizaciones")]
    [NavigationItem("Default")]
    [XafDefaultProperty("Descripcion")]
    [ListViewFilter("Todas", "[VendedorFK.IdVendedor] = CurrentUserId()")]
    [ListViewFilter("Aprobadas", "[VendedorFK.IdVendedor] = CurrentUserId() && [EstadoFK.Descripcion] = 'Aprobado'")]
    [ListViewFilter("Cotizadas", "[VendedorFK.IdVendedor] = CurrentUserId() && [EstadoFK.Descripcion] = 'Cotizado'")]
    [ListViewFilter("Rechazadas", "[VendedorFK.IdVendedor] = CurrentUserId() && [EstadoFK.Descripcion] = 'Rechazado'")]
    [ImageName("BO_Document")]
    public class Cotizacion : XPLiteObject
    {
        /// <summary>
        /// The getters of Neto, ServEntrega, ImpIVA, TotalCotizacion, TelefonoContacto,
        /// MailContacto and FechaEmisionString compute their values instead of returning these
        /// fields. The fields only hold what the setters store.
        /// </summary>
        private int fIdCotizacion;
        private string fDescripcion;
        private int fNumeroCotizacion;
        private DateTime fFechaEmision;
        private string fFechaEmisionString;
        private Cliente fClienteFK;
        private Contacto fContacto;
        private string fTelefonoContacto;
        private string fMailContacto;
        private string fLugarEntrega;
        private string fObra;
        private Vendedor fVendedorFK;
        private Vendedor fCotizadoPor;
        private DateTime fFechaEstimada;
        private string fObservaciones;
        private Estado fEstadoFK;
        private DateTime fSincronizado;
        private double fNeto;
        private bool fHayServicioEntrega;
        private double fServEntrega;
        private double fImpIVA;
        private double fTotalCotizacion;

        /// <summary>
        /// XPO builds objects through this session constructor, both for new objects and for ones
        /// loaded from the database.
        /// </summary>
        public Cotizacion(Session session)
            : base(session)
        {
           
        }
        /// <summary>
        /// AfterConstruction runs for newly created objects, not for loaded ones, so CotizadoPor is
        /// filled in once, when the quotation is created.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
            // The security user id is used as a Vendedor key, so users and sellers must share ids.
            // If no seller has that key, the lookup yields null and CotizadoPor stays empty.
            CotizadoPor = Session.GetObjectByKey<Vendedor>(SecuritySystem.CurrentUserId);
        }
        /// <summary>
        /// Per-instance guard: once a notice has been sent for this object, later SendMail calls do
        /// nothing.
        /// </summary>
        bool isExecuted = false;
        /// <summary>
        /// Sends a notice only when a client is chosen and its Codigo is null. In every other case
        /// the call returns without effect.
        /// </summary>
        public void SendMail()
        {
            if (isExecuted == false)
            {
                if (ClienteFK != null)
                {
                    // Only a null Codigo triggers the notice; an empty string does not.
                    if (ClienteFK.Codigo == null)
                    {

                        // Connects on port 587 with EnableSsl and explicit credentials, so the
                        // default Windows credentials are not sent.
                        System.Net.Mail.SmtpClient smtp = new System.Net.Mail.SmtpClient("smtp-mail.outlook.com", 587);
                        smtp.UseDefaultCredentials = false;
                        smtp.Credentials = new System.Net.NetworkCredential("avisos@correo.example", "<SMTP_PASSWORD>");
                        smtp.DeliveryMethod = System.Net.Mail.SmtpDeliveryMethod.Network;
                        smtp.EnableSsl = true;

                        // The sender and the recipient are the same notice mailbox. The HTML body
                        // names the quoting user and the client's RazonSocial, so CotizadoPor must
                        // be set here.
                        System.Net.Mail.MailMessage message = new System.Net.Mail.MailMessage();
                        message.From = new System.Net.Mail.MailAddress("avisos@correo.example");
                        message.To.Add(new System.Net.Mail.MailAddress("avisos@correo.example"));
                        message.Subject = "Cotizador - AVISO";
                        message.IsBodyHtml = true; //to make message body as html  
                        message.Body = "<p>El usuario <b>" + this.CotizadoPor.UserName + "</b> está intentando cotizarle al cliente <b>" + this.ClienteFK.RazonSocial + "</b>.</p>";
                        // Send is synchronous. If it throws, the message box and the flag below
                        // are skipped, so a later call tries again.
                        smtp.Send(message);

                        MessageBox.Show(@"El cliente al que intenta cotizar no tiene código asociado. Se ha enviado un mail al administrador para poder cotizar.");

                        // The flag is set last, so it marks only a notice that was actually sent.
                        isExecuted = true;
                    }
                }
            }
        }
        /// <summary>
        /// Key(true) lets the database generate the id, and the attributes hide it from every view.
        /// </summary>
        [Key(true)]
        [VisibleInDashboards(false)]
        [VisibleInDetailView(false)]
        [VisibleInListView(false)]
        [VisibleInLookupListView(false)]
        [VisibleInReports(false)]
        public int IdCotizacion
        {
            get { return fIdCotizacion; }
            set { SetPropertyValue("IdCotizacion", ref fIdCotizacion, value); }
        }

        [VisibleInDashboards(false)]
        [VisibleInDetailView(false)]
        [VisibleInListView(true)]
        [VisibleInLookupListView(false)]
        [VisibleInReports(false)]
        [NonPersistent]
        public string Descripcion
        {
            get
            {
                // Example: number 15 for client "ACME" yields "Cotización Nº 15 - Fecha: <short
                // date> - Cliente: ACME", with the date in the current culture's short format. The
                // text is cached into the field without change notification. Without a positive
                // number or a client, whatever was stored last is returned.
                if (NumeroCotizacion > 0 && FechaEmision != null && ClienteFK != null)
                {
                    fDescripcion = "Cotización Nº " + NumeroCotizacion + " - Fecha: " + FechaEmision.ToShortDateString() + " - Cliente: " + ClienteFK.RazonSocial;
                }
                return fDescripcion;
            }
            set { SetPropertyValue("Descripcion", ref fDescripcion, value); }
        }

        public int NumeroCotizacion
        {
            get { return fNumeroCotizacion; }
            set { SetPropertyValue("NumeroCotizacion", ref fNumeroCotizacion, value); }
        }

        public DateTime FechaEmision
        {
            get { return fFechaEmision; }
            set { SetPropertyValue("FechaEmision", ref fFechaEmision, value); }
        }

        [VisibleInDashboards(false)]
        [VisibleInDetailView(false)]
        [VisibleInListView(false)]
        [VisibleInLookupListView(false)]
        public string FechaEmisionString
        {
            // Formats fFechaEmision with the current culture's short date pattern. A date that was
            // never set formats as the minimum DateTime.
            get 
            {
                if(FechaEmision != null)
                {
                    return fFechaEmision.ToShortDateString();
                }
                return null;
            }
            set { SetPropertyValue("FechaEmisionString", ref fFechaEmisionString, value); }
        }

        /// <summary>
        /// The association name pairs this reference with the matching collection on the client
        /// side; both ends must use the same name.
        /// </summary>
        [Association("CotizacionReferencesCliente")]
        [DisplayName("Cliente")]
        public Cliente ClienteFK
        {
            get { return fClienteFK; }
            set { SetPropertyValue("ClienteFK", ref fClienteFK, value); }
        }

        [NonPersistent]
        [VisibleInDashboards(false)]
        [VisibleInDetailView(false)]
        [VisibleInListView(false)]
        [VisibleInLookupListView(false)]
        [VisibleInReports(false)]
        public int UsuarioActivo
        {
            get
            {
                // Convert.ToInt32 turns a null id into 0 and throws for an id that is not numeric.
                return Convert.ToInt32(SecuritySystem.CurrentUserId);
            }
        }


        /// <summary>
        /// The lookup for this field offers only contacts whose client is the same as this
        /// quotation's client.
        /// </summary>
        [Association("CotizacionReferencesContacto")]
        [DataSourceCriteria("ClienteFK = '@This.ClienteFK'")]
        public Contacto Contacto
        {
            get {
                return fContacto;
            }
            set
            {
                SetPropertyValue("Contacto", ref fContacto, value);
            }
        }

        public String TelefonoContacto
        {
            get {
                // Read live from the selected contact on each access. Without a contact the value
                // is null, even if a phone was stored through the setter.
                if(fContacto !=null)
                {
                    return Contacto.Telefono;
                }
                return null;
            }
            set
            {
                SetPropertyValue("TelefonoContacto", ref fTelefonoContacto, value);
            }
        }

        public String MailContacto
        {
            get {
                // Same rule as the phone: the value comes from the contact's Mail, or is null when
                // no contact is chosen.
                if (fContacto != null)
                {
                    return Contacto.Mail;
                }
                return null;
            }
            set
            {
                SetPropertyValue("MailContacto", ref fMailContacto, value);
            }
        }

        [Size(30)]
        public string LugarEntrega
        {
            get 
            {
                // A stored place wins. Otherwise the client's Direccion is copied into the field
                // the first time it is read. The copy bypasses SetPropertyValue, so no change is
                // signalled, and a later change of client does not replace it.
                if(fLugarEntrega != null)
                {
                    return fLugarEntrega;
                }
                else
                {
                    if(fClienteFK != null)
                    {
                        fLugarEntrega = fClienteFK.Direccion;
                    }
                    return fLugarEntrega;
                }
            }
            set { SetPropertyValue("LugarEntrega", ref fLugarEntrega, value); }
        }

        /// <summary>
        /// Size(20) sets the column length for this text.
        /// </summary>
        [Size(20)]
        public string Obra
        {
            get { return fObra; }
            set { SetPropertyValue("Obra", ref fObra, value); }
        }

        [Association("CotizacionReferencesVendedor")]
        [DisplayName("Vendedor")]
        public Vendedor VendedorFK
        {
            get { return fVendedorFK; }
            set { SetPropertyValue("VendedorFK", ref fVendedorFK, value); }
        }

        /// <summary>
        /// The editor is disabled in detail views, so the value set at creation can't be edited
        /// there.
        /// </summary>
        [DisplayName("Cotizado Por")]
        [Appearance("", AppearanceItemType = "ViewItem", TargetItems = "", Context = "DetailView", Enabled = false)]
        public Vendedor CotizadoPor
        {
            get { return fCotizadoPor; }
            set { SetPropertyValue("CotizadoPor", ref fCotizadoPor, value); }
        }


        public DateTime FechaEstimada
        {
            get { return fFechaEstimada; }
            set { SetPropertyValue("FechaEstimada", ref fFechaEstimada, value); }
        }

        [Size(140)]
        public string Observaciones
        {
            get { return fObservaciones; }
            set { SetPropertyValue("Observaciones", ref fObservaciones, value); }
        }

        [Association("CotizacionReferencesEstado")]
        [DisplayName("Estado")]
        public Estado EstadoFK
        {
            get { return fEstadoFK; }
            set { SetPropertyValue("EstadoFK", ref fEstadoFK, value); }
        }

        /// <summary>
        /// Filled only by the export actions. A quotation never exported holds the default
        /// DateTime.
        /// </summary>
        [DisplayName("Sincronizado")]
        [Appearance("", AppearanceItemType = "ViewItem", TargetItems = "", Context = "DetailView", Enabled = false)]
        public DateTime Sincronizado
        {
            get { return fSincronizado; }
            set { SetPropertyValue("Sincronizado", ref fSincronizado, value); }
        }


        [Appearance("", AppearanceItemType = "ViewItem", TargetItems = "", Context = "DetailView", Enabled = false)]
        public double Neto
        {
            get
            {
                // An empty Detalles gives 0.
                double totalNeto = 0d;
                foreach (var item in Detalles)
                {
                    totalNeto = totalNeto + item.Total;
                }
                // Each money figure is cut toward zero, not rounded, to two decimals. For example,
                // a line sum of 1234.5678 gives 1234.56. The cut is made in decimal, so a sum such
                // as 0.29, whose double sits just below it, keeps its last cent. The value is
                // summed from Detalles on every read, so the stored fNeto is never returned by the
                // getter.
                return (double)(System.Math.Truncate((decimal)totalNeto * 100) / 100);
            }
            set { SetPropertyValue("Neto", ref fNeto, value); }
        }


        public bool HayServicioEntrega
        {
            get
            {
                return fHayServicioEntrega;
            }
            set { SetPropertyValue("HayServicioEntrega", ref fHayServicioEntrega, value); }
        }

        [Appearance("", AppearanceItemType = "ViewItem", TargetItems = "", Context = "DetailView", Enabled = false)]
        public double ServEntrega
        {
            get 
            {
                if (fHayServicioEntrega == true)
                {
                    // Delivery is 6% of the already truncated Neto, cut again. Example: Neto
                    // 1234.56 gives 74.0736, which becomes 74.07. With the flag off the value is
                    // 0.
                    double servPor = Neto * 0.06;
                    return (double)(System.Math.Truncate((decimal)servPor * 100) / 100);
                }
                else
                {
                    return 0;
                }
            }
            set { SetPropertyValue("ServEntrega", ref fServEntrega, value); }
        }

        [Appearance("", AppearanceItemType = "ViewItem", TargetItems = "", Context = "DetailView", Enabled = false)]
        public double ImpIVA
        {
            get 
            {                
                // VAT is 21% of Neto plus delivery. Example: (1234.56 + 74.07) × 0.21 = 274.8123,
                // which becomes 274.81.
                double impIva = (Neto + ServEntrega) * 0.21;
                return (double)(System.Math.Truncate((decimal)impIva * 100) / 100);
            }
            set { SetPropertyValue("ImpIVA", ref fImpIVA, value); }
        }

        [Appearance("", AppearanceItemType = "ViewItem", TargetItems = "", Context = "DetailView", Enabled = false)]
        public double TotalCotizacion
        {
            get 
            {
                // Adds the three truncated parts. Example: 1234.56 + 74.07 + 274.81 = 1583.44, and
                // the final cut leaves it unchanged.
                double total = Neto + ServEntrega + ImpIVA;
                return (double)(System.Math.Truncate((decimal)total * 100) / 100);
            }
            set { SetPropertyValue("TotalCotizacion", ref fTotalCotizacion, value); }
        }


        /// <summary>
        /// Each Neto read iterates this collection, which loads the detail lines of the quotation.
        /// </summary>
        [Association("DetalleCotizacionReferencesCotizacion")]
        public XPCollection<DetalleCotizacion> Detalles
        {
            get { return GetCollection<DetalleCotizacion>("Detalles"); }
        }

        [NonPersistent]
        public List<Contacto> Contactos
        {
            get
            {
                // A fresh list is built on each read, so adding to it does not change the client's
                // contacts. Without a client it is empty.
                List<Contacto> contacts = new List<Contacto>();
                if (ClienteFK != null)
                {
                    foreach (var contacto in ClienteFK.Contactos)
                    {
                        contacts.Add(contacto);
                    }
                }
                return contacts;
            }
        }

        [Association("ObservacionesReferencesCotizacion")]
        [DisplayName("Otras Observaciones")]
        public XPCollection<Observaciones> OtrasObservaciones
        {
            get { return GetCollection<Observaciones>("OtrasObservaciones"); }
        }


        [Action(Caption = "Exportar todas", ImageName = "TemplatesV2Images.Action_Export_ToCSV", AutoCommit = true)]
        public void ActionMethodExportarTodas()
        {
            // The Where is lazy: the seller's quotations are filtered only when the loop below
            // enumerates them. The seller must be set, and approval is matched by the exact text
            // "Aprobado".
            var cotizaciones = VendedorFK.Cotizaciones.Where(x => x.EstadoFK != null && x.EstadoFK.Descripcion == "Aprobado");
            using (var dialog = new SaveFileDialog())
            {
                dialog.Filter = "Csv(.csv) | *.csv";

                using (GridControl grid = new GridControl())
                {
                    // ShowDialog blocks until the dialog closes. Its result is not kept, so later
                    // steps test FileName to tell a chosen file from a cancel.
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        PrintingSystemBase printingSystem = new PrintingSystemBase();
                        CompositeLinkBase compositeLink = new CompositeLinkBase();
                        compositeLink.PrintingSystemBase = printingSystem;
                        PrintableComponentLinkBase linkPrint = new PrintableComponentLinkBase();
                        linkPrint.Component = grid;
                        compositeLink.Links.Add(linkPrint);
                        XlsxExportOptions opts = new XlsxExportOptions();
                        opts.ExportMode = XlsxExportMode.DifferentFiles;
                    }

                    // A grid that is not placed on a form has no binding context, so one is given
                    // here before DataSource is assigned.
                    grid.BindingContext = new BindingContext();
                    // Each row is one string with the fields already joined by tabs, so the grid
                    // holds a single column.
                    List<object> sourceList = new List<object>();
                    foreach (Cotizacion cotizacion in cotizaciones)
                    {
                        // This test reads this object's VendedorFK, not the looped quotation's, so
                        // it passes or fails for all of them alike.
                        if (VendedorFK.IdVendedor == Convert.ToInt32(SecuritySystem.CurrentUserId))
                        {
                            string fechaEmi = Exportacion.cambiarFormatoFechas(cotizacion.FechaEmision);
                            string fechaEst = Exportacion.cambiarFormatoFechas(cotizacion.FechaEstimada);
                            foreach (var item in cotizacion.Detalles)
                            {
                                string camara = "";
                                string borde = "";
                                // CamaraFK must be set on every line. The glue and border codes
                                // are the first letter of their Descripcion, so a description
                                // "Xyz" gives "X", and that description must not be empty.
                                if(item.CamaraFK.PegamentoFK != null)
                                {
                                    camara = item.CamaraFK.PegamentoFK.Descripcion.Substring(0, 1);
                                }
                                if(item.BordeFK != null)
                                {
                                    borde = item.BordeFK.Descripcion.Substring(0, 1);
                                }
                                // Thirteen fields in fixed order: number, line id, client code,
                                // issue date, item code, unit area, billed unit area, estimated
                                // date, quantity, height, width, glue letter, border letter.
                                // Numbers are turned into text in the current culture.
                                sourceList.Add(cotizacion.NumeroCotizacion + "\t" + item.IdDetalleCotizacion + "\t" + cotizacion.ClienteFK.Codigo + "\t" + fechaEmi + "\t" + item.Codigo + "\t" + item.AreaUnitaria + "\t" + item.AreaUnitariaFACT + "\t" + fechaEst + "\t" + item.Cantidad + "\t" + item.Alto + "\t" + item.Ancho + "\t" + camara + "\t" + borde);
                            }
                            // The sync stamp is set before the file is written, and only when a
                            // file was chosen in the dialog.
                            if (dialog.FileName != "")
                                cotizacion.Sincronizado = DateTime.Now;
                        }
                    }
                    grid.DataSource = sourceList;
                    GridView gridView = new GridView();
                    grid.MainView = gridView;
                    gridView.PopulateColumns();
                    // ForceInitialize builds the view and its columns without showing the grid,
                    // which the export needs.
                    grid.ForceInitialize();
                    CsvExportOptions csvOptions = new CsvExportOptions();
                    // The tab separator matches the tabs already inside each row string.
                    csvOptions.Separator = "\t";
                    csvOptions.QuoteStringsWithSeparators = true;

                    // A cancelled dialog leaves FileName empty.
                    if (dialog.FileName != "")
                    {
                        // The grid writes the file first. The file is then read back in full so
                        // that lines can be filtered.
                        grid.ExportToCsv(dialog.FileName, csvOptions);
                        MessageBox.Show("Los datos fueron exportados correctamente");

                        List<string> lines = new List<string>();
                        string line;
                        System.IO.StreamReader reader = new System.IO.StreamReader(dialog.FileName);
                        while ((line = reader.ReadLine()) != null)
                        {
                            lines.Add(line);
                        }
                        // Any line containing "Column" is dropped. This removes the header row,
                        // but it would also drop a data row that contains that text.
                        lines.RemoveAll(l => l.Contains("Column"));
                        // The reader must release the file before the writer below reopens it for
                        // overwrite, since both use the same path.
                        reader.Close();

                        using (System.IO.StreamWriter writer = new System.IO.StreamWriter(dialog.FileName, false))
                        {
                            // The lines are joined with "\n" and WriteLine adds one more line
                            // ending, so the rewritten file uses LF between its rows.
                            writer.WriteLine(string.Join("\n", lines));
                        }
                    }
                    else
                    {
                        MessageBox.Show("Se canceló la exportación");
                        // Exportación cancelada...
                    }
                }
            }
        }



        /// <summary>
        /// Exports only when the state's Descripcion is "Aprobado"; otherwise it shows a refusal.
        /// AutoCommit makes XAF commit the object space after the action, which saves the new
        /// Sincronizado.
        /// </summary>
        [Action(Caption = "Exportar", ImageName = "TemplatesV2Images.Action_Export_ToCSV", AutoCommit = true)]
        public void ActionMethod()
        {
            if (EstadoFK != null && EstadoFK.Descripcion == "Aprobado")
            {
                using (var dialog = new SaveFileDialog())
                {
                    dialog.Filter = "Csv(.csv) | *.csv";

                    using (GridControl grid = new GridControl())
                    {
                        if (dialog.ShowDialog() == DialogResult.OK)
                        {
                            PrintingSystemBase printingSystem = new PrintingSystemBase();
                            CompositeLinkBase compositeLink = new CompositeLinkBase();
                            compositeLink.PrintingSystemBase = printingSystem;
                            PrintableComponentLinkBase linkPrint = new PrintableComponentLinkBase();
                            linkPrint.Component = grid;
                            compositeLink.Links.Add(linkPrint);
                            XlsxExportOptions opts = new XlsxExportOptions();
                            opts.ExportMode = XlsxExportMode.DifferentFiles;
                        }

                        grid.BindingContext = new BindingContext();
                        // Both dates belong to this quotation, so they are formatted once for all
                        // rows.
                        string fechaEmi = Exportacion.cambiarFormatoFechas(FechaEmision);
                        string fechaEst = Exportacion.cambiarFormatoFechas(FechaEstimada);
                        List<object> sourceList = new List<object>();

                        foreach (var item in Detalles)
                        {
                            string camara = "";
                            string borde = "";
                            if (item.CamaraFK.PegamentoFK != null)
                            {
                                camara = item.CamaraFK.PegamentoFK.Descripcion.Substring(0, 1);
                            }
                            if (item.BordeFK != null)
                            {
                                borde = item.BordeFK.Descripcion.Substring(0, 1);
                            }
                            // The row layout matches the one in ActionMethodExportarTodas.
                            // ClienteFK must be set, since its Codigo is read.
                            sourceList.Add(NumeroCotizacion + "\t" + item.IdDetalleCotizacion + "\t" + ClienteFK.Codigo + "\t" + fechaEmi + "\t" + item.Codigo + "\t" + item.AreaUnitaria + "\t" + item.AreaUnitariaFACT + "\t" + fechaEst + "\t" + item.Cantidad + "\t" + item.Alto + "\t" + item.Ancho + "\t" + camara + "\t" + borde);

                        }
                        grid.DataSource = sourceList;

                        GridView gridView = new GridView();
                        grid.MainView = gridView;
                        gridView.PopulateColumns();
                        grid.ForceInitialize();

                        CsvExportOptions csvOptions = new CsvExportOptions();
                        csvOptions.Separator = "\t";
                        csvOptions.QuoteStringsWithSeparators = true;

                        if (dialog.FileName != "")
                        {                            
                            grid.ExportToCsv(dialog.FileName, csvOptions);
                            MessageBox.Show("Los datos fueron exportados correctamente");
                            // Here the stamp is set only after a successful write.
                            Sincronizado = DateTime.Now;

                            List<string> lines = new List<string>();
                            string line;
                            // As in the other action, the file is reread and the header filtered.
                            // The reader is closed before the overwrite.
                            System.IO.StreamReader reader = new System.IO.StreamReader(dialog.FileName);
                            while ((line = reader.ReadLine()) != null)
                            {
                                lines.Add(line);
                            }
                            lines.RemoveAll(l => l.Contains("Column"));
                            reader.Close();
                            using (System.IO.StreamWriter writer = new System.IO.StreamWriter(dialog.FileName, false))
                            {
                                writer.WriteLine(string.Join("\n", lines));
                            }

                        }
                        else
                        {
                            MessageBox.Show("Se canceló la exportación");
                            // Exportación cancelada...
                        }
                    }
                }
            }
            else
            {
                MessageBox.Show("No se permite exportar cotizaciones que no fueron aprobadas");
                return;
            }
        }

    }
}
