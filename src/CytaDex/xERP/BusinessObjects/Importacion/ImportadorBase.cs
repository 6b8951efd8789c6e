using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DevExpress.XtraEditors.Repository;
using System.IO;
using System.Data.OleDb;
using System.Windows.Forms;

namespace CytaDex.xERP.BusinessObjects.Importacion
{
    /// <summary>
    /// Una nueva clase deberia heredar de esta clase, implementar NombreImportador, SetEspecificaciones, y Importar
    /// Un objeto que herede de esta clase deberia no contener ninguna logica sobre su implementacion
    /// 
    /// Especificaciones:
    /// 
    /// CampoSistema: es el nombre del campo que se ve en pantalla o es accesible desde visual studio
    /// Descripcion: descripcion que se usara para mostrar en la pantalla de columnas
    /// Obligatorio: es opcional, si esta en false la importacion se hara sin este campo
    /// CampoImportacion: el nombre del campo del excel que se tratara de mapear a CampoSistema,
    /// si pones un valor ahi y el campo existe normalmente aparecera seleccionado.
    /// 
    /// CampoDefault: Es el valor que tomara el campo si por algun motivo, no se encuentra ningun valor
    /// en CampoImportacion
    /// 
    /// CustomRepositoryItemDefault: Es un metodo opcional que si se es diferente a null va a tomar el control
    /// del grupo de checkeditem de la pantalla de especificaciones para tomar un item personalizado para 
    /// configuraciones mas experimentales de la importacion
    /// 
    /// Breve explicacion del funcionamiento:
    /// 1er paso:
    /// Al ser llamada la funcion Importar, esta usara el metodo SetEspecificaciones para volcar todas
    /// las especificaciones descritas en el metodo a la variable Especificaciones
    /// 2do paso:
    /// Si no se provee de un List<Especificacion> a la funcion Importar entonces mostrara el controller
    /// a partir de la List<Especificacion> formando una nueva List<Especificaciones> que sera la que se
    /// utilizara
    /// 3er paso:
    /// Utiliza la variable generada a partir del controller para hacer la importacion de la informacion y
    /// almacena la informacion tanto en el monitor como en la variable Log
    /// </summary>
    public abstract class ImportadorBase
    {
        #region Clases
        /// <summary>
        /// One import field: CampoSistema names the target field and CampoImportacion/CampoDefault
        /// say where its value comes from; only the last two can change after construction, so a
        /// mapping screen can edit them.
        /// </summary>
        public class Especificacion
        {
            /// <summary>
            /// Optional factory for a custom editor; null means the default editor is used.
            /// </summary>
            protected Func<RepositoryItem> CustomRepositoryItemDefault;
            public string CampoSistema { get; private set; }
            public string Descripcion { get; private set; }
            public bool Obligatorio { get; private set; }
            public string CampoImportacion { get; set; }
            public string CampoDefault { get; set; }
            public Especificacion(string CampoSistema, string Descripcion,
                bool Obligatorio=false, string CampoImportacion = null, string CampoDefault = null,
                Func<RepositoryItem> CustomRepositoryItemDefault = null)
            {
                this.CampoSistema = CampoSistema;
                this.Descripcion = Descripcion;
                this.Obligatorio = Obligatorio;
                this.CampoImportacion = CampoImportacion;
                this.CampoDefault = CampoDefault;
                this.CustomRepositoryItemDefault = CustomRepositoryItemDefault;
            }
            public bool HasCustomRepositoryItemDefault { get { return CustomRepositoryItemDefault != null; } }
            /// <summary>
            /// Only call when HasCustomRepositoryItemDefault is true; with no factory the delegate
            /// call throws NullReferenceException.
            /// </summary>
            public RepositoryItem GetCustomRepositoryItemDefault()
            {
                return CustomRepositoryItemDefault();
            }
        }
        /// <summary>
        /// Outcome of one imported row; row is the zero-based DataTable index, not the spreadsheet
        /// row number.
        /// </summary>
        public class LineaLog
        {
            public enum Tipo
            {
                Grabado,
                Repetido,
                SinDatos,
                Fallo,
                ProductoInexistente,
                Actualizado
            }
            public LineaLog(Tipo TipoLog, int indexRow, string Observacion = null)
            {
                this.TipoLog = TipoLog;
                this.row = indexRow;
                this.Observacion = Observacion;
            }

            public Tipo TipoLog { get; set; }
            public int row { get; set; }
            public string Observacion { get; set; }
            /// <summary>
            /// Shown row is row + 2: one for the one-based spreadsheet numbering and one for a
            /// header line, so row 0 reads "Fila 2". Any type not listed, Fallo included, falls
            /// through to the failure text.
            /// </summary>
            public string Mensaje
            {
                get
                {
                    string mensaje =
                        TipoLog == Tipo.Grabado ? "Fila {0} guardada exitosamente ({1})" :
                        TipoLog == Tipo.Repetido ? "Fila {0} repetida, ya existente ({1})" : 
                        TipoLog == Tipo.Actualizado ? "Fila {0} actualizada ({1})" : 
                        TipoLog == Tipo.SinDatos ? "Fila {0} no contiene datos ({1})" : 
                        TipoLog == Tipo.ProductoInexistente ? "Los productos {1} no existen en el sistema" :
                        "Fila {0} fallo al intentar guardarla ({1})";
                    return String.Format(mensaje, row + 2, Observacion);
                }
            }
            /// <summary>
            /// Builds the end-of-import summary. When any ProductoInexistente line exists, only the
            /// saved count and the missing codes are reported and the repeated, updated, empty and
            /// failed groups are left out. Empty input gives zero counts.
            /// </summary>
            public static string MensajeGrupal(IEnumerable<LineaLog> lineas)
            {
                string mensaje = "Importacion finalizada\n";
                // Lookups return an empty sequence for a missing key, so every type can be read
                // without checking that it exists.
                var lineasPorTipo = lineas.ToLookup(l => l.TipoLog, l=> l.row + 2);
                var observacionPorTipo = lineas.ToLookup(l => l.TipoLog, l => l.Observacion);
                var indicesTipo = lineasPorTipo[Tipo.Grabado];
                // The format has only {0}, so the joined row list is passed but never printed.
                mensaje += String.Format("Guardadas {0} filas\n", indicesTipo.Count(), String.Join(", ",indicesTipo));
                indicesTipo = lineasPorTipo[Tipo.ProductoInexistente];
                var observaciones = observacionPorTipo[Tipo.ProductoInexistente];
                if (indicesTipo.Count() > 0)
                {
                    mensaje += String.Format("Los productos con codigos: {0} no existen en el sistema.\n", String.Join(", ", observaciones));
                }
                else
                {
                    indicesTipo = lineasPorTipo[Tipo.Repetido];
                    mensaje += String.Format("Hay {0} filas repetidas: {1}\n", indicesTipo.Count(), String.Join(", ", indicesTipo));
                    indicesTipo = lineasPorTipo[Tipo.Actualizado];
                    mensaje += String.Format("Hay {0} filas actualizadas: {1}\n", indicesTipo.Count(), String.Join(", ", indicesTipo));
                    indicesTipo = lineasPorTipo[Tipo.SinDatos];
                    mensaje += String.Format("Hay {0} filas sin datos o incompletas: {1}\n", indicesTipo.Count(), String.Join(", ", indicesTipo));
                    indicesTipo = lineasPorTipo[Tipo.Fallo];
                    mensaje += String.Format("Fallaron {0} filas: {1}\n", indicesTipo.Count(), String.Join(", ", indicesTipo));
                }
                return mensaje;
            }
        }
        #endregion

        #region properties
        DataSet _dataSet;
        List<Especificacion> _Especificaciones;
        public DataTableCollection Paginas
        {
            get;
            private set;
        }

        public List<Especificacion> Especificaciones
        {
            get { return _Especificaciones; }
            protected set { _Especificaciones = value; }
        }
        public List<LineaLog> Log { get; private set; }
        #endregion

        #region Abstractos
        /// <summary>
        /// Called from the base constructor, before the derived constructor body runs, so overrides
        /// must not rely on fields the derived constructor sets.
        /// </summary>
        protected abstract void SetEspecificaciones();
        public abstract string NombreImportador { get; }
        /// <summary>
        /// Esta funcion ejecuta la importacion. Es abstract por lo que cada hijo debe definir su metodo
        /// de importacion
        /// </summary>
        /// <param name="Especificaciones">Esta lista son las especificaciones de importacion. Si no existe
        /// el valor entonces usara las que esten en la propiedad Especificaciones. Si ambos son null
        /// lanzara un excepcion</param>
        public abstract void Importar(List<Especificacion> Especificaciones = null, bool checkOpcion = false);
        #endregion

        /// <summary>
        /// Lists are created before SetEspecificaciones so that the override can add to them.
        /// </summary>
        public ImportadorBase()
        {
            Especificaciones = new List<Especificacion>();
            Log = new List<LineaLog>();
            SetEspecificaciones();
        }

        /// <summary>
        /// Muestra un valor de las especificaciones en bruto, antes de ser editado por el usuario
        /// </summary>
        /// <param name="nombre">es el nombre del CampoSistema de la especificacion</param>
        /// <returns></returns>
        protected Especificacion GetEspecificacion(string nombre)
        {
            return Especificaciones.First(e => e.CampoSistema == nombre);
        }
        /// <summary>
        /// True for "0" and for integers above zero; negatives and text give false. getDatoDeCelda
        /// relies on this to read a column name such as "3" as a column position.
        /// </summary>
        protected bool IsNumeric(string cadena)
        {
            if (cadena == "0") return true;
            int valor;
            int.TryParse(cadena, out valor);
            return valor > 0;
        }
        /// <summary>
        /// Trims the text and cuts it to cantidadCaracteres when that is not 0; null gives an empty
        /// string. Example: "  abcdef " with 3 gives "abc".
        /// </summary>
        protected string ValidarString(string cadena, int cantidadCaracteres = 0)
        {
            string cadenaValidada = string.Empty;
            try
            {
                if (cadena != null)
                {
                    cadena = cadena.Trim();
                    if (cantidadCaracteres != 0 && cadena.Length > cantidadCaracteres) { cadenaValidada = cadena.Substring(0, cantidadCaracteres); }
                    else { cadenaValidada = cadena; }
                }
            }
            catch (Exception ex){ throw ex;}

            return cadenaValidada;
        }

        /// <summary>
        /// Funcion para obtener el dato de celda del excel de manera mas simple
        /// se ocupa de obtener el CampoImportacion, CampoDefault, Columna seteada en el controller para ser usados
        /// </summary>
        /// <param name="row">fila</param>
        /// <param name="especificacion">Nombre del campoSistema de la especificacion</param>
        /// <param name="pagina"></param>
        /// <returns></returns>
        public object getDatoDeCelda(int row, string especificacion, int? pagina = null)
        {
            return getDatoDeCelda(row, GetEspecificacion(especificacion), pagina);
        }
        /// <summary>
        /// Funcion para obtener el dato de celda del excel de manera mas simple
        /// se ocupa de obtener el CampoImportacion, CampoDefault, Columna seteada en el controller para ser usados
        /// </summary>
        /// <param name="row">fila</param>
        /// <param name="especificacion">Objeto especificacion</param>
        /// <param name="pagina"></param>
        /// <returns></returns>
        public object getDatoDeCelda(int row, Especificacion especificacion, int? pagina = null)
        {
            return getDatoDeCelda(row, especificacion.CampoImportacion, especificacion.CampoDefault, pagina.GetValueOrDefault(PaginaDefault));
        }

        /// <summary>
        /// Similar a getDatoCelda, hace lo mismo solo que convierte el resultado en la especificacion pasada
        /// como parametro en tipo T
        /// </summary>
        /// <param name="row">fila</param>
        /// <param name="especificacion">Nombre del campoSistema de la especificacion</param>
        /// <param name="pagina"></param>
        /// <returns></returns>
        public T DatoCelda<T>(int row, string especificacion, int? pagina = null)
        {
            return DatoCelda<T>(row, GetEspecificacion(especificacion), pagina);
        }
        /// <summary>
        /// Any conversion failure gives default(T), so a bad cell cannot be told apart from a real
        /// 0 or null. ChangeType uses the current culture, so "1,5" parses differently depending on
        /// the machine.
        /// </summary>
        public T DatoCelda<T>(int row, Especificacion especificacion, int? pagina = null)
        {
            var dato = getDatoDeCelda(row, especificacion.CampoImportacion, especificacion.CampoDefault, pagina.GetValueOrDefault(PaginaDefault));

            if (dato == null) return default(T);
            
            try
            {
                return (T)Convert.ChangeType(dato, typeof(T));
            }
            catch {
                return default(T);
            }
        }
        /// <summary>
        /// Establece la pagina default. Muchas veces se importaran varias paginas, y este valor seteado
        /// podria llegar a tener sentido.
        /// </summary>
        public int PaginaDefault { get; set; }

        /// <summary>
        /// Abre un excel y crea un DataSet con cada pagina del excel como tabla
        /// </summary>
        /// <param name="fileName">path</param>
        /// <param name="hasHeaders">bool que indica si el excel tiene encabezados</param>
        /// <returns>DataSet que contiene el excel</returns>
        public static DataSet OpenFile(string fileName, Boolean hasHeaders)
        {
            try
            {
                // Boolean.ToString gives "True"/"False", which fills the HDR value in the
                // connection string.
                string HDR = hasHeaders.ToString();
                // A path without a '.' makes LastIndexOf return -1 and Substring throw.
                string extension = fileName.Substring(fileName.LastIndexOf('.')).ToLower();
                string strConn;
                if (extension == ".xlsx")
                {
                    strConn = string.Format("Provider=Microsoft.ACE.OLEDB.12.0;Data Source={0};Extended Properties=\"Excel 12.0 Xml;HDR={1};IMEX=0\"", fileName, HDR);
                }
                else
                {
                    strConn = string.Format("Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Extended Properties=\"Excel 8.0;HDR={1};IMEX=0\"", fileName, HDR);
                }
                DataSet output = new DataSet();
                using (OleDbConnection conn = new OleDbConnection(strConn))
                {
                    conn.Open();
                    DataTable schemaTable = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" });
                    foreach (DataRow schemaRow in schemaTable.Rows)
                    {
                        //Nombre de la tabla
                        string sheet = schemaRow["TABLE_NAME"].ToString();
                        // Schema names ending in "_" are skipped, which leaves out the provider's
                        // extra name entries so a sheet is not loaded twice.
                        if (!sheet.EndsWith("_"))
                        {
                            try
                            {
                                // Closing brackets are doubled so a sheet name cannot end the
                                // bracketed identifier early.
                                OleDbCommand cmd = new OleDbCommand("SELECT * FROM [" + sheet.Replace("]", "]]") + "]", conn);
                                cmd.CommandType = CommandType.Text;
                                DataTable outputTable = new DataTable(sheet);
                                // The table is added before Fill, so a failed sheet leaves an
                                // empty table in the DataSet while the exception carries the sheet
                                // and file names.
                                output.Tables.Add(outputTable);
                                new OleDbDataAdapter(cmd).Fill(outputTable);
                            }
                            catch (Exception ex)
                            {
                                throw new Exception(ex.Message + string.Format("Sheet:{0}.File:F{1}", sheet, fileName), ex);
                            }
                        }
                    }
                }
                return output;
            }
            catch (FileNotFoundException ex)
            {
                MessageBox.Show("Error file not found: " + ex.Message);
                throw ex;
            }
        }
        /// <summary>
        /// Importa un excel
        /// </summary>
        /// <param name="fileName">ubicacion del archivo</param>
        public void ImportarExcel(string fileName)
        {
            try
            {
                _dataSet = OpenFile(fileName, false);
                Paginas = _dataSet.Tables;
                Log.Clear();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Devuelve un conjunto de strings con los nombres de las columnas
        /// requiere haber importado previamente un excel mediante ImportarExcel
        /// </summary>
        /// <param name="pagina">numero de la pagina default 0</param>
        /// <returns></returns>
        public string[] columnasDePagina(int? pagina = null)
        {
            // Throws when no file has been loaded, since Paginas is then null, or when the index
            // is out of range.
            return Paginas[pagina.GetValueOrDefault(PaginaDefault)].Columns.Cast<DataColumn>().Select(c => c.Caption).ToArray();
        }
        /// <summary>
        /// Devuelve la pagina en el que cada tabla es una pagina en esta implementacion.
        /// Requiere haber importado previamente un excel mediante ImportarExcel
        /// </summary>
        /// <param name="pagina">Numero de la pagina, defecto 0</param>
        /// <returns></returns>
        public DataTable datosDePagina(int? pagina = null)
        {
            return Paginas[pagina.GetValueOrDefault(PaginaDefault)];
        }
        /// <summary>
        /// Returns datoDefault when no column is set, when the cell is empty or DBNull, and when
        /// any lookup fails, including a bad row, column or page. Digit-only names are used as
        /// column positions.
        /// </summary>
        public object getDatoDeCelda(int row, string column, string datoDefault, int pagina)
        {
            try
            {
                if (String.IsNullOrEmpty(column)) return datoDefault;
                object data;
                if (IsNumeric(column))
                {
                    int columnNumero = Convert.ToInt32(column);
                    data = Paginas[pagina].Rows[row][columnNumero];
                }
                else
                {
                    data = Paginas[pagina].Rows[row][column];
                }
                if (data == null || data == DBNull.Value) return datoDefault;
                return data;
            }
            catch
            {
                return datoDefault;
            }
        }
        public object getDatoDeCelda(int row, int columnIndex, string datoDefault, int pagina)
        {
            try
            {
                if (columnIndex < 0) return datoDefault;
                object data = Paginas[pagina].Rows[row][columnIndex];
                if (data == null || data == DBNull.Value) return datoDefault;
                return data;
            }
            catch
            {
                return datoDefault;
            }
        }
        /// <summary>
        /// Este metodo funciona mediante las columnas que la pagina contenga.
        /// A mas patrones defindos, menos matcheos exitosos de lineas vacias tendra
        /// </summary>
        /// <param name="rowIndex">Indice de la fila</param>
        /// <param name="pagina">Indice de la pagina usualmente 0</param>
        /// <returns></returns>
        public bool EsRowVacia(int rowIndex, int pagina = 0)
        {
            return !columnasDePagina(pagina)
                    .Any(c => (Paginas[pagina].Rows[rowIndex][c] ?? DBNull.Value) != DBNull.Value);
        }

        protected void Logear(LineaLog.Tipo Tipo, int indexRow, string observaciones = null)
        {
            Log.Add(new LineaLog(Tipo, indexRow, observaciones));
        }
        protected void LogearGrabado(int indexRow)
        {
            Log.Add(new LineaLog(LineaLog.Tipo.Grabado, indexRow));
        }
        protected void LogearRepetido(int indexRow)
        {
            Log.Add(new LineaLog(LineaLog.Tipo.Repetido, indexRow));
        }
        protected void LogearActualizado(int indexRow)
        {
            Log.Add(new LineaLog(LineaLog.Tipo.Actualizado, indexRow));
        }
        protected void LogearSinDatos(int indexRow)
        {
            Log.Add(new LineaLog(LineaLog.Tipo.SinDatos, indexRow));
        }
        protected void LogearProductoInexistente(int indexRow, string codigoProducto)
        {
            Log.Add(new LineaLog(LineaLog.Tipo.ProductoInexistente, indexRow, codigoProducto));
        }
        protected void LogearFallo(int indexRow)
        {
            Log.Add(new LineaLog(LineaLog.Tipo.Fallo, indexRow));
        }
        protected void LogearFallo(int indexRow, Exception ex)
        {
            Log.Add(new LineaLog(LineaLog.Tipo.Fallo, indexRow, ex.Message));
        }
        public string GetLog()
        {
            return LineaLog.MensajeGrupal(Log);
        }
    }
}
