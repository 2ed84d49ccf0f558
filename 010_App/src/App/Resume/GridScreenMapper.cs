/*
 * Maps a pointer that has left the local screen onto a grid of window slots and finds which other
 * cluster client's slot it lands in. SetupRotatedGrid fills slot rectangles in grid units from
 * PbpRotationHelper for a supported layout code and rotation, and UpdateRotatedGrid may rebuild
 * them so that only occupied slots keep a rectangle. SetLocalScreen and SetClientAt record which
 * client sits in each slot. GetCell scales the pointer against the local screen into the local
 * slot's rectangle and returns the first other occupied slot containing it, with the entry
 * percentages inside that slot.
 */
using App.Connection;
using Resources;
using VelbeBex.Common;
using VelbeBex.Common.Proto;
using VelbeBex.Utils;
using JetBrains.Annotations;
using System.Drawing;
using VelbeBex.Mouse.Boundary;

namespace App.Resume;

// 集群布局
// 使用网格系统定义区域布局
internal class GridScreenMapper : IGridMap {
    // 1-marrix clusterLayout存储集群布局信息
    [NotNull]
    private readonly Dictionary<int, RectangleF> _posToMapRect = new();
    // 2-position mapping 存储坐标到 ID
    [NotNull]
    private readonly Dictionary<int, string> _posToClientId = new();
    [NotNull]
    private string _localClientId = String.Empty;
    private const float GRID_SIZE = 100;//每个网格100px
    /// <summary>
    /// Stays -1 until SetLocalScreen runs; no rectangle is keyed -1, so GetCell reports no crossing
    /// before then.
    /// </summary>
    private int _localPosition = -1;
    private Rectangle _localScreenRect;
    private PbpRotationHelper _pbpRotationHelper;

    public void SetupRotatedGrid(int p, MonitorRotation r) {
        this._posToMapRect.Clear();
        switch (p) {
            case 35:
            case 36:
            case 37:
            case 38:
            case 39:
            case 40:
            case 41:
            case 42:
            case 43:
            case 44:
            case 45:
            case 46:
            case 47:
            case 49:
            case 50:
            case 51:
            case 52:
            case 53:
            case 65:
            case 66: {
                _pbpRotationHelper = new PbpRotationHelper(GRID_SIZE);

                _pbpRotationHelper.Setup(p, r);
                var rects = _pbpRotationHelper.GetRectangleFs();
                for (int i = 0; i < rects.Count; i++) {
                    // Keys are the helper's rectangle indices, starting at 0, and they match the
                    // slot numbers used in _posToClientId.
                    this._posToMapRect.Add(i, rects[i]);
                }
                break;
            }
            default: {
                // The grid has already been cleared here, so after this exception no slot has a
                // rectangle.
                throw new NotSupportedException(StringResources.oA());
            }
        }
    }

    public void UpdateRotatedGrid(int preMonitorWindowPosition, MonitorRotation preMonitorRotation, ClusterDataForBoundary c) {
        // Only codes 52 and 66 are handled; for any other code the grid is left as it is.
        switch (preMonitorWindowPosition) {
            // 4屏时候排除 已配置的相关的数据处理
            case 52:
            case 66: {
                // The upper four bits of the layout code are the window count: 52 (0x34, three
                // columns) gives 3 and 66 (0x42, four columns) gives 4.
                int monitorWindowTotalNum = preMonitorWindowPosition >> 4;
                // 累加位置
                int configualWinNum = 0;
                List<int> lfList = new List<int> { 0, 1, 2, 3 };
                // Each counted entry is the local client or one whose third item is true, and its
                // first monitor window index is removed from the free list, so lfList ends with
                // the slots no counted client occupies.
                foreach (var i in c.ClientsInOrder) {
                    // 数据有效
                    if (i.Item3 || i.Item1 == c.Local.ClientId) {
                        configualWinNum++;
                        // 计算后面集群数据
                        if (0 < i.Item2.MonitorWindows.Count) {
                            lfList.Remove(i.Item2.MonitorWindows[0]);
                        }
                    }
                }
                // 如果没有配置相关的显示墙，计算相关的显示配置信息
                if (monitorWindowTotalNum == configualWinNum) {
                    break;
                }
                // 下次同样的处理的时候需要先清除再加
                this._posToMapRect.Clear();
                // PBP显示位置的展示的处理
                _pbpRotationHelper = new PbpRotationHelper(GRID_SIZE);
                _pbpRotationHelper.Setup(preMonitorWindowPosition, preMonitorRotation);
                var calcRects = _pbpRotationHelper.GetRectangleFs();
                int monitorIndex = 0;
                // Example: code 66 with counted clients on windows 0 and 2 leaves lfList {1, 3};
                // slot 0 gets calcRects[0], slot 2 gets calcRects[1], and slots 1 and 3 get no
                // rectangle, so they can't be crossed into.
                for (int i = 0; i < calcRects.Count; i++) {
                    // Free slots are left out. The others keep their slot index as key but take
                    // the computed windows by running count, so the configured ones sit next to
                    // each other.
                    if (lfList.Contains(i)) {
                        continue;
                    }
                    this._posToMapRect.Add(i, calcRects[monitorIndex]);
                    monitorIndex++;
                }
                break;
            }
        }
    }

    public void SetLocalScreen(int localPosition, [NotNull] String localClientId, Rectangle screenBounds) {
        this._localPosition = localPosition;
        this._localClientId = localClientId;
        this._localScreenRect = new Rectangle(screenBounds.Location, screenBounds.Size);
        // The local client also goes into the slot map; GetCell skips it by its position.
        this.SetClientAt(localPosition, localClientId);
    }

    ///构建集群接续顺序
    public void SetClientAt(int position, [NotNull] String clientId) {
        // 判断是否有有效数据，没有则直接退出
        if (0 > position) {
            return;
        }
        // Removing first lets a later call replace the client at a slot instead of throwing on a
        // duplicate key.
        this._posToClientId.Remove(position);
        this._posToClientId.Add(position, clientId);
    }

    // 重建数据根据新的配置重建
    public void ClearClients() {
        // Only slot-to-client entries go; rectangles and the local screen stay, and GetCell
        // crosses nowhere until clients are set again.
        this._posToClientId.Clear();
    }

    public bool IsValid(int screenX, int screenY) {
        // True exactly when the point is outside the local screen; Rectangle.Contains excludes the
        // right and bottom edges, so x = X + Width already counts as outside.
        return !_localScreenRect.Contains(screenX, screenY);
    }
    public BoundaryCheckResult GetCell(int screenX, int screenY) {
        // 越界检查
        if (this._localScreenRect.Width <= 0 || this._localScreenRect.Height <= 0) {
            return this.CreateNotCrossed();
        }

        //本地显示器映射
        if (this._posToMapRect.TryGetValue(this._localPosition, out var mapRect)) {
            // For points outside the local screen the percentages leave [0,1], which carries the
            // point past the local slot into the neighbouring slots. Example: local screen
            // (0,0,1920,1080), local slot (0,0,100,100) and x 1930 give 1930/1920 ≈ 1.005 and gx ≈
            // 100.5, inside a slot that starts at x 100.
            var localPercentX = (float)(screenX - this._localScreenRect.X) / this._localScreenRect.Width;
            var localPercentY = (float)(screenY - this._localScreenRect.Y) / this._localScreenRect.Height;
            float gx = mapRect.X + localPercentX * mapRect.Width;
            float gy = mapRect.Y + localPercentY * mapRect.Height;
            foreach (var kvp in this._posToMapRect) {
                int pos = kvp.Key;
                var rect = kvp.Value;
                // 排除 本机信息
                if (pos == this._localPosition) {
                    continue;
                }
                // 如果命中，返回对应的 ClientId
                if (rect.Contains(gx, gy) && this._posToClientId.ContainsKey(pos)) {
                    return this.CreateCrossed(gx, gy, pos, rect);
                }
            }
        }
        // 没有命中任何显示器区域
        return this.CreateNotCrossed();
    }

    private BoundaryCheckResult CreateNotCrossed() {
        return new BoundaryCheckResult {
            Crossed = false,
        };
    }

    private BoundaryCheckResult CreateCrossed(float screenX, float screenY, int nextPosition, RectangleF s) {
        var result = new BoundaryCheckResult();
        result.Crossed = true;
        result.NewPosition = nextPosition;
        // Coming from GetCell the key is always present, since that slot passed ContainsKey.
        if(this._posToClientId.TryGetValue(nextPosition, out var clientId)) {
            result.NewClientId = clientId;
        }
        // Example: gx 100.5 in a slot at X 100 with width 100 gives StartPercentX 0.005.
        result.StartPercentX = (screenX - s.X) / s.Width;
        result.StartPercentY = (screenY - s.Y) / s.Height;
        return result;
    }

    public override string ToString() {
        string result = $"{StringResources.oa()}{this._localPosition}{StringResources.OS()}{this._localScreenRect.Location}{StringResources.GetString263()}{this._localScreenRect.Size}{StringResources.GetString142()}";
        result += StringResources.oB();
        // Only the slot numbers that have a client are listed, not their ids.
        foreach (var kv in this._posToClientId) {
            result += $"{kv.Key}{StringResources.GetString263()}";
        }
        return result;
    }
}
