using DevExpress.ExpressApp.DC;
using DevExpress.Xpo;

namespace CytaDex.xERP.BusinessObjects
{
    /// <summary>
    /// Registers every member of the persistent types that carries PersistentAlias as a calculated
    /// member: read-only, not stored, evaluated from its alias expression.
    /// </summary>
    public static class CalculatedPersistentAliasHelper
    {
        public static void CustomizeTypesInfo(ITypesInfo typesInfo)
        {
            foreach (ITypeInfo typeInfo in typesInfo.PersistentTypes)
            {
                foreach (IMemberInfo memberInfo in typeInfo.OwnMembers)
                {
                    PersistentAliasAttribute alias = memberInfo.FindAttribute<PersistentAliasAttribute>();
                    if (alias == null) continue;
                    memberInfo.IsPersistent = false;
                    memberInfo.IsReadOnly = true;
                    memberInfo.Expression = alias.AliasExpression;
                }
            }
        }
    }
}
