#nullable disable
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using App.Cluster;
using Resources;
using VelbeBex;
using VelbeBex.FileTransfer;

namespace App.Connection;

internal class SftpChannelHandler : IDisposable
{
  private uint channel;
  private string UserRootDirectory;
  internal EventHandler<byte[]> OnOutput;
  private Dictionary<string, string> HandleToPathDictionary;
  private Dictionary<string, Dictionary<string, FileInfo>> HandleToPathDirList;
  private Dictionary<string, FileStream> HandleToFileStreamDictionary;
  private IDownloadServer _downloadServer;

  public SftpChannelHandler(uint channel, string userRootDirectory, IDownloadServer downloadServer)
  {
    this.channel = channel;
    this.UserRootDirectory = userRootDirectory;
    this.HandleToPathDictionary = new Dictionary<string, string>();
    this.HandleToFileStreamDictionary = new Dictionary<string, FileStream>();
    this.HandleToPathDirList = new Dictionary<string, Dictionary<string, FileInfo>>();
    this._downloadServer = downloadServer;
  }

  public void Dispose()
  {
    foreach (Stream stream in this.HandleToFileStreamDictionary.Values)
    {
      stream.Close();
      stream.Dispose();
    }
  }

  internal void HandlePacket(byte[] packet)
  {
    Microsoft.DevTunnels.Ssh.Buffer buffer = Microsoft.DevTunnels.Ssh.Buffer.From(packet);
    Microsoft.DevTunnels.Ssh.IO.SshDataReader reader = new Microsoft.DevTunnels.Ssh.IO.SshDataReader(buffer);
    if (reader.Available < 5L)
      return;
    reader.ReadUInt32();
    SftpPacketType packetType = (SftpPacketType) reader.ReadByte();
    switch (packetType)
    {
      case SftpPacketType.SSH_FXP_INIT:
        Logger.LogDebug($"{StringResources.GetString626()}{packetType}{StringResources.GetString627()}{this.channel}");
        this.HandleInit(reader);
        break;
      case SftpPacketType.SSH_FXP_REALPATH:
        Logger.LogDebug($"{StringResources.GetString626()}{packetType}{StringResources.GetString627()}{this.channel}");
        this.HandleRealPath(reader);
        break;
      case SftpPacketType.SSH_FXP_READDIR:
        this.HandleReadDirectory(reader);
        break;
      case SftpPacketType.SSH_FXP_OPENDIR:
        Logger.LogDebug($"{StringResources.GetString626()}{packetType}{StringResources.GetString627()}{this.channel}");
        this.HandleOpenDirectory(reader);
        break;
      case SftpPacketType.SSH_FXP_LSTAT:
      case SftpPacketType.SSH_FXP_STAT:
        Logger.LogDebug($"{StringResources.GetString626()}{packetType}{StringResources.GetString627()}{this.channel}");
        this.HandleStat(reader);
        break;
      case SftpPacketType.SSH_FXP_FSTAT:
        Logger.LogDebug($"{StringResources.GetString626()}{packetType}{StringResources.GetString627()}{this.channel}");
        this.HandleFileStat(reader);
        break;
      case SftpPacketType.SSH_FXP_CLOSE:
        Logger.LogDebug($"{StringResources.GetString626()}{packetType}{StringResources.GetString627()}{this.channel}");
        this.HandleClose(reader);
        break;
      case SftpPacketType.SSH_FXP_OPEN:
        Logger.LogDebug($"{StringResources.GetString626()}{packetType}{StringResources.GetString627()}{this.channel}");
        this.HandleOpen(reader);
        break;
      case SftpPacketType.SSH_FXP_READ:
        this.HandleRead(reader);
        break;
      case SftpPacketType.SSH_FXP_WRITE:
        this.HandleWrite(reader);
        break;
      case SftpPacketType.SSH_FXP_REMOVE:
        this.HandleRemove(reader);
        break;
      case SftpPacketType.SSH_FXP_MKDIR:
        this.HandleMakeDirectory(reader);
        break;
      case SftpPacketType.SSH_FXP_RMDIR:
        this.HandleRemoveDirectory(reader);
        break;
      case SftpPacketType.SSH_FXP_RENAME:
        this.HandleRename(reader);
        break;
      default:
        string text = Encoding.ASCII.GetString(packet);
        Logger.LogDebug($"{StringResources.GetString628()}{packetType}{StringResources.GetString629()}{text}{StringResources.GetString630()}{this.channel}");
        uint requestId = reader.ReadUInt32();
        this.SendStatus(requestId, SftpStatusCode.SSH_FX_OP_UNSUPPORTED);
        break;
    }
  }

  private void HandleRename(Microsoft.DevTunnels.Ssh.IO.SshDataReader reader)
  {
    uint requestId = reader.ReadUInt32();
    string oldPath = reader.ReadString(Encoding.UTF8);
    string newPath = reader.ReadString(Encoding.UTF8);
    Logger.LogDebug(StringResources.GetString631() + Logger.BuildPrivacyText(new[] { new PrivacyValue(PrivacyType.FilePath, oldPath) }) + StringResources.GetString632() + Logger.BuildPrivacyText(new[] { new PrivacyValue(PrivacyType.FilePath, newPath) }));
    this.SendStatus(requestId, SftpStatusCode.SSH_FX_OP_UNSUPPORTED);
  }

  private void HandleRemoveDirectory(Microsoft.DevTunnels.Ssh.IO.SshDataReader reader)
  {
    uint requestId = reader.ReadUInt32();
    string path = reader.ReadString(Encoding.UTF8);
    Logger.LogDebug(StringResources.GetString633() + Logger.BuildPrivacyText(new[] { new PrivacyValue(PrivacyType.FilePath, path) }));
    this.SendStatus(requestId, SftpStatusCode.SSH_FX_OP_UNSUPPORTED);
  }

  private void HandleMakeDirectory(Microsoft.DevTunnels.Ssh.IO.SshDataReader reader)
  {
    uint requestId = reader.ReadUInt32();
    string path = reader.ReadString(Encoding.UTF8);
    Logger.LogDebug(StringResources.GetString634() + Logger.BuildPrivacyText(new[] { new PrivacyValue(PrivacyType.FilePath, path) }));
    this.SendStatus(requestId, SftpStatusCode.SSH_FX_OP_UNSUPPORTED);
  }

  private void HandleRemove(Microsoft.DevTunnels.Ssh.IO.SshDataReader reader)
  {
    uint requestId = reader.ReadUInt32();
    string path = reader.ReadString(Encoding.UTF8);
    Logger.LogDebug(StringResources.GetString635() + Logger.BuildPrivacyText(new[] { new PrivacyValue(PrivacyType.FilePath, path) }));
    this.SendStatus(requestId, SftpStatusCode.SSH_FX_OP_UNSUPPORTED);
  }

  private void HandleStat(Microsoft.DevTunnels.Ssh.IO.SshDataReader reader)
  {
    uint requestId = reader.ReadUInt32();
    string path = reader.ReadString(Encoding.UTF8);
    int status;
    if (!this._downloadServer.IsInWhiteListPaths(path, out status))
    {
      SftpStatusCode code = (SftpStatusCode) status;
      Logger.LogDebug($"{StringResources.GetString636()}{Logger.BuildPrivacyText(new[] { new PrivacyValue(PrivacyType.FilePath, path) })}{StringResources.GetString637()}{code}{StringResources.GetString78()}");
      this.SendStatus(requestId, code);
    }
    else
      this.SendAttributes(requestId, path);
  }

  private void HandleFileStat(Microsoft.DevTunnels.Ssh.IO.SshDataReader reader)
  {
    uint requestId = reader.ReadUInt32();
    string handle = reader.ReadString(Encoding.UTF8);
    if (this.HandleToPathDictionary.ContainsKey(handle))
    {
      string path = this.HandleToPathDictionary[handle];
      this.SendAttributes(requestId, path);
    }
    else
    {
      Logger.LogDebug(StringResources.GetString638());
      this.SendStatus(requestId, SftpStatusCode.SSH_FX_INVALID_HANDLE);
    }
  }

  private void HandleClose(Microsoft.DevTunnels.Ssh.IO.SshDataReader reader)
  {
    uint requestId = reader.ReadUInt32();
    string key = reader.ReadString(Encoding.UTF8);
    if (this.HandleToPathDictionary.ContainsKey(key))
    {
      this.HandleToPathDictionary.Remove(key);
      if (this.HandleToFileStreamDictionary.ContainsKey(key))
      {
        Stream stream = this.HandleToFileStreamDictionary[key];
        try
        {
          stream.Close();
          stream.Dispose();
        }
        catch
        {
        }
        this.HandleToFileStreamDictionary.Remove(key);
      }
    }
    this.SendStatus(requestId, SftpStatusCode.SSH_FX_OK);
  }

  private void HandleRead(Microsoft.DevTunnels.Ssh.IO.SshDataReader reader)
  {
    Microsoft.DevTunnels.Ssh.IO.SshDataWriter writer = this.CreateWriter();
    uint requestId = reader.ReadUInt32();
    string handle = reader.ReadString(Encoding.UTF8);
    if (this.HandleToPathDictionary.ContainsKey(handle))
    {
      FileStream fileStream = this.HandleToFileStreamDictionary[handle];
      long offset = (long) reader.ReadUInt64();
      int count = (int) reader.ReadUInt32();
      byte[] buffer = new byte[count];
      if (fileStream.Length - offset <= 0L)
      {
        this.SendStatus(requestId, SftpStatusCode.SSH_FX_EOF);
      }
      else
      {
        try
        {
          writer.Write((byte) SftpPacketType.SSH_FXP_DATA);
          writer.Write(requestId);
          if (fileStream.Length - offset < (long) count)
            buffer = new byte[fileStream.Length - offset];
          fileStream.Seek(offset, SeekOrigin.Begin);
          fileStream.Read(buffer);
          writer.WriteBinary((Microsoft.DevTunnels.Ssh.Buffer) buffer);
          this.SendPacket(writer.ToBuffer().ToArray());
        }
        catch (Exception ex)
        {
          Logger.LogError(ex, StringResources.GetString639());
          SftpStatusCode code;
          if (ex is IOException)
            code = SftpStatusCode.SSH_FX_FAILURE;
          else if (ex is NotSupportedException)
            code = SftpStatusCode.SSH_FX_PERMISSION_DENIED;
          else if (ex is ArgumentException)
            code = SftpStatusCode.SSH_FX_INVALID_PARAMETER;
          else if (ex is ObjectDisposedException)
            code = SftpStatusCode.SSH_FX_INVALID_HANDLE;
          else
            code = SftpStatusCode.SSH_FX_FAILURE;
          this.SendStatus(requestId, code);
        }
      }
    }
    else
    {
      Logger.LogDebug(StringResources.GetString640());
      this.SendStatus(requestId, SftpStatusCode.SSH_FX_INVALID_HANDLE);
    }
  }

  private void HandleWrite(Microsoft.DevTunnels.Ssh.IO.SshDataReader reader)
  {
    uint requestId = reader.ReadUInt32();
    reader.ReadString(Encoding.UTF8);
    Logger.LogDebug(StringResources.GetString641());
    this.SendStatus(requestId, SftpStatusCode.SSH_FX_OP_UNSUPPORTED);
  }

  private void HandleOpenDirectory(Microsoft.DevTunnels.Ssh.IO.SshDataReader reader)
  {
    Microsoft.DevTunnels.Ssh.IO.SshDataWriter writer = this.CreateWriter();
    uint requestId = reader.ReadUInt32();
    string path = reader.ReadString(Encoding.UTF8);
    string key = SftpChannelHandler.CreateHandle();
    int status;
    if (!this._downloadServer.IsInWhiteListPaths(path, out status))
    {
      SftpStatusCode code = (SftpStatusCode) status;
      Logger.LogDebug($"{StringResources.GetString642()}{Logger.BuildPrivacyText(new[] { new PrivacyValue(PrivacyType.FilePath, path) })}{StringResources.GetString637()}{code}{StringResources.GetString78()}");
      this.SendStatus(requestId, code);
    }
    else
    {
      try
      {
        if (new DirectoryInfo(path).Exists)
        {
          this.HandleToPathDictionary.Add(key, path);
          this.HandleToPathDirList.Add(key, this.ListDirectory(path));
          writer.Write((byte) SftpPacketType.SSH_FXP_HANDLE);
          writer.Write(requestId);
          writer.Write(key, Encoding.UTF8);
          this.SendPacket(writer.ToBuffer().ToArray());
        }
        else
        {
          Logger.LogDebug(StringResources.GetString643() + Logger.BuildPrivacyText(new[] { new PrivacyValue(PrivacyType.FilePath, path) }) + StringResources.GetString644());
          this.SendStatus(requestId, SftpStatusCode.SSH_FX_NO_SUCH_FILE);
        }
      }
      catch (Exception ex)
      {
        Logger.LogError(ex, StringResources.GetString643() + Logger.BuildPrivacyText(new[] { new PrivacyValue(PrivacyType.FilePath, path) }) + StringResources.GetString645());
        SftpStatusCode code;
        if (ex is ArgumentNullException || ex is ArgumentException || ex is PathTooLongException)
          code = SftpStatusCode.SSH_FX_INVALID_FILENAME;
        else if (ex is SecurityException || ex is UnauthorizedAccessException)
          code = SftpStatusCode.SSH_FX_PERMISSION_DENIED;
        else
          code = SftpStatusCode.SSH_FX_FAILURE;
        this.SendStatus(requestId, code);
      }
    }
  }

  private static string CreateHandle()
  {
    return Guid.NewGuid().ToString().Replace(StringResources.GetString245(), StringResources.GetString21());
  }

  private void HandleOpen(Microsoft.DevTunnels.Ssh.IO.SshDataReader reader)
  {
    Microsoft.DevTunnels.Ssh.IO.SshDataWriter writer = this.CreateWriter();
    uint requestId = reader.ReadUInt32();
    string path = reader.ReadString(Encoding.UTF8);
    int status;
    if (!this._downloadServer.IsInWhiteListPaths(path, out status))
    {
      SftpStatusCode code = (SftpStatusCode) status;
      Logger.LogDebug($"{StringResources.GetString646()}{Logger.BuildPrivacyText(new[] { new PrivacyValue(PrivacyType.FilePath, path) })}{StringResources.GetString637()}{code}{StringResources.GetString78()}");
      this.SendStatus(requestId, code);
    }
    else
    {
      string key = SftpChannelHandler.CreateHandle();
      uint openFlags = reader.ReadUInt32();
      reader.ReadUInt32();
      uint writeFlag = openFlags & 2U;
      uint readFlag = openFlags & 1U;
      uint appendFlag = openFlags & 4U;
      try
      {
        try
        {
          FileInfo fileInfo = new FileInfo(path);
          if (readFlag > 0U && writeFlag == 0U && appendFlag == 0U)
          {
            FileStream fileStream = fileInfo.OpenRead();
            this.HandleToFileStreamDictionary.Add(key, fileStream);
          }
          else
          {
            this.SendStatus(requestId, SftpStatusCode.SSH_FX_OP_UNSUPPORTED);
            return;
          }
        }
        catch (IOException)
        {
          FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
          this.HandleToFileStreamDictionary.Add(key, fileStream);
        }
      }
      catch (Exception ex)
      {
        Logger.LogError(ex, StringResources.GetString647() + Logger.BuildPrivacyText(new[] { new PrivacyValue(PrivacyType.FilePath, path) }) + StringResources.GetString645());
        SftpStatusCode code;
        if (ex is ArgumentNullException || ex is ArgumentException || ex is PathTooLongException || ex is NotSupportedException)
          code = SftpStatusCode.SSH_FX_INVALID_FILENAME;
        else if (ex is DirectoryNotFoundException || ex is FileNotFoundException)
          code = SftpStatusCode.SSH_FX_NO_SUCH_FILE;
        else if (ex is SecurityException || ex is UnauthorizedAccessException || ex is IOException)
          code = SftpStatusCode.SSH_FX_PERMISSION_DENIED;
        else
          code = SftpStatusCode.SSH_FX_FAILURE;
        this.SendStatus(requestId, code);
        return;
      }
      this.HandleToPathDictionary.Add(key, path);
      writer.Write((byte) SftpPacketType.SSH_FXP_HANDLE);
      writer.Write(requestId);
      writer.Write(key, Encoding.UTF8);
      this.SendPacket(writer.ToBuffer().ToArray());
    }
  }

  private Dictionary<string, FileInfo> ListDirectory(string path)
  {
    DirectoryInfo directoryInfo = new DirectoryInfo(path);
    Dictionary<string, FileInfo> dictionary = new Dictionary<string, FileInfo>();
    foreach (FileInfo file in directoryInfo.GetFiles())
      dictionary.Add(file.Name, new FileInfo(file.FullName));
    foreach (DirectoryInfo directory in directoryInfo.GetDirectories())
      dictionary.Add(directory.Name, new FileInfo(directory.FullName));
    if (directoryInfo.Parent != null)
      dictionary.Add(StringResources.GetString648(), new FileInfo(directoryInfo.Parent.FullName));
    return dictionary;
  }

  private string HandleReadDirectory(Microsoft.DevTunnels.Ssh.IO.SshDataReader reader)
  {
    uint requestId = reader.ReadUInt32();
    string key = reader.ReadString(Encoding.UTF8);
    if (this.HandleToPathDictionary.ContainsKey(key))
    {
      Dictionary<string, FileInfo> dictionary = this.HandleToPathDirList[key];
      string entryName = dictionary.Keys.FirstOrDefault();
      if (entryName != null)
      {
        this.SendNameEntry(dictionary[entryName].FullName, requestId, entryName == StringResources.GetString648());
        dictionary.Remove(entryName);
      }
      else
      {
        this.HandleToPathDictionary.Remove(key);
        this.SendStatus(requestId, SftpStatusCode.SSH_FX_EOF);
      }
    }
    else
      this.SendStatus(requestId, SftpStatusCode.SSH_FX_EOF);
    return key;
  }

  private void SendNameEntry(string path, uint requestId, bool isParent)
  {
    Microsoft.DevTunnels.Ssh.IO.SshDataWriter writer = this.CreateWriter();
    writer.Write((byte) SftpPacketType.SSH_FXP_NAME);
    writer.Write(requestId);
    writer.Write(1U);
    try
    {
      if ((File.GetAttributes(path) & FileAttributes.Directory) == FileAttributes.Directory)
      {
        DirectoryInfo directoryInfo = new DirectoryInfo(path);
        writer.Write((Microsoft.DevTunnels.Ssh.Buffer) this.BuildDirectoryEntry(directoryInfo, isParent));
      }
      else
      {
        FileInfo fileInfo = new FileInfo(path);
        writer.Write((Microsoft.DevTunnels.Ssh.Buffer) this.BuildFileEntry(fileInfo));
      }
    }
    catch (Exception ex)
    {
      Logger.LogError(ex, StringResources.GetString649() + Logger.BuildPrivacyText(new[] { new PrivacyValue(PrivacyType.FilePath, path) }) + StringResources.GetString645());
      SftpStatusCode code;
      if (ex is ArgumentNullException || ex is ArgumentException || ex is PathTooLongException || ex is NotSupportedException)
        code = SftpStatusCode.SSH_FX_INVALID_FILENAME;
      else if (ex is FileNotFoundException || ex is DirectoryNotFoundException)
        code = SftpStatusCode.SSH_FX_NO_SUCH_FILE;
      else if (ex is IOException || ex is UnauthorizedAccessException || ex is SecurityException)
        code = SftpStatusCode.SSH_FX_PERMISSION_DENIED;
      else
        code = SftpStatusCode.SSH_FX_FAILURE;
      this.SendStatus(requestId, code);
      return;
    }
    this.SendPacket(writer.ToBuffer().ToArray());
  }

  private byte[] BuildDirectoryEntry(DirectoryInfo directory, bool isParent)
  {
    Microsoft.DevTunnels.Ssh.IO.SshDataWriter writer = this.CreateWriter();
    if (isParent)
      writer.Write(StringResources.GetString648(), Encoding.UTF8);
    else
      writer.Write(directory.Name, Encoding.UTF8);
    writer.Write(this.BuildLongName(directory.FullName), Encoding.UTF8);
    writer.Write((Microsoft.DevTunnels.Ssh.Buffer) this.BuildAttributes(directory.FullName));
    return writer.ToBuffer().ToArray();
  }

  private void HandleRealPath(Microsoft.DevTunnels.Ssh.IO.SshDataReader reader)
  {
    Microsoft.DevTunnels.Ssh.IO.SshDataWriter writer = this.CreateWriter();
    uint requestId = reader.ReadUInt32();
    string path = reader.ReadString(Encoding.UTF8);
    try
    {
      if (!new Regex(StringResources.GetString650()).IsMatch(path))
      {
        if (new Regex(StringResources.GetString651()).IsMatch(path))
          path = path.Substring(1);
        else if (this.UserRootDirectory.EndsWith('\\'))
          path = this.UserRootDirectory + path;
        else
          path = this.UserRootDirectory + StringResources.GetString144() + path;
      }
    }
    catch (Exception ex)
    {
      Logger.LogError(ex, StringResources.GetString652() + Logger.BuildPrivacyText(new[] { new PrivacyValue(PrivacyType.FilePath, path) }) + StringResources.GetString653());
      this.SendStatus(requestId, SftpStatusCode.SSH_FX_INVALID_FILENAME);
      return;
    }
    try
    {
      DirectoryInfo directoryInfo = new DirectoryInfo(path);
      FileInfo fileInfo = new FileInfo(path);
      if (directoryInfo.Exists)
        path = directoryInfo.FullName;
      else if (fileInfo.Exists)
      {
        path = fileInfo.FullName;
      }
      else
      {
        Logger.LogDebug(StringResources.GetString652() + Logger.BuildPrivacyText(new[] { new PrivacyValue(PrivacyType.FilePath, path) }) + StringResources.GetString654());
        this.SendStatus(requestId, SftpStatusCode.SSH_FX_NO_SUCH_FILE);
        return;
      }
      writer.Write((byte) SftpPacketType.SSH_FXP_NAME);
      writer.Write(requestId);
      writer.Write(1U);
      writer.Write(path, Encoding.UTF8);
      writer.Write(this.BuildLongName(path), Encoding.UTF8);
      writer.Write((Microsoft.DevTunnels.Ssh.Buffer) this.BuildAttributes(path));
      this.SendPacket(writer.ToBuffer().ToArray());
    }
    catch (Exception ex)
    {
      Logger.LogError(ex, StringResources.GetString652() + Logger.BuildPrivacyText(new[] { new PrivacyValue(PrivacyType.FilePath, path) }) + StringResources.GetString655());
      SftpStatusCode code;
      if (ex is ArgumentNullException || ex is ArgumentException || ex is PathTooLongException || ex is NotSupportedException)
        code = SftpStatusCode.SSH_FX_INVALID_FILENAME;
      else if (ex is SecurityException || ex is UnauthorizedAccessException)
        code = SftpStatusCode.SSH_FX_PERMISSION_DENIED;
      else if (ex is FileNotFoundException)
        code = SftpStatusCode.SSH_FX_NO_SUCH_FILE;
      else
        code = SftpStatusCode.SSH_FX_FAILURE;
      this.SendStatus(requestId, code);
    }
  }

  private void HandleInit(Microsoft.DevTunnels.Ssh.IO.SshDataReader reader)
  {
    Microsoft.DevTunnels.Ssh.IO.SshDataWriter writer = this.CreateWriter();
    uint clientVersion = reader.ReadUInt32();
    writer.Write((byte) SftpPacketType.SSH_FXP_VERSION);
    uint version = Math.Min(3U, clientVersion);
    writer.Write(version);
    this.SendPacket(writer.ToBuffer().ToArray());
  }

  private void SendAttributes(uint requestId, string path)
  {
    try
    {
      Microsoft.DevTunnels.Ssh.IO.SshDataWriter writer = this.CreateWriter();
      writer.Write((byte) SftpPacketType.SSH_FXP_ATTRS);
      writer.Write(requestId);
      writer.Write((Microsoft.DevTunnels.Ssh.Buffer) this.BuildAttributes(path));
      this.SendPacket(writer.ToBuffer().ToArray());
    }
    catch (Exception ex)
    {
      Logger.LogError(ex, StringResources.GetString656() + Logger.BuildPrivacyText(new[] { new PrivacyValue(PrivacyType.FilePath, path) }) + StringResources.GetString645());
      SftpStatusCode code;
      if (ex is ArgumentNullException || ex is ArgumentException || ex is PathTooLongException || ex is NotSupportedException)
        code = SftpStatusCode.SSH_FX_INVALID_FILENAME;
      else if (ex is SecurityException || ex is UnauthorizedAccessException)
        code = SftpStatusCode.SSH_FX_PERMISSION_DENIED;
      else if (ex is FileNotFoundException)
        code = SftpStatusCode.SSH_FX_NO_SUCH_FILE;
      else
        code = SftpStatusCode.SSH_FX_FAILURE;
      this.SendStatus(requestId, code);
    }
  }

  private byte[] BuildFileEntry(FileInfo file)
  {
    Microsoft.DevTunnels.Ssh.IO.SshDataWriter writer = this.CreateWriter();
    writer.Write(file.Name, Encoding.UTF8);
    writer.Write(this.BuildLongName(file.FullName), Encoding.UTF8);
    writer.Write((Microsoft.DevTunnels.Ssh.Buffer) this.BuildAttributes(file.FullName));
    return writer.ToBuffer().ToArray();
  }

  private byte[] BuildAttributes(string path)
  {
    SftpAttributeFlags attributeFlags = SftpAttributeFlags.ALL_SSH_FILEXFER_ATTR;
    UnixFileMode mode = UnixFileMode.S_USR_GRP_RWX;
    Microsoft.DevTunnels.Ssh.IO.SshDataWriter writer = this.CreateWriter();
    if (Directory.Exists(path))
    {
      mode |= UnixFileMode.S_IFDIR;
      DirectoryInfo directoryInfo = new DirectoryInfo(path);
      writer.Write((uint) attributeFlags);
      writer.Write(0UL);
      writer.Write(0U);
      writer.Write(0U);
      writer.Write((uint) mode);
      writer.Write(this.ToUnixTime(directoryInfo.LastAccessTime));
      writer.Write(this.ToUnixTime(directoryInfo.LastWriteTime));
      writer.Write(0U);
    }
    else if (File.Exists(path))
    {
      mode |= UnixFileMode.S_IFREG;
      FileInfo fileInfo = new FileInfo(path);
      writer.Write((uint) attributeFlags);
      writer.Write((ulong) fileInfo.Length);
      writer.Write(uint.MaxValue);
      writer.Write(uint.MaxValue);
      if ((fileInfo.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
        mode &= ~(UnixFileMode.S_IWUSR | UnixFileMode.S_IWGRP | UnixFileMode.S_IWOTH);
      writer.Write((uint) mode);
      writer.Write(this.ToUnixTime(fileInfo.LastAccessTime));
      writer.Write(this.ToUnixTime(fileInfo.LastWriteTime));
      writer.Write(0U);
    }
    else
    {
      Logger.LogDebug(StringResources.GetString657() + Logger.BuildPrivacyText(new[] { new PrivacyValue(PrivacyType.FilePath, path) }) + StringResources.GetString658());
      writer.Write(0U);
      throw new FileNotFoundException(path);
    }
    return writer.ToBuffer().ToArray();
  }

  private string BuildLongName(string path, bool isParent = false)
  {
    string longName = StringResources.GetString659() + Path.GetFileName(path);
    if (isParent)
    {
      longName = StringResources.GetString660();
    }
    else if (Directory.Exists(path))
    {
      DirectoryInfo directoryInfo = new DirectoryInfo(path);
      longName = StringResources.GetString659() + directoryInfo.Name;
    }
    else if (File.Exists(path))
    {
      FileInfo fileInfo = new FileInfo(path);
      string size = string.Format(StringResources.GetString662(), (object) fileInfo.Length);
      string name = fileInfo.Name;
      longName = StringResources.GetString661() + size + StringResources.GetString663() + name;
    }
    return longName;
  }

  private void SendStatus(uint requestId, SftpStatusCode code)
  {
    Microsoft.DevTunnels.Ssh.IO.SshDataWriter writer = this.CreateWriter();
    writer.Write((byte) SftpPacketType.SSH_FXP_STATUS);
    writer.Write(requestId);
    writer.Write((uint) code);
    writer.Write(code.ToString(), Encoding.UTF8);
    writer.Write(StringResources.GetString664(), Encoding.UTF8);
    this.SendPacket(writer.ToBuffer().ToArray());
  }

  private uint ToUnixTime(DateTime time) => (uint) Math.Floor((time.ToUniversalTime() - DateTime.UnixEpoch).TotalSeconds);

  private Microsoft.DevTunnels.Ssh.IO.SshDataWriter CreateWriter(int size = 512)
  {
    if (size < 512)
      size = 512;
    Microsoft.DevTunnels.Ssh.Buffer buffer = new Microsoft.DevTunnels.Ssh.Buffer(size);
    return new Microsoft.DevTunnels.Ssh.IO.SshDataWriter(buffer);
  }

  internal void SendPacket(byte[] payload)
  {
    List<byte> list = payload.ToList();
    int count = list.Count;
    Microsoft.DevTunnels.Ssh.IO.SshDataWriter sshDataWriter = this.CreateWriter();
    sshDataWriter.Write((uint) count);
    list.InsertRange(0, sshDataWriter.ToBuffer().ToArray());
    EventHandler<byte[]> onOutput = this.OnOutput;
    if (onOutput == null)
      return;
    onOutput(this, list.ToArray());
  }

  internal void RaiseOutput(byte[] data)
  {
    EventHandler<byte[]> onOutput = this.OnOutput;
    if (onOutput == null)
      return;
    onOutput(this, data);
  }

  public enum SftpPacketType
  {
    SSH_FXP_INIT = 1,
    SSH_FXP_VERSION = 2,
    SSH_FXP_OPEN = 3,
    SSH_FXP_CLOSE = 4,
    SSH_FXP_READ = 5,
    SSH_FXP_WRITE = 6,
    SSH_FXP_LSTAT = 7,
    SSH_FXP_FSTAT = 8,
    SSH_FXP_SETSTAT = 9,
    SSH_FXP_FSETSTAT = 10,
    SSH_FXP_OPENDIR = 11,
    SSH_FXP_READDIR = 12,
    SSH_FXP_REMOVE = 13,
    SSH_FXP_MKDIR = 14,
    SSH_FXP_RMDIR = 15,
    SSH_FXP_REALPATH = 16,
    SSH_FXP_STAT = 17,
    SSH_FXP_RENAME = 18,
    SSH_FXP_READLINK = 19,
    SSH_FXP_SYMLINK = 20,
    SSH_FXP_STATUS = 101,
    SSH_FXP_HANDLE = 102,
    SSH_FXP_DATA = 103,
    SSH_FXP_NAME = 104,
    SSH_FXP_ATTRS = 105,
    SSH_FXP_EXTENDED = 200,
    SSH_FXP_EXTENDED_REPLY = 201,
  }

  public enum FileAccessRights : long
  {
    Read = 1,
    Write = 2,
    Create = 4,
    Delete = 8,
    List = 16,
    All = 0x7FF,
  }

  public enum UnixFileMode : uint
  {
    S_IFMT = 61440,
    S_IFSOCK = 49152,
    S_IFLNK = 40960,
    S_IFREG = 32768,
    S_IFBLK = 24576,
    S_IFDIR = 16384,
    S_IFCHR = 8192,
    S_IFIFO = 4096,
    S_ISUID = 2048,
    S_ISGID = 1024,
    S_ISVTX = 512,
    S_IRUSR = 256,
    S_IWUSR = 128,
    S_IXUSR = 64,
    S_IRGRP = 32,
    S_IWGRP = 16,
    S_IXGRP = 8,
    S_IROTH = 4,
    S_IWOTH = 2,
    S_IXOTH = 1,
    S_ALL_RWX = S_IXOTH | S_IWOTH | S_IROTH | S_IXGRP | S_IWGRP | S_IRGRP | S_IXUSR | S_IWUSR | S_IRUSR,
    S_USR_GRP_RWX = S_IXGRP | S_IWGRP | S_IRGRP | S_IXUSR | S_IWUSR | S_IRUSR,
  }

  public enum SftpStatusCode
  {
    SSH_FX_OK = 0,
    SSH_FX_EOF = 1,
    SSH_FX_NO_SUCH_FILE = 2,
    SSH_FX_PERMISSION_DENIED = 3,
    SSH_FX_FAILURE = 4,
    SSH_FX_BAD_MESSAGE = 5,
    SSH_FX_NO_CONNECTION = 6,
    SSH_FX_CONNECTION_LOST = 7,
    SSH_FX_OP_UNSUPPORTED = 8,
    SSH_FX_INVALID_HANDLE = 9,
    SSH_FX_NO_SUCH_PATH = 10,
    SSH_FX_FILE_ALREADY_EXISTS = 11,
    SSH_FX_WRITE_PROTECT = 12,
    SSH_FX_NO_MEDIA = 13,
    SSH_FX_NO_SPACE_ON_FILESYSTEM = 14,
    SSH_FX_QUOTA_EXCEEDED = 15,
    SSH_FX_UNKNOWN_PRINCIPAL = 16,
    SSH_FX_LOCK_CONFLICT = 17,
    SSH_FX_DIR_NOT_EMPTY = 18,
    SSH_FX_NOT_A_DIRECTORY = 19,
    SSH_FX_INVALID_FILENAME = 20,
    SSH_FX_LINK_LOOP = 21,
    SSH_FX_CANNOT_DELETE = 22,
    SSH_FX_INVALID_PARAMETER = 23,
    SSH_FX_FILE_IS_A_DIRECTORY = 24,
    SSH_FX_BYTE_RANGE_LOCK_CONFLICT = 25,
    SSH_FX_BYTE_RANGE_LOCK_REFUSED = 26,
    SSH_FX_DELETE_PENDING = 27,
    SSH_FX_FILE_CORRUPT = 28,
    SSH_FX_OWNER_INVALID = 29,
    SSH_FX_GROUP_INVALID = 30,
    SSH_FX_NO_MATCHING_BYTE_RANGE_LOCK = 31,
  }

  public enum SftpAttributeFlags : uint
  {
    SSH_FILEXFER_ATTR_SIZE = 1,
    SSH_FILEXFER_ATTR_UIDGID = 2,
    SSH_FILEXFER_ATTR_PERMISSIONS = 4,
    SSH_FILEXFER_ATTR_ACMODTIME = 8,
    SSH_FILEXFER_ATTR_EXTENDED = 2147483648,
    ALL_SSH_FILEXFER_ATTR = SSH_FILEXFER_ATTR_EXTENDED | SSH_FILEXFER_ATTR_ACMODTIME | SSH_FILEXFER_ATTR_PERMISSIONS | SSH_FILEXFER_ATTR_UIDGID | SSH_FILEXFER_ATTR_SIZE,
  }
}
