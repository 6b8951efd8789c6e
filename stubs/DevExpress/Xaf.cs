// Stand-in for the desktop application framework that hosts the module: modules and their set-up, the types
// info, database update, log-on, object spaces, views shown in frames with the modules' controllers, and
// actions. No windows, navigation, validation, audit or permission checks are rebuilt.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Security.Authentication;
using DevExpress.Data.Filtering;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.DC;
using DevExpress.ExpressApp.Editors;
using DevExpress.ExpressApp.ReportsV2;
using DevExpress.ExpressApp.Updating;
using DevExpress.ExpressApp.Xpo;
using DevExpress.Persistent.Base;
using DevExpress.Persistent.Base.Security;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;

namespace DevExpress.ExpressApp
{
    public class ModuleBase : Component
    {
        public ModuleBase()
        {
            AdditionalExportedTypes = new List<Type>();
            RequiredModuleTypes = new List<Type>();
        }

        public IList<Type> AdditionalExportedTypes { get; private set; }
        public IList<Type> RequiredModuleTypes { get; private set; }
        public XafApplication Application { get; private set; }

        public virtual void Setup(XafApplication application) { Application = application; }
        public virtual void CustomizeTypesInfo(ITypesInfo typesInfo) { }
        public virtual IEnumerable<ModuleUpdater> GetModuleUpdaters(IObjectSpace objectSpace, Version versionFromDB)
        {
            return new ModuleUpdater[0];
        }
    }

    /// <summary>The host's part of an application: the host program makes one, adds its modules and calls these in turn.</summary>
    public class XafApplication : IDisposable
    {
        readonly List<ModuleBase> modules = new List<ModuleBase>();
        List<Type> moduleTypes = new List<Type>();

        public IList<ModuleBase> Modules { get { return modules; } }

        /// <summary>The persistent class of the users who log on (the security system's user type).</summary>
        public Type UserType { get; set; }

        public ITypesInfo TypesInfo { get; private set; }

        /// <summary>Loads each module's required modules once, before it; sets them up; builds the types info.</summary>
        public void Setup()
        {
            var ordered = new List<ModuleBase>();
            foreach (ModuleBase module in modules.ToList()) AddModule(module, ordered);
            modules.Clear();
            modules.AddRange(ordered);
            foreach (ModuleBase module in modules) module.Setup(this);
            // Every non-generic type in a module's assembly that derives from XPBaseObject counts
            // as persistent here, and no application model is built. The framework builds its
            // model from the types that the modules export.
            moduleTypes = modules.Select(m => m.GetType().Assembly).Distinct().SelectMany(a => a.GetTypes()).ToList();
            var types = moduleTypes.Concat(modules.SelectMany(m => m.AdditionalExportedTypes))
                .Where(t => typeof(XPBaseObject).IsAssignableFrom(t) && !t.IsGenericTypeDefinition).Distinct();
            TypesInfo = new TypesInfo(types);
            foreach (ModuleBase module in modules) module.CustomizeTypesInfo(TypesInfo);
            ReportDataProvider.ReportObjectSpaceProvider = new ReportObjectSpaceProvider(this);
        }

        static void AddModule(ModuleBase module, List<ModuleBase> ordered)
        {
            foreach (Type required in module.RequiredModuleTypes)
                if (!ordered.Any(m => m.GetType() == required)) AddModule((ModuleBase)Activator.CreateInstance(required), ordered);
            if (!ordered.Any(m => m.GetType() == module.GetType())) ordered.Add(module);
        }

        /// <summary>Runs every module's updaters, all Before steps then all After steps, and commits.</summary>
        public void UpdateDatabase()
        {
            IObjectSpace objectSpace = CreateObjectSpace();
            // Every module is handed version 0.0, so its updaters run on each call. There is no
            // schema update and no module version is stored, unlike the framework, which compares
            // the versions kept in the database.
            List<ModuleUpdater> updaters = modules.SelectMany(m => m.GetModuleUpdaters(objectSpace, new Version(0, 0))).ToList();
            foreach (ModuleUpdater updater in updaters) updater.UpdateDatabaseBeforeUpdateSchema();
            foreach (ModuleUpdater updater in updaters) updater.UpdateDatabaseAfterUpdateSchema();
            objectSpace.CommitChanges();
        }

        /// <summary>Finds the user by UserName; refuses a missing or inactive one or a wrong password.</summary>
        public void Logon(string userName, string password)
        {
            SecuritySystem.CurrentUserId = null;
            IObjectSpace objectSpace = CreateObjectSpace();
            var user = objectSpace.FindObject(UserType, new BinaryOperator("UserName", userName)) as IAuthenticationStandardUser;
            if (user == null || !((ISecurityUser)user).IsActive || !user.ComparePassword(password))
                throw new AuthenticationException("Log-on refused for " + userName);
            SecuritySystem.CurrentUserId = objectSpace.GetKeyValue(user);
            SecuritySystem.CurrentUser = user;
        }

        public IObjectSpace CreateObjectSpace()
        {
            return new XPObjectSpace(new UnitOfWork(XpoDefault.DataLayer));
        }

        public DetailView CreateDetailView(IObjectSpace objectSpace, object obj)
        {
            return new DetailView(objectSpace, obj);
        }

        /// <summary>Shows the view in a new frame, which holds and activates the modules' controllers.</summary>
        public Frame ShowView(View view)
        {
            var frame = new Frame(this);
            frame.SetView(view);
            return frame;
        }

        internal IEnumerable<Type> ControllerTypes()
        {
            return moduleTypes.Where(t => typeof(Controller).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null);
        }

        /// <summary>
        /// Releases nothing here; the framework's application disposes of its providers and other
        /// resources.
        /// </summary>
        public void Dispose() { }
    }

    public static class SecuritySystem
    {
        public static object CurrentUserId { get; set; }
        public static object CurrentUser { get; set; }
    }

    public class ObjectChangedEventArgs : EventArgs
    {
        public ObjectChangedEventArgs(object obj, string propertyName)
        {
            Object = obj;
            PropertyName = propertyName;
        }

        public object Object { get; private set; }
        public string PropertyName { get; private set; }
    }

    public interface IObjectSpace
    {
        event EventHandler<ObjectChangedEventArgs> ObjectChanged;
        T FindObject<T>(CriteriaOperator criteria);
        object FindObject(Type type, CriteriaOperator criteria);
        T CreateObject<T>();
        object GetObject(object obj);
        object GetKeyValue(object obj);
        void CommitChanges();
    }

    public abstract class View
    {
        protected View(IObjectSpace objectSpace, object currentObject)
        {
            ObjectSpace = objectSpace;
            CurrentObject = currentObject;
        }

        public IObjectSpace ObjectSpace { get; private set; }
        public object CurrentObject { get; set; }
    }

    public class DetailView : View
    {
        public DetailView(IObjectSpace objectSpace, object obj) : base(objectSpace, obj) { }
        public ViewEditMode ViewEditMode { get; set; }
    }

    public class ShowViewParameters
    {
        public View CreatedView { get; set; }
    }

    /// <summary>Holds a view and the controllers of the modules' assemblies; showing a view activates those that fit it.</summary>
    public class Frame
    {
        readonly List<Controller> controllers;
        readonly List<ActionBase> methodActions = new List<ActionBase>();

        public Frame(XafApplication application)
        {
            Application = application;
            controllers = application.ControllerTypes().Select(t => (Controller)Activator.CreateInstance(t)).ToList();
            foreach (Controller controller in controllers) controller.Attach(this);
        }

        public XafApplication Application { get; private set; }
        public View View { get; private set; }
        public IEnumerable<Controller> Controllers { get { return controllers; } }

        public T GetController<T>() where T : Controller
        {
            return controllers.OfType<T>().FirstOrDefault();
        }

        /// <summary>The actions of the active controllers and of the current object's [Action] methods.</summary>
        public IEnumerable<ActionBase> Actions
        {
            get { return controllers.Where(c => c.Active).SelectMany(c => c.Actions).Concat(methodActions); }
        }

        public SimpleAction GetAction(string id)
        {
            return Actions.OfType<SimpleAction>().Single(a => a.Id == id);
        }

        public void SetView(View view)
        {
            foreach (Controller controller in controllers.Where(c => c.Active)) controller.Deactivate();
            View = view;
            methodActions.Clear();
            foreach (MethodInfo method in view.CurrentObject.GetType().GetMethods())
            {
                var attribute = (ActionAttribute)Attribute.GetCustomAttribute(method, typeof(ActionAttribute));
                if (attribute == null) continue;
                var action = new SimpleAction(null, attribute.Caption ?? method.Name, PredefinedCategory.Edit) { ImageName = attribute.ImageName, Frame = this };
                action.Execute += (s, e) =>
                {
                    method.Invoke(e.CurrentObject, null);
                    if (attribute.AutoCommit) view.ObjectSpace.CommitChanges();
                };
                methodActions.Add(action);
            }
            foreach (Controller controller in controllers) controller.Activate(view);
        }
    }

    public class Controller : Component
    {
        public Controller() { Actions = new List<ActionBase>(); }

        public XafApplication Application { get; private set; }
        public Frame Frame { get; private set; }
        /// <summary>
        /// A plain flag here. In the framework, Active is a BoolList of keyed reasons that other
        /// code can set.
        /// </summary>
        public bool Active { get; private set; }
        public IList<ActionBase> Actions { get; private set; }

        internal void Attach(Frame frame)
        {
            Frame = frame;
            Application = frame.Application;
        }

        internal virtual bool Fits(View view) { return true; }

        internal void Activate(View view)
        {
            if (!Fits(view)) return;
            Active = true;
            // OnViewControlsCreated follows OnActivated at once because no controls are made. In
            // the framework it runs only after the view's controls exist.
            OnActivated();
            OnViewControlsCreated();
        }

        internal void Deactivate()
        {
            OnDeactivated();
            Active = false;
        }

        protected virtual void OnActivated() { }
        protected virtual void OnViewControlsCreated() { }
        protected virtual void OnDeactivated() { }
    }

    public class ViewController : Controller
    {
        public Type TargetObjectType { get; set; }
        public View View { get; private set; }
        public IObjectSpace ObjectSpace { get { return View == null ? null : View.ObjectSpace; } }

        internal override bool Fits(View view)
        {
            View = view;
            // Only TargetObjectType is checked here. The framework's ViewController also filters
            // by target view type, nesting and view id.
            return TargetObjectType == null || TargetObjectType.IsInstanceOfType(view.CurrentObject);
        }
    }
}

namespace DevExpress.ExpressApp.Xpo
{
    /// <summary>An object space over one UnitOfWork on the application's data layer.</summary>
    public class XPObjectSpace : IObjectSpace
    {
        public XPObjectSpace(UnitOfWork session)
        {
            Session = session;
            session.ObjectChanged += (obj, member) =>
            {
                if (ObjectChanged != null) ObjectChanged(this, new ObjectChangedEventArgs(obj, member));
            };
        }

        public UnitOfWork Session { get; private set; }

        public event EventHandler<ObjectChangedEventArgs> ObjectChanged;

        public T FindObject<T>(CriteriaOperator criteria)
        {
            return (T)FindObject(typeof(T), criteria);
        }

        public object FindObject(Type type, CriteriaOperator criteria)
        {
            // Tests every object of the type in memory with Fit, whereas the framework's object
            // space sends the criteria to the database as a query.
            return GetObjects(type).FirstOrDefault(criteria.Fit);
        }

        public IEnumerable<object> GetObjects(Type type)
        {
            return new XPCursor(Session, type).Cast<object>();
        }

        public T CreateObject<T>()
        {
            return (T)Activator.CreateInstance(typeof(T), Session);
        }

        /// <summary>The same stored object in this space; null for null or for an object never stored.</summary>
        public object GetObject(object obj)
        {
            var xpObject = obj as XPBaseObject;
            if (xpObject == null) return null;
            if (xpObject.Session == Session) return obj;
            if (xpObject.Session.IsNew(xpObject)) return null;
            return Session.GetObjectByKey(obj.GetType(), GetKeyValue(obj));
        }

        public object GetKeyValue(object obj)
        {
            return ClassMeta.Of(obj.GetType()).KeyOf(obj);
        }

        public void CommitChanges() { Session.CommitChanges(); }
    }
}

namespace DevExpress.ExpressApp.Updating
{
    public abstract class ModuleUpdater
    {
        protected ModuleUpdater(IObjectSpace objectSpace, Version currentDBVersion)
        {
            ObjectSpace = objectSpace;
            CurrentDBVersion = currentDBVersion;
        }

        public IObjectSpace ObjectSpace { get; private set; }
        public Version CurrentDBVersion { get; private set; }
        public virtual void UpdateDatabaseBeforeUpdateSchema() { }
        public virtual void UpdateDatabaseAfterUpdateSchema() { }
    }
}

namespace DevExpress.ExpressApp.Editors
{
    public enum ViewEditMode { View, Edit }
}

namespace DevExpress.ExpressApp.Actions
{
    public enum SelectionDependencyType { Independent, RequireSingleObject, RequireMultipleObjects }

    public abstract class ActionBase
    {
        protected ActionBase(Controller owner, string id, PredefinedCategory category)
        {
            Controller = owner;
            Id = id;
            Category = category;
            if (owner != null) owner.Actions.Add(this);
        }

        public string Id { get; private set; }
        public Controller Controller { get; private set; }
        public PredefinedCategory Category { get; private set; }
        public string ImageName { get; set; }
        public SelectionDependencyType SelectionDependencyType { get; set; }
        internal Frame Frame { get; set; }
    }

    public delegate void SimpleActionExecuteEventHandler(object sender, SimpleActionExecuteEventArgs e);

    public class SimpleActionExecuteEventArgs : EventArgs
    {
        public SimpleActionExecuteEventArgs(ActionBase action, IList selectedObjects)
        {
            Action = action;
            SelectedObjects = selectedObjects;
            ShowViewParameters = new ShowViewParameters();
        }

        public ActionBase Action { get; private set; }
        public IList SelectedObjects { get; private set; }
        public object CurrentObject { get { return SelectedObjects.Count > 0 ? SelectedObjects[0] : null; } }
        public ShowViewParameters ShowViewParameters { get; private set; }
    }

    public class SimpleAction : ActionBase
    {
        public SimpleAction(Controller owner, string id, PredefinedCategory category) : base(owner, id, category) { }

        public event SimpleActionExecuteEventHandler Execute;

        /// <summary>Executes on the frame's current object; a created view is shown in a new frame.</summary>
        public SimpleActionExecuteEventArgs DoExecute()
        {
            Frame frame = Frame ?? Controller.Frame;
            // The view's current object is the only selected object here; the framework passes the
            // view's actual selection.
            var args = new SimpleActionExecuteEventArgs(this, new[] { frame.View.CurrentObject });
            if (Execute != null) Execute(this, args);
            if (args.ShowViewParameters.CreatedView != null) frame.Application.ShowView(args.ShowViewParameters.CreatedView);
            return args;
        }
    }
}

namespace DevExpress.ExpressApp.DC
{
    public interface ITypesInfo
    {
        IEnumerable<ITypeInfo> PersistentTypes { get; }
    }

    public interface ITypeInfo
    {
        Type Type { get; }
        IEnumerable<IMemberInfo> OwnMembers { get; }
    }

    public interface IMemberInfo
    {
        string Name { get; }
        T FindAttribute<T>() where T : Attribute;
        bool IsPersistent { get; set; }
        bool IsReadOnly { get; set; }
        /// <summary>The expression a calculated member is evaluated from; null for a plain member.</summary>
        string Expression { get; set; }
    }

    internal class TypesInfo : ITypesInfo
    {
        readonly List<ITypeInfo> types;

        internal TypesInfo(IEnumerable<Type> persistentTypes)
        {
            types = persistentTypes.Select(t => (ITypeInfo)new TypeInfo(t)).ToList();
        }

        public IEnumerable<ITypeInfo> PersistentTypes { get { return types; } }
    }

    internal class TypeInfo : ITypeInfo
    {
        internal TypeInfo(Type type)
        {
            Type = type;
            OwnMembers = type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .Select(p => (IMemberInfo)new MemberInfo(p)).ToList();
        }

        public Type Type { get; private set; }
        public IEnumerable<IMemberInfo> OwnMembers { get; private set; }
    }

    internal class MemberInfo : IMemberInfo
    {
        readonly PropertyInfo property;

        internal MemberInfo(PropertyInfo property)
        {
            this.property = property;
            IsPersistent = ClassMeta.Of(property.ReflectedType).Stored.Contains(property);
            IsReadOnly = !property.CanWrite;
        }

        public string Name { get { return property.Name; } }
        public T FindAttribute<T>() where T : Attribute { return (T)Attribute.GetCustomAttribute(property, typeof(T), true); }
        public bool IsPersistent { get; set; }
        public bool IsReadOnly { get; set; }
        public string Expression { get; set; }
    }
}
