using Microsoft.ManagementConsole;     // Provides the base console framework.
using System.Reflection;

/// <summary>
/// Snap-in view helpers
/// </summary>
internal static class ViewHelper
{

    public static void RefreshView(this View view, ScopeNode scopeNode)
    {
        // Looked up by name at run time; when the view type has no public SetResultNode, nothing
        // happens.
        MethodInfo setResultNodeMethod = view.GetType().GetMethod("SetResultNode");
        if (setResultNodeMethod != null)
            setResultNodeMethod.Invoke(view, new object[] { scopeNode });
    }
}
