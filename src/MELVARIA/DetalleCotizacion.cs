/*
 * Models one line of a glass quote: one or two panes, an optional spacer chamber, size, quantity
 * and price. Most getters compute their value on each read from the linked Vidrio and Camara
 * records and from Ancho, Alto and Cantidad. They fall back to the stored field only when an input
 * is missing. Pricing chains unit area, billed area with a 0.4 floor, spacer perimeter and cost,
 * then a per-area price and the total. Two text codes built from the panes and chamber match
 * Producto records: obtenerCodigo scans all products with one, and the Producto lookup filters
 * with the other.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DevExpress.ExpressApp;
using DevExpress.ExpressApp.DC;
using DevExpress.ExpressApp.Editors;
using DevExpress.ExpressApp.Model;
using DevExpress.Persistent.Base;
using DevExpress.Persistent.BaseImpl;
using DevExpress.Xpo;
using DevExpress.ExpressApp.Validation;
using DevExpress.Persistent.Validation;
using DevExpress.Xpo.DB;
using System.Windows.Forms;
using Rallelia.MELVARIA.Cotizador.Module.BusinessObjects;
using Rallelia.MELVARIA.Cotizador.Module.MELVARIA;
using DevExpress.ExpressApp.ConditionalAppearance;
using DisplayNameAttribute = DevExpress.Xpo.DisplayNameAttribute;

namespace Rallelia.MELVARIA.Cotizador.Module.MELVARIA {
    /// <summary>
    /// Persisted through XPO as an XPLiteObject, so rows are identified by the integer key below.
    /// Derived getters read other properties directly, so a change to a pane, chamber, size or
    /// quantity is reflected on the next read without any recalculation call.
    /// </summary>
    public class DetalleCotizacion : XPLiteObject {
        private int fIdDetalleCotizacion;
        private Cotizacion fCotizacionFK;
        /// <summary>
        /// Backing fields for the two codes. Each getter overwrites its field on every read, so a
        /// value passed to the setter is replaced the next time the property is read.
        /// </summary>
        private string fCodigoNoPersistente, fCodigoNoPersistente2;
        private Producto fProducto;
        private string fCodigoProducto;
        private string fCodigo;
        private int fCantidad;
        /// <summary>
        /// These area fields are returned only when the input a getter depends on, Ancho or
        /// Cantidad, is zero.
        /// </summary>
        private double fAncho, fAlto, fAreaUnitaria, fAreaTotal, fAreaUnitariaFACT, fAreaTotalFACT;
        private Camara fCamaraFK;
        private double fPrecioCamara, fMedidaCamara, fCostoCamara;
        private Vidrio fVidrioUnoFK;
        private double fPrecioVidrioUno;
        private Vidrio fVidrioDosFK;
        private double fPrecioVidrioDos, fPrecioDVH, fTotal;
        private string fPosicion, fPegamento;
        private Borde fBordeFK; 
        

        /// <summary>
        /// XPO creates and loads objects through this Session constructor.
        /// </summary>
        public DetalleCotizacion(Session session) : base(session) { }

        /// <summary>
        /// XPO calls AfterConstruction only for newly created objects, not for ones loaded from the
        /// database, so the default edge is picked once, at creation.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
            // Checks the field rather than BordeFK, because the property returns null unless both
            // panes are set and classified as DVH, which would hide a value already stored.
            if(fBordeFK == null)
            {
                // Loads every Borde in the session and filters in memory. The comparison is exact
                // and case-sensitive, and FirstOrDefault leaves BordeFK null when no row has that
                // Descripcion.
                XPCollection<Borde> colBordes = new XPCollection<Borde>(base.Session);
                this.BordeFK = colBordes.Where(x => x.Descripcion == "Filo matado").FirstOrDefault(); //Busca Filo Matado como opción por defecto
            }
        }

        /// <summary>
        /// Key(true) lets XPO generate the value when the row is saved; the key is hidden from
        /// every view.
        /// </summary>
        [DevExpress.Xpo.Key(true), VisibleInDashboards(false), VisibleInDetailView(false), VisibleInListView(false), VisibleInLookupListView(false), VisibleInReports(false)]
        public int IdDetalleCotizacion
        {
            get { return fIdDetalleCotizacion; }
            set { SetPropertyValue("IdDetalleCotizacion", ref fIdDetalleCotizacion, value); }
        }

        /// <summary>
        /// Back-reference to the owning quote. The association name must match the one used on the
        /// collection side.
        /// </summary>
        [VisibleInDashboards(false), VisibleInDetailView(false), VisibleInListView(false), VisibleInLookupListView(false), VisibleInReports(false), Association("DetalleCotizacionReferencesCotizacion"), DisplayName("Cotizacion Nº")]
        public Cotizacion CotizacionFK
        {
            get { return fCotizacionFK; }
            set { SetPropertyValue("CotizacionFK", ref fCotizacionFK, value); }
        }

        [Size(50), NonPersistent(), VisibleInDashboards(false), VisibleInDetailView(false), VisibleInListView(false), VisibleInLookupListView(false), VisibleInReports(false)]
        public string CodigoNoPersistente
        {
            get
            {
                // The result stays empty unless the first pane, the chamber and the second pane
                // are all set. Tipo needs at least one character, Color at least three and
                // ClasificacionFK a value, otherwise Substring or the member access throws.
                string lsCodigoCompleto = "";
                if (VidrioUnoFK != null)
                {
                    string lsVidrio = VidrioUnoFK.Tipo.Substring(0, 1); string lsEspesor = VidrioUnoFK.Espesor; string lsColor = VidrioUnoFK.Color.Substring(0, 3).ToLower(); string lsSlash = "/";
                    string lsClasificacion = VidrioUnoFK.ClasificacionFK.Descripcion.Substring(0, 1);
                    if (CamaraFK != null)
                    {
                        string lsCamara = "cam " + CamaraFK.Espesor;
                        if (VidrioDosFK != null)
                        {//F 44 bce /cam 10/ F 33 Tro
                            string lsVidrioDos = VidrioDosFK.Tipo.Substring(0, 1); string lsEspesorDos = VidrioDosFK.Espesor; string lsColorDos = VidrioDosFK.Color.Remove(3);
                            // Example: first pane Tipo "Float", Espesor "4", Color "Gris"; chamber
                            // Espesor 12; second pane Tipo "Float", Espesor "6", AbreviaturaColor
                            // "Bce". These give "F4gri/cam 12/F6bce", which the getter returns as
                            // "f4gri/cam 12/f6bce".
                            lsCodigoCompleto = lsVidrio + lsEspesor + lsColor + lsSlash + lsCamara + lsSlash + lsVidrioDos + lsEspesorDos + VidrioDosFK.AbreviaturaColor.ToLower(); 
                        }
                    }
                }
                fCodigoNoPersistente = lsCodigoCompleto;
                return fCodigoNoPersistente.ToLower();
            }
            set { SetPropertyValue("CodigoNoPersistente", ref fCodigoNoPersistente, value); }
        }

        [Size(50), NonPersistent(), VisibleInDashboards(false), VisibleInDetailView(false), VisibleInListView(true), VisibleInLookupListView(false), VisibleInReports(false)]
        public string CodigoNoPersistente2
        {
            get {
                // There are three cases, set by which panes are linked. Both panes give the
                // chamber code below, which stays empty without a chamber. Only the first pane
                // gives a descriptive text. Only the second pane, or no pane, gives an empty
                // string.
                string lsCodigoCompleto = "";
                if (VidrioUnoFK != null && VidrioDosFK != null)
                {
                    #region ESPECIAL STOPSOL
                    string lsVidrio = string.Empty; string lsVidrioDos = string.Empty;
                    // The listed Tipo or Color values force the letter F; any other first pane
                    // uses the first letter of its Tipo.
                    if (VidrioUnoFK.Tipo == "STOPSOL CLASSIC")
                        lsVidrio = "F"; //Cuando es STOPSOL CUALQUIER COLOR siempre va un F
                    else if (VidrioUnoFK.Color == "LOW-E")
                        lsVidrio = "F"; //Cuando es CUALQUIER ESPESOR LOW-E siempre va un F
                    else
                        lsVidrio = VidrioUnoFK.Tipo.Substring(0, 1);

                    // The second pane has two more Color cases, which give a multi-letter
                    // abbreviation instead of a single letter.
                    if (VidrioDosFK.Tipo == "STOPSOL CLASSIC")
                        lsVidrioDos = "F";
                    else if (VidrioDosFK.Color == "LOW-E")
                        lsVidrioDos = "F";
                    else if (VidrioDosFK.Color == "OPACID")
                        lsVidrioDos = "Op"; //Es la excepción a la regla ya que según codigo de producto no coincide
                    else if (VidrioDosFK.Color == "PACIFICO")
                        lsVidrioDos = "Pac"; //Es la excepción a la regla ya que según codigo de producto no coincide
                    else
                        lsVidrioDos = VidrioDosFK.Tipo.Substring(0, 1);
                    #endregion

                    // Unlike CodigoNoPersistente, both colours come from AbreviaturaColor, so
                    // Color has no minimum length here. ClasificacionFK must still be set, or the
                    // next line throws.
                    string lsEspesor = VidrioUnoFK.Espesor; string lsEspesorDos = VidrioDosFK.Espesor; string lsColor = VidrioUnoFK.AbreviaturaColor.ToLower(); string lsColorDos = VidrioDosFK.AbreviaturaColor.ToLower(); string lsSlash = "/";
                    string lsClasificacion = VidrioUnoFK.ClasificacionFK.Descripcion.Substring(0, 1); //Primera letra de la clasificación
                    if (CamaraFK != null)
                    {//F 44 bce /cam 10/ F 33 Tro
                        string lsCamara = "cam " + CamaraFK.Espesor;
                        // Example: first pane "Float", "4", AbreviaturaColor "Gri"; chamber 12;
                        // second pane "Float", "6", "Bce". These build "F4gri/cam 12/F6bce", which
                        // is returned lowered.
                        lsCodigoCompleto = lsVidrio + lsEspesor + lsColor + lsSlash + lsCamara + lsSlash + lsVidrioDos + lsEspesorDos + VidrioDosFK.AbreviaturaColor.ToLower();
                    }
                }
                else if (VidrioUnoFK != null && VidrioDosFK == null)
                {
                    #region ESPECIAL STOPSOL
                    string lsTipoVidrioUno = string.Empty;
                    string lsColorVidrioUno = string.Empty;

                    // Only the listed Tipo and the two listed Colors produce text. Any other value
                    // leaves its part empty.
                    switch (VidrioUnoFK.Tipo)
                    {
                        case "STOPSOL CLASSIC":
                            lsTipoVidrioUno = "Float " + VidrioUnoFK.Espesor + " StopSol";
                            break;
                    }

                    switch (VidrioUnoFK.Color)
                    {
                        case "BRONCE":
                            lsColorVidrioUno = "Bce";
                            break;
                        case "GRIS":
                            lsColorVidrioUno = "Gris";
                            break;
                    }
                    
                    #endregion

                    // Example: a Tipo that no case matches and Color "BRONCE" give " bce", a
                    // leading space followed by the lowered colour. When neither part matches, the
                    // result is a single space.
                    lsCodigoCompleto = lsTipoVidrioUno.ToLower() + " " + lsColorVidrioUno;
                }
                else if (VidrioUnoFK == null && VidrioDosFK != null)
                {

                }
                fCodigoNoPersistente2 = lsCodigoCompleto;
                return fCodigoNoPersistente2.ToLower();
            }
            set { SetPropertyValue("CodigoNoPersistente2", ref fCodigoNoPersistente2, value); }
        }

        /// <summary>
        /// Este método sirve para contrastar los datos con la tabla producto y buscar el producto adecuado.
        /// </summary>
        public string obtenerCodigo()
        {
            // Walks every Producto. When several descriptions contain the code, the last match
            // wins, so the result depends on cursor order. With no match, or while the code is
            // still empty, it returns an empty string.
            XPCursor cursor = new XPCursor(Session, typeof(Producto));
            string lsCodigo = string.Empty;
            // CodigoNoPersistente is recomputed for every product. This scan matches on it,
            // whereas the Producto lookup filters on CodigoNoPersistente2.
            foreach (Producto product in cursor)
            {
                // Any product with a null Descripcion throws here.
                if (this.CodigoNoPersistente != string.Empty && product.Descripcion.ToLower().Contains(this.CodigoNoPersistente.ToLower()))
                {
                    lsCodigo = product.Codigo;
                }
            }
            return lsCodigo;
        }

        /// <summary>
        /// The criteria narrow the lookup list to products whose Descripcion contains this row's
        /// CodigoNoPersistente2. An empty code matches any product with a non-null Descripcion.
        /// </summary>
        [VisibleInDashboards(false), VisibleInDetailView(false), VisibleInListView(false), VisibleInLookupListView(false), VisibleInReports(false)]
        [Association("DetalleCotizacionReferencesProducto"), DisplayName("Seleccione el código encontrado")] //Atributo Association para que haya un enlace entre productos y detallecotizacion. Es la table intermedia.
        [DataSourceCriteria("Contains([Descripcion], '@This.CodigoNoPersistente2')")]
        public Producto Producto
        {
            get { return fProducto; }
            set { SetPropertyValue("Producto", ref fProducto, value); }
        }

        /// <summary>
        /// Not persisted and not derived: it holds only what is set while the object is in memory.
        /// </summary>
        [NonPersistent(), DisplayName("Codigo de producto")]
        public string CodigoProducto
        {
            get { return fCodigoProducto; }
            set { SetPropertyValue("CodigoProducto", ref fCodigoProducto, value); }
        }

        [Size(50), VisibleInDashboards(false), VisibleInDetailView(false), VisibleInListView(false), VisibleInLookupListView(false), VisibleInReports(false)]
        public string Codigo
        {
            get
            {
                // Returns the derived code only when the first pane, the chamber and the second
                // pane are all set; otherwise it returns the stored fCodigo. It reads the backing
                // fields, not the properties.
                if (fVidrioUnoFK != null)
                {
                    string lsClasificacion = fVidrioUnoFK.ClasificacionFK.Descripcion.Substring(0, 1);
                    string lsVidrioUno = fVidrioUnoFK.Tipo.Substring(0, 1);

                    if (fCamaraFK != null)
                    {
                        // The chamber thickness is an int and is appended as its decimal digits.
                        int lsCamara = fCamaraFK.Espesor;

                        if (fVidrioDosFK != null)
                        {
                            string lsVidrioDos = fVidrioDosFK.Tipo.Substring(0, 1);

                            // Example: classification letter D, pane letters F and F, chamber 12
                            // give "D" + "F" + "12" + "F" = "DF12F".
                            string lsCodigoCompleto = lsClasificacion + lsVidrioUno + lsCamara + lsVidrioDos;

                            string lsCodCompletoMayusculas = lsCodigoCompleto.ToUpper();

                            if (lsCodCompletoMayusculas != string.Empty)
                                return lsCodCompletoMayusculas;
                            else
                                MessageBox.Show("El producto que intenta cotizar no existe");
                        }
                    }
                }
                
                return fCodigo;
            }
            set { SetPropertyValue("Codigo", ref fCodigo, value); }
        }

        public int Cantidad
        {
            get { return fCantidad; }
            set { SetPropertyValue("Cantidad", ref fCantidad, value); }
        }

        /// <summary>
        /// Ancho and Alto are read as millimetres: the area and perimeter getters divide them by
        /// 1000 to get metres.
        /// </summary>
        public double Ancho
        {
            get { return fAncho; }
            set { SetPropertyValue("Ancho", ref fAncho, value); }
        }

        public double Alto
        {
            get { return fAlto; }
            set { SetPropertyValue("Alto", ref fAlto, value); }
        }

        [Appearance("DetalleCotizacion.AreaUnitaria", AppearanceItemType = "ViewItem", Context = "DetailView", Enabled = false)]
        public double AreaUnitaria
        {
            get {
                // Example: Ancho 1000 and Alto 500 give 1 × 0.5 = 0.5. A nonzero Ancho with a zero
                // Alto gives 0, while a zero Ancho returns the stored value.
                if (Ancho != 0)
                {
                    return Ancho / 1000 * (Alto / 1000);
                }
                else
                    return fAreaUnitaria;
                     
            }
            set { SetPropertyValue("AreaUnitaria", ref fAreaUnitaria, value); }
        }

        [Appearance("DetalleCotizacion.AreaTotal", AppearanceItemType = "ViewItem", Context = "DetailView", Enabled = false)]
        public double AreaTotal
        {
            get
            {
                if (Cantidad != 0)
                {
                    // Example: Cantidad 3 × 0.5 = 1.5.
                    return Cantidad * AreaUnitaria;
                }
                else
                    return fAreaTotal;
            }
            set { SetPropertyValue("AreaTotal", ref fAreaTotal, value); }
        }

        [Appearance("DetalleCotizacion.AreaUnitariaFACT", AppearanceItemType = "ViewItem", Context = "DetailView", Enabled = false)]
        public double AreaUnitariaFACT
        {
            get
            {
                // The billed unit area has a floor of 0.4. For example, 600 × 500 gives 0.3 and is
                // billed as 0.4, while 1000 × 500 gives 0.5 and is kept.
                if (AreaUnitaria > 0.4)
                {
                    return AreaUnitaria;
                }
                else
                    return 0.4;
            }
            set { SetPropertyValue("AreaUnitariaFACT", ref fAreaUnitariaFACT, value); }
        }

        [Appearance("DetalleCotizacion.AreaTotalFACT", AppearanceItemType = "ViewItem", Context = "DetailView", Enabled = false)]
        public double AreaTotalFACT
        {
            get
            {
                if (Cantidad != 0)
                {
                    // Example: Cantidad 3 × 0.4 = 1.2.
                    return Cantidad * AreaUnitariaFACT;
                }
                else
                    return fAreaTotalFACT;
            }
            set { SetPropertyValue("AreaTotalFACT", ref fAreaTotalFACT, value); }
        }

        [Association("DetalleCotizacionReferencesCamara"), DisplayName("Camara Sellado Secund.")]
        public Camara CamaraFK
        {
            get { return fCamaraFK; }
            set { SetPropertyValue("CamaraFK", ref fCamaraFK, value); }
        }

        [DisplayName("Camara ($/ml)"), Appearance("DetalleCotizacion.PrecioCamara", AppearanceItemType = "ViewItem", Context = "DetailView", Enabled = false)]
        public double PrecioCamara
        {
            get
            {
                // The spacer price comes from the linked Camara. The stored value is shown only
                // when no chamber is linked.
                if (CamaraFK != null)
                {
                    return CamaraFK.Precio;
                }
                else
                    return fPrecioCamara;
            }
            set { SetPropertyValue("PrecioCamara", ref fPrecioCamara, value); }
        }

        [DisplayName("Camara (ml)"), Appearance("DetalleCotizacion.MedidaCamara", AppearanceItemType = "ViewItem", Context = "DetailView", Enabled = false)]
        public double MedidaCamara
        {
            get
            {
                // Perimeter in metres. For example, 1000 × 500 gives 2 + 1 = 3.0, which is kept,
                // and 600 × 500 gives 2.2, which is raised to 2.8.
                double lsMedidaCamara = ((Ancho / 1000) * 2) + ((Alto / 1000) * 2);

                if (lsMedidaCamara > 2.8) //Si el perimetro es menor a 2.8, DEVOLVER 2.8.
                {
                    return lsMedidaCamara;
                }
                else
                    return 2.8;
            }
            set { SetPropertyValue("MedidaCamara", ref fMedidaCamara, value); }
        }

        [DisplayName("Costo Cámara ($)"), Appearance("DetalleCotizacion.CostoCamara", AppearanceItemType = "ViewItem", Context = "DetailView", Enabled = false)]
        public double CostoCamara
        {
            get
            {
                // Example: perimeter 3.0 × PrecioCamara 2 = 6. Without a chamber the cost is 0,
                // not the stored value.
                if (CamaraFK != null)
                {
                    return MedidaCamara * PrecioCamara;
                }
                else
                    return 0;
            }
            set { SetPropertyValue("CostoCamara", ref fCostoCamara, value); }
        }

        [DisplayName("Vidrio 1")]
        public Vidrio VidrioUnoFK
        {
            get { return fVidrioUnoFK; }
            set { SetPropertyValue("VidrioUnoFK", ref fVidrioUnoFK, value); }
        }

        [DisplayName("Vidrio 1 (P. unit - $/ml)"), Appearance("DetalleCotizacion.PrecioVidrioUno", AppearanceItemType = "ViewItem", Context = "DetailView", Enabled = false)]
        public double PrecioVidrioUno
        {
            get
            {
                // Falls back to the stored value only when no first pane is linked.
                if (VidrioUnoFK != null)
                {
                    return VidrioUnoFK.Precio;
                }
                else
                    return fPrecioVidrioUno;
            }
            set { SetPropertyValue("PrecioVidrioUno", ref fPrecioVidrioUno, value); }
        }

        [DisplayName("Vidrio 2")]
        public Vidrio VidrioDosFK
        {
            get { return fVidrioDosFK; }
            set { SetPropertyValue("VidrioDosFK", ref fVidrioDosFK, value); }
        }

        [DisplayName("Vidrio 2 (P. unit - $/ml)"), Appearance("DetalleCotizacion.PrecioVidrioDos", AppearanceItemType = "ViewItem", Context = "DetailView", Enabled = false)]
        public double PrecioVidrioDos
        {
            get
            {
                // Falls back to the stored value only when no second pane is linked.
                if (VidrioDosFK != null)
                {
                    return VidrioDosFK.Precio;
                }
                else
                    return fPrecioVidrioDos;
            }
            set { SetPropertyValue("PrecioVidrioDos", ref fPrecioVidrioDos, value); }
        }

        [DisplayName("Precio DVH ($/ml)"), Appearance("DetalleCotizacion.PrecioDVH", AppearanceItemType = "ViewItem", Context = "DetailView", Enabled = false)]
        public double PrecioDVH
        {
            get {
                // Needs both panes. The divisor AreaUnitariaFACT is at least 0.4, so it is never
                // zero, and a missing chamber makes CostoCamara 0, leaving just the two pane
                // prices.
                if (VidrioUnoFK != null && VidrioDosFK != null)
                {
                    // Price per billed square metre: the two pane prices plus the spacer cost of
                    // one unit spread over its billed area, so Total charges the spacer once per
                    // unit. Example: 10 + 12 + (3.0 × 2) / 0.5 = 34.
                    return VidrioUnoFK.Precio + VidrioDosFK.Precio + CostoCamara / AreaUnitariaFACT;
                }
                else
                    return fPrecioDVH;
                
            }
            set { SetPropertyValue("PrecioDVH", ref fPrecioDVH, value); }
        }

        [Appearance("DetalleCotizacion.Total", AppearanceItemType = "ViewItem", Context = "DetailView", Enabled = false)]
        public double Total
        {
            get {
                // Example: PrecioDVH 34 × AreaTotalFACT 1.5 = 51. When Cantidad is 0, the stored
                // Total is returned instead.
                if (Cantidad != 0)
                {
                    return PrecioDVH * AreaTotalFACT;
                }
                else
                    return fTotal;
            }
            set { SetPropertyValue("Total", ref fTotal, value); }
        }

        /// <summary>
        /// Free text stored in a column of size 20; no getter derives it.
        /// </summary>
        [Size(20)]
        public string Posicion
        {
            get { return fPosicion; }
            set
            {
                SetPropertyValue("Posicion", ref fPosicion, value);
            }
        }

        [DisplayName("Pegamento")]
        public string Pegamento
        {
            get {
                // Shows the Descripcion of the chamber's Pegamento when both exist; otherwise it
                // shows the stored text.
                if (CamaraFK != null)
                {
                    if (CamaraFK.PegamentoFK != null)
                    return CamaraFK.PegamentoFK.Descripcion;
                }
                return fPegamento;
            }
            set
            {
                SetPropertyValue("Pegamento", ref fPegamento, value);
            }
        }

        [Association("DetalleCotizacionReferencesBorde"), DisplayName("Borde")]
        public Borde BordeFK
        {
            get
            {
                // The stored edge is reported only when both panes are set and both have
                // DescripcionClasificacion "DVH"; any other combination reads as null. The field
                // keeps its value and is returned again once the condition holds.
                if (VidrioUnoFK != null && VidrioDosFK != null)
                {
                    //Check si es DVH o SVH
                    if (VidrioUnoFK.DescripcionClasificacion == "DVH" && VidrioDosFK.DescripcionClasificacion == "DVH")
                    {
                        return fBordeFK;
                    }
                    else
                        return null;
                }
                else
                    return null;
            }
            set { SetPropertyValue("BordeFK", ref fBordeFK, value); }
        }

        /// <summary>
        /// Many-to-many style association collection of panes, hidden from every view.
        /// </summary>
        [VisibleInDashboards(false), VisibleInDetailView(false), VisibleInListView(false), VisibleInLookupListView(false), VisibleInReports(false), Association("DetalleCotizacionVidrio")]
        public XPCollection<Vidrio> Vidrios
        {
            get { return GetCollection<Vidrio>("Vidrios"); }
        }
    }
}
