using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Where a list's layout pass is: the item it lays out next (group, item, and the kind of item), the
    /// offset it lays it at, which way it goes, and how much room is left to fill.
    /// </summary>
    internal class LayoutState
    {
        public const int LAYOUT_START = -1;
        public const int LAYOUT_END = 1;
        public const int INVALID_LAYOUT = int.MinValue;
        public const int ITEM_DIRECTION_HEAD = -1;
        public const int ITEM_DIRECTION_TAIL = 1;
        public const float SCROLLING_OFFSET_NaN = float.MinValue;

        /// <summary>The offset the next item is laid out at.</summary>
        public float Offset;
        /// <summary>The room left to fill in the layout direction.</summary>
        public float Available;
        /// <summary>How far the list scrolled before this pass (SCROLLING_OFFSET_NaN: not a scroll).</summary>
        public float ScrollingOffset;
        /// <summary>Room to fill beyond the visible area (padding and margin).</summary>
        public float Extra;
        /// <summary>How many items beyond the visible ones are kept laid out.</summary>
        public int CacheSize;
        public int LayoutDirection = LAYOUT_END;
        public int ItemDirection = ITEM_DIRECTION_TAIL;
        public int CurrentGroupIndex;
        public int CurrentItemIndex;
        /// <summary>The kind of the next item (ScrollableItem.Type).</summary>
        public int CurrentItemType;
        /// <summary>Whether the pass moves the views, or only works out where they go.</summary>
        public bool ApplyPosition = true;
    }

    /// <summary>The item a list's layout starts from, and where.</summary>
    internal class AnchorInfo
    {
        public int GroupIndex;
        public int ItemIndex;
        /// <summary>The anchor item's kind (ScrollableItem.Type).</summary>
        public int ItemType;
        /// <summary>Where the anchor item starts (or ends, when laid out from the end).</summary>
        public float Coordinate;
        /// <summary>A correction to add to the coordinate.</summary>
        public float offset;
        public bool LayoutFromEnd;

        public void Reset()
        {
            GroupIndex = 0;
            ItemIndex = 0;
            ItemType = 0;
            Coordinate = 0;
            offset = 0;
            LayoutFromEnd = false;
        }
    }

    /// <summary>What laying out one item gave: the room it took, and whether the list ran out of items.</summary>
    internal class LayoutChunkResult
    {
        public float Consumed;
        public bool Finished;
        public bool IgnoreConsumed;
        public bool Focusable;

        public void ResetInternal()
        {
            Consumed = 0;
            Finished = false;
            IgnoreConsumed = false;
            Focusable = false;
        }
    }

    /// <summary>Whether a list's focus is about to leave it, and by which key direction (-1: none).</summary>
    internal class FocusInfo
    {
        public bool FocusPendingLost { get; private set; }

        public int KeyDirection { get; private set; } = -1;

        public void UpdateFocusInfo(bool focusPendingLost, int keyDirection)
        {
            FocusPendingLost = focusPendingLost;
            KeyDirection = keyDirection;
        }

        public void Reset()
        {
            FocusPendingLost = false;
            KeyDirection = -1;
        }
    }

    /// <summary>
    /// Moves a list's group titles with the focus: with the "Push" motion a title goes to its new
    /// place (in) or back to its own (out); with any other motion the titles stay.
    /// </summary>
    internal class GroupTitleAnimation : IDisposable
    {
        private FluxAnimationPlayer player = new FluxAnimationPlayer(MotionTypes.Basic_01);

        public void ConfigureAnimation(View title, string motionType, bool motionIn, float positionY, bool reset)
        {
            if (player == null || title == null)
            {
                return;
            }
            if (reset)
            {
                player.Reset(FluxAnimationPlayer.EndActions.StopFinal);
            }
            if (motionType == "Push")
            {
                player.AnimateTo(title, "PositionY", positionY);
            }
        }

        public void Play(bool configured)
        {
            if (configured)
            {
                player?.Play();
            }
        }

        public void Stop()
        {
            player?.Stop(FluxAnimationPlayer.EndActions.StopFinal);
        }

        public void Dispose()
        {
            player?.Dispose();
            player = null;
        }
    }

    /// <summary>
    /// The arrows beside an item that is being moved in a list: the range it may move in (a group's
    /// items from editItemIndex1 to editItemIndex2), where it came from and where it is now.
    /// </summary>
    internal class ArrowManager : IDisposable
    {
        private FrameImageBox leftArrow;
        private FrameImageBox rightArrow;

        public int editGroupIndex = -1;
        public int editItemIndex = -1;
        public int editItemIndex1 = -1;
        public int editItemIndex2 = -1;
        public int editFromItemIndex = -1;
        public int editToItemIndex = -1;

        public ArrowManager(FrameImageBox leftArrow, FrameImageBox rightArrow)
        {
            this.leftArrow = leftArrow;
            this.rightArrow = rightArrow;
            leftArrow?.Hide();
            rightArrow?.Hide();
        }

        public void SetEditableRange(int groupIndex, int itemIndex1, int itemIndex2)
        {
            editGroupIndex = groupIndex;
            editItemIndex1 = Math.Min(itemIndex1, itemIndex2);
            editItemIndex2 = Math.Max(itemIndex1, itemIndex2);
        }

        /// <summary>Puts the arrows on the item's sides.</summary>
        public void UpdatePosition(ScrollableItem item)
        {
            var view = item?.ItemView;
            if (view == null)
            {
                return;
            }
            foreach (var arrow in new[] { leftArrow, rightArrow })
            {
                if (arrow != null && arrow.GetParent() != view)
                {
                    view.Add(arrow);
                }
            }
            if (leftArrow != null)
            {
                leftArrow.ParentOrigin = Tizen.NUI.ParentOrigin.CenterLeft;
                leftArrow.PivotPoint = Tizen.NUI.PivotPoint.CenterRight;
                leftArrow.PositionUsesPivotPoint = true;
            }
            if (rightArrow != null)
            {
                rightArrow.ParentOrigin = Tizen.NUI.ParentOrigin.CenterRight;
                rightArrow.PivotPoint = Tizen.NUI.PivotPoint.CenterLeft;
                rightArrow.PositionUsesPivotPoint = true;
            }
        }

        /// <summary>Shows the arrow of each side the item can still move to.</summary>
        public void UpdateMovingArrows(ScrollableItem item, int destItemIndex, int itemCount, bool rtl)
        {
            editItemIndex = destItemIndex;
            int first = editItemIndex1 < 0 ? 0 : editItemIndex1;
            int last = editItemIndex2 < 0 ? itemCount - 1 : Math.Min(editItemIndex2, itemCount - 1);
            bool canGoBack = destItemIndex > first;
            bool canGoOn = destItemIndex < last;
            ShowArrow(rtl ? rightArrow : leftArrow, canGoBack);
            ShowArrow(rtl ? leftArrow : rightArrow, canGoOn);
        }

        /// <summary>Ends moving: the arrows go, and the range and indexes are forgotten.</summary>
        public void Reset(ScrollableItem item)
        {
            leftArrow?.Unparent();
            leftArrow?.Hide();
            rightArrow?.Unparent();
            rightArrow?.Hide();
            editGroupIndex = -1;
            editItemIndex = -1;
            editItemIndex1 = -1;
            editItemIndex2 = -1;
            editFromItemIndex = -1;
            editToItemIndex = -1;
        }

        public void Dispose()
        {
            DestroyUtility.DestroyView(ref leftArrow);
            DestroyUtility.DestroyView(ref rightArrow);
        }

        private static void ShowArrow(FrameImageBox arrow, bool show)
        {
            if (arrow == null)
            {
                return;
            }
            if (show)
            {
                arrow.Show();
            }
            else
            {
                arrow.Hide();
            }
        }
    }

    /// <summary>A line between a list's items or groups (the preset names its direction).</summary>
    public class Divider : Component
    {
        public Divider(string preset) : base(preset, null)
        {
        }

        /// <summary>The colour of the line.</summary>
        public Color MainColor
        {
            get => BackgroundColor;
            set => BackgroundColor = value;
        }
    }

    /// <summary>
    /// The root of a view tree on a layer: it is put on the layer, takes the window's size, and lays
    /// out what it holds (by its alignment).
    /// </summary>
    public class RootLayout : Layout
    {
        public RootLayout(Layer layer) : base(LayoutTypes.Frame)
        {
            UnitSize = TVWindow.GetWindowUnitSize(Window.Instance);
            layer?.Add(this);
        }

        public RootLayout(Layer layer, LayoutTypes type) : this(layer)
        {
            Type = type;
        }
    }

    /// <summary>A disposable object of the toolkit that holds no view: Dispose(DisposeTypes) releases what it holds.</summary>
    internal abstract class NUIDisposable : IDisposable
    {
        protected bool disposed = false;

        public void Dispose()
        {
            Dispose(DisposeTypes.Explicit);
            disposed = true;
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(DisposeTypes type)
        {
        }
    }
}
