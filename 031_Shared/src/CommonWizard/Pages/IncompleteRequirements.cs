/*
 * Holds three prerequisite flags, each starting true; the page passes them to the requirements
 * check, then to the error page.
 */
namespace EllaVan.SqlWizard.CommonWizard.Pages
{
    public class IncompleteRequirements
    {
        public bool IsFrameworkVersionInstalled = true;
        public bool IsPowerShellInstalled = true;
        public bool IsWindowsInstallerInstalled = true;
    }
}
