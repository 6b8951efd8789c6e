// Stand-in for the framework's business class library, security types and model attributes: BaseObject and the
// plain persistent classes the module exports, roles and users, the password hash, Cloner, and attribute classes
// that only hold their arguments.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using DevExpress.Persistent.Base;
using DevExpress.Persistent.Base.Security;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;

namespace DevExpress.Persistent.BaseImpl
{
    public enum OidInitializationMode { OnSaving, AfterConstruction }

    /// <summary>A persistent class keyed by a Guid Oid, set in AfterConstruction or at its first save.</summary>
    public abstract class BaseObject : XPCustomObject
    {
        Guid oid;

        protected BaseObject(Session session) : base(session) { }

        public static OidInitializationMode OidInitializationMode { get; set; }

        [Key(true)]
        public Guid Oid
        {
            get { return oid; }
            set { SetPropertyValue("Oid", ref oid, value); }
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
            if (OidInitializationMode == OidInitializationMode.AfterConstruction) oid = Guid.NewGuid();
        }
    }

    /// <summary>
    /// These classes hold only the Oid here; the library's versions carry their own persistent
    /// properties.
    /// </summary>
    public class ModelDifference : BaseObject { public ModelDifference(Session session) : base(session) { } }
    public class ModelDifferenceAspect : BaseObject { public ModelDifferenceAspect(Session session) : base(session) { } }
    public class AuditDataItemPersistent : BaseObject { public AuditDataItemPersistent(Session session) : base(session) { } }
    public class AuditedObjectWeakReference : BaseObject { public AuditedObjectWeakReference(Session session) : base(session) { } }
    public class FileData : BaseObject { public FileData(Session session) : base(session) { } }
    public class FileAttachmentBase : BaseObject { public FileAttachmentBase(Session session) : base(session) { } }
    public class Analysis : BaseObject { public Analysis(Session session) : base(session) { } }
    public class Event : BaseObject { public Event(Session session) : base(session) { } }
    public class Resource : BaseObject { public Resource(Session session) : base(session) { } }
    public class HCategory : BaseObject { public HCategory(Session session) : base(session) { } }
}

namespace DevExpress.Persistent.BaseImpl.PermissionPolicy
{
    public abstract class PermissionPolicyRoleBase : BaseObject, IPermissionPolicyRole, ISecurityRole
    {
        string name;
        bool isAdministrative;
        readonly List<string> permissions = new List<string>();

        protected PermissionPolicyRoleBase(Session session) : base(session) { }

        public string Name
        {
            get { return name; }
            set { SetPropertyValue("Name", ref name, value); }
        }

        public bool IsAdministrative
        {
            get { return isAdministrative; }
            set { SetPropertyValue("IsAdministrative", ref isAdministrative, value); }
        }

        /// <summary>The permissions recorded on this role; nothing enforces them.</summary>
        public IList<string> Permissions { get { return permissions; } }

        /// <summary>
        /// These four methods only append a line of text to Permissions. In the library they add
        /// type, object, member and navigation permission objects that the security system applies.
        /// </summary>
        public void AddObjectPermission<T>(string operations, string criteria, SecurityPermissionState state)
        {
            permissions.Add(string.Join(" ", "Object", typeof(T).Name, operations, criteria, state));
        }

        public void AddNavigationPermission(string itemPath, SecurityPermissionState state)
        {
            permissions.Add(string.Join(" ", "Navigation", itemPath, state));
        }

        public void AddMemberPermission<T>(string operations, string members, string criteria, SecurityPermissionState state)
        {
            permissions.Add(string.Join(" ", "Member", typeof(T).Name, operations, members, criteria, state));
        }

        public void AddTypePermissionsRecursively<T>(string operations, SecurityPermissionState state)
        {
            permissions.Add(string.Join(" ", "Type", typeof(T).Name, operations, state));
        }
    }

    public class PermissionPolicyRole : PermissionPolicyRoleBase
    {
        public PermissionPolicyRole(Session session) : base(session) { }
    }

    /// <summary>
    /// Only UserName is kept here. The library's user also stores a hashed password, IsActive,
    /// ChangePasswordOnFirstLogon and a roles collection, and implements the log-on interfaces.
    /// </summary>
    public class PermissionPolicyUser : BaseObject
    {
        string userName;

        public PermissionPolicyUser(Session session) : base(session) { }

        public string UserName
        {
            get { return userName; }
            set { SetPropertyValue("UserName", ref userName, value); }
        }
    }
}

namespace DevExpress.Persistent.Base.Security
{
    public interface ISecurityUser
    {
        bool IsActive { get; }
        string UserName { get; }
    }

    public interface IAuthenticationStandardUser
    {
        string UserName { get; }
        bool ChangePasswordOnFirstLogon { get; set; }
        bool ComparePassword(string password);
        void SetPassword(string password);
    }

    public interface IAuthenticationActiveDirectoryUser
    {
        string UserName { get; set; }
    }

    public interface ISecurityRole
    {
        string Name { get; }
    }

    public interface ISecurityUserWithRoles
    {
        IList<ISecurityRole> Roles { get; }
    }
}

namespace DevExpress.Persistent.Base
{
    public enum SecurityPermissionState { Allow, Deny }

    public interface IPermissionPolicyRole
    {
        string Name { get; set; }
        bool IsAdministrative { get; set; }
    }

    public interface IPermissionPolicyUser
    {
        IEnumerable<IPermissionPolicyRole> Roles { get; }
    }

    public interface IPermissionPolicyRoleWithUsers
    {
        IEnumerable<IPermissionPolicyUser> Users { get; }
    }

    /// <summary>A salted SHA-256 hash, "salt:hash" in Base64; an empty stored hash matches only the empty password.</summary>
    public static class PasswordCryptographer
    {
        public static Func<string, string> HashPasswordDelegate = password => Hash(password ?? "", NewSalt());

        public static Func<string, string, bool> VerifyHashedPasswordDelegate = (saltedHash, password) =>
            string.IsNullOrEmpty(saltedHash) ? string.IsNullOrEmpty(password)
                : saltedHash.Contains(":") && Hash(password ?? "", saltedHash.Substring(0, saltedHash.IndexOf(':'))) == saltedHash;

        static string NewSalt()
        {
            var salt = new byte[12];
            using (var random = RandomNumberGenerator.Create()) random.GetBytes(salt);
            return Convert.ToBase64String(salt);
        }

        static string Hash(string password, string salt)
        {
            using (var sha = SHA256.Create())
                return salt + ":" + Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(salt + password)));
        }
    }

    /// <summary>Copies every stored member but the key into a new object of the type, in the source's session.</summary>
    public class Cloner
    {
        /// <summary>
        /// Copies each member listed as stored, matched by name, by plain assignment, so a
        /// reference still points at the same object. The library's Cloner also has its own
        /// handling of collection members.
        /// </summary>
        public virtual object CloneTo(object source, Type targetType)
        {
            if (source == null) throw new ArgumentNullException("source");
            var target = (XPBaseObject)Activator.CreateInstance(targetType, ((XPBaseObject)source).Session);
            ClassMeta meta = ClassMeta.Of(targetType);
            foreach (var member in ClassMeta.Of(source.GetType()).Stored.Where(p => p.Name != meta.Key.Name))
            {
                var targetMember = meta.Stored.FirstOrDefault(p => p.Name == member.Name);
                if (targetMember != null) targetMember.SetValue(target, member.GetValue(source, null), null);
            }
            return target;
        }
    }

    public enum PredefinedCategory { Edit, View, Export, Reports, Tools, Unspecified }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ActionAttribute : Attribute
    {
        public string Caption { get; set; }
        public string ImageName { get; set; }
        public bool AutoCommit { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DefaultClassOptionsAttribute : Attribute { }

    /// <summary>
    /// The library's attributes keep their argument under their own property names, such as
    /// NavigationItemAttribute.GroupName and ImageNameAttribute.ImageName, rather than a shared
    /// Value.
    /// </summary>
    public abstract class TextAttribute : Attribute
    {
        protected TextAttribute(string value) { Value = value; }
        public string Value { get; private set; }
    }

    public abstract class FlagAttribute : Attribute
    {
        protected FlagAttribute(bool value) { Value = value; }
        public bool Value { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class NavigationItemAttribute : TextAttribute { public NavigationItemAttribute(string group) : base(group) { } }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
    public sealed class ImageNameAttribute : TextAttribute { public ImageNameAttribute(string imageName) : base(imageName) { } }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class DataSourceCriteriaAttribute : TextAttribute { public DataSourceCriteriaAttribute(string criteria) : base(criteria) { } }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class VisibleInReportsAttribute : FlagAttribute { public VisibleInReportsAttribute(bool visible) : base(visible) { } }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class VisibleInDashboardsAttribute : FlagAttribute { public VisibleInDashboardsAttribute(bool visible) : base(visible) { } }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class VisibleInDetailViewAttribute : FlagAttribute { public VisibleInDetailViewAttribute(bool visible) : base(visible) { } }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class VisibleInListViewAttribute : FlagAttribute { public VisibleInListViewAttribute(bool visible) : base(visible) { } }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class VisibleInLookupListViewAttribute : FlagAttribute { public VisibleInLookupListViewAttribute(bool visible) : base(visible) { } }
}

namespace DevExpress.ExpressApp.Model
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = true)]
    public sealed class ModelDefaultAttribute : Attribute
    {
        public ModelDefaultAttribute(string propertyName, string propertyValue)
        {
            PropertyName = propertyName;
            PropertyValue = propertyValue;
        }

        public string PropertyName { get; private set; }
        public string PropertyValue { get; private set; }
    }
}

namespace DevExpress.ExpressApp.DC
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class XafDefaultPropertyAttribute : DevExpress.Persistent.Base.TextAttribute
    {
        public XafDefaultPropertyAttribute(string memberName) : base(memberName) { }
    }
}

namespace DevExpress.ExpressApp.SystemModule
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ListViewFilterAttribute : Attribute
    {
        public ListViewFilterAttribute(string caption, string criteria)
        {
            Caption = caption;
            Criteria = criteria;
        }

        public string Caption { get; private set; }
        public string Criteria { get; private set; }
    }
}

namespace DevExpress.ExpressApp.ConditionalAppearance
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = true)]
    public sealed class AppearanceAttribute : Attribute
    {
        public AppearanceAttribute(string id) { Id = id; }
        public string Id { get; private set; }
        public string AppearanceItemType { get; set; }
        public string TargetItems { get; set; }
        public string Context { get; set; }
        public bool Enabled { get; set; }
    }
}

namespace DevExpress.Persistent.Validation
{
    public enum DefaultContexts { Save, Delete }

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public sealed class RuleRequiredFieldAttribute : Attribute
    {
        public RuleRequiredFieldAttribute(string id, DefaultContexts targetContexts)
        {
            Id = id;
            TargetContexts = targetContexts;
        }

        public string Id { get; private set; }
        public DefaultContexts TargetContexts { get; private set; }
        public string TargetCriteria { get; set; }
        public string CustomMessageTemplate { get; set; }
    }
}

namespace DevExpress.ExpressApp.Security
{
    public static class SecurityStrategy
    {
        public const string AdministratorRoleName = "Administrators";
    }

    public static class SecurityOperations
    {
        public const string Read = "Read";
        public const string Write = "Write";
        public const string Create = "Create";
        public const string ReadWriteAccess = "Read;Write";
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class SecurityBrowsableAttribute : Attribute { }
}
