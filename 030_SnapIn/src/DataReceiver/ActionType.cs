/*
 * Names the actions as plain enum values with no explicit numbers. Default is 0 and each later
 * member is one more, so inserting or reordering members changes any stored or compared numeric
 * value.
 */
namespace EllaVan.SnapInLib
{

    public enum ActionType
    {
        Default,
        AddSession,
        DeleteSession,
        SelectNode,
        SelectSettings,
        Add,
        Delete,
        SelectAdvancedReports,
        ModifySubscriptionTime,
        ShowFormView,
        RenameFolder,
        UpdateView,
        RULE_UPDATED,
        Navigate,
        Rename,
        Refresh,
        Remove,
        TaskLink,
        CustomSelect,
        NodeSelect,
        MakeActive,
        MakeDeActive,
        Localize,
        ActionViewSelect,
        PropertiesApplied,
        AfterRightClickInFormView
    }
}
