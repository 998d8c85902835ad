/*
 * Translates names between directory name formats through a bound directory handle, with an
 * optional cache per instance. TranslateName binds on first use if Bind has not been called.
 * Unbind or Dispose releases the handle and any credentials.
 */
using System;
using System.Security;
using System.Collections.Generic;
using System.ComponentModel;

public abstract class NameTranslatorBase : DsNativeMethods, IDisposable
{
    private string server; // The DC to query
    private bool useCache;
    private string account;
    private SecureString password;
    private Dictionary<string, string> cache;

    private IntPtr serverHandle = IntPtr.Zero; // if 0, use DsBind with the server name - otherwise, use it.
    private IntPtr authIdentity = IntPtr.Zero;

    public NameTranslatorBase(String server, bool useCache)
    {
        this.server = server;
        this.useCache = useCache;
    }

    public NameTranslatorBase(String server, String account, SecureString password, bool useCache)
        : this(server, useCache)
    {
        this.account = account;
        this.password = password;
    }

    public abstract override string Translate(string name);

    /// <summary>
    /// Created on first use, so an instance with caching off never allocates it.
    /// </summary>
    protected Dictionary<string, string> GetCache() // name => translated name
    {
        if (cache == null)
        {
            cache = new Dictionary<string, string>();
        }
        return cache;
    }

    public void Bind() // Explicit "bind"
    {
        uint returnCode;

        // Credentials are used only when both account and password are set; AccountName splits the
        // account into domain and user.
        if (!String.IsNullOrEmpty(account) && password != null)
        {
            AccountName creds = new AccountName(account);
            returnCode = DsMakePasswordCredentials(creds.GetDomain(), creds.GetUserName(),
                SecureStringConverter.ToUnsecureString(password), out authIdentity);
            if (returnCode != 0)
            {
                throw new Win32Exception(Convert.ToInt32(returnCode));
            }

            // If this bind fails, authIdentity stays allocated until Unbind runs.
            returnCode = DsBindWithCred(null, server, authIdentity, out serverHandle);
        }
        else
        {
            returnCode = DsBind(null, server, out serverHandle);
        }

        if (returnCode != 0)
        {
            throw new Win32Exception(Convert.ToInt32(returnCode));
        }
    }

    public void Unbind() // Explicit "unbind"
    {
        // Each handle is zeroed after release, so calling Unbind or Dispose twice frees nothing
        // twice.
        if (serverHandle != IntPtr.Zero)
        {
            DsUnBind(serverHandle);
            serverHandle = IntPtr.Zero;
        }

        if (authIdentity != IntPtr.Zero)
        {
            DsFreePasswordCredentials(authIdentity);
            authIdentity = IntPtr.Zero;
        }
    }

    public void Dispose()
    {
        Unbind();
    }

    protected string TranslateName(string dn, DsNameFormat format, DsNameFormat desiredFormat)
    {
        // An empty dn also throws ArgumentNullException.
        if (String.IsNullOrEmpty(dn))
        {
            throw new ArgumentNullException(ResourceStrings2.GetString(261879891));
        }

        string result;
        // A cache hit returns without binding.
        if (useCache && GetCache().TryGetValue(dn, out result)) // From cache?
        {
            return result;
        }

        result = string.Empty;

        if (serverHandle == IntPtr.Zero) // Not explicitly bound
        {
            this.Bind(); // "auto-bind"
        }

        string[] names = new string[] { dn };

        // Only one name is sent, so only the first result item is read; a missing item or a null
        // pName leaves the empty string.
        DS_NAME_RESULT_ITEM [] items=DsCrackNames(serverHandle, DsNameFlags.DS_NAME_NO_FLAGS, format, desiredFormat, names);
               
        if (items != null)
        {
            if (items.Length > 0)
            {
                if (items[0].pName != null)
                {
                    result = items[0].pName;
                }
            }
        }

        // Empty results are not cached, so a name that cannot be translated goes to the server
        // again on every call.
        if (useCache && !string.IsNullOrEmpty(result) && !GetCache().ContainsKey(dn))
        {
            GetCache().Add(dn, result);
        }

        return result;
    }
}
