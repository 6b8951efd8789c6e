/*
 * Gathers the XPO connection setup in one place: a fixed connection string, the list of persistent
 * classes from which the thread-safe layer's metadata is built, and helpers that hand out
 * connection providers or data layers for that string. Connect replaces the global XpoDefault data
 * layer, so it must run before any session that relies on the default layer is created.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using System;
using System.Reflection;

namespace Rallelia.MELVARIA.Cotizador.Module.MELVARIA
{
    public static class ConnectionHelper
    {
        /// <summary>
        /// Every method below connects with this constant; none of them reads a connection string
        /// from configuration.
        /// </summary>
        public const string ConnectionString = "Server=203.0.113.10;Initial Catalog=melvaria;User Id=sa;Password=<password>;";

        static System.Type[] persistentTypes;

        static ConnectionHelper()
        {
            // Only these eight classes seed the thread-safe layer's dictionary in Connect; other
            // persistent classes such as Camara are not listed.
            persistentTypes = new System.Type[] { 
                typeof(MELVARIA.Cliente),
                typeof(MELVARIA.Cotizacion),
                typeof(MELVARIA.DetalleCotizacion),
                typeof(MELVARIA.Vendedor),
                typeof(MELVARIA.Estado),
                typeof(MELVARIA.Localidad),
                typeof(MELVARIA.Provincia),
                typeof(Rallelia.MELVARIA.Cotizador.Module.BusinessObjects.Producto)
            };
        }

        public static System.Type[] GetPersistentTypes()
        {
            // Returns a copy, so callers cannot change the cached array.
            System.Type[] result = new System.Type[persistentTypes.Length];
            System.Array.Copy(persistentTypes, result, persistentTypes.Length);
            return result;
        }

        public static void Connect(DevExpress.Xpo.DB.AutoCreateOption autoCreateOption, bool threadSafe = false)
        {
            if (threadSafe)
            {
                // ThreadSafeDataLayer needs its metadata dictionary built up front, so the schema
                // for the listed types is loaded before the layer is created.
                IDataStore dataStore = DevExpress.Xpo.XpoDefault.GetConnectionProvider(ConnectionHelper.ConnectionString, autoCreateOption);
                ReflectionDictionary dict = new ReflectionDictionary();
                dict.GetDataStoreSchema(GetPersistentTypes());
                DevExpress.Xpo.XpoDefault.DataLayer = new DevExpress.Xpo.ThreadSafeDataLayer(dict, dataStore);
            }
            else
            {
                // The non-thread-safe layer is built directly from the connection string, with no
                // prebuilt dictionary.
                DevExpress.Xpo.XpoDefault.DataLayer = DevExpress.Xpo.XpoDefault.GetDataLayer(ConnectionHelper.ConnectionString, autoCreateOption);
            }
            // Clearing the default session keeps a session bound to an earlier data layer from
            // staying the default.
            DevExpress.Xpo.XpoDefault.Session = null;
        }

        public static IDataStore GetConnectionProvider(DevExpress.Xpo.DB.AutoCreateOption autoCreateOption) {
            return DevExpress.Xpo.XpoDefault.GetConnectionProvider(ConnectionHelper.ConnectionString, autoCreateOption);
        }

        /// <summary>
        /// This overload also returns the objects the caller must dispose when disconnecting.
        /// </summary>
        public static IDataStore GetConnectionProvider(DevExpress.Xpo.DB.AutoCreateOption autoCreateOption, out IDisposable[] objectsToDisposeOnDisconnect) {
            return DevExpress.Xpo.XpoDefault.GetConnectionProvider(ConnectionHelper.ConnectionString, autoCreateOption, out objectsToDisposeOnDisconnect);
        }

        public static DevExpress.Xpo.IDataLayer GetDataLayer(DevExpress.Xpo.DB.AutoCreateOption autoCreateOption) {
            return DevExpress.Xpo.XpoDefault.GetDataLayer(ConnectionHelper.ConnectionString, autoCreateOption);
        }
    }
}
