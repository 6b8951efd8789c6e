/*
 * Shared helpers the tests use to connect to the database and create glass and chamber rows with
 * unique values.
 */
using System.Threading;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Rallelia.MELVARIA.Cotizador.Module.MELVARIA;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Cotizador.Tests
{
    /// <summary>Builds master data in the one shared database; each call gets its own names and numbers.</summary>
    static class Datos
    {
        /// <summary>
        /// Numero returns 101, 102 and so on within one run; Interlocked keeps the values distinct
        /// across threads.
        /// </summary>
        static int next = 100;

        public static int Numero() { return Interlocked.Increment(ref next); }

        public static void Conectar() { ConnectionHelper.Connect(AutoCreateOption.DatabaseAndSchema); }

        public static Vidrio Vidrio(Session s, string tipo, string color, string espesor, double precio, string clasificacion = "DVH")
        {
            // Each glass gets its own new Clasificacion row, even when two share a description.
            return new Vidrio(s) { Tipo = tipo, Color = color, Espesor = espesor, Precio = precio, ClasificacionFK = new Clasificacion(s) { Descripcion = clasificacion } };
        }

        public static Camara Camara(Session s, int espesor, double precio)
        {
            return new Camara(s) { Descripcion = "Camara " + espesor, Espesor = espesor, Precio = precio };
        }
    }
}
