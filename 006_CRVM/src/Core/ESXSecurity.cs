/*
 * Connects to an ESX host through the VimApi service, walks the managed-object graph from the root
 * folder, and writes a Unicode text report with one line per object reached and one per
 * authorization role. ExportPermissions sets up the session and per-run caches, then calls
 * GetSecurityInfo, which recurses through ProcessProperty into every referenced object not yet
 * visited. GetRoleGroupMap then adds the role lines. Object paths come from parent chains read
 * with GetProperty2 and are cached by reference Value, so each object's path is resolved once per
 * run. Collected error text is written to a marker file on success and on failure.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using VimApi;
using EllaVanLib;

/// <summary>
/// Creates report with security information in ESX
/// </summary>
internal sealed class PermissionExporter
{
    /// <summary>
    /// Shared between calls during one traversal: FixObjInfo stores a path here, and ProcessObject
    /// later compares it with a snapshot tree node and clears it on a match.
    /// </summary>
    private string parentInH;
    /// <summary>
    /// Set in ExportPermissions after the connection is made; every GetProperties call goes through
    /// it, so the helpers only work after that point.
    /// </summary>
    private VimService service;
    private ServiceContent serviceContent;
    /// <summary>
    /// Keys are object paths from GetObjectRef, plus the role items added by GetRoleGroupMap.
    /// ProcessProperty descends only into paths not listed here, which stops the walk from
    /// revisiting an object reached through several references.
    /// </summary>
    private Hashtable visitedObjects;
    /// <summary>
    /// Report lines, sorted before writing so file order does not depend on traversal order.
    /// </summary>
    private List<string> secObjs;
    /// <summary>
    /// Path cache keyed by ManagedObjectReference.Value, filled by GetObjectRef; objSkipMap holds
    /// the matching skip flag under the same key.
    /// </summary>
    private Hashtable objRefMap;
    private Hashtable objSkipMap;
    /// <summary>
    /// Cache of GetObjTypeName results, keyed by reference Value.
    /// </summary>
    private Hashtable objTypeMap;
    /// <summary>
    /// Filled by CheckPermID to pair sibling properties under one lookup key. Unlike the other
    /// maps, it is created once per instance and not reset in ExportPermissions.
    /// </summary>
    private Hashtable permMgrNames = new Hashtable();

    public PermissionExporter()
    {
    }
    /// <summary>
    /// Creates report of security information in ESX
    /// </summary>
    public void ExportPermissions(string serverName, string userName, string password, string reportPath, string errorMarkerPath)
    {
        // Accumulates every error message. The finally block writes it to errorMarkerPath in all
        // cases, so an empty marker file means nothing was recorded.
        string errors = string.Empty;
        Exception ex = null;
        bool connected = false;
        // Connection arguments for VimSession: server name with a fixed suffix, user name and
        // password.
        string[] args = new string[3];
        args[0] = serverName + ResourceStrings.GetString(-1044474900);
        args[1] = userName;
        args[2] = password;
        VimSession session = new VimSession(ResourceStrings.GetString(-1044474921), args);
        Trace.TraceInformation(ResourceStrings.GetString(-1044474939) + serverName);
        StreamWriter sw = null;
        try
        {
            try
            {
                session.Connect();
                connected = true;
                service = session.clientInfo.Connection.Service;
                // The timeout is in milliseconds, so each service call may take up to 200 seconds.
                service.Timeout = 200000;
                serviceContent = session.clientInfo.Connection.ServiceContent;
                // The caches are recreated on each export, so a second call on the same instance
                // starts from an empty state.
                visitedObjects = new Hashtable();
                secObjs = new List<string>();
                objRefMap = new Hashtable();
                objSkipMap = new Hashtable();
                objTypeMap = new Hashtable();
                // The traversal starts at the root folder with an empty parent path, and every
                // object reached is added to secObjs.
                GetSecurityInfo(serviceContent.rootFolder, string.Empty);
                if (Program.IsFullVersion)
                {
                    string esxViSecurity = string.Empty;

                    // A failure in the event export is logged and noted in errors, but the
                    // permission report still continues.
                    try
                    {
                        VimEventExporter.ExportEvents(reportPath, service, serviceContent, this, ref esxViSecurity);
                    }
                    catch (Exception e)
                    {
                        Trace.TraceError(string.Format(ResourceStrings.GetString(-1044474975), e.Message, e.StackTrace));
                        errors = Resources2.GetResourceText62() + ResourceStrings.GetString(-1044470481);
                    }

                    // The event exporter returns extra text through the ref argument. It is
                    // appended as a separate error entry.
                    if (!string.IsNullOrEmpty(esxViSecurity))
                        errors = errors + esxViSecurity + ResourceStrings.GetString(-1044470481);
                }
                ManagedObjectReference authorizationManager =
                    serviceContent.authorizationManager;
                GetRoleGroupMap(authorizationManager);

                VimApi.DynamicProperty[] props = GetProperties(authorizationManager, null);
                session.Disconnect();
                secObjs.Sort();
                sw = new StreamWriter(reportPath,
                false, Encoding.Unicode);
                // Lines end with the same resource string that separates entries in errors.
                sw.NewLine = ResourceStrings.GetString(-1044470481);
                foreach (string line in secObjs)
                    sw.WriteLine(line);
                sw.Close();
            }
            catch (Exception exc)
            {
                // Any failure ends the export. The collected errors are wrapped in a new
                // exception, which is thrown only after the finally block has written the marker
                // file.
                errors = errors + LocalizedMessages.GetMessage17() + exc.Message + ResourceStrings.GetString(-1044470481);
                Trace.TraceInformation(exc.Message);
                Trace.TraceInformation(exc.StackTrace);
                ex = new Exception(errors);
            }
        }
        finally
        {
            // disconnect from the object
            if (connected)
                session.Disconnect();
            {
                // The marker file is always overwritten, even when errors is empty.
                StreamWriter markerWriter = new StreamWriter(errorMarkerPath);
                markerWriter.Write(errors);
                markerWriter.Close();
            }
            if (ex != null)
                throw ex;
        }
    }
    /// <summary>
    /// Reads every property of the authorization manager and handles only the one whose name
    /// matches a resource string, treating its value as AuthorizationRole[]. Each role gives one
    /// line: the manager's path from GetObjTypeName, the role id, the role item, then the id and
    /// name with a pair of entries for each privilege, and finally a closing string that wraps the
    /// manager's type.
    /// </summary>
    private void GetRoleGroupMap(ManagedObjectReference authMgr)
    {
        if (authMgr == null)
            return;
        string type = authMgr.type;
        string sObj = string.Empty;
        // get all the roles of the authorization manager

        VimApi.DynamicProperty[] props = GetProperties(authMgr, null);
        if (props != null)
        {
            string principalDataType = GetObjTypeName(authMgr);
            foreach (VimApi.DynamicProperty prop in props)
            {
                if (prop.name != ResourceStrings.GetString(-1044475036))
                    continue;
                AuthorizationRole[] roles = (AuthorizationRole[])prop.val;
                foreach (AuthorizationRole role in roles)
                {
                    sObj = string.Empty;
                    string roleItem = ResourceStrings.GetString(-1044475053) + role.name;
                    // Each role item is marked in visitedObjects, the same set that holds the
                    // object paths.
                    visitedObjects[roleItem] = 1;
                    string rName = ResourceStrings.GetString(-1044475072) + role.roleId + ResourceStrings.GetString(-1044475079) + role.name;
                    if (role.privilege != null)
                        foreach (string perm in role.privilege)
                            rName += ResourceStrings.GetString(-1044475098) + role.roleId + ResourceStrings.GetString(-1044475136) + perm
                            + ResourceStrings.GetString(-1044465002) + perm;
                    if (rName.Length > 0)
                        sObj = sObj + (sObj.Length > 0 ? ResourceStrings.GetString(-1044464938) : string.Empty)
                        + rName;
                    string groupLine = principalDataType + ResourceStrings.GetString(-1044466713) + role.roleId
                    + ResourceStrings.GetString(-1044464938) + roleItem + ResourceStrings.GetString(-1044464938)
                    + (string.IsNullOrEmpty(sObj) ? sObj : sObj + ResourceStrings.GetString(-1044464938))
                    + ResourceStrings.GetString(-1044475662) + type + ResourceStrings.GetString(-1044475675);
                    if (!string.IsNullOrEmpty(groupLine))
                        secObjs.Add(groupLine);
                }
            }
        }
    }

    /// <summary>
    /// Removes an 8-character or a 7-character prefix when the text starts with one of two resource
    /// strings, then cuts at the first colon. For example, "host01:902" with neither prefix becomes
    /// "host01".
    /// </summary>
    public static string GetHostName(string moText)
    {
        string retVal = moText;
        if (moText.StartsWith(ResourceStrings.GetString(-1044475711)))
            retVal = moText.Substring(8);
        if (moText.StartsWith(ResourceStrings.GetString(-1044475728)))
            retVal = moText.Substring(7);
        if (retVal.IndexOf(':') != -1)
            retVal = retVal.Substring(0, retVal.IndexOf(':'));
        return retVal;
    }
    /// <summary>
    /// Gets security information for the specified object among its properties
    /// </summary>
    /// <param name="obj">Object</param>
    /// <param name="parent">Parent object</param>
    private void GetSecurityInfo(ManagedObjectReference obj, string parent)
    {
        Trace.TraceInformation(ResourceStrings.GetString(-1044475714),
            obj.Value.ToString(), obj.type.ToString(), parent);
        if (obj == null)
            return;
        string type = obj.type;
        string item = string.Empty;
        // A null pathSet asks for all properties. If retrieval fails, props is null and the object
        // adds no line.
        VimApi.DynamicProperty[] props = GetProperties(obj, null);
        if (props != null)
        {
            bool skip = false;
            // skip is true when GetObjectRef could not resolve this object's path. Its properties
            // are then attributed to the parent path instead of objId.
            string objId = GetObjectRef(obj, parent, ref skip);
            string principalDataType = GetObjTypeName(obj);
            // The object is marked before its properties are processed, so references back to it
            // from those properties do not start another traversal.
            visitedObjects[objId] = 1;
            Trace.TraceInformation(ResourceStrings.GetString(-1044475781), objId);
            foreach (VimApi.DynamicProperty prop in props)
            {
                // skip some properties
                if (string.Compare(prop.name, ResourceStrings.GetString(-1044475822)) == 0)
                    if (string.Compare(obj.type, ResourceStrings.GetString(-1044465866)) != 0)
                        continue;
                string role = ProcessProperty(obj, prop.val, prop.name, skip ?
                         parent : objId);
                if (role.Length > 0)
                    item = item + (item.Length > 0 ? ResourceStrings.GetString(-1044464938) : string.Empty) + role;
            }
            // Line layout: the type path from GetObjTypeName, objId, the joined property fragments
            // with a trailing separator when there are any, and then the object type between two
            // resource strings.
            item = principalDataType + ResourceStrings.GetString(-1044464938) + objId + ResourceStrings.GetString(-1044464938)
                        + (string.IsNullOrEmpty(item) ? item : item + ResourceStrings.GetString(-1044464938))
                        + ResourceStrings.GetString(-1044475662) + type + ResourceStrings.GetString(-1044475675);
            if (!string.IsNullOrEmpty(item))
                secObjs.Add(item);
        }
        return;
    }
    /// <summary>
    /// Gets the security information for the object
    /// </summary>
    /// <param name="obj">Owning object</param>
    /// <param name="prop">Property value</param>
    /// <param name="name">Property name</param>
    /// <param name="parent">Object ID</param>
    /// <returns></returns>
    private string ProcessProperty(ManagedObjectReference obj, object prop, string name, string parent)
    {
        // Flattens one property value into separator-joined name/value fragments. Null values and
        // empty arrays give an empty string, which callers drop. A managed object reference is
        // first traversed with GetSecurityInfo if its path is unvisited, and then reported with
        // its path, type path and last path segment. Primitive values, strings, dates and enums
        // become one entry. Arrays and other objects recurse into each element or public property,
        // with the name extended so every leaf has a full property path.
        string sout = string.Empty;
        string roleName;
        if (prop != null && 0 == string.Compare(prop.GetType().Name, ResourceStrings.GetString(-1044475414)))
        {
            bool skip = false;
            roleName = GetObjectRef((ManagedObjectReference)prop, parent, ref skip);
            // Only non-empty, unvisited paths are descended. This keeps the graph walk from
            // looping.
            if (roleName.Length > 0 && !visitedObjects.Contains(roleName))
            {
                GetSecurityInfo((ManagedObjectReference)prop, parent);
            }
        }
        if (prop != null && (!prop.GetType().IsArray || ((Array)prop).Length != 0))
        {
            if (prop.GetType() == typeof(ManagedObjectReference))
            {
                ManagedObjectReference mor = (ManagedObjectReference)prop;
                bool skip = false;
                string type2 = GetObjectRef(mor, parent, ref skip);
                sout = name + ResourceStrings.GetString(-1044465002) + AD_Utils.EscapeString(mor.Value.ToString());
                // get type of object
                string principalDataType = GetObjTypeName(mor);
                // The last segment after the final backslash. For "a\b\c" it is "c"; with no
                // backslash, LastIndexOf returns -1 and the whole string is kept.
                string parentStr = type2.Substring(type2.LastIndexOf('\\') + 1);

                if (!string.IsNullOrEmpty(type2) && !string.IsNullOrEmpty(principalDataType))
                {
                    // May store principalDataType in parentInH, to be matched later by
                    // ProcessObject against a snapshot tree node.
                    FixObjInfo(name, principalDataType, parent);
                    sout = sout + ResourceStrings.GetString(-1044464938) + name + ResourceStrings.GetString(-1044475449) + type2
                    + ResourceStrings.GetString(-1044464938) + name + ResourceStrings.GetString(-1044475465) + principalDataType
                    + ResourceStrings.GetString(-1044464938) + name + ResourceStrings.GetString(-1044475482) + parentStr;
                }
            }
            else if (prop.GetType() == typeof(string) || prop.GetType() == typeof(DateTime)
                || prop.GetType() == typeof(long) || prop.GetType() == typeof(int)
                || prop.GetType() == typeof(bool) || prop.GetType().IsEnum)
            {
                // CheckPermID may rewrite the name for certain properties. The value itself is
                // still the escaped original.
                string objItem = CheckPermID(name, AD_Utils.EscapeString(prop.ToString()), parent);
                sout = objItem + ResourceStrings.GetString(-1044465002) + AD_Utils.EscapeString(prop.ToString());
            }
            else
            {

                // ProcessObject returns a fragment only for a snapshot tree node that matches
                // parentInH, and an empty string otherwise.
                sout = ProcessObject(prop);
                // a collection of properties
                if (prop.GetType().IsArray)
                {
                    foreach (object obj1 in (Array)prop)
                    {
                        // The default label is the element's position from Array.IndexOf, which is
                        // the index of the first element equal to obj1.
                        string s1 = System.Array.IndexOf((Array)prop, obj1).ToString();
                        // If the element has a property with this resource-string name, its value
                        // replaces the index as the label. A managed reference is reduced to its
                        // Value.
                        if (obj1.GetType().GetProperty(ResourceStrings.GetString(-1044475497)) != null) // virtual hardware devices
                        {
                            object objValue = obj1.GetType().GetProperty(ResourceStrings.GetString(-1044475497)).GetValue(obj1, null);
                            if (objValue.GetType() == typeof(ManagedObjectReference))
                            {
                                objValue = ((ManagedObjectReference)objValue).Value.ToString();
                            }
                            s1 = objValue.ToString();
                        }
                        // For this property, elements are cast to VirtualDevice and labelled by
                        // device label and type. The two controller types share one type label.
                        if (0 == string.Compare(name, ResourceStrings.GetString(-1044475519)))
                        {
                            string devType = obj1.GetType().Name;
                            if (obj1.GetType() == typeof(VirtualBusLogicController)
                                || obj1.GetType() == typeof(VirtualLsiLogicController))
                                devType = ResourceStrings.GetString(-1044475522);
                            s1 = ((VirtualDevice)obj1).deviceInfo.label + ResourceStrings.GetString(-1044472795) + devType;
                        }
                        else
                        {
                            if (obj1.GetType() != typeof(OptionValue))
                                s1 = s1 + ResourceStrings.GetString(-1044472795) + obj1.GetType().Name;
                        }
                        // The element's label is wrapped between two resource strings and appended
                        // to the name, so each array element gets its own path.
                        string snapItem = ProcessProperty(obj, obj1, name + ResourceStrings.GetString(-1044475558) + s1 + ResourceStrings.GetString(-1044475582),
                                    parent);
                        if (snapItem.Length > 0)
                            sout = sout + (sout.Length > 0 ? ResourceStrings.GetString(-1044464938) : string.Empty) + snapItem;
                    }
                }
                else
                {
                    // a single object
                    PropertyInfo[] objProps = prop.GetType().GetProperties();
                    // Each public property is read with InvokeMember. A failed read is logged with
                    // message 19 and continues with a null value, which gives an empty fragment.
                    foreach (PropertyInfo objProp in objProps)
                    {
                        if (objProp.MemberType != System.Reflection.MemberTypes.Property)
                            continue;
                        object propVal = null;
                        // get the properties and csll ProcessProperty recursively
                        try
                        {
                            propVal = prop.GetType().InvokeMember(
                            objProp.Name, System.Reflection.BindingFlags.GetProperty
                            | System.Reflection.BindingFlags.Instance |
                            System.Reflection.BindingFlags.Public, null, prop, null);
                        }
                        catch (Exception)
                        {
                            string msg = String.Format(LocalizedMessages.GetMessage19(),
                                    objProp.Name, prop.GetType().Name);
                            Trace.TraceInformation(msg);
                        }
                        // The child path is the parent name, a separator and the property name.
                        roleName = name + ResourceStrings.GetString(-1044464908) + objProp.Name;
                        string objItem = ProcessProperty(obj, propVal, roleName, parent);
                        if (objItem.Length > 0)
                            sout = sout + (sout.Length > 0 ? ResourceStrings.GetString(-1044464938) : string.Empty)
                            + objItem;
                    }
                }
            }
        }
        return sout;
    }

    /// <summary>
    /// Check property ID
    /// </summary>
    /// <param name="name">Property name</param>
    /// <param name="val">Property ID</param>
    /// <param name="parent">Object ID</param>
    /// <returns></returns>
    private string CheckPermID(string name, string val, string parent)
    {
        // Applies only to names starting with a resource-string prefix, compared
        // case-insensitively. The name is split at its last separator into a tail and a head, and
        // the lookup key is parent plus the head. When the tail matches the first resource string,
        // the first value seen for that key is stored and later ones are ignored. When it matches
        // the second, the stored value replaces val. In both cases the name becomes prefix + value
        // + separator + tail. Substitution works only if the first sibling is processed before the
        // second.
        string item = name;
        if (name.StartsWith(ResourceStrings.GetString(-1044475574), true, System.Globalization.CultureInfo.CurrentCulture))
        {
            string parentID = name.Substring(name.LastIndexOf(ResourceStrings.GetString(-1044464908)) + 1);
            string lookup = parent + ResourceStrings.GetString(-1044475591) + name.Substring(0, name.LastIndexOf(ResourceStrings.GetString(-1044464908)));
            if (0 == string.Compare(parentID, ResourceStrings.GetString(-1044475615), true))
            {
                if (!permMgrNames.Contains(lookup))
                    permMgrNames[lookup] = val;
                item = ResourceStrings.GetString(-1044475604) + val + ResourceStrings.GetString(-1044464908) + parentID;
            }
            if (0 == string.Compare(parentID, ResourceStrings.GetString(-1044475620), true))
            {
                if (permMgrNames.Contains(lookup))
                    val = permMgrNames[lookup].ToString();
                item = ResourceStrings.GetString(-1044475604) + val + ResourceStrings.GetString(-1044464908) + parentID;
            }

        }
        return item;
    }

    /// <summary>
    /// Set HerachicalMarker property value
    /// </summary>
    /// <param name="name">Property name</param>
    /// <param name="principalDataType">Property value</param>
    /// <param name="parent">Object ID</param>
    private void FixObjInfo(string name, string principalDataType, string parent)
    {
        // Only a name matching this resource string, compared case-insensitively, updates
        // parentInH.
        if (0 == string.Compare(name, ResourceStrings.GetString(-1044475634), true))
        {
            parentInH = principalDataType;
        }
    }
    private string ProcessObject(object obj)
    {
        string snItem = string.Empty;
        // A snapshot node matches when parentInH equals the separator plus the node's snapshot
        // Value, ignoring case. On a match it emits a prefix, the escaped snapshot name and a
        // separator, then clears parentInH so no later node matches the same value.
        if (obj.GetType() == typeof(VirtualMachineSnapshotTree))
        {
            VirtualMachineSnapshotTree smt = (VirtualMachineSnapshotTree)obj;
            if (0 == string.Compare(parentInH, ResourceStrings.GetString(-1044466713) + smt.snapshot.Value, true))
            {
                snItem = ResourceStrings.GetString(-1044474131) + AD_Utils.EscapeString(smt.name) + ResourceStrings.GetString(-1044464938);
                parentInH = string.Empty;
            }
        }
        return snItem;
    }


    /// <summary>
    /// Returns the object reference
    /// </summary>
    /// <param name="prop">Managed object</param>
    /// <returns>Returns the path of the object</returns>
    private string GetObjectRef(ManagedObjectReference prop, string type, ref bool skip)
    {
        // The type argument receives the caller's parent path. A cached entry returns its stored
        // path and skip flag. For one resource-string type, the path is the parent path, a
        // separator, and a named property or the raw Value. For other types, the object's name is
        // prefixed with the name of each ancestor in the parent chain, and a leading separator is
        // added: S+"root"+S+"folderA"+S+"vm1". If any lookup throws, the result falls back to the
        // parent path plus Value or the partial path, and skip is set to true.
        skip = false;
        DynamicProperty objName;
        if (objRefMap.Contains(prop.Value))
        {
            skip = Convert.ToBoolean(objSkipMap[prop.Value]);
            return objRefMap[prop.Value].ToString();
        }

        objName = null;
        string sType = string.Empty;
        if (0 == string.Compare(prop.type, ResourceStrings.GetString(-1044474191)))
        {
            objName = GetProperty2(prop, ResourceStrings.GetString(-1044474207));
            if (objName != null)
            {
                sType = objName.val.ToString();

            }
            else
            {
                sType = prop.Value;

            }
            sType = type + ResourceStrings.GetString(-1044466713) + sType;
        }
        else
        {
            try
            {
                objName = GetProperty2(prop, ResourceStrings.GetString(-1044475615));
                if (objName != null)
                {
                    sType = objName.val.ToString();
                }
                objName = GetProperty2(prop, ResourceStrings.GetString(-1044474223));

                // Each step costs two property round trips. The loop ends when an object has no
                // readable parent property or its value is null.
                while (objName != null && objName.val != null)
                {
                    ManagedObjectReference mRef = (ManagedObjectReference)objName.val;
                    string mType = string.Empty;
                    objName = GetProperty2(mRef, ResourceStrings.GetString(-1044475615));
                    if (objName != null)
                    {
                        mType = objName.val.ToString();
                    }
                    sType = mType + ResourceStrings.GetString(-1044466713) + sType;
                    objName = GetProperty2(mRef, ResourceStrings.GetString(-1044474223));
                }
                sType = ResourceStrings.GetString(-1044466713) + sType;
            }
            catch (Exception)
            {

                if (sType.Length == 0)
                {
                    sType = type + ResourceStrings.GetString(-1044466713) + prop.Value;
                }
                else
                {
                    sType = type + ResourceStrings.GetString(-1044466713) + sType;
                }
                skip = true;
            }

        }
        // The path and the skip flag are cached even on the fallback path, so a failed resolution
        // is not retried within the run.
        objRefMap[prop.Value] = sType;
        objSkipMap[prop.Value] = skip;
        return sType;
    }
    /// <summary>
    /// Gets properties for the MOR 
    /// </summary>
    /// <param name="mor">Managed Object</param>
    /// <param name="pathSet"></param>
    /// <returns>Properties</returns>
    private VimApi.DynamicProperty[] GetProperties(
    VimApi.ManagedObjectReference mor, string[] pathSet)
    {
        // Builds a filter for a single object: all properties when pathSet is null, otherwise only
        // the listed paths. allSpecified must be true for the all flag to be serialized.
        // Exceptions from RetrieveProperties are swallowed, so a failed or empty retrieval returns
        // null.
        if (mor == null)
            return null;
        VimApi.PropertySpec[] specSet ={ new VimApi.PropertySpec() };
        if (pathSet == null)
        {
            specSet[0].all = true;
        }
        else
        {
            specSet[0].all = false;
            specSet[0].pathSet = pathSet;
        }
        specSet[0].allSpecified = true;
        specSet[0].type = mor.type;
        VimApi.PropertyFilterSpec propFilterSpec = new VimApi.PropertyFilterSpec
        {
            propSet = specSet,
            objectSet = new VimApi.ObjectSpec[] { new VimApi.ObjectSpec() }
        };
        propFilterSpec.objectSet[0].obj = mor;
        propFilterSpec.objectSet[0].skip = false;
        VimApi.ObjectContent[] oc = null;
        try
        {
            oc = service.RetrieveProperties(serviceContent.propertyCollector,
                              new VimApi.PropertyFilterSpec[] { propFilterSpec });
        }
        catch (Exception)
        {
        }
        VimApi.DynamicProperty[] props = null;

        if (oc != null && oc.Length > 0)
            props = oc[0].propSet;
        return props;
    }

    public VimApi.DynamicProperty GetProperty2(VimApi.ManagedObjectReference mor, string propname)
    {
        // Returns the first property returned, or null. Callers treat null as absent or
        // unreadable.
        string[] propStrings = { propname };
        VimApi.DynamicProperty[] props = GetProperties(mor, propStrings);
        VimApi.DynamicProperty prop = null;
        if (props != null && props.Length > 0)
            prop = props[0];
        return prop;
    }
    private string GetObjTypeName(VimApi.ManagedObjectReference mr)
    {
        string result;
        // Builds a path of reference Values from the root to this object by following parent
        // properties, and caches it. For Value "c" with parent "b" under root "a", the result is
        // S+"a"+S+"b"+S+"c". If the walk throws, the partial path without the leading separator is
        // cached instead.
        if (objTypeMap.Contains(mr.Value))
        {
            result = objTypeMap[mr.Value].ToString();
        }
        else
        {
            string typeName = string.Empty;
            if (mr == null)
            {
                result = typeName;
            }
            else
            {
                typeName = mr.Value;
                try
                {
                    DynamicProperty pn = GetProperty2(mr, ResourceStrings.GetString(-1044474223));
                    string text;
                    while (pn != null && pn.val != null)
                    {
                        VimApi.ManagedObjectReference mr2 = (VimApi.ManagedObjectReference)pn.val;
                        text = string.Empty;
                        if (mr2 != null)
                        {
                            text = mr2.Value;
                        }
                        typeName = text + ResourceStrings.GetString(-1044466713) + typeName;
                        pn = GetProperty2(mr2, ResourceStrings.GetString(-1044474223));
                    }
                    typeName = ResourceStrings.GetString(-1044466713) + typeName;
                }
                catch (Exception)
                {
                }
                objTypeMap[mr.Value] = typeName;
                result = typeName;
            }
        }
        return result;
    }
}
