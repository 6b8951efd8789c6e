/*
 * Persistent master-data class for the records captioned "Camaras Sellado Secundario", stored in
 * the Camara table and listed in the master-tables navigation group with Descripcion as its
 * display text. Besides description, thickness and price, each record links to one Pegamento and
 * collects the quote details that reference it. CodigoNemotecnico and Espesor mirror each other
 * through their getters: a non-zero value in one is copied into the other when that other is read.
 */
using DevExpress.ExpressApp;
using DevExpress.ExpressApp.DC;
using DevExpress.ExpressApp.Model;
using DevExpress.Persistent.Base;
using DevExpress.Persistent.BaseImpl;
using DevExpress.Xpo;
using Rallelia.MELVARIA.Cotizador.Module.BusinessObjects;
using Rallelia.MELVARIA.Cotizador.Module.MELVARIA;
using System.ComponentModel;

namespace Rallelia.MELVARIA.Cotizador.Module.MELVARIA
{
    [DefaultClassOptions]
	[NavigationItem("Tablas Maestras")]
    [ImageName("BO_Product_Group")]
    [ModelDefault("Caption", "Camaras Sellado Secundario")]
    [XafDefaultProperty("Descripcion")]
    [Persistent("Camara")]
    public class Camara : XPLiteObject
    {
        int fIdCamara;
        /// <summary>
        /// Key(true) makes the database generate the id; the id is hidden from every view,
        /// dashboard and report.
        /// </summary>
        [Key(true)]
        [VisibleInDetailView(false)]
        [VisibleInListView(false)]
        [VisibleInLookupListView(false)]
        [VisibleInDashboards(false)]
        [VisibleInReports(false)]
        public int IdCamara
        {
            get { return fIdCamara; }
            set { SetPropertyValue<int>("IdCamara", ref fIdCamara, value); }
        }
        
        int fCodigoNemotecnico;
        public int CodigoNemotecnico
        {
            // A non-zero fEspesor overwrites this field on every read, by direct field assignment
            // that raises no change notification. For example, with fEspesor 12 and
            // fCodigoNemotecnico 9, this returns 12 and leaves both fields at 12.
            get
            {
                if (fEspesor != 0)
                {
                    fCodigoNemotecnico = fEspesor;
                }
                return fCodigoNemotecnico;
            }
            set { SetPropertyValue<int>("CodigoNemotecnico", ref fCodigoNemotecnico, value); }
        }
        
        string fDescripcion;
        [VisibleInLookupListView(true)]
        [Size(30)]
        public string Descripcion
        {
            get { return fDescripcion; }
            set { SetPropertyValue<string>("Descripcion", ref fDescripcion, value); }
        }

        int fEspesor;
        [VisibleInLookupListView(true)]
        public int Espesor
        {
            // Mirrors the CodigoNemotecnico getter, but here a non-zero code wins. When both
            // fields are non-zero and differ, whichever getter runs first decides: reading Espesor
            // first with code 9 and thickness 12 gives 9 in both fields.
            get 
            {
                if (fCodigoNemotecnico != 0)
                {
                    fEspesor = fCodigoNemotecnico;
                }
                return fEspesor; 
            }
            set 
            {
                SetPropertyValue<int>("Espesor", ref fEspesor, value); 
            }
        }
        
        double fPrecio;
        [VisibleInLookupListView(true)]
        public double Precio
        {
            get { return fPrecio; }
            set { SetPropertyValue<double>("Precio", ref fPrecio, value); }
        }

        Pegamento fPegamentoFK;
        [DevExpress.Xpo.DisplayName("Pegamento")]
        [Association("CamaraReferencesPegamento")]
        public Pegamento PegamentoFK
        {
            get { return fPegamentoFK; }
            set { SetPropertyValue<Pegamento>("PegamentoFK", ref fPegamentoFK, value); }
        }

        /// <summary>
        /// Collection end of DetalleCotizacionReferencesCamara. XPO fills it from the details whose
        /// chamber reference points to this record, and it is hidden from all views.
        /// </summary>
        [Association("DetalleCotizacionReferencesCamara")]
        [VisibleInDetailView(false)]
        [VisibleInListView(false)]
        [VisibleInLookupListView(false)]
        [VisibleInDashboards(false)]
        [VisibleInReports(false)]
        public XPCollection<DetalleCotizacion> Detalles
        {
            get { return GetCollection<DetalleCotizacion>("Detalles"); }
        }

        /// <summary>
        /// XPO uses this constructor whenever it creates or loads a record in a session.
        /// </summary>
        public Camara(DevExpress.Xpo.Session session) : base(session) { }
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }
}
