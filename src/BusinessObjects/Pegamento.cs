/*
 * Lookup row for an adhesive type: a description of up to 20 characters shown when it is picked,
 * and the Camara rows that reference it.
 */
using DevExpress.Xpo;
using DevExpress.Persistent.Base.Security;
using DevExpress.ExpressApp.Security;
using DevExpress.ExpressApp.DC;
using DevExpress.Persistent.BaseImpl;
using DevExpress.Persistent.Validation;
using DevExpress.ExpressApp;
using DevExpress.ExpressApp.Model;
using DevExpress.Persistent.Base;

namespace Rallelia.MELVARIA.Cotizador.Module.BusinessObjects
{
    [XafDefaultProperty("Descripcion")]
    public class Pegamento : XPLiteObject
    {
        private int fIdPegamento;
        /// <summary>
        /// Unlike the other keys in these classes, plain [Key] does not auto-generate: IdPegamento
        /// must be given a unique value before saving, since every new object starts at 0 and a
        /// second unassigned insert would collide with the first.
        /// </summary>
        [Key]
        [VisibleInListView(false)]
        [VisibleInLookupListView(false)]
        [VisibleInDashboards(false)]
        [VisibleInReports(false)]
        [VisibleInDetailView(false)]
        public int IdPegamento
        {
            get { return fIdPegamento; }
            set { SetPropertyValue(nameof(IdPegamento), ref fIdPegamento, value); }
        }


        private string fDescripcion;
        [Size(20)]
        public string Descripcion
        {
            get { return fDescripcion; }
            set { SetPropertyValue(nameof(Descripcion), ref fDescripcion, value); }
        }

        [Association("CamaraReferencesPegamento")]
        public XPCollection<MELVARIA.Camara> Camaras
        {
            get { return GetCollection<MELVARIA.Camara>(nameof(Camaras)); }
        }

        public Pegamento(Session session)
            : base(session)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }       
    }
}
