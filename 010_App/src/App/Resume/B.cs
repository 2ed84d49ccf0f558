/*
 * Decides whether a pointer position on this machine has left its displays and, if so, which
 * neighbouring cluster client it enters and where. RefreshScreenBounds builds a small doubly
 * linked chain around the local client's display slot, loads the local screen rectangles and
 * computes their combined bounds. IsValid records the screen under the pointer in _lastScreenRect,
 * which GetCell reads, so IsValid must run for a point before GetCell can report a crossing.
 * NullScreenBoundary never reports a point as valid and never reports a crossing.
 */
using App.Cluster;
using App.Connection;
using Resources;
using VelbeBex.Common;
using VelbeBex.Common.Proto;
using VelbeBex.Monitor;
using JetBrains.Annotations;
using System.Drawing;
using System.Text;
using VelbeBex.Mouse.Boundary;

namespace App.Resume;

// 坐标映射开关
internal class ScreenEdgeTracker : IGridMap {
    // 管理屏幕边界信息
    private readonly List<Rectangle> _screenBounds = new();
    // 保存本机边界的大小
    private int _leftBound;
    /// <summary>
    /// Together these are the union of all local screens, filled by CalculateBounds; the vertical
    /// pair also scales the entry percentage in CreateCrossed.
    /// </summary>
    private int _rightBound;
    private int _topBound;
    private int _bottomBound;

    // 描述集群接续信息
    private class PositionNode {
        public int Position;
        public String ClientId;

        /// <summary>
        /// 左侧节点
        /// </summary>
        public PositionNode Left;

        /// <summary>
        /// 右侧节点
        /// </summary>
        public PositionNode Right;
        public PositionNode(int p) {
            this.Position = p;
        }

        /// <summary>
        /// Sets both directions at once, so after l.LinkTo(local) the local node's Left is l.
        /// </summary>
        public void LinkTo(PositionNode right) {
            this.Right = right;
            right.Left = this;
        }
    }

    /// <summary>
    /// 链表接续顺序
    /// </summary> 
    private PositionNode _localItem;

    public void RefreshScreenBounds(ClusterDataForBoundary c) {
        // 构建集群接续顺序
        this.BuildNeighborChain(c);
        // 构建屏幕边界信息
        this._screenBounds.Clear();
        this._screenBounds.AddRange(PositionManager.GetInstance().GetDpiInfos().Select(l => l.GetRealCoordinate()).ToList());
        // 计算本机边界大小
        this.CalculateBounds();
        // Cleared so a screen from the previous layout is not reused; GetCell reports no crossing
        // until IsValid finds a screen containing the pointer.
        this._lastScreenRect = default;
        Logger.LogDebug($"{this._screenBounds.Count}{StringResources.Ov()}");
        int index = 0;
        foreach (Rectangle screen in this._screenBounds) {
            Logger.LogDebug($"{StringResources.GetString258()}{index}{StringResources.OW()}{screen.Location}{StringResources.GetString263()}{screen.Size}");
            index++;
        }
    }



    /// <summary>
    /// 计算本机边界大小
    /// </summary>
    private void CalculateBounds() {
        this._leftBound = this._rightBound = 0;
        if (0 < this._screenBounds.Count) {
            // Example: screens (0,0,1920,1080) and (1920,0,1280,1024) give left 0, right 3200, top
            // 0, bottom 1080. With no screens only left and right are reset, and top and bottom
            // keep their earlier values.
            this._leftBound = this._screenBounds.Min(l => l.X);
            this._rightBound = this._screenBounds.Max(l => l.X + l.Width);
            this._topBound = this._screenBounds.Min(l => l.Y);
            this._bottomBound = this._screenBounds.Max(l => l.Y + l.Height);
        }
    }

    private void BuildNeighborChain(ClusterDataForBoundary c) {
        int position = c.GetMultipleDisplaysPosition(c.Local.ClientId);
        // A negative slot means the local client has no display position; with the chain dropped,
        // GetCell always returns no crossing.
        if (position < 0) {
            this._localItem = null;
            Logger.LogError($"{StringResources.Ow()}{position}");
            return;
        }
        this._localItem = new PositionNode(position);
        // 设置客户端 ID
        this._localItem.ClientId = c.GetClientIdByMultipleDisplaysPosition(position);
        // 构建链表, 先找左侧
        int left = position - 1;
        int right = position + 1; 
        // Walks outward past offline clients, and online slots with a blank client id, so the
        // nearest online client becomes the neighbour.
        while (0 <= left) {
            PositionNode l = new PositionNode(left);
            l.ClientId = c.GetClientIdByMultipleDisplaysPosition(left);
            if (!c.IsClientOnline(l.ClientId)) {
                l = null;
                left--;
            } else if (!string.IsNullOrWhiteSpace(l.ClientId)) {
                l.LinkTo(this._localItem);
                break;
            } else {
                left--;
            }
        }

        // 循环查找 right
        while (right <= 3) {
            PositionNode r = new PositionNode(right);
            r.ClientId = c.GetClientIdByMultipleDisplaysPosition(right);
            if (!c.IsClientOnline(r.ClientId)) {
                Logger.LogDebug($"{StringResources.GetString258()}{right}{StringResources.OX()}");
                r = null;
                right++;
            }
            else if (!string.IsNullOrWhiteSpace(r.ClientId)) {
                this._localItem.LinkTo(r);
                break;
            }
            else {
                right++;
            }
        }
        Logger.LogDebug($"{StringResources.Ox()}{this._localItem.Left?.Position}{StringResources.OY()}{this._localItem.Position}{StringResources.OY()}{this._localItem.Right?.Position}{StringResources.GetString259()}");
    }

    /// <summary>
    /// 不在配置区域内的坐标忽略
    /// 中部顶部部分坐中间部分排除，确保边界在屏幕边界内
    /// </summary>
    public bool IsValid(int screenX, int screenY) {
        if (0 >= this._screenBounds.Count) {
            return true;
        }
        this.UpdateLastScreenRect(screenX, screenY);
        return this.IsBeyondLeftEdge(screenX) || this.IsBeyondRightEdge(screenX);
    }

    private void UpdateLastScreenRect(int screenX, int screenY) {
        // Only a point inside some screen updates _lastScreenRect, so edge tests compare against
        // the screen the pointer last touched; where screens overlap, the first in list order
        // wins.
        if (this._screenBounds.Any(l => l.Contains(screenX, screenY))) {
            this._lastScreenRect = this._screenBounds.Where(r => r.Contains(screenX, screenY)).First();
        }
    }

    private bool IsBeyondLeftEdge(int screenX) {
        // 要考虑中间区域穿越两侧的部分
        if (this._lastScreenRect.Contains(screenX, (this._lastScreenRect.Y + 1))) {
            return false;
        }
        // Example: with screens (0,0,1920,1080) and (1930,0,1280,1024), x 1925 while the last
        // screen is the second one counts as beyond, because no screen's right edge equals 1930.
        return screenX < this._leftBound || (screenX < this._lastScreenRect.Left && !this.HasLeftNeighbor(this._lastScreenRect));
    }

    private bool IsBeyondRightEdge(int screenX) {
        if(this._lastScreenRect.Contains(screenX, (this._lastScreenRect.Y + 1))) {
            return false;
        }
        return screenX > this._rightBound || (screenX > this._lastScreenRect.Right && !this.HasRightNeighbor(this._lastScreenRect));
    }


    private Rectangle _lastScreenRect;

    private bool HasLeftNeighbor(Rectangle screen) {
        // Adjacency needs exact edge equality; a one-pixel gap or overlap counts as no neighbour.
        return this._screenBounds.Exists(r => r.Right == screen.Left);
    }
    private bool HasRightNeighbor(Rectangle screen) {
        return this._screenBounds.Exists(r => r.Left == screen.Right);
    }

    public BoundaryCheckResult GetCell(int screenX, int screenY) {
        // 兼容多屏未设置位置信息
        if (0 >= this._screenBounds.Count && null != this._localItem) {
            // 合并为一个比较方便
            // 越界的情况下判断 
            if (null != this._localItem.Left) {
                // Entering the left neighbour starts at X percentage 1, entering the right one at
                // 0.
                return this.CreateCrossed(this._localItem.Left, 1, screenY);
            }
            else if(null != this._localItem.Right) {
                return this.CreateCrossed(this._localItem.Right, 0, screenY);
            }
        }
        // 点击了其他屏幕的时候
        if (null == this._localItem
            || 0 == this._lastScreenRect.Width
            || 0 == this._lastScreenRect.Height) {
            return this.CreateNotCrossed();
        }
        // 因为中部点击会使其坐标率先 穿越两侧边界
        if (this.IsBeyondLeftEdge(screenX) && this._localItem.Left != null) {
            return this.CreateCrossed(this._localItem.Left, 1, screenY);
        }
        else if (this.IsBeyondRightEdge(screenX) && this._localItem.Right != null) {
            return this.CreateCrossed(this._localItem.Right, 0, screenY);
        }
        return this.CreateNotCrossed();
    }

    private BoundaryCheckResult CreateNotCrossed() {
        return new BoundaryCheckResult {
            Crossed = false,
        };
    }

    private BoundaryCheckResult CreateCrossed(PositionNode item, float p, int screenY) {
        // Y is scaled over the whole local desktop height, not the last screen, and then clamped
        // to [0,1]. Example: top 0, bottom 1080 and screenY 810 give 0.75, while screenY -20 gives
        // 0.
        float f = (float)(screenY - this._topBound) / (this._bottomBound - this._topBound);
        f = Math.Max(0, Math.Min(1, f));
        return new BoundaryCheckResult {
            Crossed = true,
            NewPosition = item.Position,
            NewClientId = item.ClientId,
            StartPercentX = p,
            StartPercentY = f,
        };
    }

    public override string ToString() {
        StringBuilder sb = new StringBuilder();
        sb.Append($"{StringResources.Oy()}{this._localItem?.Position}{StringResources.OZ()}{this._lastScreenRect.Location}{StringResources.GetString263()}{this._lastScreenRect.Size}{StringResources.Oz()}");
        sb.AppendJoin(StringResources.GetString263(), this._screenBounds);
        return sb.ToString();
    }
}

internal class NullScreenBoundary : IGridMap {
    public bool IsValid(int X, int Y) {
        return false;
    }

    public BoundaryCheckResult GetCell(int X, int Y) {
        return new BoundaryCheckResult { Crossed = false };
    }

    public void ClearState() {

    }
}
