/*
 * Imports clients row by row from the current page of tabular data into Cliente records through
 * one XPO UnitOfWork. Each row is matched first by its hyphen-free CUIT and then by its name. A
 * matched row changes nothing, and its saldo cell decides whether LogearActualizado or
 * LogearRepetido records it. A named row with no match becomes a new Cliente, which is saved and
 * committed at once, while a row without a name goes to LogearSinDatos. SetEspecificaciones
 * declares the columns the import reads, using the keys in Campo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CytaDex.xERP.BusinessObjects.Importacion;
using System.Data;
using DevExpress.Xpo;
using Rallelia.MELVARIA.Cotizador.Module.MELVARIA;

namespace Rallelia.MELVARIA.Cotizador.Module.Logic
{
    public class ImportadorClientes : ImportadorBase
    {
        public override string NombreImportador { get { return "Importador Clientes"; } }


        /// <summary>
        /// Maps each field to its column key in the source data. Codigo and Referencia share the
        /// same key, so both read the same column.
        /// </summary>
        struct Campo
        {
            public const string Codigo = "debtor_ref";
            public const string AcuerdosEInversiones = "acuerdos_inversiones";
            public const string CondicionIva = "invoice_type_id";
            public const string CreditoEstado = "credit_status";
            public const string CUIT = "tax_id";
            public const string Descuento = "discount";
            public const string DescuentoProntoPago = "pymt_discount";
            public const string Descuentos = "descuentos";
            public const string Direccion = "address";
            public const string Email = "email";
            public const string GrupoDeImpuestos = "tax_group_id";
            public const string Inactivo = "inactive";
            public const string LimiteDeCredito = "credit_limit";
            public const string ListaDePrecios = "sales_type";
            public const string Moneda = "curr_code";
            public const string NoActivo = "no_activo";
            public const string Nombre = "name";
            public const string Observaciones = "notes";
            public const string Paletizar = "paletizar";
            public const string Promociones = "promociones";
            public const string Referencia = "debtor_ref";
            public const string Saludar = "saludar";
            public const string TerminosDePago = "payment_terms";
            public const string DireccionDeEntrega = "direccion";
            public const string Telefono = "telefono";
            public const string Transportista = "fleteDefault";
            public const string FechaNacimiento = "fechaNacimiento";
            public const string Barrio = "dirBarrio";
            public const string Calle = "dirCalle";
            public const string CP = "dirCodigoPostal";
            public const string Area = "area";
            public const string NumeroCalle = "dirNumero";
            public const string Provincia = "dirProvincia";
            public const string Contacto = "contacto";
            public const string IP = "IP";
            public const string MAC = "MAC";
            public const string Saldo = "saldo_cash";
        }

        /// <summary>
        /// When a list of specifications is passed in, it replaces the stored one; when the
        /// argument is null, the stored list is used instead.
        /// </summary>
        public override void Importar(List<ImportadorBase.Especificacion> Especificaciones = null, bool checkOpcion = false)
        {
            if (Especificaciones != null) this.Especificaciones = Especificaciones;
            else
                Especificaciones = this.Especificaciones;

            List<String> Errores = new List<String>();

            // All lookups and new clients go through this one UnitOfWork, which is disposed when
            // the loop ends.
            using (UnitOfWork uow = new UnitOfWork())
            {
                for (int i = 0; i < datosDePagina().Rows.Count; i++)
                {
                    string nombre;

                    //revisar si es cuit o nombre del cliente

                    //cuit para validar
                    string cuittemp = ValidarString(DatoCelda<string>(i, Campo.CUIT), 0).Replace("-", "");

                    // Because && binds tighter than ||, the comparisons with the two fixed strings
                    // only come into play when cuittemp is already non-empty. The test therefore
                    // reduces to two conditions: the stripped CUIT is non-empty, and some Cliente
                    // already stores exactly that value.
                    if ((!String.IsNullOrEmpty(cuittemp) || cuittemp == "99999999999" && cuittemp != "00-00000000-0") && uow.Query<Cliente>().Any(xpo => xpo.CUIT == cuittemp))
                    {
                        //obtener el saldo
                        decimal saldo = DatoCelda<decimal>(i, Campo.Saldo);

                        // A matched client is never modified here; the saldo cell only decides
                        // which log method records the row. For example, 1500.50 goes to
                        // LogearActualizado and 0 goes to LogearRepetido.
                        if (saldo != 0)
                        {
                            LogearActualizado(i);
                        }else{
                            LogearRepetido(i);
                        }

                    }
                    else
                    {
                        //revisar nombre
                        nombre = ValidarString(DatoCelda<string>(i, Campo.Nombre), 60);

                        //debe existir el nombre
                        if (!String.IsNullOrEmpty(nombre))
                        {
                            // Existe el cliente?
                            if (uow.Query<Cliente>().Any(xpo => xpo.RazonSocial == nombre))
                            {
                                //cliente existente

                                //obtener el saldo
                                decimal saldo = DatoCelda<decimal>(i, Campo.Saldo);

                                // The same saldo rule applies when the client was found by an
                                // exact match of RazonSocial against the validated name instead of
                                // by CUIT.
                                if (saldo != 0)
                                {
                                    LogearActualizado(i);
                                }
                                else
                                {
                                    LogearRepetido(i);
                                }

                            }
                            else
                            {
                                //cliente a ingrezar
                                Cliente cliente = new Cliente(uow);
                                // Each cell is read with DatoCelda for row i and the matching
                                // Campo key. String cells then pass through ValidarString with a
                                // per-field second argument between 0 and 255, while the date,
                                // decimal and integer cells are read directly as those types.
                                string direccion = ValidarString(DatoCelda<string>(i, Campo.Direccion), 255);
                                DateTime fechaNacimiento = DatoCelda<DateTime>(i, Campo.FechaNacimiento);

                                string direccionDeEntrega = ValidarString(DatoCelda<string>(i, Campo.DireccionDeEntrega), 255);
                                string telefono = ValidarString(DatoCelda<string>(i, Campo.Telefono), 100);
                                string CUIT = ValidarString(DatoCelda<string>(i, Campo.CUIT), 55);
                                string condicionIva = ValidarString(DatoCelda<string>(i, Campo.CondicionIva), 0);
                                decimal descuento = DatoCelda<decimal>(i, Campo.Descuento);
                                string email = ValidarString(DatoCelda<string>(i, Campo.Email), 100);
                                string observaciones = ValidarString(DatoCelda<string>(i, Campo.Observaciones), 255);
                                string codigo = ValidarString(DatoCelda<string>(i, Campo.Referencia), 80);
                                string transportistaDefault = ValidarString(DatoCelda<string>(i, Campo.Transportista), 80);
                                string dirBarrio = ValidarString(DatoCelda<string>(i, Campo.Barrio), 255);
                                string dirCalle = ValidarString(DatoCelda<string>(i, Campo.Calle), 80);
                                string dirCodigoPostal = ValidarString(DatoCelda<string>(i, Campo.CP), 30);
                                string IP = ValidarString(DatoCelda<string>(i, Campo.IP), 50);
                                string MAC = ValidarString(DatoCelda<string>(i, Campo.MAC), 100);
                                string area = ValidarString(DatoCelda<string>(i, Campo.Area), 100);
                                int dirNumero = DatoCelda<int>(i, Campo.NumeroCalle);
                                string dirProvincia = ValidarString(DatoCelda<string>(i, Campo.Provincia), 30);
                                string contacto = ValidarString(DatoCelda<string>(i, Campo.Contacto), 60);

                                cliente.Email = email;
                                cliente.RazonSocial = nombre;
                                cliente.Direccion = direccion;
                                // An empty CUIT cell stores the fixed string 999999999, the same
                                // value SetEspecificaciones lists for the CUIT column.
                                cliente.CUIT = String.IsNullOrEmpty(CUIT) ? "999999999" : CUIT;
                                // An empty code is stored as null rather than as an empty string.
                                // A null Codigo is what makes CotizacionController and
                                // Notificaciones send their notice when this client is quoted.
                                cliente.Codigo = String.IsNullOrEmpty(codigo) ? null : codigo;
                                cliente.Telefono = telefono;
                                cliente.CP = dirCodigoPostal;
                                // The province is matched by exact Nombre. With no match,
                                // FirstOrDefault leaves ProvinciaFK null instead of failing the
                                // row.
                                cliente.ProvinciaFK = uow.Query<Provincia>().FirstOrDefault(xpo => xpo.Nombre == dirProvincia);
                                 
                                cliente.Save();
                                // Committing right after each new client saves it before the next
                                // row is processed, so an exception on a later row does not undo
                                // clients already created.
                                uow.CommitTransaction();

                                LogearGrabado(i);

                            }
                        }
                        else
                        {
                            //sin cuit ni name
                            if(nombre == null)
                                Errores.Add("El cliente no tiene nombre, por lo tanto no se importo.");
                            else
                            {

                                // Whether the validated name came back null or as an empty string
                                // decides which of the two messages is added to Errores.
                                Errores.Add("No se pudo importar el cliente por razón desconocida.");
                            }
                            
                            // Every nameless row is logged through LogearSinDatos, whichever
                            // message was chosen above.
                            LogearSinDatos(i);

                        }
                        
                    } 
                }
                // Final commit of the unit of work once every row has been processed.
                uow.CommitChanges();
            }
        }

        /// <summary>
        /// Registers one Especificacion per column, each keyed by a Campo constant with a display
        /// label. IP, MAC and Saldo are the only entries passed false as the third argument. Codigo
        /// has no entry of its own, but Referencia uses the same column key.
        /// </summary>
        protected override void SetEspecificaciones()
        {
            Especificaciones.Add(new Especificacion(ImportadorClientes.Campo.Nombre, "Nombre", true, null, null, null));
            Especificaciones.Add(new Especificacion(ImportadorClientes.Campo.CondicionIva, "Condición IVA", true, string.Empty, "1", null));
            // The fifth argument here, 999999999, matches the value Importar stores for a client
            // whose CUIT cell is empty.
            Especificaciones.Add(new Especificacion(ImportadorClientes.Campo.CUIT, "CUIT", true, string.Empty, "999999999", null));
            Especificaciones.Add(new Especificacion(ImportadorClientes.Campo.Direccion, "Direccion completa", true, string.Empty, "SinDireccion", null));
            Especificaciones.Add(new Especificacion(ImportadorClientes.Campo.Email, "E-mail", true, null, null, null));
            Especificaciones.Add(new Especificacion(ImportadorClientes.Campo.Observaciones, "Observaciones", true, null, null, null));
            Especificaciones.Add(new Especificacion(ImportadorClientes.Campo.Referencia, "Codigo anterior", true, null, null, null));
            Especificaciones.Add(new Especificacion(ImportadorClientes.Campo.DireccionDeEntrega, "Dirección de entrega", true, null, null, null));
            Especificaciones.Add(new Especificacion(ImportadorClientes.Campo.Telefono, "Telefono", true, null, null, null));
            Especificaciones.Add(new Especificacion(ImportadorClientes.Campo.Descuento, "Descuento", true, string.Empty, "0", null));
            Especificaciones.Add(new Especificacion(ImportadorClientes.Campo.Transportista, "Transportista", true, string.Empty, "0", null));
            Especificaciones.Add(new Especificacion(ImportadorClientes.Campo.FechaNacimiento, "Fecha de nacimiento", true, null, null, null));
            Especificaciones.Add(new Especificacion(ImportadorClientes.Campo.Barrio, "Barrio", true, null, null, null));
            Especificaciones.Add(new Especificacion(ImportadorClientes.Campo.Calle, "Calle", true, null, null, null));
            Especificaciones.Add(new Especificacion(ImportadorClientes.Campo.CP, "Codigo postal", true, null, null, null));
            Especificaciones.Add(new Especificacion(ImportadorClientes.Campo.Area, "Area", true, string.Empty, "Buenos Aires", null));
            Especificaciones.Add(new Especificacion(ImportadorClientes.Campo.NumeroCalle, "Numero direccion", true, null, null, null));
            Especificaciones.Add(new Especificacion(ImportadorClientes.Campo.Provincia, "Provincia", true, null, null, null));
            Especificaciones.Add(new Especificacion(ImportadorClientes.Campo.Contacto, "Contacto", true, null, null, null));

            Especificaciones.Add(new Especificacion(ImportadorClientes.Campo.IP, "IP", false, null, null, null));
            Especificaciones.Add(new Especificacion(ImportadorClientes.Campo.MAC, "MAC", false, null, null, null));

            // Saldo is not stored on any client. Importar reads it only to choose between
            // LogearActualizado and LogearRepetido for clients that already exist.
            Especificaciones.Add(new Especificacion(ImportadorClientes.Campo.Saldo, "Saldo", false, null, null, null));

        }

    }

}
