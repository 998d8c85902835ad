using System.Resources;
using System.Globalization;

[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
internal sealed class SecondaryResources
{
  private static global::System.Resources.ResourceManager resourceMan;

  private static global::System.Globalization.CultureInfo resourceCulture;

  internal static System.Resources.ResourceManager GetSecondaryResourceManager()
  {
    if (object.ReferenceEquals(resourceMan, null))
    {
      var temp = new System.Resources.ResourceManager(ResourceStrings.LookupString(2076769086), typeof(SecondaryResources).Assembly);
      resourceMan = temp;
    }
    return SecondaryResources.resourceMan;
  }

  internal static CultureInfo GetSecondaryResourceCulture()
  {
    return resourceCulture;
  }

  internal static void SetSecondaryResourceCulture(CultureInfo value)
  {
    resourceCulture = value;
  }

  internal static string GetSecondaryText001()
  {
    return GetSecondaryResourceManager().GetString(ResourceStrings.LookupString(2076769270), resourceCulture);
  }

  internal static System.Drawing.Bitmap GetSecondaryImage002()
  {
    var obj = GetSecondaryResourceManager().GetObject(ResourceStrings.LookupString(2076769174), resourceCulture);
    return ((System.Drawing.Bitmap)(obj));
  }

  internal static string GetSecondaryText003()
  {
    return GetSecondaryResourceManager().GetString(ResourceStrings.LookupString(2076769199), resourceCulture);
  }

  internal static System.Drawing.Bitmap GetSecondaryImage004()
  {
    var obj = GetSecondaryResourceManager().GetObject(ResourceStrings.LookupString(2076769346), resourceCulture);
    return ((System.Drawing.Bitmap)(obj));
  }

  internal static System.Drawing.Bitmap GetSecondaryImage005()
  {
    var obj = GetSecondaryResourceManager().GetObject(ResourceStrings.LookupString(2076769375), resourceCulture);
    return ((System.Drawing.Bitmap)(obj));
  }

  internal static System.Drawing.Bitmap GetSecondaryImage006()
  {
    var obj = GetSecondaryResourceManager().GetObject(ResourceStrings.LookupString(2076769385), resourceCulture);
    return ((System.Drawing.Bitmap)(obj));
  }

  internal static System.Drawing.Bitmap GetSecondaryImage007()
  {
    var obj = GetSecondaryResourceManager().GetObject(ResourceStrings.LookupString(2076769407), resourceCulture);
    return ((System.Drawing.Bitmap)(obj));
  }

  internal static string GetSecondaryText008()
  {
    return GetSecondaryResourceManager().GetString(ResourceStrings.LookupString(2076763887), resourceCulture);
  }

  internal static System.Drawing.Icon GetSecondaryIcon009()
  {
    var obj = GetSecondaryResourceManager().GetObject(ResourceStrings.LookupString(2076769301), resourceCulture);
    return ((System.Drawing.Icon)(obj));
  }

  internal static System.Drawing.Bitmap GetSecondaryImage010()
  {
    var obj = GetSecondaryResourceManager().GetObject(ResourceStrings.LookupString(2076769313), resourceCulture);
    return ((System.Drawing.Bitmap)(obj));
  }

  internal static System.Drawing.Bitmap GetSecondaryImage011()
  {
    var obj = GetSecondaryResourceManager().GetObject(ResourceStrings.LookupString(2076769328), resourceCulture);
    return ((System.Drawing.Bitmap)(obj));
  }

  internal static System.Drawing.Icon GetSecondaryIcon012()
  {
    var obj = GetSecondaryResourceManager().GetObject(ResourceStrings.LookupString(2076769484), resourceCulture);
    return ((System.Drawing.Icon)(obj));
  }

  internal static string GetSecondaryText013()
  {
    return GetSecondaryResourceManager().GetString(ResourceStrings.LookupString(2076769502), resourceCulture);
  }

  internal static System.Drawing.Bitmap GetSecondaryImage014()
  {
    var obj = GetSecondaryResourceManager().GetObject(ResourceStrings.LookupString(2076769533), resourceCulture);
    return ((System.Drawing.Bitmap)(obj));
  }

  internal static string GetSecondaryText015()
  {
    return GetSecondaryResourceManager().GetString(ResourceStrings.LookupString(2076769411), resourceCulture);
  }

  internal static string GetSecondaryText016()
  {
    return GetSecondaryResourceManager().GetString(ResourceStrings.LookupString(2076769453), resourceCulture);
  }

  internal static string GetSecondaryText017()
  {
    return GetSecondaryResourceManager().GetString(ResourceStrings.LookupString(2076769613), resourceCulture);
  }

  internal static string GetSecondaryText018()
  {
    return GetSecondaryResourceManager().GetString(ResourceStrings.LookupString(2076769647), resourceCulture);
  }

  internal static string GetSecondaryText019()
  {
    return GetSecondaryResourceManager().GetString(ResourceStrings.LookupString(2076769556), resourceCulture);
  }

  internal static string GetSecondaryText020()
  {
    return GetSecondaryResourceManager().GetString(ResourceStrings.LookupString(2076769597), resourceCulture);
  }

  internal static string GetSecondaryText021()
  {
    return GetSecondaryResourceManager().GetString(ResourceStrings.LookupString(2076769748), resourceCulture);
  }

  internal static string GetSecondaryText022()
  {
    return GetSecondaryResourceManager().GetString(ResourceStrings.LookupString(2076769768), resourceCulture);
  }

  internal static string GetSecondaryText023()
  {
    return GetSecondaryResourceManager().GetString(ResourceStrings.LookupString(2076769673), resourceCulture);
  }

  internal static string GetSecondaryText024()
  {
    return GetSecondaryResourceManager().GetString(ResourceStrings.LookupString(2076769706), resourceCulture);
  }

  internal static string GetSecondaryText025()
  {
    return GetSecondaryResourceManager().GetString(ResourceStrings.LookupString(2076769877), resourceCulture);
  }

  internal static string GetSecondaryText026()
  {
    return GetSecondaryResourceManager().GetString(ResourceStrings.LookupString(2076769899), resourceCulture);
  }

  internal static string GetSecondaryText027()
  {
    return GetSecondaryResourceManager().GetString(ResourceStrings.LookupString(2076769800), resourceCulture);
  }

  internal static string GetSecondaryText028()
  {
    return GetSecondaryResourceManager().GetString(ResourceStrings.LookupString(2076769847), resourceCulture);
  }

  internal static string GetSecondaryText029()
  {
    return GetSecondaryResourceManager().GetString(ResourceStrings.LookupString(2076769993), resourceCulture);
  }

  internal static string GetSecondaryText030()
  {
    return GetSecondaryResourceManager().GetString(ResourceStrings.LookupString(2076770020), resourceCulture);
  }

  internal static string GetSecondaryText031()
  {
    return GetSecondaryResourceManager().GetString(ResourceStrings.LookupString(2076770045), resourceCulture);
  }

  internal static string GetSecondaryText032()
  {
    return GetSecondaryResourceManager().GetString(ResourceStrings.LookupString(2076769951), resourceCulture);
  }

  internal static string GetSecondaryText033()
  {
    return GetSecondaryResourceManager().GetString(ResourceStrings.LookupString(2076769970), resourceCulture);
  }

  internal static string GetSecondaryText034()
  {
    return GetSecondaryResourceManager().GetString(ResourceStrings.LookupString(2076770132), resourceCulture);
  }

  internal static string GetSecondaryText035()
  {
    return GetSecondaryResourceManager().GetString(ResourceStrings.LookupString(2076770159), resourceCulture);
  }

  internal static string GetSecondaryText036()
  {
    return GetSecondaryResourceManager().GetString(ResourceStrings.LookupString(2076770062), resourceCulture);
  }

  internal static string GetSecondaryText037()
  {
    return GetSecondaryResourceManager().GetString(ResourceStrings.LookupString(2076770087), resourceCulture);
  }

  internal static System.Drawing.Bitmap GetSecondaryImage038()
  {
    var obj = GetSecondaryResourceManager().GetObject(ResourceStrings.LookupString(2076770107), resourceCulture);
    return ((System.Drawing.Bitmap)(obj));
  }

  internal static System.Drawing.Bitmap GetSecondaryImage039()
  {
    var obj = GetSecondaryResourceManager().GetObject(ResourceStrings.LookupString(2076770254), resourceCulture);
    return ((System.Drawing.Bitmap)(obj));
  }

  internal static System.Drawing.Icon GetSecondaryIcon040()
  {
    var obj = GetSecondaryResourceManager().GetObject(ResourceStrings.LookupString(2076770268), resourceCulture);
    return ((System.Drawing.Icon)(obj));
  }
}
