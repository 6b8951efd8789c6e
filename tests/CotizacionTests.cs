/*
 * Checks the computed fields of quotes and quote lines against hand-worked figures, using XPO
 * sessions directly without starting the application. The totals test commits a quote and rereads
 * it in a fresh session, so the figures come from stored values. The code tests swap glass on a
 * single unsaved line and read its non-persisted code properties after each change. Cortar
 * reproduces the two-decimal truncation the quote totals use.
 */
using System;
using System.Linq;
using DevExpress.Xpo;
using Rallelia.MELVARIA.Cotizador.Module.BusinessObjects;
using Rallelia.MELVARIA.Cotizador.Module.MELVARIA;
using Xunit;

namespace Cotizador.Tests
{
    public class CotizacionTests
    {
        /// <summary>
        /// Truncates to two decimals, never rounds, in decimal arithmetic: 0.29 stays 0.29, while
        /// double arithmetic gives 28.999999999999996 cents and would truncate to 0.28.
        /// </summary>
        static double Cortar(double valor) { return (double)(Math.Truncate((decimal)valor * 100) / 100); }

        [Fact]
        public void TotalesDeUnaCotizacionGuardadaYReleida()
        {
            Datos.Conectar();
            // The three-decimal glass price keeps the raw line sum from landing on whole cents,
            // which the NotEqual below depends on.
            double precio1 = 10.337, precio2 = 12.5, precioCamara = 2.25;
            int id;
            using (var uow = new UnitOfWork())
            {
                var v1 = Datos.Vidrio(uow, "FLOAT", "INCOLORO", "4", precio1);
                var v2 = Datos.Vidrio(uow, "FLOAT", "GRIS", "5", precio2);
                var camara = Datos.Camara(uow, 12, precioCamara);
                var cot = new Cotizacion(uow) { NumeroCotizacion = Datos.Numero(), HayServicioEntrega = true };
                // Sides are divided by 1000 for area: 1000 by 500 gives 0.5 per unit and 1.5 for
                // three units.
                new DetalleCotizacion(uow) { CotizacionFK = cot, VidrioUnoFK = v1, VidrioDosFK = v2, CamaraFK = camara, Ancho = 1000, Alto = 500, Cantidad = 3 };
                new DetalleCotizacion(uow) { CotizacionFK = cot, VidrioUnoFK = v1, VidrioDosFK = v2, CamaraFK = camara, Ancho = 500, Alto = 400, Cantidad = 2 };
                uow.CommitChanges();
                id = cot.IdCotizacion;
            }
            using (var uow = new UnitOfWork())
            {
                var cot = uow.GetObjectByKey<Cotizacion>(id);
                var grande = cot.Detalles.Single(d => d.Ancho == 1000);
                var chico = cot.Detalles.Single(d => d.Ancho == 500);
                Assert.Equal(2, cot.Detalles.Count);

                Assert.Equal(0.5, grande.AreaUnitaria, 9);
                Assert.Equal(1.5, grande.AreaTotal, 9);
                Assert.Equal(0.5, grande.AreaUnitariaFACT, 9);
                Assert.Equal(3.0, grande.MedidaCamara, 9);
                Assert.Equal(3.0 * precioCamara, grande.CostoCamara, 9);
                // Chamber cost is spread over the unit area: 3.0 × 2.25 / 0.5 = 13.5, plus the two
                // glass prices gives 36.337.
                Assert.Equal(precio1 + precio2 + 3.0 * precioCamara / 0.5, grande.PrecioDVH, 9);
                // Glass is charged on total area and the chamber per unit: 22.837 × 1.5 + 6.75 × 3
                // = 54.5055.
                Assert.Equal((precio1 + precio2) * 1.5 + 3.0 * precioCamara * 3, grande.Total, 9);

                Assert.Equal(0.2, chico.AreaUnitaria, 9);
                // The small line's 0.2 unit area is billed as 0.4, and the glass part of its total
                // uses the billed 0.8 for two units: 22.837 × 0.8 + 6.3 × 2 = 30.8696.
                Assert.Equal(0.4, chico.AreaUnitariaFACT, 9);
                Assert.Equal(0.8, chico.AreaTotalFACT, 9);
                Assert.Equal(2.8, chico.MedidaCamara, 9);
                Assert.Equal(2.8 * precioCamara, chico.CostoCamara, 9);
                Assert.Equal((precio1 + precio2) * 0.8 + 2.8 * precioCamara * 2, chico.Total, 9);

                // Neto truncates 85.3751 to 85.37; delivery is Cortar(5.1222) = 5.12; IVA is
                // Cortar(90.49 × 0.21 = 19.0029) = 19.00; the total is 109.49.
                double neto = Cortar(grande.Total + chico.Total);
                double entrega = Cortar(neto * 0.06);
                double iva = Cortar((neto + entrega) * 0.21);
                Assert.Equal(neto, cot.Neto);
                Assert.Equal(entrega, cot.ServEntrega);
                Assert.Equal(iva, cot.ImpIVA);
                Assert.Equal(Cortar(neto + entrega + iva), cot.TotalCotizacion);
                Assert.NotEqual(grande.Total + chico.Total, cot.Neto);

                // Without delivery the charge is zero and IVA is 21% of neto alone:
                // Cortar(17.9277) = 17.92.
                cot.HayServicioEntrega = false;
                Assert.Equal(0, cot.ServEntrega);
                Assert.Equal(Cortar(neto * 0.21), cot.ImpIVA);

                // An unsaved quote with one 1000 by 1000 line and no chamber: glass prices 0.29
                // and 0 give neto 0.29, IVA Cortar(0.0609) = 0.06 and no delivery charge, so the
                // total is 0.35.
                var centavos = new Cotizacion(uow);
                new DetalleCotizacion(uow) { CotizacionFK = centavos, VidrioUnoFK = Datos.Vidrio(uow, "FLOAT", "GRIS", "4", 0.29), VidrioDosFK = Datos.Vidrio(uow, "FLOAT", "GRIS", "4", 0), Ancho = 1000, Alto = 1000, Cantidad = 1 };
                Assert.Equal(0.29, centavos.Neto);
                Assert.Equal(0.29 + 0.06, centavos.TotalCotizacion, 9);
            }
        }

        [Fact]
        public void CodigosDeProductoSegunVidriosYCamara()
        {
            Datos.Conectar();
            using (var uow = new UnitOfWork())
            {
                // Two fresh thicknesses make every expected code a unique string.
                string e1 = Datos.Numero().ToString(), e2 = Datos.Numero().ToString();
                var camara = Datos.Camara(uow, 12, 1);
                var linea = new DetalleCotizacion(uow) { CamaraFK = camara };
                // Sets both glass fields on the one line and reads CodigoNoPersistente2, so each
                // assertion sees a code rebuilt from the current glass.
                Func<Vidrio, Vidrio, string> codigo2 = (uno, dos) => { linea.VidrioUnoFK = uno; linea.VidrioDosFK = dos; return linea.CodigoNoPersistente2; };

                var bronce = Datos.Vidrio(uow, "FLOAT", "BRONCE", e1, 1);
                var gris = Datos.Vidrio(uow, "FLOAT", "GRIS", e2, 1);
                Assert.Equal("f" + e1 + "br/cam 12/f" + e2 + "gr", codigo2(bronce, gris));
                // The other code property abbreviates bronze as bro instead of br, and Codigo
                // reads DF12F for the same line.
                Assert.Equal("f" + e1 + "bro/cam 12/f" + e2 + "gr", linea.CodigoNoPersistente);
                Assert.Equal("DF12F", linea.Codigo);

                // Stopsol Classic bronze gives f and br, and laminated Low-E gives f and lwe, so
                // the leading letter does not follow the glass type in these cases.
                Assert.Equal("f" + e1 + "br/cam 12/f" + e2 + "lwe", codigo2(Datos.Vidrio(uow, "STOPSOL CLASSIC", "BRONCE", e1, 1), Datos.Vidrio(uow, "LAMINADO", "LOW-E", e2, 1)));
                // Opacid as second glass gives op before the thickness, with no type letter.
                Assert.Equal("f" + e1 + "lwe/cam 12/op" + e2, codigo2(Datos.Vidrio(uow, "LAMINADO", "LOW-E", e1, 1), Datos.Vidrio(uow, "LAMINADO", "OPACID", e2, 1)));
                Assert.Equal("l" + e1 + "inc/cam 12/pac" + e2, codigo2(Datos.Vidrio(uow, "LAMINADO", "INCOLORO", e1, 1), Datos.Vidrio(uow, "FLOAT", "PACIFICO", e2, 1)));
                // With no second glass the code takes another form, with no chamber part.
                Assert.Equal("float " + e1 + " stopsol bce", codigo2(Datos.Vidrio(uow, "STOPSOL CLASSIC", "BRONCE", e1, 1), null));
                // Float colourless with no second glass yields a single space, and
                // CodigoNoPersistente is then empty.
                Assert.Equal(" ", codigo2(Datos.Vidrio(uow, "FLOAT", "INCOLORO", e1, 1), null));
                Assert.Equal("", linea.CodigoNoPersistente);
                linea.VidrioUnoFK = null;
                // A value set on Codigo is read back unchanged, here with no first glass.
                linea.Codigo = "GUARDADO";
                Assert.Equal("GUARDADO", linea.Codigo);
            }
        }

        [Fact]
        public void ObtenerCodigoBuscaEnProductosGuardados()
        {
            Datos.Conectar();
            string e1 = Datos.Numero().ToString();
            using (var uow = new UnitOfWork())
            {
                var linea = new DetalleCotizacion(uow) { VidrioUnoFK = Datos.Vidrio(uow, "FLOAT", "INCOLORO", e1, 1), VidrioDosFK = Datos.Vidrio(uow, "FLOAT", "GRIS", "6", 1), CamaraFK = Datos.Camara(uow, 9, 1) };
                // Before any product exists the lookup returns an empty string, not null.
                Assert.Equal(string.Empty, linea.obtenerCodigo());
                // This upper-case description with a trailing word is the one found; the
                // lower-case product differs only in chamber 10 against 9 and is not picked.
                new Producto(uow) { Codigo = "P" + e1, Descripcion = "DVH F" + e1 + "INC/CAM 9/F6GR templado" };
                new Producto(uow) { Codigo = "OTRO" + e1, Descripcion = "dvh f" + e1 + "inc/cam 10/f6gr" };
                uow.CommitChanges();
                Assert.Equal("P" + e1, linea.obtenerCodigo());
                // Without a second glass the lookup is empty again.
                linea.VidrioDosFK = null;
                Assert.Equal(string.Empty, linea.obtenerCodigo());
            }
            using (var uow = new UnitOfWork())
                Assert.Equal("DVH F" + e1 + "INC/CAM 9/F6GR templado", uow.Query<Producto>().Single(p => p.Codigo == "P" + e1).Descripcion);
        }

        [Fact]
        public void BordeFiloMatadoPorDefectoSoloConDosVidriosDVH()
        {
            Datos.Conectar();
            int id;
            using (var uow = new UnitOfWork())
            {
                // The border is committed before the lines are created, and each line below gets
                // its default edge at creation.
                new Borde(uow) { Descripcion = "Filo matado" };
                uow.CommitChanges();
                var dvh = new DetalleCotizacion(uow) { VidrioUnoFK = Datos.Vidrio(uow, "FLOAT", "GRIS", "4", 1), VidrioDosFK = Datos.Vidrio(uow, "FLOAT", "GRIS", "4", 1) };
                // A second glass classified SVH instead of DVH leaves the line without a default
                // edge.
                var mixto = new DetalleCotizacion(uow) { VidrioUnoFK = Datos.Vidrio(uow, "FLOAT", "GRIS", "4", 1), VidrioDosFK = Datos.Vidrio(uow, "FLOAT", "GRIS", "4", 1, "SVH") };
                var simple = new DetalleCotizacion(uow) { VidrioUnoFK = Datos.Vidrio(uow, "FLOAT", "GRIS", "4", 1) };
                Assert.Equal("Filo matado", dvh.BordeFK.Descripcion);
                Assert.Null(mixto.BordeFK);
                Assert.Null(simple.BordeFK);
                uow.CommitChanges();
                id = dvh.IdDetalleCotizacion;
            }
            using (var uow = new UnitOfWork())
                Assert.Equal("Filo matado", uow.GetObjectByKey<DetalleCotizacion>(id).BordeFK.Descripcion);
        }
    }
}
