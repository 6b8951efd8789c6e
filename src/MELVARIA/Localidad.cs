/*
 * City row that belongs to one Provincia. It has no DefaultClassOptions, so it gets no navigation
 * item of its own; its rows pair with Provincia through the LocalidadReferencesProvincia
 * association.
 */
using DevExpress.Xpo;
using DevExpress.ExpressApp;
using DevExpress.ExpressApp.Model;
using DevExpress.Data.Filtering;
using DevExpress.Persistent.Base;
using DevExpress.ExpressApp.DC;
using DevExpress.Persistent.BaseImpl;

namespace Rallelia.MELVARIA.Cotizador.Module.MELVARIA
{    
    public class Localidad : XPLiteObject
    {
        private int fIdLocalidad;
        [VisibleInListView(false)]
        [VisibleInLookupListView(false)]
        [VisibleInDashboards(false)]
        [VisibleInReports(false)]
        [VisibleInDetailView(false)]
        [Key(true)]

        public int IdLocalidad
        {
            get { return fIdLocalidad; }
            set { SetPropertyValue(nameof(IdLocalidad), ref fIdLocalidad, value); }
        }


        private string fNombre;

        /// <summary>
        /// Names longer than 30 characters do not fit the column.
        /// </summary>
        [Size(30)]
        public string Nombre
        {
            get { return fNombre; }
            set { SetPropertyValue(nameof(Nombre), ref fNombre, value); }
        }

        /// <summary>
        /// Setting this adds the city to the province's Localidades collection in the same session;
        /// DisplayName shows the field as Provincia in the UI.
        /// </summary>
        private Provincia fProvinciaFK;
        [Association("LocalidadReferencesProvincia")]
        [DisplayName("Provincia")]
        public Provincia ProvinciaFK
        {
            get { return fProvinciaFK; }
            set { SetPropertyValue(nameof(ProvinciaFK), ref fProvinciaFK, value); }
        }


        public Localidad(Session session) : base(session) { }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }
}
