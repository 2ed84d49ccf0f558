/*
 * Hosts a WPF grid of child video items whose layout is chosen by ps.mode, and lets the user
 * reorder the inputs shown in them by swapping entries of a private copy of the input array.
 * initUIComponent clears the grid and calls one layout builder. That builder adds rows or columns,
 * creates items that are all passed the same array, and subscribes each item's onDelegate to
 * onChildDelegate. Children call back through onChildDelegate with MessageObject jobs: a focus
 * change clears focus on sibling items, and an input change swaps two array entries, rebuilds the
 * whole grid and raises onPxPInputChange. Two further jobs are queries that return the focused
 * index or vp. Each size change stores the rendered size in vp, so children can read it through a
 * query.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DorreTia;
using DorreTia.Communication;
using DorreTia.Utility;

namespace DDM2._0_UX.UI.UIComponent
{
  /// <summary>
  /// VideoSwapContent.xaml the interaction logic
  /// </summary>
  public partial class VideoSwapContent : UserControl
  {
    /// <summary>
    /// Read for mode and PIPPosition when choosing the layout, and passed unchanged to every child
    /// item.
    /// </summary>
    private PIPPBPStructure ps = null;
    /// <summary>
    /// Every layout passes this same reference to its children, and a swap writes to it before the
    /// grid is rebuilt.
    /// </summary>
    private int[] inputPxP = null;
    /// <summary>
    /// Receives the control's actual size and any special scale factors, and is returned as-is to
    /// children that ask with VIDEO_SWAP_GET_WHSF.
    /// </summary>
    private VideoSwapContentViewParams vp = new VideoSwapContentViewParams();
    /// <summary>
    /// Time of the last accepted input swap. Starting at DateTime.MinValue makes the first swap
    /// always pass the delay check, because the gap from MinValue is far larger than any configured
    /// delay.
    /// </summary>
    private DateTime onPxPInputChangeLastInvoked = DateTime.MinValue;

    /// <summary>
    /// Receives the two swapped slot indices; the int a handler returns is ignored by this class.
    /// </summary>
    internal delegate int PxPInputChangeHandler(int s1, int s2);
    /// <summary>
    /// Raised after each accepted swap, once the grid has been rebuilt from the swapped array.
    /// </summary>
    internal event PxPInputChangeHandler onPxPInputChange;

    /// <summary> 
    /// Constructor
    /// </summary>
    public VideoSwapContent(PIPPBPStructure ps, int[] inputPxP)
    {
      this.ps = ps;
      // Array.Clone gives a separate int array, so later swaps stay local to this control and
      // never change the caller's array.
      this.inputPxP = (int[])inputPxP.Clone();
      InitializeComponent();
    }

    protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
    {
      // The new actual size is stored before the base handling runs; children read it back through
      // VIDEO_SWAP_GET_WHSF.
      vp.SetWidthHeight(this.ActualWidth, this.ActualHeight);
      base.OnRenderSizeChanged(sizeInfo);
    }

    /// <summary>
    /// Index last reported by a child's focus change. It starts at 0 and is not reset when the grid
    /// is rebuilt, so after a swap it still names the slot that was focused before.
    /// </summary>
    int iCurrentFocusIndex = 0;
    private void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
      // Loaded can fire more than once for a control; each time the grid is rebuilt from scratch
      // because initUIComponent clears it first.
      init();
    }

    /// <summary>
    /// Only forwards to vp and does not rebuild the grid, so children see the new factors when they
    /// next read vp.
    /// </summary>
    internal void setSpecialScaleFactor(double sfWidth, double sfHeight)
    {
      vp.setSpecialScaleFactor(sfWidth, sfHeight);
    }

    internal void init()
    {
      initUIComponent();
    }

    private void initUIComponent()
    {
      // All three collections must be cleared because the layout is rebuilt after every swap;
      // without this, children and row or column definitions from the previous build would pile
      // up. A mode with no case below, such as 48, leaves the grid empty.
      grid.Children.Clear();
      grid.ColumnDefinitions.Clear();
      grid.RowDefinitions.Clear();
      // Modes that share a case share a builder. The numbers passed to the split builders are star
      // weights, so 1,1 and 25,75 only set proportions, not pixels.
      switch (ps.mode)
      {
        case 33:
        case 34:
          initPIP(ps, inputPxP);
          break;

        case 35:
        case 36:
          initPBP2hSplit(inputPxP, 1, 1);
          break;

        case 37:
          initPBP2hSplit(inputPxP, 3, 7);
          break;

        case 38:
          initPBP2hSplit(inputPxP, 7, 3);
          break;

        case 39:
          initPBP2hSplit(inputPxP, 2, 8);
          break;

        case 40:
          initPBP2hSplit(inputPxP, 8, 2);
          break;

        case 41:
          initPBP2hSplit(inputPxP, 25, 75);
          break;

        case 42:
          initPBP2hSplit(inputPxP, 75, 25);
          break;

        case 43:
          initPBP2hSplit(inputPxP, 26, 74);
          break;

        case 44:
          initPBP2hSplit(inputPxP, 74, 26);
          break;

        case 45:
          initPBP2hSplit(inputPxP, 33, 67);
          break;

        case 46:
          initPBP2hSplit(inputPxP, 67, 33);
          break;

        case 47:
          initPBP2vSplit(inputPxP, 1, 1);
          break;

        case 49:
        case 50:
        case 51:
        case 53:
          initPBP3(ps, inputPxP);
          break;

        case 52:
          initPBP3hSplit(inputPxP, 1, 1, 1);
          break;

        case 65:
          initPBP0x41(inputPxP);
          break;

        case 66:
          initPBP4hSplit(inputPxP, 1, 1, 1, 1);
          break;
      }
    }

    private void initPIP(PIPPBPStructure ps, int[] inputPxP)
    {
      // The main item is added first and the sub item after it, so the sub item is drawn above the
      // main one. With no row or column definitions, both share the grid's single cell.
      VideoSwapContentGridItemPIPMain picMain = new VideoSwapContentGridItemPIPMain(ps, inputPxP);
      picMain.onDelegate += new VideoSwapContentGridItemPIPMain.onDelegateHandler(onChildDelegate);
      grid.Children.Add(picMain);

      VideoSwapContentGridItemPIPSub picSub = new VideoSwapContentGridItemPIPSub(ps, inputPxP);
      picSub.onDelegate += new VideoSwapContentGridItemPIPSub.onDelegateHandler(onChildDelegate);
      // A PIPPosition value not listed here leaves the sub item with its default alignments.
      switch (ps.PIPPosition)
      {
        case PIPPosition.PositionTopLeft:
          picSub.VerticalAlignment = VerticalAlignment.Top;
          picSub.HorizontalAlignment = HorizontalAlignment.Left;
          break;

        case PIPPosition.PositionBottomLeft:
          picSub.VerticalAlignment = VerticalAlignment.Bottom;
          picSub.HorizontalAlignment = HorizontalAlignment.Left;
          break;

        case PIPPosition.PositionBottomRight:
          picSub.VerticalAlignment = VerticalAlignment.Bottom;
          picSub.HorizontalAlignment = HorizontalAlignment.Right;
          break;

        case PIPPosition.PositionTopRight:
          picSub.VerticalAlignment = VerticalAlignment.Top;
          picSub.HorizontalAlignment = HorizontalAlignment.Right;
          break;
      }
      grid.Children.Add(picSub);
    }

    /// <summary>
    /// Single callback for every child. It returns a boxed int.MinValue unless the job is a query:
    /// VIDEO_SWAP_GET_INPUT returns the focused index and VIDEO_SWAP_GET_WHSF returns vp. Unknown
    /// jobs and accepted or dropped swaps also return int.MinValue.
    /// </summary>
    private object onChildDelegate(MessageObject mo)
    {
      object o = int.MinValue;
      switch (mo.job)
      {
        case TargetJob.VIDEO_SWAP_FOCUS_CHANGED:
          // Stored before siblings are cleared, so a following VIDEO_SWAP_GET_INPUT sees the new
          // index.
          iCurrentFocusIndex = mo.param1;

          // Each branch clears focus on every other item but the sender. Items of the sender's own
          // type are told apart by index, and the paired type in the PIP and PBP3 layouts is
          // always cleared.
          if (mo.obj is VideoSwapContentGridItem)
          {
            VideoSwapContentGridItem card = mo.obj as VideoSwapContentGridItem;
            UIElementCollection uics = grid.Children;
            foreach (UIElement uie in uics)
            {
              if ((uie is VideoSwapContentGridItem))
              {
                VideoSwapContentGridItem card2 = (uie as VideoSwapContentGridItem);
                // Matched by index rather than by reference, so two items sharing an index would
                // both keep focus.
                if (card.index != card2.index)
                {
                  card2.Grid_LostFocus();
                }
              }
            }
          }
          else if (mo.obj is VideoSwapContentGridItemPIPMain)
          {
            UIElementCollection uics = grid.Children;
            foreach (UIElement uie in uics)
            {
              if ((uie is VideoSwapContentGridItemPIPSub))
              {
                VideoSwapContentGridItemPIPSub card2 = (uie as VideoSwapContentGridItemPIPSub);
                card2.Grid_LostFocus();
              }
            }
          }
          else if (mo.obj is VideoSwapContentGridItemPIPSub)
          {
            UIElementCollection uics = grid.Children;
            foreach (UIElement uie in uics)
            {
              if ((uie is VideoSwapContentGridItemPIPMain))
              {
                VideoSwapContentGridItemPIPMain card2 = (uie as VideoSwapContentGridItemPIPMain);
                card2.Grid_LostFocus();
              }
            }
          }
          else if (mo.obj is VideoSwapContentGridItemPBP3Half)
          {
            UIElementCollection uics = grid.Children;
            foreach (UIElement uie in uics)
            {
              if ((uie is VideoSwapContentGridItemPBP3Split))
              {
                VideoSwapContentGridItemPBP3Split picSplit = (uie as VideoSwapContentGridItemPBP3Split);
                picSplit.Grid_LostFocus();
              }
            }
          }
          else if (mo.obj is VideoSwapContentGridItemPBP3Split)
          {
            UIElementCollection uics = grid.Children;
            VideoSwapContentGridItemPBP3Split card = mo.obj as VideoSwapContentGridItemPBP3Split;
            foreach (UIElement uie in uics)
            {
              if ((uie is VideoSwapContentGridItemPBP3Split))
              {
                VideoSwapContentGridItemPBP3Split card2 = (uie as VideoSwapContentGridItemPBP3Split);
                // Split items carry indices 1 and 2 from initPBP3, so this comparison spares only
                // the sender itself.
                if (card.index != card2.index)
                {
                  card2.Grid_LostFocus();
                }
              }
              else if (uie is VideoSwapContentGridItemPBP3Half)
              {
                VideoSwapContentGridItemPBP3Half picHalf = (uie as VideoSwapContentGridItemPBP3Half);
                picHalf.Grid_LostFocus();
              }
            }
          }
          break;

        case TargetJob.VIDEO_SWAP_INPUT_CHANGED:
          // 判断2个 event 调用的间隔时间

          if (DateTime.Now - onPxPInputChangeLastInvoked <= DDMConfig.VideoSwapInvokeDelay)
          {
            Logger.LogLine(LogLevel.INFORMATION, string.Format("{0} {1} DateTime.Now({2}) - onPxPInputChangeLastInvoked({3}) <= DDMConfig.VideoSwapInvokeDelay({4})", GetType().Name,
              System.Reflection.MethodBase.GetCurrentMethod().Name, DateTime.Now, onPxPInputChangeLastInvoked, DDMConfig.VideoSwapInvokeDelay));
            return o;
          }
          onPxPInputChangeLastInvoked = DateTime.Now;

          // 交换
          int i1 = mo.param1;
          int i2 = mo.param2;
          int temp = inputPxP[i1];
          inputPxP[i1] = inputPxP[i2];
          inputPxP[i2] = temp;

          // Rebuilding recreates every child from the swapped array, including the item that sent
          // this message; listeners are told only after the new grid exists.
          initUIComponent();
          onPxPInputChange(i1, i2);
          break;
        case TargetJob.VIDEO_SWAP_GET_INPUT:
          o = iCurrentFocusIndex;
          break;
        case TargetJob.VIDEO_SWAP_GET_WHSF:
          o = vp;
          break;
      }
      return o;
    }

    /// <summary>
    /// Builds two star columns holding items 0 and 1. Each item gets a four-flag edges array: the
    /// left item sets only the third flag and the right item only the first.
    /// </summary>
    private void initPBP2hSplit(int[] inputPxP, int Col1Ratio, int Col2Ratio)
    {
      // 设置横向划分的所有柱子
      ColumnDefinition c = null;
      c = new ColumnDefinition();
      // Example: at an ActualWidth of 1000, weights 3 and 7 give columns of 300 and 700.
      c.Width = new GridLength(Col1Ratio, GridUnitType.Star);
      grid.ColumnDefinitions.Add(c);
      c = new ColumnDefinition();
      c.Width = new GridLength(Col2Ratio, GridUnitType.Star);
      grid.ColumnDefinitions.Add(c);

      // 创建2个GridItem（用于容纳图片），加入到Grid中
      VideoSwapContentGridItem item = null;
      item = new VideoSwapContentGridItem(ps, 0, inputPxP, new bool[] { false, false, true, false });
      item.onDelegate += new VideoSwapContentGridItem.onDelegateHandler(onChildDelegate);
      Grid.SetColumn(item, 0);
      grid.Children.Add(item);

      item = new VideoSwapContentGridItem(ps, 1, inputPxP, new bool[] { true, false, false, false });
      item.onDelegate += new VideoSwapContentGridItem.onDelegateHandler(onChildDelegate);
      Grid.SetColumn(item, 1);
      grid.Children.Add(item);
    }

    /// <summary>
    /// Same pattern as initPBP2hSplit, but the two star weights size rows. The top item sets only
    /// the fourth flag and the bottom item only the second.
    /// </summary>
    private void initPBP2vSplit(int[] inputPxP, int Col1Ratio, int Col2Ratio)
    {
      // 设置纵向划分的所有行
      RowDefinition c = null;
      c = new RowDefinition();
      c.Height = new GridLength(Col1Ratio, GridUnitType.Star);
      grid.RowDefinitions.Add(c);
      c = new RowDefinition();
      c.Height = new GridLength(Col2Ratio, GridUnitType.Star);
      grid.RowDefinitions.Add(c);

      // 创建2个GridItem（用于容纳图片），加入到Grid中
      VideoSwapContentGridItem item = null;
      item = new VideoSwapContentGridItem(ps, 0, inputPxP, new bool[] { false, false, false, true });
      item.onDelegate += new VideoSwapContentGridItem.onDelegateHandler(onChildDelegate);
      Grid.SetRow(item, 0);
      grid.Children.Add(item);

      item = new VideoSwapContentGridItem(ps, 1, inputPxP, new bool[] { false, true, false, false });
      item.onDelegate += new VideoSwapContentGridItem.onDelegateHandler(onChildDelegate);
      Grid.SetRow(item, 1);
      grid.Children.Add(item);
    }

    /// <summary>
    /// Builds an equal 2x2 star grid in which pic1 spans two cells and pic2 and pic3 fill the other
    /// two. Items are created with index int.MinValue and get their real index and placement in the
    /// mode switch; the two split items also get their edges there.
    /// </summary>
    private void initPBP3(PIPPBPStructure ps, int[] inputPxP)
    {
      // 设置横向划分的所有柱子
      ColumnDefinition c = null;
      c = new ColumnDefinition();
      c.Width = new GridLength(1, GridUnitType.Star);
      grid.ColumnDefinitions.Add(c);
      c = new ColumnDefinition();
      c.Width = new GridLength(1, GridUnitType.Star);
      grid.ColumnDefinitions.Add(c);

      // 设置纵向划分的所有行
      RowDefinition r = null;
      r = new RowDefinition();
      r.Height = new GridLength(1, GridUnitType.Star);
      grid.RowDefinitions.Add(r);
      r = new RowDefinition();
      r.Height = new GridLength(1, GridUnitType.Star);
      grid.RowDefinitions.Add(r);

      // 初始化3个控件
      // half是占所有画面的一半的控件
      VideoSwapContentGridItemPBP3Half pic1 = new VideoSwapContentGridItemPBP3Half(ps, int.MinValue, inputPxP);
      pic1.onDelegate += new VideoSwapContentGridItemPBP3Half.onDelegateHandler(onChildDelegate);
      // 剩下的另一半，分为2个quad
      VideoSwapContentGridItemPBP3Split pic2 = new VideoSwapContentGridItemPBP3Split(ps, int.MinValue, inputPxP);
      VideoSwapContentGridItemPBP3Split pic3 = new VideoSwapContentGridItemPBP3Split(ps, int.MinValue, inputPxP);
      pic2.onDelegate += new VideoSwapContentGridItemPBP3Split.onDelegateHandler(onChildDelegate);
      pic3.onDelegate += new VideoSwapContentGridItemPBP3Split.onDelegateHandler(onChildDelegate);

      // 一个半，另一半分为2个
      switch (ps.mode)
      {
        case 49:
          pic1.index = 0;
          pic2.index = 1;
          pic2.edges = new bool[] { true, false, false, true };
          pic3.index = 2;
          pic3.edges = new bool[] { true, true, false, false };

          Grid.SetColumn(pic1, 0);
          Grid.SetRow(pic1, 0);
          Grid.SetRowSpan(pic1, 2);
          Grid.SetColumn(pic2, 1);
          Grid.SetRow(pic2, 0);
          Grid.SetColumn(pic3, 1);
          Grid.SetRow(pic3, 1);
          break;

        case 50:
          pic1.index = 0;
          pic2.index = 2;
          pic2.edges = new bool[] { false, false, true, true };
          pic3.index = 1;
          pic3.edges = new bool[] { false, true, true, false };

          Grid.SetColumn(pic1, 1);
          Grid.SetRow(pic1, 0);
          Grid.SetRowSpan(pic1, 2);
          Grid.SetColumn(pic2, 0);
          Grid.SetRow(pic2, 0);
          Grid.SetColumn(pic3, 0);
          Grid.SetRow(pic3, 1);
          break;

        case 51:
          pic1.index = 0;
          pic2.index = 1;
          pic2.edges = new bool[] { true, true, false, false };
          pic3.index = 2;
          pic3.edges = new bool[] { false, true, true, false };

          Grid.SetColumn(pic1, 0);
          Grid.SetRow(pic1, 0);
          Grid.SetColumnSpan(pic1, 2);
          Grid.SetColumn(pic2, 1);
          Grid.SetRow(pic2, 1);
          Grid.SetColumn(pic3, 0);
          Grid.SetRow(pic3, 1);
          break;

        case 53:
          pic1.index = 0;
          pic2.index = 1;
          pic2.edges = new bool[] { false, false, true, true };
          pic3.index = 2;
          pic3.edges = new bool[] { true, false, false, true };

          Grid.SetColumn(pic1, 0);
          Grid.SetRow(pic1, 1);
          Grid.SetColumnSpan(pic1, 2);
          Grid.SetColumn(pic2, 0);
          Grid.SetRow(pic2, 0);
          Grid.SetColumn(pic3, 1);
          Grid.SetRow(pic3, 0);
          break;
      }
      // Children are added only after the switch, so each already carries its final index and grid
      // position when it enters the grid.
      grid.Children.Add(pic1);
      grid.Children.Add(pic2);
      grid.Children.Add(pic3);
    }

    /// <summary>
    /// Three star columns with indices 0 to 2 from left to right. The middle item sets both the
    /// first and third flags, and each outer item sets only one of them.
    /// </summary>
    private void initPBP3hSplit(int[] inputPxP, int Col1Ratio, int Col2Ratio, int Col3Ratio)
    {
      // 设置横向划分的所有柱子
      ColumnDefinition c = null;
      c = new ColumnDefinition();
      c.Width = new GridLength(Col1Ratio, GridUnitType.Star);
      grid.ColumnDefinitions.Add(c);
      c = new ColumnDefinition();
      c.Width = new GridLength(Col2Ratio, GridUnitType.Star);
      grid.ColumnDefinitions.Add(c);
      c = new ColumnDefinition();
      c.Width = new GridLength(Col3Ratio, GridUnitType.Star);
      grid.ColumnDefinitions.Add(c);

      // 创建3个GridItem（用于容纳图片），加入到Grid中
      VideoSwapContentGridItem item = null;
      item = new VideoSwapContentGridItem(ps, 0, inputPxP, new bool[] { false, false, true, false });
      item.onDelegate += new VideoSwapContentGridItem.onDelegateHandler(onChildDelegate);
      Grid.SetColumn(item, 0);
      grid.Children.Add(item);

      item = new VideoSwapContentGridItem(ps, 1, inputPxP, new bool[] { true, false, true, false });
      item.onDelegate += new VideoSwapContentGridItem.onDelegateHandler(onChildDelegate);
      Grid.SetColumn(item, 1);
      grid.Children.Add(item);

      item = new VideoSwapContentGridItem(ps, 2, inputPxP, new bool[] { true, false, false, false });
      item.onDelegate += new VideoSwapContentGridItem.onDelegateHandler(onChildDelegate);
      Grid.SetColumn(item, 2);
      grid.Children.Add(item);
    }

    /// <summary>
    /// Fixed equal 2x2 grid whose four items are indexed clockwise from top left: 0 top left, 1 top
    /// right, 2 bottom right and 3 bottom left.
    /// </summary>
    private void initPBP0x41(int[] inputPxP)
    {
      // 设置横向划分的所有柱子
      ColumnDefinition c = null;
      c = new ColumnDefinition();
      c.Width = new GridLength(1, GridUnitType.Star);
      grid.ColumnDefinitions.Add(c);
      c = new ColumnDefinition();
      c.Width = new GridLength(1, GridUnitType.Star);
      grid.ColumnDefinitions.Add(c);

      // 设置纵向划分的所有行
      RowDefinition r = null;
      r = new RowDefinition();
      r.Height = new GridLength(1, GridUnitType.Star);
      grid.RowDefinitions.Add(r);
      r = new RowDefinition();
      r.Height = new GridLength(1, GridUnitType.Star);
      grid.RowDefinitions.Add(r);

      // 初始化4个控件
      VideoSwapContentGridItem pic1 = null;
      pic1 = new VideoSwapContentGridItem(ps, 0, inputPxP, new bool[] { false, false, true, true });
      pic1.onDelegate += new VideoSwapContentGridItem.onDelegateHandler(onChildDelegate);
      Grid.SetColumn(pic1, 0);
      Grid.SetRow(pic1, 0);
      grid.Children.Add(pic1);

      pic1 = new VideoSwapContentGridItem(ps, 1, inputPxP, new bool[] { true, false, false, true });
      pic1.onDelegate += new VideoSwapContentGridItem.onDelegateHandler(onChildDelegate);
      Grid.SetColumn(pic1, 1);
      Grid.SetRow(pic1, 0);
      grid.Children.Add(pic1);

      pic1 = new VideoSwapContentGridItem(ps, 2, inputPxP, new bool[] { true, true, false, false });
      pic1.onDelegate += new VideoSwapContentGridItem.onDelegateHandler(onChildDelegate);
      Grid.SetColumn(pic1, 1);
      Grid.SetRow(pic1, 1);
      grid.Children.Add(pic1);

      pic1 = new VideoSwapContentGridItem(ps, 3, inputPxP, new bool[] { false, true, true, false });
      pic1.onDelegate += new VideoSwapContentGridItem.onDelegateHandler(onChildDelegate);
      Grid.SetColumn(pic1, 0);
      Grid.SetRow(pic1, 1);
      grid.Children.Add(pic1);
    }

    /// <summary>
    /// Four star columns with indices 0 to 3 from left to right. The only call, for mode 66, passes
    /// 1,1,1,1, which gives equal quarters, e.g. 250 each at a width of 1000.
    /// </summary>
    private void initPBP4hSplit(int[] inputPxP, int Col1Ratio, int Col2Ratio, int Col3Ratio, int Col4Ratio)
    {
      // 设置横向划分的所有柱子
      ColumnDefinition c = null;
      c = new ColumnDefinition();
      c.Width = new GridLength(Col1Ratio, GridUnitType.Star);
      grid.ColumnDefinitions.Add(c);
      c = new ColumnDefinition();
      c.Width = new GridLength(Col2Ratio, GridUnitType.Star);
      grid.ColumnDefinitions.Add(c);
      c = new ColumnDefinition();
      c.Width = new GridLength(Col3Ratio, GridUnitType.Star);
      grid.ColumnDefinitions.Add(c);
      c = new ColumnDefinition();
      c.Width = new GridLength(Col4Ratio, GridUnitType.Star);
      grid.ColumnDefinitions.Add(c);

      // 创建4个GridItem（用于容纳图片），加入到Grid中
      VideoSwapContentGridItem item = null;
      item = new VideoSwapContentGridItem(ps, 0, inputPxP, new bool[] { false, false, true, false });
      item.onDelegate += new VideoSwapContentGridItem.onDelegateHandler(onChildDelegate);
      Grid.SetColumn(item, 0);
      grid.Children.Add(item);

      item = new VideoSwapContentGridItem(ps, 1, inputPxP, new bool[] { true, false, true, false });
      item.onDelegate += new VideoSwapContentGridItem.onDelegateHandler(onChildDelegate);
      Grid.SetColumn(item, 1);
      grid.Children.Add(item);

      item = new VideoSwapContentGridItem(ps, 2, inputPxP, new bool[] { true, false, true, false });
      item.onDelegate += new VideoSwapContentGridItem.onDelegateHandler(onChildDelegate);
      Grid.SetColumn(item, 2);
      grid.Children.Add(item);

      item = new VideoSwapContentGridItem(ps, 3, inputPxP, new bool[] { true, false, false, false });
      item.onDelegate += new VideoSwapContentGridItem.onDelegateHandler(onChildDelegate);
      Grid.SetColumn(item, 3);
      grid.Children.Add(item);
    }
  }
}
