/*
 * Wraps a NUI GridView as a bindable, command-driven TV grid. Key events go through onKeyEvent:
 * arrow keys move focus inside the grid, and Return turns the focused group and item indexes into
 * a GridViewCmdArgs passed to a bound click command. When a long-press command is bound, Return is
 * timed instead. A one-second timer fires the long-press command, and the key-up fires the click
 * only if the timer has not fired first. The flags bLongPressEvent and bDownEventMathed link the
 * down and up of one press. Data arrives through BindData, which is given UpdateProperty as its
 * callback and copies a ViewModel list into the grid's bridge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.NUI;

namespace Tizen.TV.Service.SAF
{
    /// <summary>
    /// Carries the focused position of a click or long press to the command. GroupIndex and
    /// FocusGroupIndex read the same field, and ItemIndex and FocusItemIndex read the same field.
    /// </summary>
    public class GridViewCmdArgs
    {
        int focusGroupIndex;
        int focusItemIndex;

        public GridViewCmdArgs(int GroupIndex, int ItemIndex)
        {
            focusGroupIndex = GroupIndex;
            focusItemIndex = ItemIndex;
        }
        public int GroupIndex
        {
            get
            {
                return focusGroupIndex;
            }
        }
        public int ItemIndex
        {
            get
            {
                return focusItemIndex;
            }
        }
        public int FocusItemIndex
        {
            get { return focusItemIndex; }
        }
        public int FocusGroupIndex
        {
            get { return focusGroupIndex; }
        }
    }

    public class SAFGridView : GridView, IBinder
    {
        public enum BindPropertyType
        {
            Min = -1,

            /// 数据类型 List<object>
            DATA_LIST = 0,

            Max = 1,
        }

        /// <summary>
        /// Replaced by each BindCommand call. Both click paths in onKeyEvent test it for null
        /// before executing it.
        /// </summary>
        DelegateCommand itemClickCommand
        {
            get;
            set;
        }
        BindData bindData = null;
        private DelegateCommand itemLongClickCommand = null;
        /// <summary>
        /// Set only by BindLongPressCommand. Once true, every Return key goes down the timed branch
        /// of onKeyEvent rather than the plain Down-key switch.
        /// </summary>
        private bool bNeedLongPress = false;
        /// <summary>
        /// True once TimerTick has fired the long-press command. It makes the following key-up be
        /// swallowed rather than counted as a click.
        /// </summary>
        private bool bLongPressEvent = false;
        /// <summary>
        /// Marks that the Return key-down happened while this grid had focus, so a lone key-up
        /// arriving from another widget is not taken as a click.
        /// </summary>
        private bool bDownEventMathed = false;
        /// <summary>
        /// Non-null only while a long press is being timed. removeTimer is the single place that
        /// stops it and clears it.
        /// </summary>
        private Timer timer = null;

        public SAFGridView(Attributes attrs = null) : base(attrs)
        {
            KeyEvent += onKeyEvent;
            FocusLost += onFocusLost;
            bindData = new BindData(UpdateProperty);
        }

        /// <summary>
        /// Unlike the other constructor, this one also subscribes to GridEvent, so only grids built
        /// from a style get the RefocusOut handling in onGridEvent.
        /// </summary>
        public SAFGridView(string style) : base(style)
        {
            KeyEvent += onKeyEvent;
            GridEvent += onGridEvent;
            FocusLost += onFocusLost;
            bindData = new BindData(UpdateProperty);
        }

        protected override void Dispose(DisposeTypes type)
        {
            SAFLogger.Log("SAFGridView dispose function in");
            // Repeated Dispose calls return early, so bindData and the handlers are released only
            // once.
            if (disposed)
            {
                return;
            }

            // bindData is disposed only on an explicit dispose. The pending timer and the key and
            // focus handlers are removed on either kind.
            if (type == DisposeTypes.Explicit)
            {
                //Called by User
                //Release your own managed resources here.
                //You should release all of your own disposable objects here.
                bindData.Dispose();
                bindData = null;
            }
            removeTimer();

            //Remove callbacks which has been registered before
            KeyEvent -= onKeyEvent;
            FocusLost -= onFocusLost;
            // You must call base.Dispose(type) just before exit.
            base.Dispose(type);
            SAFLogger.Log("SAFGridView dispose function out");
        }

        void onItemClicked(object sender, CommandEventArgs e)
        {
            SAFLogger.Log("list item clicked ");
            if (itemClickCommand != null)
            {
                SAFLogger.Log("itemClickCommand is not null ");
                // The cast gives null when the parameter is not a GridViewCmdArgs, which is why
                // the log uses ?. before passing the original event args on unchanged.
                GridViewCmdArgs cmdArgs = e.Parameter as GridViewCmdArgs;
                SAFLogger.Log("itemClickCommand args.focusGroupItem = " + cmdArgs?.FocusGroupIndex + ", args.focusIndexItem = " + cmdArgs?.FocusItemIndex);
                itemClickCommand.Execute(sender, e);
            }
            else
            {
                SAFLogger.Log("list item clicked is null, do nothing");
            }
        }

        public void BindCommand(DelegateCommand cmd)
        {
            itemClickCommand = cmd;
        }

        /// <summary>
        /// Stores the command and switches the grid into long-press mode. From then on, Return
        /// clicks are raised from the key-up in onKeyEvent instead of through onItemClicked.
        /// </summary>
        public void BindLongPressCommand(DelegateCommand cmd)
        {
            itemLongClickCommand = cmd;
            bNeedLongPress = true;
        }

        /// <summary>
        /// 用于GridView控件属性绑定
        /// 需要传入【SAFGridView.BindPropertyType The nature of the ViewModel】、【ViewModel】、【绑定的属性名】
        /// </summary>
        /// <param name="_propertyType">控件属性绑定类型</param>
        /// <param name="_VM">绑定ViewModel</param>
        /// <param name="_VMPropertyName">绑定ViewModel 的属性名</param>
        public void BindProperty(BindPropertyType _propertyType, ViewModelBase _VM, string _VMPropertyName)
        {
            SAFLogger.Log("srcPropertyName = " + _propertyType
                + ",VM = " + _VM
                + ", binding VMPropertyName = " + _VMPropertyName);
            bindData.AddBindData((int)_propertyType, _VM, _VMPropertyName);
        }

        public void UnBindProperty(BindPropertyType _propertyType)
        {
            SAFLogger.Log("_propertyType = " + _propertyType);
            bindData.DelBindData((int)_propertyType);
        }

        /// <summary>
        /// Callback handed to BindData. It pushes a bound ViewModel property into the grid. Min,
        /// Max and a null ViewModel are ignored, and only DATA_LIST is acted on.
        /// </summary>
        public void UpdateProperty(int bindType, PropertyInfo propertyInfo, ViewModelBase _VM)
        {
            BindPropertyType bindPrtType = (BindPropertyType)bindType;
            if ((bindPrtType.Equals(BindPropertyType.Max))
                || (bindPrtType.Equals(BindPropertyType.Min))
                || (_VM == null))
            {
                return;
            }

            SAFLogger.Log(" binding, propertyInfo.BindPropertyType = "
                + propertyInfo.PropertyType.ToString());
            if (bindPrtType.Equals(BindPropertyType.DATA_LIST))
            {
                // The property type must match exactly. A List<object> fills a flat grid, and a
                // List<List<object>> fills one list per group. Any other type does nothing.
                if (propertyInfo.PropertyType.Equals(typeof(List<object>)))
                {
                    SAFLogger.Log("");
                    List<object> list = (List<object>)propertyInfo.GetValue(_VM, null);
                    if (list == null)
                    {
                        return;
                    }
                    // The grid is given a new outer list rather than the ViewModel's own, so
                    // adding or removing entries later in the ViewModel does not change what was
                    // passed to Reset.
                    List<object> objDataList = new List<object>();
                    foreach (object item in list)
                    {
                        objDataList.Add(item);
                    }
                    GetBridge()?.Reset(objDataList, true);
                }
                else if (propertyInfo.PropertyType.Equals(typeof(List<List<object>>)))
                {
                    SAFLogger.Log("");
                    List<List<object>> list = (List<List<object>>)propertyInfo.GetValue(_VM, null);

                    if (list == null)
                    {
                        SAFLogger.Log("");
                        return;
                    }
                    // Only the outer list is copied. The inner group lists are still the
                    // ViewModel's own objects.
                    List<List<object>> objDataLists = new List<List<object>>();

                    foreach (List<object> item in list)
                    {
                        objDataLists.Add(item);
                    }
                    SAFLogger.Log("binding,List<List<object>> list.count = " + objDataLists.Count);
                    // Nothing is reset when GetBridge returns null.
                    GetBridge()?.Reset(objDataLists, true);
                }
            }

        }

        /// <summary>
        /// Fires once, about one second after the Return key-down. It reads the current focus
        /// position, runs the long-press command and sets bLongPressEvent so the matching key-up is
        /// not treated as a click. It then removes its own timer.
        /// </summary>
        bool TimerTick(object source, EventArgs e)
        {
            SAFLogger.Log("[SAFGridView] TimerTick IN");
            int focusGroupIndex, focusItemIndex;
            base.GetFocusItemIndex(out focusGroupIndex, out focusItemIndex);
            GridViewCmdArgs args = new GridViewCmdArgs(focusGroupIndex, focusItemIndex);
            CommandEventArgs cmdArgs = new CommandEventArgs(null, args);
            itemLongClickCommand.Execute(source, cmdArgs);
            bLongPressEvent = true;
            removeTimer();
            return true;
        }

        /// <summary>
        /// Detaches TimerTick before disposing, so a timer that has been removed can never fire the
        /// long-press command again.
        /// </summary>
        private void removeTimer()
        {
            SAFLogger.Log("[SAFGridView] removeTimer IN");
            if (timer != null)
            {
                timer.Stop();
                timer.Tick -= TimerTick;
                timer.Dispose();
                timer = null;
            }
        }

        /// <summary>
        /// The key-up of a press that moved focus away (a long-press command opening a popup) goes
        /// to the new focus, so the press ends here and the next press starts afresh.
        /// </summary>
        private void onFocusLost(object sender, EventArgs e)
        {
            removeTimer();
            bLongPressEvent = false;
        }

        /// <summary>
        /// Handles only RefocusOut, raised when focus tries to leave the grid. param[0] holds the
        /// direction, and SAFFocusMgr chooses the view that should take focus next.
        /// </summary>
        private void onGridEvent(object source, GridEventArgs e)
        {
            SAFLogger.Log("onGridEvent function in ");
            GridView v = source as GridView;
            var tp = e.EventType;
            if (tp == GridEventType.RefocusOut)
            {
                SAFLogger.Log("move focus out from GridView and e=" + e.param[0]);
                View.FocusDirection focusDirection = (View.FocusDirection)e.param[0];
                View view = SAFFocusMgr.GetInstance().GetNextItemRule(v, focusDirection);
                if (view != null)
                {
                    SAFFocusMgr.GetInstance().SetFocus(view);
                }
                else
                {
                    SAFLogger.Log("next item is null, please check!");
                }
            }
        }

        bool onKeyEvent(object source, KeyEventArgs e)
        {
            SAFLogger.Log("e.Key.State =[Down = 0,Up = 1, Last = 2] " + e.Key.State);
            bool ret = false;
            if (source == null)
            {
                SAFLogger.Log("source is null, return");
                return ret;
            }
            // In long-press mode this branch handles both the down and the up of Return. It
            // returns true in every case except an unmatched up, so the key does not fall through
            // to the plain switch below.
            if (bNeedLongPress && e.Key.KeyPressedName == "Return")
            {
                SAFLogger.Log("[SAFGridView] NeedLongPress  IN");
                if (e.Key.State == Key.StateType.Down)
                {
                    bDownEventMathed = true;
                    // Held keys repeat key-downs. Starting a timer only when none is running and
                    // no long press is pending means one hold gives one long press, not one per
                    // repeat.
                    if (timer == null && !bLongPressEvent)
                    {
                        bLongPressEvent = false;
                        timer = new Timer(1000);
                        timer.Tick += TimerTick;
                        timer.Start();
                    }
                }
                else if (e.Key.State == Key.StateType.Up)
                {
                    if (bLongPressEvent)
                    {
                        SAFLogger.Log("[SAFGridView] already send long press event!");
                        bLongPressEvent = false;
                    }
                    else
                    {
                        SAFLogger.Log("[SAFGridView] it's click event!");
                        // The key came up before the timer fired, so the press is a click. The
                        // timer is cancelled so it cannot fire later.
                        removeTimer();
                        if (!bDownEventMathed)
                        {
                            SAFLogger.Log("Up event is trasfer from other widget, not linearView, ignore ");
                            return false;
                        }
                        GridView view = source as GridView;
                        if (view != null)
                        {
                            int focusGroupIndex, focusItemIndex;
                            view.GetFocusItemIndex(out focusGroupIndex, out focusItemIndex);
                            GridViewCmdArgs args = new GridViewCmdArgs(focusGroupIndex, focusItemIndex);
                            CommandEventArgs cmdArgs = new CommandEventArgs(e, args);
                            itemClickCommand?.Execute(source, cmdArgs);
                            // The match flag is cleared only after a click has been dispatched, so
                            // the next key-up needs a fresh key-down first.
                            bDownEventMathed = false;
                        }
                        SAFLogger.Log("view is null!!");
                    }
                }
                ret = true;
                return ret;
            }
            // Outside long-press mode, only key-downs are acted on. Key-ups leave ret false and
            // are not consumed.
            if (e.Key.State == Key.StateType.Down)
            {
                GridView view = source as GridView;
                // An empty grid consumes no keys. This check also guards GetItemCount(0) in the
                // log below.
                if (view == null || view.GetGroupCount()==0)
                {
                    return false;
                }
                int groupCount = view.GetGroupCount();
                int focusGroupIndex=-1, focusItemIndex=-1;
                view.GetFocusItemIndex(out focusGroupIndex, out focusItemIndex);
                SAFLogger.Log("gridView name = " + view.Name + ",focusGroupIndex = " + focusGroupIndex + ", focusItemIndex = "+ focusItemIndex);
                SAFLogger.Log("view.GetGroupCount() = " + view.GetGroupCount() + ",view.GetItemCount() = "+ view.GetItemCount(0));
                SAFLogger.Log("e.Key.KeyPressedName = " + e.Key.KeyPressedName);
                switch (e.Key.KeyPressedName)
                {
                    case "Right":
                    case "Left":
                    case "Down":
                    case "Up":
                        view.Move(e.Key.KeyPressedName);
                        ret = true;
                        break;
                    case "Return":
                        GridViewCmdArgs args = new GridViewCmdArgs(focusGroupIndex, focusItemIndex);
                        CommandEventArgs cmdArgs = new CommandEventArgs(e, args);
                        onItemClicked(source, cmdArgs);
                        ret = true;
                        break;
                    // Back is deliberately left unhandled: ret stays false so the key passes on to
                    // parent views.
                    case "XF86Back":
                        break;
                    default:
                        ret = false;
                        break;
                }
            }

            return ret;
        }
    }
}
