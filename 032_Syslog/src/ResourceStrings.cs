using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;

[DebuggerNonUserCode]
[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
internal sealed class ResourceStrings
{
	private static ResourceManager resourceManager;

	private static CultureInfo culture;

	internal static ResourceManager GetResourceManager()
	{
		if (object.ReferenceEquals(resourceManager, null))
		{
			ResourceManager manager = new ResourceManager(StringResolver.Lookup(-1384260776), typeof(ResourceStrings).Assembly);
			resourceManager = manager;
		}
		return resourceManager;
	}

	internal static CultureInfo GetCulture()
	{
		return culture;
	}

	internal static void SetCulture(CultureInfo value)
	{
		culture = value;
	}

	internal static string GetStringResource01()
	{
		return GetResourceManager().GetString(StringResolver.Lookup(-1384260818), culture);
	}

	internal static string GetStringResource02()
	{
		return GetResourceManager().GetString(StringResolver.Lookup(-1384260860), culture);
	}

	internal static string GetStringResource03()
	{
		return GetResourceManager().GetString(StringResolver.Lookup(-1384261377), culture);
	}

	internal static string GetStringResource04()
	{
		return GetResourceManager().GetString(StringResolver.Lookup(-1384261419), culture);
	}

	internal static string GetStringResource05()
	{
		return GetResourceManager().GetString(StringResolver.Lookup(-1384261432), culture);
	}

	internal static string GetStringResource06()
	{
		return GetResourceManager().GetString(StringResolver.Lookup(-1384261481), culture);
	}

	internal static string GetStringResource07()
	{
		return GetResourceManager().GetString(StringResolver.Lookup(-1384261489), culture);
	}

	internal static string GetStringResource08()
	{
		return GetResourceManager().GetString(StringResolver.Lookup(-1384261511), culture);
	}

	internal static string GetStringResource09()
	{
		return GetResourceManager().GetString(StringResolver.Lookup(-1384261544), culture);
	}

	internal static string GetStringResource10()
	{
		return GetResourceManager().GetString(StringResolver.Lookup(-1384261570), culture);
	}

	internal static string GetStringResource11()
	{
		return GetResourceManager().GetString(StringResolver.Lookup(-1384261610), culture);
	}

	internal static Bitmap GetBitmapResource01()
	{
		object obj = GetResourceManager().GetObject(StringResolver.Lookup(-1384261620), culture);
		return (Bitmap)obj;
	}

	internal static string GetStringResource12()
	{
		return GetResourceManager().GetString(StringResolver.Lookup(-1384261121), culture);
	}

	internal static string GetStringResource13()
	{
		return GetResourceManager().GetString(StringResolver.Lookup(-1384261161), culture);
	}

	internal static string GetStringResource14()
	{
		return GetResourceManager().GetString(StringResolver.Lookup(-1384261170), culture);
	}

	internal static string GetStringResource15()
	{
		return GetResourceManager().GetString(StringResolver.Lookup(-1384261188), culture);
	}

	internal static Bitmap GetBitmapResource02()
	{
		object obj = GetResourceManager().GetObject(StringResolver.Lookup(-1384261225), culture);
		return (Bitmap)obj;
	}

	internal static Icon GetIconResource()
	{
		object obj = GetResourceManager().GetObject(StringResolver.Lookup(-1384261222), culture);
		return (Icon)obj;
	}

	internal static string GetStringResource16()
	{
		return GetResourceManager().GetString(StringResolver.Lookup(-1384261239), culture);
	}

	internal static string GetStringResource17()
	{
		return GetResourceManager().GetString(StringResolver.Lookup(-1384261256), culture);
	}
}
