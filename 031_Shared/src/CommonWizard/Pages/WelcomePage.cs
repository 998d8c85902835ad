using EllaVanLib.WizardFramework;

namespace EllaVan.SqlWizard.CommonWizard.Pages
{
    public static class WelcomePage
    {
        /// <summary>
        /// An empty page kept after the last page while the next pages are still added on the fly, so that the
        /// sheet offers Next rather than Finish; the result pages remove it.
        /// </summary>
        public static WizardPage TheAfterLastPageForDynamicSetup;
    }
}
