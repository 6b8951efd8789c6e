/*
 * Turns a DateTime into a short date string.
 */
using System;
using DevExpress.Xpo;
using DevExpress.ExpressApp;

namespace Rallelia.MELVARIA.Cotizador.Module.Logic
{
    public static class Exportacion
    {
        public static string cambiarFormatoFechas(DateTime fecha)
        {
            string texto = fecha.ToString();

            // For a ToString result such as "05/03/2024 10:00", this picks "05/03/24".
            return texto[0].ToString() + texto[1] + "/" + texto[3] + texto[4] + "/" + texto[8] + texto[9];
        }
    }
}
