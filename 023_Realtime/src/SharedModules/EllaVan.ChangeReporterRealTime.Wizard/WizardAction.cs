/*
 * Internal wizard-level actions: creating a rule, or enabling or disabling all rules.
 */
#region Help Enums
internal enum WizardAction
{
    CreateRule,
    EnableAllRule,
    DisableAllRules
};
#endregion
