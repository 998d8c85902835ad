/*
 * VimSession forwards connect and disconnect to the client state inherited from ClientBase,
 * logging rather than propagating disconnect failures. KeyValueConfig splits a delimited string
 * into pairs stored in a Hashtable and returns values by key.
 */
using System;
using System.Collections;
using System.Text;
using System.Diagnostics;
using System.Windows.Forms;

public sealed class VimSession : ClientUtils.ClientBase
{
    public VimSession(string name, string[] args) : base(name, args) { }
    public void Connect()
    {
       // InitConnection runs first, then SvcUtil opens the client connection.
       clientInfo.InitConnection();

       clientInfo.SvcUtil.ClientConnect();
    }
    public void Disconnect()
    {
        try
        {
            clientInfo.SvcUtil.ClientDisconnect();
        }
        catch (Exception)
        {
            // The exception is swallowed after logging, so Disconnect never reports failure to its
            // caller.
            Trace.TraceError(string.Format(ResourceStrings.GetString(-1044475389)));
        }
    }

}
internal sealed class KeyValueConfig
{
    public string Source = null;
    public Hashtable Entries;
    public KeyValueConfig(string s)
    {
        this.Source = s;
        // Every character of the separator string from ResourceStrings acts as a row delimiter.
        string[] strPairs = Source.Split(ResourceStrings.GetString(-1044464938).ToCharArray());
        this.Entries = new Hashtable();
        foreach(string row in strPairs)
        {
            if(row.Length > 0)
            {
                string[] cols = row.Split(ResourceStrings.GetString(-1044465002).ToCharArray());
                // Rows that split into anything other than exactly two parts are dropped; a
                // repeated key overwrites the earlier value.
                if(cols.Length == 2)
                {
                    Entries[cols[0]] = cols[1];
                }
            }
        }
    }
    public string GetValue(string fieldName)
    {
        // A missing key yields string.Empty rather than null, so callers cannot tell it from an
        // empty stored value.
        string value=string.Empty;
        if(Entries.Contains(fieldName))

        {
             value = Entries[fieldName].ToString();
        }
        return value;

    }
}
