/*
 * Glass catalogue entry stored in table Vidrio: code letters, type, color, thickness, sizes, price
 * and a classification, plus three computed texts for display. Lookups show DescripcionCompleta,
 * which the getter rebuilds from Tipo, Color and Espesor on each read. DescripcionClasificacion
 * prefers the linked Clasificacion's description and falls back to its own stored copy, and
 * AbreviaturaColor maps known colors to short codes. The computed getters write their backing
 * fields directly, so those writes raise no change notification and mark nothing as modified.
 */
using DevExpress.Xpo;
using DevExpress.ExpressApp;
using DevExpress.ExpressApp.Model;
using DevExpress.ExpressApp.ConditionalAppearance;
using DevExpress.Data.Filtering;
using DevExpress.Persistent.Base;
using DevExpress.ExpressApp.DC;
using DevExpress.Persistent.BaseImpl;

namespace Rallelia.MELVARIA.Cotizador.Module.MELVARIA
{
    [XafDefaultProperty("DescripcionCompleta")]
    [DefaultClassOptions()]
    [NavigationItem("Tablas Maestras")]
    [ImageName("BO_Product_Group")]
    [Persistent("Vidrio")]
    [ModelDefault("Caption", "Vidrios")]

    public class Vidrio : XPLiteObject
    {
        private int fIdVidrio;
        [VisibleInListView(false)]
        [VisibleInLookupListView(false)]
        [VisibleInDashboards(false)]
        [VisibleInReports(false)]
        [VisibleInDetailView(false)]
        [Key(true)]
        public int IdVidrio
        {
            get { return fIdVidrio; }
            set { SetPropertyValue(nameof(IdVidrio), ref fIdVidrio, value); }
        }


        private string fLetraNemotecnica;
        [Size(10)]
        public string LetraNemotecnica
        {
            get { return fLetraNemotecnica; }
            set { SetPropertyValue(nameof(LetraNemotecnica), ref fLetraNemotecnica, value); }
        }


        private string fTipo;
        [Size(50)]
        [VisibleInLookupListView(true)]
        public string Tipo
        {
            get { return fTipo; }
            set { SetPropertyValue(nameof(Tipo), ref fTipo, value); }
        }

        private string fColor;
        [Size(50)]
        [VisibleInLookupListView(true)]
        public string Color
        {
            get { return fColor; }
            set { SetPropertyValue(nameof(Color), ref fColor, value); }

        }


        /// <summary>
        /// Thickness is kept as text, so it is concatenated exactly as typed and never parsed; with
        /// no Size attribute it takes the default XPO string length.
        /// </summary>
        private string fEspesor;
        [VisibleInLookupListView(true)]
        public string Espesor
        {
            get { return fEspesor; }
            set { SetPropertyValue(nameof(Espesor), ref fEspesor, value); }
        }


        private string fMedidas;
        [Size(50)]
        public string Medidas
        {
            get { return fMedidas; }
            set { SetPropertyValue(nameof(Medidas), ref fMedidas, value); }
        }


        private Clasificacion fClasificacionFK;
        /// <summary>
        /// Assigning a classification adds this glass to that classification's paired collection
        /// and changes what DescripcionClasificacion returns.
        /// </summary>
        [Association("ClasificacionReferencesVidrio")]
        [DisplayName("Clasificacion")]
        public Clasificacion ClasificacionFK
        {
            get { return fClasificacionFK; }
            set { SetPropertyValue(nameof(ClasificacionFK), ref fClasificacionFK, value); }
        }


        private string fDescripcionClasificacion;
        [DisplayName("Clasificacion")]
        [VisibleInLookupListView(true)]
        [VisibleInDashboards(false)]
        [VisibleInDetailView(false)]
        [VisibleInListView(false)]
        [VisibleInReports(false)]
        [Appearance("", AppearanceItemType = "ViewItem", TargetItems = "", Context = "DetailView", Enabled = false)]
        public string DescripcionClasificacion
        {
            // Reads through to the linked Clasificacion when there is one, so a value set on this
            // property shows only while ClasificacionFK is null; the stored copy stays in the
            // column either way.
            get { return (ClasificacionFK != null) ? ClasificacionFK.Descripcion : fDescripcionClasificacion; }
            set { SetPropertyValue(nameof(DescripcionClasificacion), ref fDescripcionClasificacion, value); }
        }

        /// <summary>
        /// Stored as a double with no range check in this class, so zero or negative prices are
        /// accepted.
        /// </summary>
        private double fPrecio;
        public double Precio
        {
            get { return fPrecio; }
            set { SetPropertyValue(nameof(Precio), ref fPrecio, value); }
        }


        private string fDescripcionCompleta;

        [NonPersistent]
        [VisibleInLookupListView(false)]
        [VisibleInDashboards(false)]
        [VisibleInDetailView(false)]
        [VisibleInListView(false)]
        [VisibleInReports(false)]

        public string DescripcionCompleta
        {
            get 
            {
                // Both Tipo and Color must be non-null for a rebuild; a null Espesor adds nothing,
                // e.g. Tipo "FLOAT", Color "GRIS" and Espesor null give "FLOAT GRIS " with a
                // trailing space, while Espesor "4" gives "FLOAT GRIS 4". If either is null, the
                // last built or last set text is returned unchanged.
                if(Tipo != null && Color != null)
                {
                    fDescripcionCompleta = Tipo + " " + Color + " " + Espesor;
                }
                return fDescripcionCompleta;
            }
            set { SetPropertyValue(nameof(DescripcionCompleta), ref fDescripcionCompleta, value); }
        }


        private string fAbreviaturaColor;
        [NonPersistent]
        [VisibleInLookupListView(false)]
        [VisibleInDashboards(false)]
        [VisibleInDetailView(false)]
        [VisibleInListView(false)]
        [VisibleInReports(false)]
        public string AbreviaturaColor
        {
            get
            {
                // Matching is exact and case-sensitive: "BRONCE" yields "Br", but "Bronce" matches
                // no case. A null or unlisted Color leaves the field untouched, so the getter
                // returns the previous abbreviation or whatever was last set.
                switch (this.Color)
                {
                    case "INCOLORO":
                        this.fAbreviaturaColor = "Inc";
                        break;

                    case "BRONCE":
                        this.fAbreviaturaColor = "Br";
                        break;

                    case "GRIS":
                        this.fAbreviaturaColor = "Gr";
                        break;

                    case "LOW-E":
                        this.fAbreviaturaColor = "LwE";
                        break;

                    case "BCE/GRIS CLARO":
                        this.fAbreviaturaColor = "GrL";
                        break;

                    case "BCE/GRIS OSCURO":
                        this.fAbreviaturaColor = "GrO";
                        break;

                    // These two colors map to an empty string, which replaces any earlier
                    // abbreviation instead of leaving it in place.
                    case "OPACID":
                        this.fAbreviaturaColor = "";
                        break; 

                    case "PACIFICO":
                        this.fAbreviaturaColor = "";
                        break;
                }
                return fAbreviaturaColor;
            }
            set { SetPropertyValue(nameof(AbreviaturaColor), ref fAbreviaturaColor, value); }
        }


        private string fAbreviaturaTipo;
        [NonPersistent]
        [VisibleInLookupListView(false)]
        [VisibleInDashboards(false)]
        [VisibleInDetailView(false)]
        [VisibleInListView(false)]
        [VisibleInReports(false)]
        public string AbreviaturaTipo
        {
            // Never computed: it returns only what was last set on this instance, and because it
            // is NonPersistent the value is lost when the object is reloaded.
            get { return fAbreviaturaTipo; }
            set { SetPropertyValue(nameof(AbreviaturaTipo), ref fAbreviaturaTipo, value); }
        }




        [Association("DetalleCotizacionVidrio")]
        [VisibleInLookupListView(false)]
        [VisibleInDashboards(false)]
        [VisibleInDetailView(false)]
        [VisibleInListView(false)]
        [VisibleInReports(false)]
        public XPCollection<DetalleCotizacion> Detalles
        {
            get { return GetCollection<DetalleCotizacion>(nameof(Detalles)); }
        }

        public Vidrio(Session session)
            : base(session)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }
}
