/*
 * Holds one host-key record made of a host label, a key type, a base64 key and an optional client
 * identifier. A record is built either by matching a text line against a pattern or from explicit
 * parts. ToString writes it back as one line. All setters are private, so a record never changes
 * after construction.
 */
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;

using Microsoft.Win32;

using Renci.SshNet;
using Renci.SshNet.Security;

using Serilog;
using Serilog.Context;

using Resources;
namespace App.Connection {
internal class KnownHostEntry
{
    public string Hostname
    {
        get { return _hostname; }
        private set { _hostname = value; }
    }

    public string KeyType
    {
        get { return _keyType; }
        private set { _keyType = value; }
    }
    
    public string Base64Key
    {
        get { return _base64Key; }
        private set { _base64Key = value; }
    }
    
    public string ClientId
    {
        get { return _clientId; }
        private set { _clientId = value; }
    }
    

    private string _hostname = string.Empty;
    private string _keyType = string.Empty;
    private string _base64Key = string.Empty;
    private string _clientId = string.Empty;

    public KnownHostEntry(string contents)
    {
        // Only the first match is used. If the pattern does not match, every property keeps
        // string.Empty, and KnownHostStore.AddEntry later discards the record because a required
        // field is empty.
        Regex rgx = new Regex(StringResources.GetString441(), RegexOptions.Multiline);        
        Match match = rgx.Match(contents);
        if (match.Success)
        {
            Hostname = match.Result(StringResources.GetString442());
            KeyType = StringResources.GetString443() + match.Result(StringResources.GetString444());
            Base64Key = match.Result(StringResources.GetString445());
            ClientId = match.Result(StringResources.GetString446());
        }
    }

    public KnownHostEntry(string hostname, int port, string keyType, string key, string comment)
    {
        // The host label uses the same format string as KnownHostStore.FindByHostname, so an entry
        // built here compares equal when it is looked up by the same hostname and port.
        Hostname = string.Format(StringResources.GetString447(), hostname, port.ToString());
        KeyType = keyType;
        Base64Key = key;
        ClientId = comment;
    }

    public override string ToString()
    {            
        StringBuilder sb = new StringBuilder();
        sb.Append($"{Hostname}{StringResources.GetString170()}{KeyType}{StringResources.GetString170()}{Base64Key}");
        // The client identifier is appended, wrapped in its delimiters, only when it is non-empty;
        // otherwise the line holds just the three separated fields.
        if(!string.IsNullOrEmpty(ClientId))
            sb.Append($"{StringResources.GetString448()}{ClientId}{StringResources.GetString247()}");
        return sb.ToString();
    }  
}
}
