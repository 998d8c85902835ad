using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;

namespace EllaVan.SqlWizard.WizardFramework
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), CompilerGenerated, DebuggerNonUserCode]
    internal sealed class Localization
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal static CultureInfo Culture
        {
            get
            {
                return Localization.resourceCulture;
            }
            set
            {
                Localization.resourceCulture = value;
            }
        }

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(Localization.resourceMan, null))
                {
                    ResourceManager resourceManager = new ResourceManager("EllaVan.SqlWizard.WizardFramework.Localization", typeof(Localization).Assembly);
                    Localization.resourceMan = resourceManager;
                }
                return Localization.resourceMan;
            }
        }
    }
}
