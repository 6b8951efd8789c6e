/*
 * Holds one free-text note of up to 100 characters tied to a Cotizacion. The link to the owning
 * quotation is hidden in every view, so it is set through the association rather than through a
 * field on the note's own views.
 */
using DevExpress.Xpo;
using DevExpress.ExpressApp;
using DevExpress.ExpressApp.Model;
using DevExpress.Persistent.Base;
using DevExpress.Data.Filtering;
using DevExpress.Persistent.BaseImpl;
using DevExpress.ExpressApp.DC;

namespace Rallelia.MELVARIA.Cotizador.Module.BusinessObjects
{
    public class Observaciones : XPLiteObject
    {
        /// <summary>
        /// Database-generated key, hidden everywhere; it stays 0 until the note is first saved.
        /// </summary>
        private int fIdObservacion;
        [VisibleInListView(false)]
        [VisibleInLookupListView(false)]
        [VisibleInDashboards(false)]
        [VisibleInReports(false)]
        [VisibleInDetailView(false)]
        [Key(true)]
        public int IdObservacion
        {
            get { return fIdObservacion; }
            set { SetPropertyValue(nameof(IdObservacion), ref fIdObservacion, value); }
        }


        private string fDescripciones;
        [Size(100)]
        public string Descripciones
        {
            get { return fDescripciones; }
            set { SetPropertyValue(nameof(Descripciones), ref fDescripciones, value); }
        }


        /// <summary>
        /// Single end of ObservacionesReferencesCotizacion; setting it adds the note to the
        /// quotation's paired collection, and a note left at null belongs to no quotation.
        /// </summary>
        private MELVARIA.Cotizacion fCotizacionFK;
        [VisibleInListView(false)]
        [VisibleInLookupListView(false)]
        [VisibleInDashboards(false)]
        [VisibleInReports(false)]
        [VisibleInDetailView(false)]
        [Association("ObservacionesReferencesCotizacion")]
        public MELVARIA.Cotizacion CotizacionFK
        {
            get { return fCotizacionFK; }
            set { SetPropertyValue(nameof(CotizacionFK), ref fCotizacionFK, value); }
        }

        public Observaciones(Session session)
            : base(session)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }
}
