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
        UpdateView
    }
}
