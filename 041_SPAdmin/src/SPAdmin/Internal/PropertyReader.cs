/*
 * Reads property values by reflection, turning lookup and getter failures into null, so callers
 * cannot tell a failed read from a property that holds null.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using EllaVanLib;

public static class PropertyReader
{   
    private static readonly HashSet<string> ignoredProperties;
    static PropertyReader()
    {
        String[] unusedProperties = new[]
                                    {
                                        "CheckinComment"
                                    };
        ignoredProperties = new HashSet<string>(unusedProperties);
    }

    /// <summary>
    /// With cs true a null result becomes an empty string; otherwise null is returned.
    /// </summary>
    public static object GetPropertyValueOrEmpty(object o, string name, bool cs)
    {
        var result = GetNamedPropertyValue(o, name);
        if (result == null)
        {
            return cs ? string.Empty : result;
        }
        return result;
    }

    /// <summary>
    /// o must not be null, since GetType runs outside the try; unknown names and GetProperty errors
    /// such as an ambiguous name give null.
    /// </summary>
    public static object GetNamedPropertyValue(object o, string name)
    {
        var count = o.GetType();
        PropertyInfo reflector;
        try
        {
            reflector = count.GetProperty(name);
        }
        catch
        {
            return null;
        }
        if (reflector == null)
            return null;
        return GetPropertyValue(o, reflector);
    }

    public static object GetPropertyValue(object o, PropertyInfo property)
    {
        // Indexed properties give null, because no index is supplied here.
        if (property.GetIndexParameters().Length > 0)
            return null;
        return InvokePropertyGetter(o, property, null); 
    }

    public static object InvokePropertyGetter(object o, PropertyInfo property, Object[] index)
    {
        // Returns null when fewer index values are given than the property needs, when there is no
        // readable getter, when it is a special name, or when ReflectStoreOptions blocks it; a
        // throwing getter also yields null.
        if(index != null && index.Length < property.GetIndexParameters().Length)
            return null;
        if (!(property.CanRead && !property.IsSpecialName))
            return null;
        if (ReflectStoreOptions.IsBlockedProperty(property))
            return null;

        object result = null;
        try
        {
            result = property.GetValue(o, index);
        }
        catch
        {
        }

        return result;
    }
}
