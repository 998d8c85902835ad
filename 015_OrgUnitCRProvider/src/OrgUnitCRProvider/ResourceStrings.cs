/*
 * Wraps a resource manager over the assembly's embedded resource set and exposes each entry the
 * provider uses through a getter. The manager is built on first request and cached. Every getter
 * passes the culture last given to SetCulture; while that is null, the manager falls back to the
 * current UI culture. Getter names do not always match the keys they read, so check the key inside
 * the getter before editing resources.
 */
using System.Reflection;
using System.Resources;
using System.Globalization;
using System.Drawing;

/// <summary>
/// Strongly-typed string resources.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0"), global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
internal sealed class ResourceStrings
{

	private static System.Resources.ResourceManager resourceMan;

	private static System.Globalization.CultureInfo resourceCulture;

	internal static System.Resources.ResourceManager GetResourceManager()
	{
		// The manager is built only on the first call, and later calls return the cached instance.
		if ((object.ReferenceEquals(resourceMan, null)))
		{
			System.Resources.ResourceManager temp = new System.Resources.ResourceManager("EllaVan.OrgUnitCRProviderType.Resources", typeof(ResourceStrings).Assembly);
			resourceMan = temp;
		}
		return resourceMan;
	}

	internal static System.Globalization.CultureInfo GetCulture()
	{
		return resourceCulture;
	}

	/// <summary>
	/// Affects only lookups made after the call; values already read are not refreshed.
	/// </summary>
	internal static void SetCulture(System.Globalization.CultureInfo value)
	{
		resourceCulture = value;
	}

	internal static string GetHeadline()
	{
		return GetResourceManager().GetString("ActionName", resourceCulture);
	}

	internal static string GetCaption()
	{
		return GetResourceManager().GetString("ApplicationName", resourceCulture);
	}

	internal static System.Drawing.Icon GetIcon()
	{
		// A missing key gives null, which the cast passes through; a resource of another type
		// throws InvalidCastException.
		object obj = GetResourceManager().GetObject("BIG_BOX_EMPTY_OPEN", resourceCulture);
		return ((System.Drawing.Icon)(obj));
	}

	internal static string GetTypeName()
	{
		return GetResourceManager().GetString("DESCRIPTOR_NAME", resourceCulture);
	}

	internal static string GetTypeDescription()
	{
		return GetResourceManager().GetString("DESCRIPTOR_TYPE", resourceCulture);
	}

	internal static string GetDuplicateNameMessage()
	{
		return GetResourceManager().GetString("INVALID_NAME_2", resourceCulture);
	}

	internal static string GetEmptyFieldsMessage()
	{
		return GetResourceManager().GetString("INVALID_NAME", resourceCulture);
	}

	internal static string GetInvalidAccountMessage()
	{
		return GetResourceManager().GetString("INVALID_OBJECT_NAME", resourceCulture);
	}

	internal static string GetConfirmSuffix()
	{
		return GetResourceManager().GetString("PRIVILEGE_ERROR", resourceCulture);
	}
}
