/*
 * Holds a public key as a key type, a base64 key and a client identifier. The key is parsed from
 * text or given directly, and written back as one line. It uses the same key-type prefix, capture
 * groups and separators as KnownHostEntry, but its own pattern and no host field.
 */
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

using Serilog;
using Serilog.Context;

using Resources;
namespace VelbeBex.Security;
public class PublicKeyFile
{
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
    
    public string Comment
    {
        get { return _comment; }
        private set { _comment = value; }
    }

    public string ClientId
    {
        get { return _clientId; }
        private set { _clientId = value; }
    }

    private string _keyType = string.Empty;
    private string _base64Key = string.Empty;
    private string _comment = string.Empty;
    private string _clientId = string.Empty;

    public PublicKeyFile(string contents)
    {
        // Only the first match is used; if nothing matches, every field stays string.Empty.
        Regex rgx = new Regex(StringResources.GetString449(), RegexOptions.Multiline);
        
        Match match = rgx.Match(contents);
        if (match.Success)
        {
            // The parsed type gets a fixed prefix. A type passed to the three-argument constructor
            // is stored exactly as given.
            KeyType = StringResources.GetString443() + match.Result(StringResources.GetString444());
            Base64Key = match.Result(StringResources.GetString445());
            ClientId = match.Result(StringResources.GetString446());
        }
    }
    
    public PublicKeyFile(string keyType, string key, string clientId)
    {
        KeyType = keyType;
        Base64Key = key;
        ClientId = clientId;
    }
    
    public override string ToString()
    {            
        StringBuilder sb = new StringBuilder();
        sb.Append($"{KeyType}{StringResources.GetString170()}{Base64Key}");
        // The client identifier is written, wrapped in its delimiters, only when it is non-empty.
        if(!string.IsNullOrEmpty(ClientId))
            sb.Append($"{StringResources.GetString448()}{ClientId}{StringResources.GetString247()}");
        return sb.ToString();
    }  
}
