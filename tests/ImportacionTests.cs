/*
 * Runs the client importer against an in-memory sheet and checks both the per-row log and the
 * summary. ConHoja installs a DataTable built by Hoja as the importer's pages and maps each
 * matching column, then Importar walks the rows. The second test pins down how strings are
 * trimmed, how cells fall back to a default when a column or row is missing, and the wording of
 * each log message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CytaDex.xERP.BusinessObjects.Importacion;
using DevExpress.Xpo;
using Rallelia.MELVARIA.Cotizador.Module.Logic;
using Rallelia.MELVARIA.Cotizador.Module.MELVARIA;
using Xunit;
using Tipo = CytaDex.xERP.BusinessObjects.Importacion.ImportadorBase.LineaLog.Tipo;

namespace Cotizador.Tests
{
    /// <summary>OLE DB cannot read the Excel file here, so the sheet is a DataTable put into the importer's pages.</summary>
    public class ImportacionTests
    {
        /// <summary>
        /// Wraps ValidarString in a public method so the tests can call it.
        /// </summary>
        class Importador : ImportadorClientes
        {
            public string Validar(string cadena, int cantidad) { return ValidarString(cadena, cantidad); }
        }

        static Importador ConHoja(DataTable hoja)
        {
            var importador = new Importador();
            var libro = new DataSet();
            libro.Tables.Add(hoja);
            // Paginas is set by reflection on ImportadorBase, so the importer reads these tables
            // instead of opening a file; the sheet goes into a DataSet first because Paginas takes
            // a table collection.
            typeof(ImportadorBase).GetProperty("Paginas").SetValue(importador, libro.Tables);
            // A specification is mapped, column name to itself, only when its system field names a
            // column of the sheet; the others are left as they are.
            foreach (ImportadorBase.Especificacion especificacion in importador.Especificaciones)
                if (hoja.Columns.Contains(especificacion.CampoSistema)) especificacion.CampoImportacion = especificacion.CampoSistema;
            return importador;
        }

        static DataTable Hoja(params object[][] filas)
        {
            var hoja = new DataTable("Hoja1");
            // Column order fixes the positions used by the row arrays: name 0, tax_id 1, email 2,
            // address 3, saldo_cash 4 (decimal, so a decimal or DBNull), then telefono,
            // dirCodigoPostal, dirProvincia and debtor_ref.
            foreach (string columna in new[] { "name", "tax_id", "email", "address" }) hoja.Columns.Add(columna);
            hoja.Columns.Add("saldo_cash", typeof(decimal));
            foreach (string columna in new[] { "telefono", "dirCodigoPostal", "dirProvincia", "debtor_ref" }) hoja.Columns.Add(columna);
            // A row with fewer than nine values leaves the remaining columns at DBNull.
            foreach (object[] fila in filas) hoja.Rows.Add(fila);
            return hoja;
        }

        [Fact]
        public void ImportarRecorreTodasLasFilasYRegistraCadaUna()
        {
            Datos.Conectar();
            string existente = "Existente " + Datos.Numero(), nuevo = "Nuevo " + Datos.Numero(), conCuit = "Con CUIT " + Datos.Numero();
            string cuit = Datos.Numero().ToString(), cuitNuevo = "20-" + Datos.Numero() + "-1", provincia = "Provincia " + cuit;
            using (var uow = new UnitOfWork())
            {
                new Cliente(uow) { RazonSocial = existente };
                // The stored CUIT has no dashes, while the third sheet row writes the same value
                // as 20-cuit-9; the test expects that row to find and update this client.
                new Cliente(uow) { RazonSocial = "Otro " + cuit, CUIT = "20" + cuit + "9" };
                new Provincia(uow) { Nombre = provincia };
                uow.CommitChanges();
            }
            // Rows in order: a padded new name, expected saved trimmed; an existing name,
            // repeated; no name but the CUIT above, updated; a new client with every column,
            // saved; and a null name, no data.
            var importador = ConHoja(Hoja(
                new object[] { "  " + nuevo + " ", "", "nuevo@cliente.test", "Calle 1", DBNull.Value },
                new object[] { existente, "", "", "", DBNull.Value },
                new object[] { "", "20-" + cuit + "-9", "", "", 150m },
                new object[] { conCuit, cuitNuevo, "", "", 0m, "4555-1234", "1425", provincia, "D" + cuit },
                new object[] { DBNull.Value, "", "", "", DBNull.Value }));
            importador.Importar();

            var tipos = new[] { Tipo.Grabado, Tipo.Repetido, Tipo.Actualizado, Tipo.Grabado, Tipo.SinDatos };
            Assert.Equal(tipos, importador.Log.Select(l => l.TipoLog).ToArray());
            // Log entries carry zero-based row indexes, one per row, in sheet order.
            Assert.Equal(Enumerable.Range(0, 5), importador.Log.Select(l => l.row));
            // The summary numbers rows as index plus 2, so the repeated row at index 1 is listed
            // as 3, the updated one as 4 and the empty one as 6.
            Func<Tipo, string> filas = t => string.Join(", ", Enumerable.Range(0, 5).Where(i => tipos[i] == t).Select(i => i + 2));
            Assert.Equal("Importacion finalizada\nGuardadas 2 filas\n"
                + "Hay 1 filas repetidas: " + filas(Tipo.Repetido) + "\nHay 1 filas actualizadas: " + filas(Tipo.Actualizado)
                + "\nHay 1 filas sin datos o incompletas: " + filas(Tipo.SinDatos) + "\nFallaron 0 filas: \n", importador.GetLog());
            using (var uow = new UnitOfWork())
            {
                Cliente cliente = uow.Query<Cliente>().Single(c => c.RazonSocial == nuevo);
                // An empty tax_id is expected to be stored as 999999999, and a missing debtor_ref
                // leaves Codigo null.
                Assert.Equal(new[] { "nuevo@cliente.test", "Calle 1", "999999999" }, new[] { cliente.Email, cliente.Direccion, cliente.CUIT });
                Assert.Null(cliente.Codigo);
                // The repeated row must not create a second client with the same name.
                Assert.Single(uow.Query<Cliente>(), c => c.RazonSocial == existente);
                cliente = uow.Query<Cliente>().Single(c => c.RazonSocial == conCuit);
                // telefono, dirCodigoPostal, dirProvincia and debtor_ref land in Telefono, CP, the
                // Provincia found by name, and Codigo.
                Assert.Equal(new[] { cuitNuevo, "4555-1234", "1425", provincia, "D" + cuit }, new[] { cliente.CUIT, cliente.Telefono, cliente.CP, cliente.ProvinciaFK.Nombre, cliente.Codigo });
            }
        }

        [Fact]
        public void ReglasDeCeldasCadenasYMensajes()
        {
            var importador = ConHoja(Hoja(new object[] { "Ana", "abc", DBNull.Value, "", 5m }));
            // Validar trims and then cuts to the given length; a length of 0 keeps the whole
            // trimmed text, and null becomes empty.
            Assert.Equal("abc", importador.Validar("  abcdef ", 3));
            Assert.Equal("ab", importador.Validar("  ab ", 0));
            Assert.Equal("", importador.Validar(null, 3));

            // A numeric column name is read as a position, so "1" reaches tax_id.
            Assert.Equal("abc", importador.getDatoDeCelda(0, "1", "def", 0));
            Assert.Equal("Ana", importador.getDatoDeCelda(0, "name", "def", 0));
            // An empty-string cell comes back as it is, but a DBNull cell (email), an empty or
            // unknown column name, or a row past the end returns the default.
            Assert.Equal("", importador.getDatoDeCelda(0, "address", "def", 0));
            Assert.Equal("def", importador.getDatoDeCelda(0, "email", "def", 0));
            Assert.Equal("def", importador.getDatoDeCelda(0, "", "def", 0));
            Assert.Equal("def", importador.getDatoDeCelda(0, "no_existe", "def", 0));
            Assert.Equal("def", importador.getDatoDeCelda(1, "name", "def", 0));
            // DatoCelda converts to the requested type; text that cannot become an int yields 0,
            // and a string read past the last row yields 999999999.
            Assert.Equal(5m, importador.DatoCelda<decimal>(0, "saldo_cash"));
            Assert.Equal(0, importador.DatoCelda<int>(0, "tax_id"));
            Assert.Equal("999999999", importador.DatoCelda<string>(1, "tax_id"));

            // A message's row number is the index plus 2, so index 3 reads as Fila 5;
            // ProductoInexistente puts the text where the row would be.
            Func<Tipo, string> mensaje = t => new ImportadorBase.LineaLog(t, 3, "obs").Mensaje;
            Assert.Equal("Fila 5 guardada exitosamente (obs)", mensaje(Tipo.Grabado));
            Assert.Equal("Fila 5 repetida, ya existente (obs)", mensaje(Tipo.Repetido));
            Assert.Equal("Fila 5 actualizada (obs)", mensaje(Tipo.Actualizado));
            Assert.Equal("Fila 5 no contiene datos (obs)", mensaje(Tipo.SinDatos));
            Assert.Equal("Los productos obs no existen en el sistema", mensaje(Tipo.ProductoInexistente));
            Assert.Equal("Fila 5 fallo al intentar guardarla (obs)", mensaje(Tipo.Fallo));

            var log = new List<ImportadorBase.LineaLog>
            {
                new ImportadorBase.LineaLog(Tipo.Grabado, 0), new ImportadorBase.LineaLog(Tipo.Repetido, 1),
                new ImportadorBase.LineaLog(Tipo.ProductoInexistente, 2, "X1"), new ImportadorBase.LineaLog(Tipo.ProductoInexistente, 3, "X2")
            };
            // Grabado is counted, the single Repetido entry adds no line of its own, and the
            // ProductoInexistente codes are joined into one sentence.
            Assert.Equal("Importacion finalizada\nGuardadas 1 filas\nLos productos con codigos: X1, X2 no existen en el sistema.\n",
                ImportadorBase.LineaLog.MensajeGrupal(log));
        }
    }
}
