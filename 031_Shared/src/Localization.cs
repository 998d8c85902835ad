using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), DebuggerNonUserCode, CompilerGenerated]
internal sealed class Localization
{
    private static ResourceManager resourceMan;

    private static CultureInfo resourceCulture;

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

    internal static string TORTALOR_RAP_CancelToolTip
    {
        get
        {
            return Localization.ResourceManager.GetString("TORTALOR_RAP_CancelToolTip", Localization.resourceCulture);
        }
    }

    internal static string TORTALOR_RAP_FinishToolTip
    {
        get
        {
            return Localization.ResourceManager.GetString("TORTALOR_RAP_FinishToolTip", Localization.resourceCulture);
        }
    }

    internal static string TORTALOR_RAP_NavButtonCancelText
    {
        get
        {
            return Localization.ResourceManager.GetString("TORTALOR_RAP_NavButtonCancelText", Localization.resourceCulture);
        }
    }

    internal static string TORTALOR_RAP_NavButtonFinishText
    {
        get
        {
            return Localization.ResourceManager.GetString("TORTALOR_RAP_NavButtonFinishText", Localization.resourceCulture);
        }
    }

    internal static string TORTALOR_RAP_NavButtonNextText
    {
        get
        {
            return Localization.ResourceManager.GetString("TORTALOR_RAP_NavButtonNextText", Localization.resourceCulture);
        }
    }

    internal static string TORTALOR_RAP_NavButtonPreviousText
    {
        get
        {
            return Localization.ResourceManager.GetString("TORTALOR_RAP_NavButtonPreviousText", Localization.resourceCulture);
        }
    }

    internal static string TORTALOR_RAP_NextToolTip
    {
        get
        {
            return Localization.ResourceManager.GetString("TORTALOR_RAP_NextToolTip", Localization.resourceCulture);
        }
    }

    internal static string TORTALOR_RAP_PreviousToolTip
    {
        get
        {
            return Localization.ResourceManager.GetString("TORTALOR_RAP_PreviousToolTip", Localization.resourceCulture);
        }
    }

    internal Localization()
    {
    }
}
