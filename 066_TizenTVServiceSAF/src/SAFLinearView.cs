/*
 * Wraps a LinearView so that a view model drives its contents and commands handle its OK key.
 * BindProperty records a mapping in bindData, pushes the view model's current list into the bridge
 * through reflection, and then follows PropertyChanged. BindCollection routes collection changes
 * to single-item remove, insert or move calls on the bridge in group 0. Arrow keys move focus
 * inside the view and ask SAFFocusMgr for a neighbouring view at the edges. Once a long-press
 * command is bound, OK down starts a one-second timer whose tick fires that command, and an OK up
 * before the tick becomes a click.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.Service.SAF
    
{
    public class SAFLinearView : Tizen.TV.NUI.LinearView
    {

        /// <summary>
        /// Min and Max are sentinels: updateProperty treats a mapping that yields either of them as
        /// "not bound" and does nothing. DATA_LIST (value 0) is the only property that can really
        /// be bound.
        /// </summary>
        public enum BindPropertyType
        {
            Min = -1,
            DATA_LIST ,
            Max ,
        };

        /// <summary>
        /// The view model last given to BindProperty; Dispose uses it to detach both the property
        /// and the collection handlers.
        /// </summary>
        private ViewModelBase viewModel;

        private DelegateCommand itemClickCommand { get; set; } = null;
        private BindData bindData = new BindData();

        private DelegateCommand itemLongClickCommand = null;
        /// <summary>
        /// Once BindLongPressCommand sets this flag, OK presses go through the down/up timer path
        /// in onKeyEvent. Nothing in this class sets it back to false.
        /// </summary>
        private bool bNeedLongPress = false;
        /// <summary>
        /// True after TimerTick has fired the long-press command, so that the matching OK up is
        /// swallowed instead of also becoming a click.
        /// </summary>
        private bool bLongPressEvent = false;
        /// <summary>
        /// True between an OK down received by this view and its up. It lets key repeats be ignored
        /// and lets an up that started on another widget be passed on.
        /// </summary>
        private bool bDownEventMathed = false;

        /// <summary>
        /// The one-shot long-press timer; removeTimer runs before each new one is created, so at
        /// most one is alive.
        /// </summary>
        private Timer timer = null;

        /// <summary>
        /// Every constructor subscribes onKeyEvent, and Dispose is the only place that unsubscribes
        /// it.
        /// </summary>
        public SAFLinearView(string style, string name = null) : base(style, name)
        {
            KeyEvent += onKeyEvent;
        }

        public SAFLinearView(Attributes attrs, string name = null) : base(attrs, name)
        {
            KeyEvent += onKeyEvent;
        }

        public SAFLinearView(Attributes attrs, Tizen.TV.NUI.LinearBridge bridge, string name = null) : base(attrs, bridge, name)
        {
            KeyEvent += onKeyEvent;
        }

        protected override void Dispose(DisposeTypes type)
        {
            SAFLogger.Log("SAFLinearView dispose function in");
            // A second Dispose call returns here, so the handlers below are detached only once.
            if (this.disposed)
            {
                return;
            }

            if (type == DisposeTypes.Explicit)
            {
                //Called by User
                //Release your own managed resources here.
                //You should release all of your own disposable objects here.
            }

            //You must release or free managed and unmanaged resources.
            removeTimer();

            KeyEvent -= onKeyEvent;

            // Collection handlers are detached by walking the view model's DataCollectionList. A
            // collection passed to BindCollection is therefore unsubscribed here only if it is in
            // that list.
            if (viewModel != null)
            {
                viewModel.PropertyChanged -= onVMPropertyChanged;
                IList<DataCollectionBase> list = viewModel.DataCollectionList;
                foreach (DataCollectionBase data in list)
                {
                    data.CollectionChanged -= onVMCollectionChanged;
                }
            }

            base.Dispose(type);

            SAFLogger.Log("SAFLinearView dispose function out");
        }

        /// <summary>
        /// Only used for OK in the non-long-press path. The cast to LinearViewCmdArgs serves just
        /// the log line and may yield null; the command receives the original CommandEventArgs
        /// unchanged.
        /// </summary>
        private void onItemClicked(object sender, CommandEventArgs e)
        {

            SAFLogger.Log("[SAFLinearView.cs@init]list item clicked ");
            if (itemClickCommand != null)
            {
                SAFLogger.Log("[SAFLinearView.cs@init]itemClickCommand is not null ");
                LinearViewCmdArgs args = e.Parameter as LinearViewCmdArgs;
                SAFLogger.Log("[SAFLinearView.cs@init]itemClickCommand args.focusGroupItem = " + args?.FocusGroupIndex + ", args.focusIndexItem = " + args?.FocusItemIndex);
                itemClickCommand.Execute(sender, e);
            }
            else
            {
                SAFLogger.Log("[SAFLinearView.cs@init]list item clicked cmd is null, do nothing");
            }
        }

        public void BindCommand(DelegateCommand cmd)
        {
            itemClickCommand = cmd;
        }

        /// <summary>
        /// Binding a long-press command switches OK handling to the timer path. From then on,
        /// clicks come from the OK up in onKeyEvent rather than from onItemClicked.
        /// </summary>
        public void BindLongPressCommand(DelegateCommand cmd)
        {
            itemLongClickCommand = cmd;
            bNeedLongPress = true;
        }

        /// <summary>
        /// The order matters: the old view model's handler is removed first, the current value is
        /// pushed with updateProperty, and only then is the new handler attached. Each call
        /// replaces the single stored view model, while bindData keeps every mapping added so far.
        /// </summary>
        public void BindProperty(BindPropertyType _propertyType, ViewModelBase viewModelBase, string _VMPropertyName)
        {
            SAFLogger.Log("[SAFLinearView.cs] srcPropertyName = " + _propertyType + ",VM = " + viewModelBase + ", binding VMPropertyName = " + _VMPropertyName);
            bindData.AddBindData((int)_propertyType, _VMPropertyName);
            if (viewModel != null)
            {
                viewModel.PropertyChanged -= onVMPropertyChanged;
            }
            viewModel = viewModelBase;
            // get current value of property, and set the data
            updateProperty(_VMPropertyName);
            viewModel.PropertyChanged += onVMPropertyChanged;
        }

        /// <summary>
        /// Collection changes bypass bindData entirely and go straight to innerEventHandler.
        /// Subscribing the same collection twice makes each change reach the bridge twice.
        /// </summary>
        public void BindCollection(DataCollectionBase collectionBase)
        {
            SAFLogger.Log("BindCollection : " + collectionBase);
            collectionBase.CollectionChanged += onVMCollectionChanged;
        }

        /// <summary>
        /// Only the mapping in bindData is removed; the PropertyChanged subscription on the view
        /// model stays in place.
        /// </summary>
        public void UnBindProperty(BindPropertyType _propertyType)
        {
            SAFLogger.Log("_propertyType = " + _propertyType);
            bindData.DelBindData((int)_propertyType);
        }

        private void onVMCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            SAFLogger.Log("onVMCollectionChanged.");
            innerEventHandler(e);
        }

        private void updateProperty(string _VMPropertyName)
        {
            // The view-model property name is mapped back to the view property it was bound to.
            BindPropertyType _propertyType = (BindPropertyType)bindData.GetBindSrcProperty(_VMPropertyName);
            SAFLogger.Log("[SAFLinearView.cs] binding, _propertyName =" + _propertyType + ", _VMPropertyName =" + _VMPropertyName);
            if (_propertyType.Equals(BindPropertyType.Max) || _propertyType.Equals(BindPropertyType.Min))
            {
                return;
            }

            // update property
            Type bindedType = viewModel.GetType();
            // The property is looked up by name at runtime. A name that the view model does not
            // declare as a property is logged and ignored.
            PropertyInfo propertyInfo = bindedType.GetRuntimeProperty(_VMPropertyName);
            if (propertyInfo == null)
            {
                SAFLogger.Log("propertyInfo is null, " + _VMPropertyName + " isnot find in the vm. Plz check in app side");
                return;
            }
            SAFLogger.Log("[SAFLinearView.cs] binding, propertyInfo.BindPropertyType = " + propertyInfo.PropertyType.ToString());
            SAFLogger.Log("[SAFLinearView.cs] binding, typeof(List<object>) = " + typeof(List<object>));
            if (_propertyType.Equals(BindPropertyType.DATA_LIST))
            {
                // Only exact List<object> and List<List<object>> property types are pushed. Any
                // other type, including subclasses or other element types, leaves the view
                // unchanged.
                if (propertyInfo.PropertyType.Equals(typeof(List<object>)))
                {
                    List<object> list = (List<object>)propertyInfo.GetValue(viewModel, null);
                    if (list == null)
                    {
                        return;
                    }
                    // The bridge gets a separate outer list, so later adds or removes on the view
                    // model's own list do not change it. The elements themselves, and the inner
                    // lists in the two-level case, are shared.
                    List<object> copyList = new List<object>();
                    foreach (var m in list)
                    {
                        copyList.Add(m);
                    }
                    GetBridge()?.Reset(copyList, true);
                }
                else if (propertyInfo.PropertyType.Equals(typeof(List<List<object>>)))
                {
                    // Two-level form, one inner list per group; the copy keeps each inner list by
                    // reference.
                    List<List<object>> list = (List<List<object>>)propertyInfo.GetValue(viewModel, null);
                    if (list == null)
                    {
                        return;
                    }
                    List<List<object>> copyList = new List<List<object>>();
                    foreach (var m in list)
                    {
                        copyList.Add(m);
                    }
                    SAFLogger.Log("[SAFLinearView.cs] binding,List<List<object>> list.count = " + copyList.Count);
                    GetBridge()?.Reset(copyList, true);
                }
            }
        }

        private void onVMPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            string propertyName = e.PropertyName;
            SAFLogger.Log("[SAFLinearView.cs] e.PropertyName = " + propertyName);

            // check if the property changed is bind in this instanse.
            if (!bindData.IsBindProperty(propertyName))
            {
                SAFLogger.Log("[SAFLinearView.cs] e.PropertyName:" + propertyName + " is not bind into this instance");
                return;
            }

            // update the model to class, then update the bridge to UI, to make the change make up to date in UI side.

            String[] arr = parsePropertyName(propertyName);

            // Names are split on ':'. For example, "dataListInner:2" gives arr[0] ==
            // "dataListInner" and is skipped, because such inner-item changes are not turned into
            // a full Reset. A name without ':' comes back whole in arr[0].
            if (arr[0].Equals("dataListInner"))
            {
                return;
            }

            updateProperty(e.PropertyName);
        }

        /// <summary>
        /// Always works on group 0. Remove uses OldStartingIndex without animation, Add inserts
        /// only NewItems[0] at NewStartingIndex, and Move uses both indexes. Other actions, such as
        /// Replace or Reset, fall through and change nothing.
        /// </summary>
        private void innerEventHandler(NotifyCollectionChangedEventArgs e)
        {
            NotifyCollectionChangedAction action = e.Action;
            SAFLogger.Log("e.Action = " + e.Action);
            SAFLogger.Log("e.NewItems = " + e.NewItems);
            SAFLogger.Log("e.NewStartingIndex = " + e.NewStartingIndex);
            SAFLogger.Log("e.OldItems = " + e.OldItems);
            SAFLogger.Log("e.OldStartingIndex = " + e.OldStartingIndex);
            switch (action)
            {
                case NotifyCollectionChangedAction.Remove:
                    {
                        bool ani = false;
                        innerRemoveHandler(0, e.OldStartingIndex, ani); break;
                    }
                case NotifyCollectionChangedAction.Add:
                    {
                        innerInsertHandler(0, e.NewStartingIndex, e.NewItems[0]); break;
                    }
                case NotifyCollectionChangedAction.Move:
                    {
                        innerMoveHandler(0, e.NewStartingIndex, e.OldStartingIndex, e.NewItems[0]); break;
                    }
            }
        }
        private bool moveTrigger = false;  //It is true when app move itemData not by framework.
        /// <summary>
        /// While set, Move notifications leave the bridge untouched, so the app's own move is not
        /// applied a second time.
        /// </summary>
        public bool MoveTrigger { get => moveTrigger; set => moveTrigger = value; }

        /// <summary>
        /// The focused indexes are read only for logging; the bridge call does the actual removal.
        /// </summary>
        private void innerRemoveHandler(int groupIndex, int itemIndex, bool ani = false)
        {
            SAFLogger.Log("[SAFLinearView.cs@innerRemoveHandler] Remove the itemindex = " + itemIndex);
            int focusedGroupIndex;
            int focusedItemIndex;
            GetFocusItemIndex(out focusedGroupIndex, out focusedItemIndex);
            SAFLogger.Log("[SAFLinearView.cs@innerRemoveHandler]focused groupindex = " + focusedGroupIndex + ", itemindex = " + focusedItemIndex);

            GetBridge()?.Remove(itemIndex, groupIndex, ani, true);
        }
        private void innerInsertHandler(int groupIndex, int itemIndex, object itemData)
        {
            // A null item is never inserted; the notification is dropped with a log line.
            if (itemData == null)
            {
                SAFLogger.Log("[SAFLinearView.cs@innerInsertHandler] itemData is null");
                return;
            }
            SAFLogger.Log("[SAFLinearView.cs@innerInsertHandler] Insert to itemindex = " + itemIndex);
            GetBridge()?.Insert(itemIndex, itemData, groupIndex, true);
        }
        /// <summary>
        /// A move is applied to the bridge as a remove at oldIndex followed by an insert at
        /// newIndex, both without animation. For example, moving an item from 4 to 1 removes slot 4
        /// and then inserts the item at slot 1.
        /// </summary>
        private void innerMoveHandler(int groupIndex, int newIndex, int oldIndex, object itemData)
        {
            SAFLogger.Log("[SAFLinearView.cs@innerRemoveHandler] Move newIndex = " + newIndex + ", oldIndex = " + oldIndex);
            int focusedGroupIndex;
            int focusedItemIndex;
            GetFocusItemIndex(out focusedGroupIndex, out focusedItemIndex);
            SAFLogger.Log("[SAFLinearView.cs@innerRemoveHandler]focused groupindex = " + focusedGroupIndex + ", itemindex = " + focusedItemIndex);
            if (!moveTrigger)
            {
                GetBridge()?.Remove(oldIndex, groupIndex, false, true);
                GetBridge()?.Insert(newIndex, itemData, groupIndex, true);
            }
        }

        private String[] parsePropertyName(string propertyName)
        {
            return propertyName.Split(':');
        }

        /// <summary>
        /// Runs once, 1000 ms after OK down. It reads the focus at the moment of firing, not at key
        /// down, and sends a null key event. Setting bLongPressEvent makes the coming OK up skip
        /// the click. The timer is disposed here, so returning true does not repeat the tick.
        /// </summary>
        private bool TimerTick(object source, EventArgs e)
        {
            SAFLogger.Log("[SAFLinearView] TimerTick IN");
            int focusedGroupIndex;
            int focusedItemIndex;
            GetFocusItemIndex(out focusedGroupIndex, out focusedItemIndex);

            LinearViewCmdArgs args = new LinearViewCmdArgs(focusedGroupIndex, focusedItemIndex);
            CommandEventArgs cmdEventArgs = new CommandEventArgs(null, args);
            itemLongClickCommand.Execute(source, cmdEventArgs);
            bLongPressEvent = true;
            removeTimer();

            return true;
        }

        /// <summary>
        /// Does nothing when no timer is running, so it can be called from Dispose, focus loss, key
        /// down and key up alike.
        /// </summary>
        private void removeTimer()
        {
            SAFLogger.Log("[SAFLinearView] removeTimer IN");
            if (timer != null)
            {
                timer.Stop();
                timer.Tick -= TimerTick;
                timer.Dispose();
                timer = null;
            }
        }

        /// <summary>
        /// The OK key-up of a press that moved focus away (a long-press command opening a popup)
        /// goes to the new focus, so the press ends here and the next OK press starts afresh.
        /// </summary>
        protected override void OnFocusLost(object sourceObj, EventArgs args)
        {
            // Cancelling here keeps a pending long press from firing for an item that no longer
            // has focus.
            removeTimer();
            bDownEventMathed = false;
            bLongPressEvent = false;
            base.OnFocusLost(sourceObj, args);
        }

        /// <summary>
        /// Returning true marks the key as handled. Returning false lets the event go on to other
        /// handlers.
        /// </summary>
        private bool onKeyEvent(object source, KeyEventArgs e)
        {
            SAFLogger.Log("[SAFLinearView.cs@onLinearViewEventHandler] e.Key.State =[Down = 0,Up = 1, Last = 2] " + e.Key.State);
            bool ret = false;
            // Long-press mode handles both OK down and OK up. Without a long-press command, OK is
            // handled in the else branch on key down only.
            if (bNeedLongPress && e.Key.KeyPressedName == "Return")
            {
                SAFLogger.Log("[SAFLinearView] NeedLongPress  IN");
                if (e.Key.State == Key.StateType.Down)
                {
                    if (bDownEventMathed)
                    {
                        // Key repeat while the OK key is held; the running press is kept.
                        return true;
                    }
                    bDownEventMathed = true;
                    bLongPressEvent = false;
                    removeTimer();
                    // For example, a release 400 ms after the press arrives before the tick and
                    // becomes a click. A hold of 1.2 s fires the long press at 1000 ms, and the
                    // later release only clears bLongPressEvent.
                    timer = new Timer(1000);
                    timer.Tick += TimerTick;
                    timer.Start();
                }
                else if (e.Key.State == Key.StateType.Up)
                {
                    if (bLongPressEvent)
                    {
                        SAFLogger.Log("[SAFLinearView] already send long press event!");
                        bLongPressEvent = false;
                    }
                    else
                    {
                        SAFLogger.Log("[SAFLinearView] it's click event!");
                        removeTimer();

                        // An OK up with no matching down from this view, such as one whose down
                        // moved focus here, returns false so that other widgets can see it.
                        if (!bDownEventMathed)
                        {
                            SAFLogger.Log("Up event is trasfer from other widget, not linearView, ignore ");
                            return false;
                        }

                        Tizen.TV.NUI.LinearView view = (source as Tizen.TV.NUI.LinearView);
                        int focusedGroupIndex = -1;
                        int focusedItemIndex = -1;
                        // If the source is not a LinearView, both indexes stay -1 and the command
                        // still runs with those values.
                        view?.GetFocusItemIndex(out focusedGroupIndex, out focusedItemIndex);
                        LinearViewCmdArgs args = new LinearViewCmdArgs(focusedGroupIndex, focusedItemIndex);
                        CommandEventArgs cmdEventArgs = new CommandEventArgs(e, args);
                        // The click command is called directly here rather than through
                        // onItemClicked, and a null command is skipped silently.
                        itemClickCommand?.Execute(source, cmdEventArgs);
                    }
                    bDownEventMathed = false;
                }
                // Every OK event in long-press mode counts as handled, except the unmatched up
                // above.
                ret = true;
            }
            else
            {
                // Outside long-press mode, only key down does anything; an up returns false.
                if (e.Key.State == Key.StateType.Down)
                {
                    Tizen.TV.NUI.LinearView view = (source as Tizen.TV.NUI.LinearView);
                    if (view == null)
                    {
                        SAFLogger.Log("source is null, return");
                        return ret;
                    }
                    int focusedGroupIndex;
                    int focusedItemIndex;
                    // The focus is read before MoveFocus, so the edge tests below use the position
                    // the key was pressed on.
                    view.GetFocusItemIndex(out focusedGroupIndex, out focusedItemIndex);
                    SAFLogger.Log("[SAFLinearView.cs@init]onLinearViewEventHandler, linearView name = " + view.Name + ",focusGroupIndex = " + focusedGroupIndex + ", focusItemIndex = " + focusedItemIndex);
                    SAFLogger.Log("[SAFLinearView.cs@init]onLinearViewEventHandler, view.GetGroupCount() = " + view.GetGroupCount() + ",view.GetItemCount() = " + view.GetItemCount(focusedGroupIndex));
                    SAFFocusMgr focusMgr = SAFFocusMgr.GetInstance();
                    switch (e.Key.KeyPressedName)
                    {
                        case "Right":
                            {
                                view.MoveFocus(e.Key.KeyPressedName);
                                // The edge is the last item of the last group. For example, with 2
                                // groups where group 1 holds 5 items, the edge is (1, 4). Only
                                // there is the focus manager asked for a view on the right; if it
                                // has none, false lets the key propagate.
                                if ((focusedGroupIndex == view.GetGroupCount() - 1) && (focusedItemIndex == view.GetItemCount(focusedGroupIndex) - 1))
                                {
                                    View nextItem = focusMgr.GetNextItemRule(view, View.FocusDirection.Right);
                                    if (nextItem != null)
                                    {
                                        ret = true;
                                        focusMgr.SetFocus(nextItem);
                                    }
                                    else
                                    {
                                        ret = false;
                                    }
                                }
                                else
                                {
                                    ret = true;
                                }
                            }
                            break;
                        case "Left":
                            {
                                view.MoveFocus(e.Key.KeyPressedName);
                                // Leaving to the left is considered only from item 0 of group 0.
                                if ((focusedGroupIndex == 0) && (focusedItemIndex == 0))
                                {
                                    View nextItem = focusMgr.GetNextItemRule(view, View.FocusDirection.Left);
                                    if (nextItem != null)
                                    {
                                        ret = true;
                                        focusMgr.SetFocus(nextItem);
                                    }
                                    else
                                    {
                                        ret = false;
                                    }
                                }
                                else
                                {
                                    ret = true;
                                }
                            }
                            break;
                        case "Up":
                            {
                                SAFLogger.Log("move to up view");
                                view.MoveFocus(e.Key.KeyPressedName);
                                // Up and Down have no edge test: after moving inside the view, the
                                // focus manager is always asked for a neighbour in that direction.
                                View nextItem = focusMgr.GetNextItemRule(view, View.FocusDirection.Up);
                                if (nextItem != null)
                                {
                                    ret = true;
                                    focusMgr.SetFocus(nextItem);
                                }
                                else
                                {
                                    ret = false;
                                }
                                break;
                            }
                        case "Down":
                            {
                                SAFLogger.Log("move to down view");
                                view.MoveFocus(e.Key.KeyPressedName);
                                View nextItem = focusMgr.GetNextItemRule(view, View.FocusDirection.Down);
                                if (nextItem != null)
                                {
                                    ret = true;
                                    focusMgr.SetFocus(nextItem);
                                }
                                else
                                {
                                    ret = false;
                                }
                                break;
                            }

                        // Reached only when no long-press command is bound; the click fires on key
                        // down with the focus read above.
                        case "Return":
                            {
                                LinearViewCmdArgs args = new LinearViewCmdArgs(focusedGroupIndex, focusedItemIndex);
                                CommandEventArgs cmdEventArgs = new CommandEventArgs(e, args);
                                onItemClicked(source, cmdEventArgs);
                                ret = true;
                            }
                            break;
                    }
                }
            }

            return ret;
        }
    }
}
