using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;

[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
[DebuggerNonUserCode]
internal sealed class UiResources
{
  private static ResourceManager resourceMan;
  private static CultureInfo resourceCulture;

  internal static ResourceManager GetResourceManager()
  {
    if (object.ReferenceEquals((object)UiResources.resourceMan, (object)null))
    {
      var resourceManager = new ResourceManager(ResourceStrings.LookupString(2076744923), typeof (UiResources).Assembly);
      UiResources.resourceMan = resourceManager;
    }
    return UiResources.resourceMan;
  }

  internal static CultureInfo GetResourceCulture()
  {
    return UiResources.resourceCulture;
  }

  internal static void SetResourceCulture(CultureInfo value)
  {
    UiResources.resourceCulture = value;
  }

  internal static string GetText001()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076744863), UiResources.resourceCulture);
  }

  internal static Icon GetIcon002()
  {
    var @object = UiResources.GetResourceManager().GetObject(ResourceStrings.LookupString(2076744888), UiResources.resourceCulture);
    return (Icon) @object;
  }

  internal static string GetText003()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076745046), UiResources.resourceCulture);
  }

  internal static string GetText004()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076745059), UiResources.resourceCulture);
  }

  internal static string GetText005()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076744965), UiResources.resourceCulture);
  }

  internal static string GetText006()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076744979), UiResources.resourceCulture);
  }

  internal static Icon GetIcon007()
  {
    var @object = UiResources.GetResourceManager().GetObject(ResourceStrings.LookupString(2076745013), UiResources.resourceCulture);
    return (Icon) @object;
  }

  internal static string GetText008()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076745156), UiResources.resourceCulture);
  }

  internal static string GetText009()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076745172), UiResources.resourceCulture);
  }

  internal static string GetText010()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076745212), UiResources.resourceCulture);
  }

  internal static string GetText011()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076745112), UiResources.resourceCulture);
  }

  internal static string GetText012()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076745150), UiResources.resourceCulture);
  }

  internal static string GetText013()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076745296), UiResources.resourceCulture);
  }

  internal static string GetText014()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076745343), UiResources.resourceCulture);
  }

  internal static string GetText015()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076745238), UiResources.resourceCulture);
  }

  internal static string GetText016()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076745271), UiResources.resourceCulture);
  }

  internal static string GetText017()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076745420), UiResources.resourceCulture);
  }

  internal static string GetText018()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076745452), UiResources.resourceCulture);
  }

  internal static string GetText019()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076745347), UiResources.resourceCulture);
  }

  internal static string GetText020()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076745379), UiResources.resourceCulture);
  }

  internal static string GetText021()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076745536), UiResources.resourceCulture);
  }

  internal static string GetText022()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076745574), UiResources.resourceCulture);
  }

  internal static string GetText023()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076745473), UiResources.resourceCulture);
  }

  internal static string GetText024()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076745521), UiResources.resourceCulture);
  }

  internal static string GetText025()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076745711), UiResources.resourceCulture);
  }

  internal static string GetText026()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076745613), UiResources.resourceCulture);
  }

  internal static string GetText027()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076745635), UiResources.resourceCulture);
  }

  internal static string GetText028()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076762199), UiResources.resourceCulture);
  }

  internal static string GetText029()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076762228), UiResources.resourceCulture);
  }

  internal static string GetText030()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076762123), UiResources.resourceCulture);
  }

  internal static string GetText031()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076762165), UiResources.resourceCulture);
  }

  internal static string GetText032()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076762331), UiResources.resourceCulture);
  }

  internal static string GetText033()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076762242), UiResources.resourceCulture);
  }

  internal static string GetText034()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076762295), UiResources.resourceCulture);
  }

  internal static string GetText035()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076762462), UiResources.resourceCulture);
  }

  internal static string GetText036()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076762380), UiResources.resourceCulture);
  }

  internal static string GetText037()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076762404), UiResources.resourceCulture);
  }

  internal static string GetText038()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076762571), UiResources.resourceCulture);
  }

  internal static string GetText039()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076762594), UiResources.resourceCulture);
  }

  internal static Icon GetIcon040()
  {
    var @object = UiResources.GetResourceManager().GetObject(ResourceStrings.LookupString(2076762499), UiResources.resourceCulture);
    return (Icon) @object;
  }

  internal static Icon GetIcon041()
  {
    var @object = UiResources.GetResourceManager().GetObject(ResourceStrings.LookupString(2076762526), UiResources.resourceCulture);
    return (Icon) @object;
  }

  internal static string GetText042()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076762539), UiResources.resourceCulture);
  }

  internal static string GetText043()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076762711), UiResources.resourceCulture);
  }

  internal static string GetText044()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076762739), UiResources.resourceCulture);
  }

  internal static string GetText045()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076762632), UiResources.resourceCulture);
  }

  internal static string GetText046()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076762820), UiResources.resourceCulture);
  }

  internal static string GetText047()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076762840), UiResources.resourceCulture);
  }

  internal static Icon GetIcon048()
  {
    var @object = UiResources.GetResourceManager().GetObject(ResourceStrings.LookupString(2076762877), UiResources.resourceCulture);
    return (Icon) @object;
  }

  internal static string GetText049()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076762766), UiResources.resourceCulture);
  }

  internal static string GetText050()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076762779), UiResources.resourceCulture);
  }

  internal static Bitmap GetImage051()
  {
    var @object = UiResources.GetResourceManager().GetObject(ResourceStrings.LookupString(2076762949), UiResources.resourceCulture);
    return (Bitmap) @object;
  }

  internal static Icon GetIcon052()
  {
    var @object = UiResources.GetResourceManager().GetObject(ResourceStrings.LookupString(2076762965), UiResources.resourceCulture);
    return (Icon) @object;
  }

  internal static Icon GetIcon053()
  {
    var @object = UiResources.GetResourceManager().GetObject(ResourceStrings.LookupString(2076762982), UiResources.resourceCulture);
    return (Icon) @object;
  }

  internal static string GetText054()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076763005), UiResources.resourceCulture);
  }

  internal static string GetText055()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076762904), UiResources.resourceCulture);
  }

  internal static string GetText056()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076762942), UiResources.resourceCulture);
  }

  internal static string GetText057()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076763099), UiResources.resourceCulture);
  }

  internal static string GetText058()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076763012), UiResources.resourceCulture);
  }

  internal static string GetText059()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076763050), UiResources.resourceCulture);
  }

  internal static Bitmap GetImage060()
  {
    var @object = UiResources.GetResourceManager().GetObject(ResourceStrings.LookupString(2076750544), UiResources.resourceCulture);
    return (Bitmap) @object;
  }

  internal static string GetText061()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076763220), UiResources.resourceCulture);
  }

  internal static string GetText062()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076763238), UiResources.resourceCulture);
  }

  internal static string GetText063()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076763248), UiResources.resourceCulture);
  }

  internal static string GetText064()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076763150), UiResources.resourceCulture);
  }

  internal static string GetText065()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076763176), UiResources.resourceCulture);
  }

  internal static Icon GetIcon066()
  {
    var @object = UiResources.GetResourceManager().GetObject(ResourceStrings.LookupString(2076763194), UiResources.resourceCulture);
    return (Icon) @object;
  }

  internal static string GetText067()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076763347), UiResources.resourceCulture);
  }

  internal static string GetText068()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076763267), UiResources.resourceCulture);
  }

  internal static string GetText069()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076763312), UiResources.resourceCulture);
  }

  internal static string GetText070()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076763488), UiResources.resourceCulture);
  }

  internal static Icon GetIcon071()
  {
    var @object = UiResources.GetResourceManager().GetObject(ResourceStrings.LookupString(2076763409), UiResources.resourceCulture);
    return (Icon) @object;
  }

  internal static string GetText072()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076763424), UiResources.resourceCulture);
  }

  internal static string GetText073()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076763443), UiResources.resourceCulture);
  }

  internal static Bitmap GetImage074()
  {
    var @object = UiResources.GetResourceManager().GetObject(ResourceStrings.LookupString(2076763603), UiResources.resourceCulture);
    return (Bitmap) @object;
  }

  internal static string GetText075()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076763620), UiResources.resourceCulture);
  }

  internal static string GetText076()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076763524), UiResources.resourceCulture);
  }

  internal static string GetText077()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076763561), UiResources.resourceCulture);
  }

  internal static Icon GetIcon078()
  {
    var @object = UiResources.GetResourceManager().GetObject(ResourceStrings.LookupString(2076763735), UiResources.resourceCulture);
    return (Icon) @object;
  }

  internal static string GetText079()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076763749), UiResources.resourceCulture);
  }

  internal static string GetText080()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076763766), UiResources.resourceCulture);
  }

  internal static Icon GetIcon081()
  {
    var @object = UiResources.GetResourceManager().GetObject(ResourceStrings.LookupString(2076763676), UiResources.resourceCulture);
    return (Icon) @object;
  }

  internal static string GetText082()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076763703), UiResources.resourceCulture);
  }

  internal static string GetText083()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076763854), UiResources.resourceCulture);
  }

  internal static string GetText084()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076763887), UiResources.resourceCulture);
  }

  internal static string GetText085()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076763783), UiResources.resourceCulture);
  }

  internal static string GetText086()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076763804), UiResources.resourceCulture);
  }

  internal static string GetText087()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076763828), UiResources.resourceCulture);
  }

  internal static string GetText088()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076763986), UiResources.resourceCulture);
  }

  internal static string GetText089()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076764022), UiResources.resourceCulture);
  }

  internal static Icon GetIcon090()
  {
    var @object = UiResources.GetResourceManager().GetObject(ResourceStrings.LookupString(2076763904), UiResources.resourceCulture);
    return (Icon) @object;
  }

  internal static string GetText091()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076763934), UiResources.resourceCulture);
  }

  internal static string GetText092()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076763956), UiResources.resourceCulture);
  }

  internal static string GetText093()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076764107), UiResources.resourceCulture);
  }

  internal static string GetText094()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076764036), UiResources.resourceCulture);
  }

  internal static string GetText095()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076764085), UiResources.resourceCulture);
  }

  internal static string GetText096()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076764247), UiResources.resourceCulture);
  }

  internal static string GetText097()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076764278), UiResources.resourceCulture);
  }

  internal static string GetText098()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076764191), UiResources.resourceCulture);
  }

  internal static string GetText099()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076764352), UiResources.resourceCulture);
  }

  internal static string GetText100()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076764381), UiResources.resourceCulture);
  }

  internal static string GetText101()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076764403), UiResources.resourceCulture);
  }

  internal static Icon GetIcon102()
  {
    var @object = UiResources.GetResourceManager().GetObject(ResourceStrings.LookupString(2076764304), UiResources.resourceCulture);
    return (Icon) @object;
  }

  internal static string GetText103()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076764321), UiResources.resourceCulture);
  }

  internal static string GetText104()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076764348), UiResources.resourceCulture);
  }

  internal static string GetText105()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076764497), UiResources.resourceCulture);
  }

  internal static string GetText106()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076764532), UiResources.resourceCulture);
  }

  internal static string GetText107()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076764444), UiResources.resourceCulture);
  }

  internal static string GetText108()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076764474), UiResources.resourceCulture);
  }

  internal static string GetText109()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076764661), UiResources.resourceCulture);
  }

  internal static string GetText110()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076764561), UiResources.resourceCulture);
  }

  internal static string GetText111()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076764738), UiResources.resourceCulture);
  }

  internal static string GetText112()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076764777), UiResources.resourceCulture);
  }

  internal static string GetText113()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076764697), UiResources.resourceCulture);
  }

  internal static string GetText114()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076764869), UiResources.resourceCulture);
  }

  internal static string GetText115()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076764906), UiResources.resourceCulture);
  }

  internal static string GetText116()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076764816), UiResources.resourceCulture);
  }

  internal static string GetText117()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076764848), UiResources.resourceCulture);
  }

  internal static string GetText118()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076765029), UiResources.resourceCulture);
  }

  internal static Icon GetIcon119()
  {
    var @object = UiResources.GetResourceManager().GetObject(ResourceStrings.LookupString(2076765043), UiResources.resourceCulture);
    return (Icon) @object;
  }

  internal static string GetText120()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076764934), UiResources.resourceCulture);
  }

  internal static string GetText121()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076764961), UiResources.resourceCulture);
  }

  internal static string GetText122()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076765121), UiResources.resourceCulture);
  }

  internal static string GetText123()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076765155), UiResources.resourceCulture);
  }

  internal static Icon GetIcon124()
  {
    var @object = UiResources.GetResourceManager().GetObject(ResourceStrings.LookupString(2076765064), UiResources.resourceCulture);
    return (Icon) @object;
  }

  internal static string GetText125()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076765095), UiResources.resourceCulture);
  }

  internal static string GetText126()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076765119), UiResources.resourceCulture);
  }

  internal static string GetText127()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076765276), UiResources.resourceCulture);
  }

  internal static string GetText128()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076765298), UiResources.resourceCulture);
  }

  internal static string GetText129()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076765193), UiResources.resourceCulture);
  }

  internal static string GetText130()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076765216), UiResources.resourceCulture);
  }

  internal static string GetText131()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076765233), UiResources.resourceCulture);
  }

  internal static string GetText132()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076765379), UiResources.resourceCulture);
  }

  internal static string GetText133()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076765413), UiResources.resourceCulture);
  }

  internal static Icon GetIcon134()
  {
    var @object = UiResources.GetResourceManager().GetObject(ResourceStrings.LookupString(2076765316), UiResources.resourceCulture);
    return (Icon) @object;
  }

  internal static string GetText135()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076765329), UiResources.resourceCulture);
  }

  internal static Icon GetIcon136()
  {
    var @object = UiResources.GetResourceManager().GetObject(ResourceStrings.LookupString(2076765346), UiResources.resourceCulture);
    return (Icon) @object;
  }

  internal static Icon GetIcon137()
  {
    var @object = UiResources.GetResourceManager().GetObject(ResourceStrings.LookupString(2076765360), UiResources.resourceCulture);
    return (Icon) @object;
  }

  internal static string GetText138()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076765517), UiResources.resourceCulture);
  }

  internal static string GetText139()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076765534), UiResources.resourceCulture);
  }

  internal static string GetText140()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076765558), UiResources.resourceCulture);
  }

  internal static Icon GetIcon141()
  {
    var @object = UiResources.GetResourceManager().GetObject(ResourceStrings.LookupString(2076765440), UiResources.resourceCulture);
    return (Icon) @object;
  }

  internal static Icon GetIcon142()
  {
    var @object = UiResources.GetResourceManager().GetObject(ResourceStrings.LookupString(2076765469), UiResources.resourceCulture);
    return (Icon) @object;
  }

  internal static Icon GetIcon143()
  {
    var @object = UiResources.GetResourceManager().GetObject(ResourceStrings.LookupString(2076765480), UiResources.resourceCulture);
    return (Icon) @object;
  }

  internal static string GetText144()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076765639), UiResources.resourceCulture);
  }

  internal static Bitmap GetImage145()
  {
    var @object = UiResources.GetResourceManager().GetObject(ResourceStrings.LookupString(2076765664), UiResources.resourceCulture);
    return (Bitmap) @object;
  }

  internal static Icon GetIcon146()
  {
    var @object = UiResources.GetResourceManager().GetObject(ResourceStrings.LookupString(2076765681), UiResources.resourceCulture);
    return (Icon) @object;
  }

  internal static string GetText147()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076765570), UiResources.resourceCulture);
  }

  internal static string GetText148()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076765599), UiResources.resourceCulture);
  }

  internal static Icon GetIcon149()
  {
    var @object = UiResources.GetResourceManager().GetObject(ResourceStrings.LookupString(2076765614), UiResources.resourceCulture);
    return (Icon) @object;
  }

  internal static string GetText150()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076765631), UiResources.resourceCulture);
  }

  internal static string GetText151()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076765772), UiResources.resourceCulture);
  }

  internal static string GetText152()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076765815), UiResources.resourceCulture);
  }

  internal static string GetText153()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076765708), UiResources.resourceCulture);
  }

  internal static string GetText154()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076765754), UiResources.resourceCulture);
  }

  internal static string GetText155()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076765948), UiResources.resourceCulture);
  }

  internal static string GetText156()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076765840), UiResources.resourceCulture);
  }

  internal static string GetText157()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076765877), UiResources.resourceCulture);
  }

  internal static string GetText158()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076766029), UiResources.resourceCulture);
  }

  internal static string GetText159()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076766050), UiResources.resourceCulture);
  }

  internal static string GetText160()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076765957), UiResources.resourceCulture);
  }

  internal static string GetText161()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076765974), UiResources.resourceCulture);
  }

  internal static Bitmap GetImage162()
  {
    var @object = UiResources.GetResourceManager().GetObject(ResourceStrings.LookupString(2076750396), UiResources.resourceCulture);
    return (Bitmap) @object;
  }

  internal static string GetText163()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076765995), UiResources.resourceCulture);
  }

  internal static string GetText164()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076766151), UiResources.resourceCulture);
  }

  internal static string GetText165()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076766166), UiResources.resourceCulture);
  }

  internal static string GetText166()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076766084), UiResources.resourceCulture);
  }

  internal static Icon GetIcon167()
  {
    var @object = UiResources.GetResourceManager().GetObject(ResourceStrings.LookupString(2076766113), UiResources.resourceCulture);
    return (Icon) @object;
  }

  internal static Bitmap GetImage168()
  {
    var @object = UiResources.GetResourceManager().GetObject(ResourceStrings.LookupString(2076766279), UiResources.resourceCulture);
    return (Bitmap) @object;
  }

  internal static string GetText169()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076766309), UiResources.resourceCulture);
  }

  internal static Bitmap GetImage170()
  {
    var @object = UiResources.GetResourceManager().GetObject(ResourceStrings.LookupString(2076766208), UiResources.resourceCulture);
    return (Bitmap) @object;
  }

  internal static string GetText171()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076766230), UiResources.resourceCulture);
  }

  internal static string GetText172()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076766248), UiResources.resourceCulture);
  }

  internal static Bitmap GetImage173()
  {
    var @object = UiResources.GetResourceManager().GetObject(ResourceStrings.LookupString(2076750530), UiResources.resourceCulture);
    return (Bitmap) @object;
  }

  internal static string GetText174()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076766402), UiResources.resourceCulture);
  }

  internal static Icon GetIcon175()
  {
    var @object = UiResources.GetResourceManager().GetObject(ResourceStrings.LookupString(2076766430), UiResources.resourceCulture);
    return (Icon) @object;
  }

  internal static string GetText176()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076766444), UiResources.resourceCulture);
  }

  internal static string GetText177()
  {
    return UiResources.GetResourceManager().GetString(ResourceStrings.LookupString(2076766349), UiResources.resourceCulture);
  }
}
