// Stand-in for the framework's modules that CotizadorModule requires: plain modules that bring nothing.
namespace DevExpress.ExpressApp.SystemModule { public class SystemModule : DevExpress.ExpressApp.ModuleBase { } }
namespace DevExpress.ExpressApp.AuditTrail { public class AuditTrailModule : DevExpress.ExpressApp.ModuleBase { } }
namespace DevExpress.ExpressApp.Objects { public class BusinessClassLibraryCustomizationModule : DevExpress.ExpressApp.ModuleBase { } }
namespace DevExpress.ExpressApp.Chart { public class ChartModule : DevExpress.ExpressApp.ModuleBase { } }
namespace DevExpress.ExpressApp.CloneObject { public class CloneObjectModule : DevExpress.ExpressApp.ModuleBase { } }
namespace DevExpress.ExpressApp.ConditionalAppearance { public class ConditionalAppearanceModule : DevExpress.ExpressApp.ModuleBase { } }
namespace DevExpress.ExpressApp.Dashboards { public class DashboardsModule : DevExpress.ExpressApp.ModuleBase { } }
namespace DevExpress.ExpressApp.Kpi { public class KpiModule : DevExpress.ExpressApp.ModuleBase { } }
namespace DevExpress.ExpressApp.Notifications { public class NotificationsModule : DevExpress.ExpressApp.ModuleBase { } }
namespace DevExpress.ExpressApp.PivotChart { public class PivotChartModuleBase : DevExpress.ExpressApp.ModuleBase { } }
namespace DevExpress.ExpressApp.PivotGrid { public class PivotGridModule : DevExpress.ExpressApp.ModuleBase { } }
namespace DevExpress.ExpressApp.ReportsV2 { public class ReportsModuleV2 : DevExpress.ExpressApp.ModuleBase { } }
namespace DevExpress.ExpressApp.Scheduler { public class SchedulerModuleBase : DevExpress.ExpressApp.ModuleBase { } }
namespace DevExpress.ExpressApp.TreeListEditors { public class TreeListEditorsModuleBase : DevExpress.ExpressApp.ModuleBase { } }
namespace DevExpress.ExpressApp.Validation { public class ValidationModule : DevExpress.ExpressApp.ModuleBase { } }
namespace DevExpress.ExpressApp.ViewVariantsModule { public class ViewVariantsModule : DevExpress.ExpressApp.ModuleBase { } }
namespace DevExpress.ExpressApp.Security { public class SecurityModule : DevExpress.ExpressApp.ModuleBase { } }
