// Stand-in for the ORM (XPO) and its database server: an in-memory database per connection string that lives
// as long as the process. Rows, not instances, are stored; each session keeps its own instance per row.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;

namespace DevExpress.Xpo.DB
{
    public enum AutoCreateOption { DatabaseAndSchema, SchemaOnly, None, SchemaAlreadyExists }

    public interface IDataStore
    {
        AutoCreateOption AutoCreateOption { get; }
    }

    /// <summary>One in-memory database: tables of rows by key, and the link sets of many-to-many associations.</summary>
    internal sealed class MemoryStore : IDataStore
    {
        static readonly Dictionary<string, MemoryStore> stores = new Dictionary<string, MemoryStore>();
        internal readonly object Sync = new object();
        internal readonly Dictionary<string, Dictionary<object, Row>> Tables = new Dictionary<string, Dictionary<object, Row>>();
        internal readonly Dictionary<string, HashSet<Tuple<object, object>>> Links = new Dictionary<string, HashSet<Tuple<object, object>>>();
        readonly Dictionary<string, int> sequences = new Dictionary<string, int>();
        public AutoCreateOption AutoCreateOption { get; private set; }

        internal static MemoryStore Get(string connectionString, AutoCreateOption option)
        {
            lock (stores)
            {
                MemoryStore store;
                if (!stores.TryGetValue(connectionString, out store))
                    stores[connectionString] = store = new MemoryStore { AutoCreateOption = option };
                return store;
            }
        }

        internal Dictionary<object, Row> Table(string name)
        {
            Dictionary<object, Row> table;
            if (!Tables.TryGetValue(name, out table)) Tables[name] = table = new Dictionary<object, Row>();
            return table;
        }

        internal HashSet<Tuple<object, object>> LinkSet(string association)
        {
            HashSet<Tuple<object, object>> set;
            if (!Links.TryGetValue(association, out set)) Links[association] = set = new HashSet<Tuple<object, object>>();
            return set;
        }

        internal int NextId(string table)
        {
            int last;
            sequences.TryGetValue(table, out last);
            foreach (object key in Table(table).Keys)
                if (key is int && (int)key > last) last = (int)key;
            sequences[table] = ++last;
            return last;
        }
    }

    internal sealed class Row
    {
        internal Type Type;
        internal object Key;
        internal Dictionary<string, object> Values;
    }
}

namespace DevExpress.Xpo.Metadata
{
    public class ReflectionDictionary
    {
        readonly List<Type> types = new List<Type>();
        /// <summary>
        /// In this stub it returns the registered types, whereas the real XPO returns XPClassInfo
        /// metadata for them.
        /// </summary>
        public Type[] GetDataStoreSchema(params Type[] persistentTypes)
        {
            types.AddRange(persistentTypes.Where(t => !types.Contains(t)));
            return types.ToArray();
        }
    }

    /// <summary>What the store knows of a persistent class: its table, key and stored members.</summary>
    internal sealed class ClassMeta
    {
        static readonly Dictionary<Type, ClassMeta> cache = new Dictionary<Type, ClassMeta>();
        internal string Table;
        internal PropertyInfo Key;
        internal bool AutoKey;
        internal List<PropertyInfo> Stored;

        internal static ClassMeta Of(Type type)
        {
            lock (cache)
            {
                ClassMeta meta;
                if (cache.TryGetValue(type, out meta)) return meta;
                PersistentAttribute table = (PersistentAttribute)Attribute.GetCustomAttribute(type, typeof(PersistentAttribute), false);
                meta = new ClassMeta { Table = table != null && table.MapTo != null ? table.MapTo : type.Name, Stored = new List<PropertyInfo>() };
                foreach (PropertyInfo p in type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (p.GetIndexParameters().Length > 0 || !p.CanRead || !p.CanWrite) continue;
                    bool persistent = p.IsDefined(typeof(PersistentAttribute), true);
                    bool isPublic = p.GetGetMethod() != null && p.GetSetMethod() != null;
                    bool collection = typeof(IEnumerable).IsAssignableFrom(p.PropertyType) && p.PropertyType != typeof(string);
                    if (!persistent && (!isPublic || collection || p.IsDefined(typeof(NonPersistentAttribute), true))) continue;
                    KeyAttribute key = (KeyAttribute)Attribute.GetCustomAttribute(p, typeof(KeyAttribute), true);
                    if (key != null) { meta.Key = p; meta.AutoKey = key.AutoGenerate; }
                    meta.Stored.Add(p);
                }
                return cache[type] = meta;
            }
        }

        internal object KeyOf(object obj)
        {
            if (Key == null) throw new InvalidOperationException(obj.GetType().Name + " has no key member");
            return Key.GetValue(obj, null);
        }

        internal static bool IsReference(Type type)
        {
            return typeof(XPBaseObject).IsAssignableFrom(type);
        }
    }
}

namespace DevExpress.Xpo
{
    public interface IDataLayer : IDisposable
    {
        IDataStore ConnectionProvider { get; }
    }

    public class SimpleDataLayer : IDataLayer
    {
        public SimpleDataLayer(IDataStore provider) { ConnectionProvider = provider; }
        public IDataStore ConnectionProvider { get; private set; }
        public void Dispose() { }
    }

    /// <summary>Sessions on any layer lock the shared store while they read or commit.</summary>
    public class ThreadSafeDataLayer : SimpleDataLayer
    {
        public ThreadSafeDataLayer(ReflectionDictionary dictionary, IDataStore provider) : base(provider) { Dictionary = dictionary; }
        public ReflectionDictionary Dictionary { get; private set; }
    }

    public static class XpoDefault
    {
        public static IDataLayer DataLayer { get; set; }
        public static Session Session { get; set; }

        /// <summary>
        /// Every call with the same connection string returns one shared in-memory store that lasts
        /// for the process. The option given on the first call is kept and later options are
        /// ignored. The real XPO builds a provider that connects to the database the string names.
        /// </summary>
        public static IDataStore GetConnectionProvider(string connectionString, AutoCreateOption autoCreateOption)
        {
            return MemoryStore.Get(connectionString, autoCreateOption);
        }

        public static IDataStore GetConnectionProvider(string connectionString, AutoCreateOption autoCreateOption, out IDisposable[] objectsToDisposeOnDisconnect)
        {
            // The array here is always empty, whereas the real XPO returns the connection objects
            // the caller must dispose.
            objectsToDisposeOnDisconnect = new IDisposable[0];
            return GetConnectionProvider(connectionString, autoCreateOption);
        }

        public static IDataLayer GetDataLayer(string connectionString, AutoCreateOption autoCreateOption)
        {
            return new SimpleDataLayer(GetConnectionProvider(connectionString, autoCreateOption));
        }
    }

    public class Session : IDisposable
    {
        readonly MemoryStore store;
        readonly Dictionary<string, XPBaseObject> loaded = new Dictionary<string, XPBaseObject>();
        readonly List<XPBaseObject> created = new List<XPBaseObject>();
        readonly HashSet<XPBaseObject> modified = new HashSet<XPBaseObject>();
        readonly List<Tuple<string, XPBaseObject, XPBaseObject>> newLinks = new List<Tuple<string, XPBaseObject, XPBaseObject>>();
        bool constructingLoaded;

        /// <summary>Raised when a member of one of this session's objects changes value.</summary>
        internal event Action<object, string> ObjectChanged;

        public Session() : this(XpoDefault.DataLayer) { }

        public Session(IDataLayer layer)
        {
            // When XpoDefault.DataLayer is null, this stub throws. The real XPO creates a default
            // data layer instead.
            if (layer == null) throw new InvalidOperationException("No data layer: connect first (XpoDefault.DataLayer is null)");
            store = (MemoryStore)layer.ConnectionProvider;
        }

        internal bool TakeLoadingFlag()
        {
            bool loading = constructingLoaded;
            constructingLoaded = false;
            return loading;
        }

        internal void RegisterNew(XPBaseObject obj) { created.Add(obj); }
        internal void MarkModified(XPBaseObject obj) { if (!created.Contains(obj)) modified.Add(obj); }
        internal bool IsNew(XPBaseObject obj) { return created.Contains(obj); }

        internal void RaiseChanged(XPBaseObject obj, string member)
        {
            if (ObjectChanged != null) ObjectChanged(obj, member);
        }

        public T GetObjectByKey<T>(object key)
        {
            return (T)GetObjectByKey(typeof(T), key);
        }

        public object GetObjectByKey(Type type, object key)
        {
            if (key == null) return null;
            Row row;
            lock (store.Sync) row = Stored(type).FirstOrDefault(r => KeysEqual(r.Key, key));
            return row == null ? null : Load(row);
        }

        /// <summary>The stored rows of the type and its subclasses; callers hold the store's lock.</summary>
        IEnumerable<Row> Stored(Type type)
        {
            return store.Tables.Values.SelectMany(t => t.Values).Where(r => type.IsAssignableFrom(r.Type));
        }

        static bool KeysEqual(object stored, object key)
        {
            if (stored.Equals(key)) return true;
            try { return stored.Equals(Convert.ChangeType(key, stored.GetType())); }
            catch (Exception) { return false; }
        }

        /// <summary>The stored objects of the type and its subclasses, then this session's new ones.</summary>
        internal IEnumerable<object> All(Type type)
        {
            List<Row> rows;
            lock (store.Sync) rows = Stored(type).ToList();
            foreach (Row row in rows) yield return Load(row);
            foreach (XPBaseObject obj in created.ToList())
                if (type.IsInstanceOfType(obj)) yield return obj;
        }

        internal IEnumerable<T> All<T>() { return All(typeof(T)).Cast<T>(); }

        XPBaseObject Load(Row row)
        {
            string id = ClassMeta.Of(row.Type).Table + "|" + row.Key;
            XPBaseObject obj;
            if (loaded.TryGetValue(id, out obj)) return obj;
            constructingLoaded = true;
            obj = (XPBaseObject)Activator.CreateInstance(row.Type, this);
            loaded[id] = obj;
            obj.IsLoading = true;
            try
            {
                foreach (PropertyInfo p in ClassMeta.Of(row.Type).Stored)
                {
                    object value;
                    if (!row.Values.TryGetValue(p.Name, out value)) continue;
                    if (ClassMeta.IsReference(p.PropertyType)) value = GetObjectByKey(p.PropertyType, value);
                    p.SetValue(obj, value, null);
                }
            }
            finally { obj.IsLoading = false; }
            return obj;
        }

        internal void AddLink(string association, XPBaseObject first, XPBaseObject second)
        {
            newLinks.Add(Tuple.Create(association, first, second));
        }

        /// <summary>The objects linked to owner through a many-to-many association, stored links and new ones.</summary>
        internal IEnumerable<T> Linked<T>(string association, XPBaseObject owner, bool ownerFirst)
        {
            var result = new List<T>();
            if (!IsNew(owner))
            {
                object ownerKey = ClassMeta.Of(owner.GetType()).KeyOf(owner);
                List<Tuple<object, object>> links;
                lock (store.Sync) links = store.LinkSet(association).ToList();
                foreach (var link in links)
                    if ((ownerFirst ? link.Item1 : link.Item2).Equals(ownerKey))
                    {
                        object other = GetObjectByKey(typeof(T), ownerFirst ? link.Item2 : link.Item1);
                        if (other != null && !result.Contains((T)other)) result.Add((T)other);
                    }
            }
            foreach (var link in newLinks.Where(l => l.Item1 == association))
            {
                XPBaseObject other = ownerFirst ? (link.Item2 == owner ? link.Item3 : null) : (link.Item3 == owner ? link.Item2 : null);
                if (other is T && !result.Contains((T)(object)other)) result.Add((T)(object)other);
            }
            return result;
        }

        /// <summary>
        /// Here Save only marks the object, and nothing reaches the store until CommitChanges. The
        /// real Session writes the object at once when no transaction is open.
        /// </summary>
        public void Save(object obj)
        {
            XPBaseObject xpObject = obj as XPBaseObject;
            if (xpObject != null && xpObject.Session == this) MarkModified(xpObject);
        }

        /// <summary>Writes every new and modified object (keys first), then the association links.</summary>
        public virtual void CommitChanges()
        {
            lock (store.Sync)
            {
                foreach (XPBaseObject obj in created)
                {
                    ClassMeta meta = ClassMeta.Of(obj.GetType());
                    object key = meta.KeyOf(obj);
                    if (meta.AutoKey && meta.Key.PropertyType == typeof(int) && (int)key == 0)
                        meta.Key.SetValue(obj, store.NextId(meta.Table), null);
                    else if (meta.AutoKey && meta.Key.PropertyType == typeof(Guid) && (Guid)key == Guid.Empty)
                        meta.Key.SetValue(obj, Guid.NewGuid(), null);
                }
                foreach (XPBaseObject obj in created.Concat(modified))
                {
                    ClassMeta meta = ClassMeta.Of(obj.GetType());
                    var row = new Row { Type = obj.GetType(), Key = meta.KeyOf(obj), Values = new Dictionary<string, object>() };
                    foreach (PropertyInfo p in meta.Stored)
                    {
                        object value = p.GetValue(obj, null);
                        if (value is XPBaseObject) value = ClassMeta.Of(value.GetType()).KeyOf(value);
                        row.Values[p.Name] = value;
                    }
                    store.Table(meta.Table)[row.Key] = row;
                    loaded[meta.Table + "|" + row.Key] = obj;
                }
                foreach (var link in newLinks)
                    store.LinkSet(link.Item1).Add(Tuple.Create(ClassMeta.Of(link.Item2.GetType()).KeyOf(link.Item2), ClassMeta.Of(link.Item3.GetType()).KeyOf(link.Item3)));
                created.Clear();
                modified.Clear();
                newLinks.Clear();
            }
        }

        /// <summary>
        /// In this stub it only commits pending changes, with no separate transaction scope as in
        /// the real XPO.
        /// </summary>
        public void CommitTransaction() { CommitChanges(); }

        public virtual void Dispose() { }
    }

    /// <summary>
    /// In this stub it behaves exactly like Session, since both hold changes until CommitChanges.
    /// </summary>
    public class UnitOfWork : Session
    {
        public UnitOfWork() { }
        public UnitOfWork(IDataLayer layer) : base(layer) { }
    }

    public static class QueryableExtensions
    {
        /// <summary>
        /// It loads every object of T and its subclasses into memory and queries that list. The
        /// real XPO returns an XPQuery that turns the LINQ query into a database query.
        /// </summary>
        public static IQueryable<T> Query<T>(this Session session)
        {
            return session.All<T>().ToList().AsQueryable();
        }
    }

    public abstract class XPBaseObject
    {
        protected XPBaseObject(Session session)
        {
            Session = session;
            if (!session.TakeLoadingFlag())
            {
                session.RegisterNew(this);
                AfterConstruction();
            }
        }

        public Session Session { get; private set; }

        internal bool IsLoading { get; set; }

        public virtual void AfterConstruction() { }

        /// <summary>While loading only assigns; otherwise a changed value marks the object and raises the change.</summary>
        protected bool SetPropertyValue<T>(string propertyName, ref T propertyValueHolder, T newValue)
        {
            if (IsLoading) { propertyValueHolder = newValue; return true; }
            if (EqualityComparer<T>.Default.Equals(propertyValueHolder, newValue)) return false;
            propertyValueHolder = newValue;
            OnChanged(propertyName);
            return true;
        }

        protected void OnChanged(string propertyName)
        {
            if (IsLoading) return;
            Session.MarkModified(this);
            Session.RaiseChanged(this, propertyName);
        }

        public void Save() { Session.Save(this); }

        /// <summary>An [Association] collection: one-to-many through the other side's reference, or many-to-many.</summary>
        protected XPCollection<T> GetCollection<T>(string propertyName)
        {
            PropertyInfo own = GetType().GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            string association = ((AssociationAttribute)Attribute.GetCustomAttribute(own, typeof(AssociationAttribute), true)).Name;
            PropertyInfo other = typeof(T).GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .First(p => p != own && Attribute.GetCustomAttribute(p, typeof(AssociationAttribute), true) is AssociationAttribute a && a.Name == association);
            if (ClassMeta.IsReference(other.PropertyType))
                return new XPCollection<T>(Session, () => Session.All<T>().Where(x => other.GetValue(x, null) == this), x => other.SetValue(x, this, null));
            bool ownerFirst = string.CompareOrdinal(own.DeclaringType.FullName + "." + own.Name, other.DeclaringType.FullName + "." + other.Name) < 0;
            return new XPCollection<T>(Session, () => Session.Linked<T>(association, this, ownerFirst),
                x => Session.AddLink(association, ownerFirst ? this : (XPBaseObject)(object)x, ownerFirst ? (XPBaseObject)(object)x : this));
        }
    }

    public abstract class XPCustomObject : XPBaseObject
    {
        protected XPCustomObject(Session session) : base(session) { }
    }

    public abstract class XPLiteObject : XPBaseObject
    {
        protected XPLiteObject(Session session) : base(session) { }
    }

    /// <summary>A live view over the session's objects: each enumeration reads them anew.</summary>
    public class XPCollection<T> : IEnumerable<T>
    {
        readonly Func<IEnumerable<T>> source;
        readonly Action<T> add;
        readonly List<T> added = new List<T>();

        public XPCollection(Session session)
        {
            Session = session;
            source = () =>
            {
                List<T> all = session.All<T>().ToList();
                return all.Concat(added.Where(x => !all.Contains(x)));
            };
            add = added.Add;
        }

        internal XPCollection(Session session, Func<IEnumerable<T>> source, Action<T> add)
        {
            Session = session;
            this.source = source;
            this.add = add;
        }

        public Session Session { get; private set; }

        public void Add(T item) { add(item); }

        public int Count { get { return source().Count(); } }

        public IEnumerator<T> GetEnumerator() { return source().ToList().GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class XPCursor : IEnumerable
    {
        readonly Session session;
        readonly Type type;

        public XPCursor(Session session, Type type)
        {
            this.session = session;
            this.type = type;
        }

        public IEnumerator GetEnumerator()
        {
            return session.All(type).ToList().GetEnumerator();
        }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class KeyAttribute : Attribute
    {
        public KeyAttribute() { }
        public KeyAttribute(bool autoGenerate) { AutoGenerate = autoGenerate; }
        public bool AutoGenerate { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class SizeAttribute : Attribute
    {
        public const int Unlimited = -1;
        public SizeAttribute(int size) { Size = size; }
        public int Size { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class PersistentAttribute : Attribute
    {
        public PersistentAttribute() { }
        public PersistentAttribute(string mapTo) { MapTo = mapTo; }
        public string MapTo { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class NonPersistentAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class AssociationAttribute : Attribute
    {
        public AssociationAttribute(string name) { Name = name; }
        public string Name { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class DisplayNameAttribute : Attribute
    {
        public DisplayNameAttribute(string displayName) { DisplayName = displayName; }
        public string DisplayName { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class PersistentAliasAttribute : Attribute
    {
        public PersistentAliasAttribute(string aliasExpression) { AliasExpression = aliasExpression; }
        public string AliasExpression { get; private set; }
    }
}
