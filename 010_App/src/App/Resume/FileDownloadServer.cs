/*
 * Answers another client's file request with the bytes of the requested file, serving only files
 * on a whitelist of shared paths. GetResponse returns null while disabled. It checks the path with
 * IsInWhiteListPaths and reads the file, returning either the bytes or an UnknownError response
 * tied to the request id. SetWhiteListPaths replaces the whitelist as a whole. A path matches when
 * it is a shared file or lies anywhere below a shared directory, with case ignored.
 */
using System;
using System.Collections.Generic;
using System.IO;
using App.Cluster;
using App.Connection;
using Google.Protobuf;
using VelbeBex;
using VelbeBex.Common.Proto;
using VelbeBex.FileTransfer;

namespace App.Resume;

internal class FileDownloadServer : IDownloadServer
{
    private bool Enable = false;
    /// <summary>
    /// Starts empty, so no path matches until SetWhiteListPaths supplies entries.
    /// </summary>
    private List<FileItem> _whiteListPaths = new List<FileItem>();
    private readonly IClusterOperations _remoteOp;

    public FileDownloadServer(IClusterOperations remoteOp)
    {
        this._remoteOp = remoteOp;
    }

    public void Start(int port)
    {
        this.Enable = true;
    }

    public void Stop()
    {
        this.Enable = false;
    }

    public void Lock()
    {
        throw new NotImplementedException();
    }

    public void Unlock()
    {
        throw new NotImplementedException();
    }

    public BaseClusterCommand GetResponse(ulong cId, string requestClientId, string filePath)
    {
        if (!this.Enable)
        {
            Logger.LogWarning("[文件传输] 无法获取文件。文件传输已禁用。");
            // Returns null rather than an error response while disabled, so callers must handle a
            // null command.
            return null;
        }

        try
        {
            Logger.LogDebug($"[文件传输] 开始获取{cId}所需文件。来源目标客户端：{Logger.BuildPrivacyText(new[] { new PrivacyValue(PrivacyType.ClientID, requestClientId) })}，文件路径：{filePath}");
            // 只发送拖放时共享的文件或共享文件夹下的文件
            if (!IsInWhiteListPaths(filePath, out _))
                return BaseCommandFactory.CreateFileResponse(cId, ErrorType.UnknownError);

            // 从目标文件路径读取文件成字节数组
            var fileBytes = File.ReadAllBytes(filePath);

            Logger.LogDebug($"[文件传输] 已获取{cId}所需文件。来源目标客户端：{Logger.BuildPrivacyText(new[] { new PrivacyValue(PrivacyType.ClientID, requestClientId) })}，文件路径：{filePath}");

            // 获取文件；将文件字节数组返回给被控端
            return BaseCommandFactory.CreateFileResponse(cId, ByteString.CopyFrom(fileBytes));
        }
        catch (Exception e)
        {
            // Any failure, such as a missing file or a read error, gives the same UnknownError
            // response as a path that is not on the whitelist.
            Logger.LogError(e, $"[文件传输] 获取{cId}所需文件时出错。来源目标客户端：{Logger.BuildPrivacyText(new[] { new PrivacyValue(PrivacyType.ClientID, requestClientId) })}，文件路径：{filePath}");

            // 遇到错误，返回一个错误响应
            return BaseCommandFactory.CreateFileResponse(cId, ErrorType.UnknownError);
        }
    }

    public void SetWhiteListPaths(List<FileItem> paths)
    {
        // A null list is stored as empty, so later checks never meet a null list and reject every
        // path.
        _whiteListPaths = paths ?? new List<FileItem>();
    }

    public bool IsInWhiteListPaths(string path, out int reason)
    {
        reason = 0;
        // Resolving to a full path removes relative segments, so "C:\share\..\share\a.txt"
        // compares equal to "C:\share\a.txt"; a null or empty path stays null and never matches.
        string fullPath = string.IsNullOrEmpty(path) ? null : Path.GetFullPath(path);
        // A directory entry "C:\share" matches "C:\share\x\y.txt" through the added separator but
        // not "C:\shared.txt"; trimming first keeps an entry "C:\share\" from ending in a doubled
        // separator.
        if (fullPath != null && _whiteListPaths.Exists(p => p?.Path != null && (string.Equals(fullPath, Path.GetFullPath(p.Path), StringComparison.OrdinalIgnoreCase)
                || (p.isDirectory && fullPath.StartsWith(Path.TrimEndingDirectorySeparator(Path.GetFullPath(p.Path)) + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase)))))
            return true;
        // reason is 0 on a match and 3 on every rejection.
        reason = 3;
        return false;
    }
}
