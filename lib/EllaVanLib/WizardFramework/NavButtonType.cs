namespace EllaVanLib.WizardFramework
{
    /// <summary>
    /// The navigation buttons of a wizard sheet.
    /// </summary>
    public enum NavButtonType
    {
        Previous = 0,
        Next = 1,
        Finish = 2,
        Cancel = 3,
        Back = Previous,
        NEXT = Next
    }
}
