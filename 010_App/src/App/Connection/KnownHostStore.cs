/*
 * Keeps an in-memory list of host-key entries that are filled from files or single lines and
 * written back to disk. Every public method takes _storeLock, and the private helpers run only
 * inside it. An entry is identified by key type plus base64 key, so adding one drops any stored
 * entry with the same key whatever its hostname. Saving copies the current file to a backup path
 * and deletes that backup only after a successful write. Loading falls back to the backup when the
 * main file is missing.
 */
using System;
using System.Collections.Generic;
using System.IO;

using App.Cluster;
using Resources;

namespace App.Connection {
internal class KnownHostStore
{
    /// <summary>
    /// Entries are kept in insertion order, and WriteFile writes them in this order.
    /// </summary>
    private readonly List<KnownHostEntry> _knownHosts;
    private object _storeLock = new object();

    public KnownHostStore()
    {
        _knownHosts = new List<KnownHostEntry>();
    }


    /// <summary>
    ///     Load known_hosts file from the local disk that has (hostname, key)
    /// </summary>
    public void LoadFiles(string[] knownHostFiles)
    {
        foreach (var knownHostsFile in knownHostFiles)
        {
            LoadFile(knownHostsFile);
        }
    }
    
    /// <summary>
    ///     Load known_hosts file from the local disk that has (hostname, key)
    /// </summary>
    public void LoadFile(string knownHostsFile)
    {
        lock (_storeLock)
        {
            try
            {
                // The backup path is the file path plus a fixed suffix. A failed SaveToFile leaves
                // this backup behind, so reading it here recovers the last complete file.
                string oldKnownHostPath = knownHostsFile + StringResources.GetString428();                    
                if (!File.Exists(knownHostsFile))
                {
                    if(!File.Exists(oldKnownHostPath))
                    {
                        // The catch below takes this exception too, so a missing file is only
                        // logged and the store keeps what it already held.
                        throw new FileNotFoundException(knownHostsFile);
                    }
                    else
                    {
                        knownHostsFile = oldKnownHostPath;
                    }
                }
                
                using (var reader = new StreamReader(knownHostsFile))
                {
                    while (reader.Peek() >= 0)
                    {
                        var contents = reader.ReadLine();
                        if (contents != null)
                        {
                            // A malformed or blank line yields an empty entry, which AddEntry
                            // skips; such a line is ignored rather than ending the load.
                            var knownHostsLine = new KnownHostEntry(contents);
                            
                            AddEntry(knownHostsLine);
                        }
                    }
                }
                // This is reached only after every line was read without error. If reading throws,
                // the backup stays on disk for the next load.
                if(File.Exists(oldKnownHostPath))
                    File.Delete(oldKnownHostPath);
            }
            catch (Exception e)
            {
                Logger.LogError(e, StringResources.GetString450());
            }               
        }
    }
    
    private void AddEntry(KnownHostEntry entry)
    {
        // An entry needs a hostname, key type and key to be stored, but its client identifier may
        // be empty.
        if(string.IsNullOrEmpty(entry.Hostname) ||
           string.IsNullOrEmpty(entry.KeyType) ||
           string.IsNullOrEmpty(entry.Base64Key))
            return;
        
        // Matches are collected first and removed afterwards because removing from _knownHosts
        // while enumerating it would throw. Example: with A (host h1, key K) and B (host h2, key
        // K) stored, adding C (host h3, key K) leaves only C.
        List<KnownHostEntry> same = new List<KnownHostEntry>();
        foreach (var known in _knownHosts)
        {
            if (known.KeyType.Equals(entry.KeyType) && known.Base64Key.Equals(entry.Base64Key))
            {
                same.Add(known);
            }
        }
        
        foreach (var host in same)
        {
            _knownHosts.Remove(host); ;
        }
        
        _knownHosts.Add(entry);
    }
    
    /// <summary>
    /// Returns true at the first entry whose key type and base64 key equal v3 and v4 exactly, using
    /// a case-sensitive ordinal comparison. The values v1 and v2 play no part. An empty store
    /// returns false.
    /// </summary>
    public bool ContainsHostKey(string v1, int v2, string v3, string v4)
    {            
        lock (_storeLock)
        {
            Logger.LogWarning(StringResources.GetString451() + _knownHosts.Count.ToString());
            // ignore hostname in ServerInfo
            // We trust key only to accept
            foreach (var host in _knownHosts)
            {
                if (host.KeyType.Equals(v3) && host.Base64Key.Equals(v4))
                {
                    return true;
                }
            }
        }
        return false;
    }
    
    public void AddFromLine(string text)
    {
        lock (_storeLock)
        {
            AddEntry(new KnownHostEntry(text));
        }
    }

    public List<KnownHostEntry> FindByHostnamePrefix(string v)
    {
        lock (_storeLock)
        {
            List<KnownHostEntry> ret = new List<KnownHostEntry>();
            if(!string.IsNullOrEmpty(v)) {
                // The argument is passed through a format string, and an entry is kept when its
                // hostname starts with the result. A null or empty argument returns an empty list.
                string k = string.Format(StringResources.GetString452(), v);
                foreach (var host in _knownHosts)
                {
                    if (host.Hostname.StartsWith(k))
                    {
                        ret.Add(host);
                    }
                }
            }
            return ret;
        }
    }

    public List<KnownHostEntry> FindByHostname(string hostname, int port)
    {
        lock (_storeLock)
        {
            List<KnownHostEntry> ret = new List<KnownHostEntry>();
            if(!string.IsNullOrEmpty(hostname)) {
                // This is an exact, case-sensitive match on the formatted label. Several entries
                // can match, one per distinct key, because AddEntry deduplicates by key only.
                string k = string.Format(StringResources.GetString447(), hostname, port.ToString());
                foreach (var host in _knownHosts)
                {
                    if (host.Hostname.Equals(k))
                    {
                        ret.Add(host);
                    }
                }
            }
            return ret;
        }
    }

    /// <summary>
    /// Replaces the stored entries of every client named in the list. Example: with A (client c1),
    /// B (c1) and C (c2) stored, passing [D (c1)] removes A and B, keeps C and adds D.
    /// </summary>
    public void RemoveClients(List<KnownHostEntry> entries)
    {
        lock (_storeLock)
        {
            List<string> clientIds = new List<string>();
            foreach (KnownHostEntry hostkey in entries)
            {
                var clientId = hostkey.ClientId;
                if ((!string.IsNullOrEmpty(clientId)) && (!clientIds.Contains(clientId)))
                    clientIds.Add(clientId);
            }
            
            // This calls the string overload, which takes _storeLock again. Monitor locks are
            // reentrant on the same thread, so this does not deadlock.
            RemoveClients(clientIds);
            
            foreach (KnownHostEntry hostkey in entries)
            {
                // Re-adding through AddEntry skips incomplete entries and drops any stored entry
                // that shares a key, even under another client.
                AddEntry(hostkey);
            }
        }
    }

    public void RemoveClients(List<string> clientIds)
    {
        lock (_storeLock)
        {
            foreach (var client in clientIds)
            {
                // Removes every entry whose ClientId equals the id exactly.
                _knownHosts.RemoveAll(entry => client.Equals(entry.ClientId));
            }
        }
    }

    public void SaveToFile(string filepath)
    {
        lock (_storeLock)
        {
            try
            {
                string dir = Path.GetDirectoryName(filepath);
                if(!Directory.Exists(dir))
                {
                    Logger.LogDebug($"{dir}{StringResources.GetString430()}");
                    Directory.CreateDirectory(dir);
                }    

            // create backup file of known_hosts
                string oldKnownHostPath = filepath + StringResources.GetString428();                    
                if (File.Exists(filepath)) {
                    // Overwriting replaces any backup left over from an earlier failed save.
                    File.Copy(filepath, oldKnownHostPath, true);
                }

                // If WriteFile throws, the backup delete below is skipped and the error is only
                // logged by the outer catch. LoadFile then finds the backup next to the deleted
                // file.
                WriteFile(filepath);

                // remove old known_hosts                    
                if(File.Exists(oldKnownHostPath))
                    File.Delete(oldKnownHostPath);
            }
            catch (Exception e)
            {
                Logger.LogError(e, StringResources.GetString453());
            }   
        }
    }
    
    private void WriteFile(string filepath)
    {
        try
        {
            // Passing false truncates any existing file, so the file ends up holding exactly the
            // current list.
            using (StreamWriter writer = new StreamWriter(filepath, false))
            {
                foreach (var hostkey in _knownHosts)
                {
                    writer.WriteLine(hostkey.ToString());
                }

                writer.Flush();
            }
        }
        catch (Exception e)
        {
            Logger.LogError(e, StringResources.GetString454());
            // A partly written file is removed before rethrowing, so it cannot be loaded in place
            // of the backup.
            if(File.Exists(filepath))
                File.Delete(filepath);
            throw;
        }
    }

    /// <summary>
    ///     Delete all entries.
    /// </summary>
    public void Clear()
    {
        lock (_storeLock)
        {
            // Only the in-memory list is cleared; files on disk are left unchanged.
            _knownHosts.Clear();
        }
    }
}
}
