/*
 * Receives downloaded file bytes and saves each one to the destination path recorded for its
 * transfer index. OnFileReceived looks the index up in _dstPaths, removes the entry, and writes
 * the bytes there; a missing index or a failed write is logged, not thrown. Start and Stop only
 * toggle the Enable flag. GetEventHandlersSubscribeCount uses reflection to report how many
 * handlers are attached to each public event.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using App.Cluster;
using App.Connection;
using VelbeBex.Common;
using VelbeBex.FileTransfer;

namespace App.Resume;

internal class FileDownloadManager : IDownloadManager
{
    private bool Enable = false;
    private readonly IClusterOperations _remoteOp;

    public event EventHandler<SKvmFileDownloadForUi> Downloading;
    public event EventHandler<SKvmFileOverwritePromptArg> OverwritePrompt;
    /// <summary>
    /// Maps a transfer index to the full path its bytes are written to; OnFileReceived uses up each
    /// entry once, so a repeated index finds no path and is logged as an error.
    /// </summary>
    private readonly Dictionary<ulong, string> _dstPaths = new Dictionary<ulong, string>();


    public FileDownloadManager(IClusterOperations remoteOp)
    {
        _remoteOp = remoteOp;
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

    public void Pause()
    {
        throw new NotImplementedException();
    }

    public void CancelAllRequests()
    {
        throw new NotImplementedException();
    }

    public void CancelRequest(uint requestId, string host, string srcPath, string destPath)
    {
        throw new NotImplementedException();
    }

    public uint Request(string sourceClientId, List<string> sourcePaths, string dstFolder)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Keeps only the last segment of the source path, so "C:\a\b.txt" with folder "D:\in" gives
    /// "D:\in\b.txt"; same-named files from different folders get the same destination.
    /// </summary>
    private string GetDestinationPath(string sourcePath, string destinationFolder)
    {
        var fileName = Path.GetFileName(sourcePath);
        return Path.Combine(destinationFolder, fileName);
    }

    private void OnFileReceived(ulong index, byte[] content)
    {
        Logger.LogDebug($"[文件传输] 收到获取的文件：{index}");

        // 根据索引序号从字典属性 _dstPaths 获取文件目的地，并将文件保存起来
        if (!_dstPaths.TryGetValue(index, out var filePath))
        {
            Logger.LogError($"[文件传输] 未在系统中存储{index}获取的保存路径。");
            return;
        }

        // The entry is removed before writing, so a write that fails also drops it, and a retry
        // with the same index finds no path.
        _dstPaths.Remove(index);

        try
        {
            // WriteAllBytes creates the file or overwrites an existing one at that path.
            File.WriteAllBytes(filePath, content);
            FileHelper.OnFileSaved(filePath);

            Logger.LogInfo($"[文件传输] 已成功保存{index}所获取的文件到：{filePath}");
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, $"[文件传输] 保存{index}所获取的文件到：{filePath}时出错。");
        }
    }

    public Dictionary<string, int> GetEventHandlersSubscribeCount()
    {
        var result = new Dictionary<string, int>();
        // For each public event of the runtime type, reads the delegate from the private field
        // that a field-like event stores it in.
        foreach (var item in this.GetType().GetEvents())
        {
            try
            {
                if (item == null) continue;
                var field = this.GetEventField(item);
                if (field == null) continue;
                var del = (Delegate)field.GetValue(this);
                // A null delegate (no subscribers) counts as 0; an event with two handlers
                // attached counts as 2.
                result.Add(item.Name, del?.GetInvocationList()?.Length ?? 0);
            }
            catch (Exception e)
            {
                Logger.LogError(e, "错误！");
            }

        }

        return result;
    }

    public void ErrorRequest(string sourceClientId, List<string> sourcePaths, string dstFolder, SKvmFileDownloadForUi.DownloadStatus e)
    {
    }

    /// <summary>
    /// Returns null when no non-public instance field has the event's name, as with an event that
    /// has custom add/remove accessors, and the caller then skips that event.
    /// </summary>
    private FieldInfo? GetEventField(EventInfo eventInfo)
    {
        return this.GetType()
                    .GetField(eventInfo.Name, BindingFlags.GetField | BindingFlags.NonPublic | BindingFlags.Instance);
    }
}
