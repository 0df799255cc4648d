/*
 * A TV list view that moves focus inside the list on arrow keys, hands focus to neighbouring views
 * through the shared focus manager at the list edges, and turns Return into a call to a bound
 * item-click command. A view model's list property can be bound through BindData; when that
 * property changes, UpdateProperty copies the list and replaces the bridge's contents. Each
 * constructor subscribes the key handler and creates the BindData, and Dispose undoes both. Return
 * only reaches a command after BindCommand has set one.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;
using Tizen.TV.NUI.Components;
namespace Tizen.TV.Service.SAF
{
    /// <summary>
    /// SAF listView
    /// </summary>
    public class SAFListView : ListView
    {
        /// <summary>
        /// Min and Max bracket the valid values, and UpdateProperty returns early on either one, so
        /// only DATA_LIST ever updates the view. Values are passed to BindData as plain ints.
        /// </summary>
        public enum BindPropertyType
        {
            Min = -1,
	        DATA_LIST = 0,
            Max
        }

        /// <summary>
        /// to bind the command for listView item clicked.
        /// </summary>
        private DelegateCommand itemClickCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Created in every constructor and set to null on explicit disposal, so BindProperty and
        /// UnBindProperty are only usable before that point.
        /// </summary>
        private BindData bindData = null;
        /// <summary>
        /// contructor using attributes
        /// which style is the default style
        /// </summary>
        /// <param name="style"></param>
        public SAFListView(string style)  : base(style)
        {
            /* add Key event handler */
            KeyEvent += onKeyEvent;

            // BindData calls back into UpdateProperty with the int bind type, the view model
            // property's PropertyInfo and the view model.
            this.bindData = new BindData((BindData.PropertyChangeHdl)UpdateProperty);
        }

        /// <summary>
        /// contructor using attributes
        /// </summary>
        /// <param name="attrs"></param>
        public SAFListView(Attributes attrs = null) : base(attrs)
        {
            /* add Key event handler */
            KeyEvent += onKeyEvent;

            this.bindData = new BindData((BindData.PropertyChangeHdl)UpdateProperty);
        }       

        /// <summary>
        /// contructor
        /// </summary>
        public SAFListView() : base((Attributes)null)
        {
            /* add Key event handler */
            KeyEvent += onKeyEvent;

            this.bindData = new BindData((BindData.PropertyChangeHdl)UpdateProperty);
        }

        protected override void Dispose(DisposeTypes type)
        {
            SAFLogger.Log("SAFListView dispose function in");
            // A second Dispose call returns here, so the handler is not removed twice and base
            // disposal is not repeated.
            if (disposed)
            {
                return;
            }

            // BindData is only disposed on the explicit path; on the implicit path the field is
            // left as it is.
            if (type == DisposeTypes.Explicit)
            {            
                bindData.Dispose();
                bindData = null;
            }

            /**
                To unsubcribe from the event
            */
            KeyEvent -= onKeyEvent;

            // Call base
            base.Dispose(type);
            SAFLogger.Log("SAFListView dispose function out");
        }

        /// <summary>
        /// when item clicked, fire command
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void onItemClicked(System.Object sender, CommandEventArgs e)
        {
            SAFLogger.Log("[SAFLinearView.cs@init]list item clicked ");

            if (this.itemClickCommand != null)
            {
                SAFLogger.Log("[SAFLinearView.cs@init]itemClickCommand is not null ");

                // This is null when Parameter is not a ListViewCmdArgs, which the ?. in the log
                // tolerates; the command still receives the original event args.
                ListViewCmdArgs args = e.Parameter as ListViewCmdArgs;
                SAFLogger.Log("[SAFLinearView.cs@init]itemClickCommand args.focusIndexItem = " + args?.FocusItemIndex);
                this.itemClickCommand.Execute(sender, e);
            }
            else
            {
                SAFLogger.Log("list item clicked cmd is null, do noting");
            }
        }

        /// <summary>
        /// to bind the delegateCommand
        /// </summary>
        /// <param name="cmd"></param>
        public void BindCommand(DelegateCommand cmd)
        {
            // Replaces any earlier command, and passing null makes Return do nothing but log.
            this.itemClickCommand = cmd;
        }

        /// <summary>
        /// VM to bind the custom property
        /// </summary>
        /// <param name="propertyType">Source property need be change</param>
        /// <param name="_VM">VM for binding</param>
        /// <param name="_VMPropertyName">VM to be binding proeprty</param>
        public void BindProperty(BindPropertyType _propertyType, ViewModelBase _VM, string _VMPropertyName)
        {
            SAFLogger.Log("[SAFLinearView.cs] srcPropertyName = " + _propertyType + ",VM = " + _VM + ", binding VMPropertyName = " + _VMPropertyName);
            // Registers the pair under the enum's int value, so BindData reports changes back to
            // UpdateProperty with that same number.
            this.bindData.AddBindData((int)_propertyType, _VM, _VMPropertyName);
        }

        /// <summary>
        /// To unnbinding VM, will clear both this.bindCmd and this.bindProperty
        /// </summary>
        public void UnBindProperty(BindPropertyType _propertyType)
        {
            SAFLogger.Log("_propertyType = " + _propertyType);

            this.bindData.DelBindData((int)_propertyType);
        }

        public void UpdateProperty(int bindType, PropertyInfo propertyInfo, ViewModelBase _VM)
        {
            BindPropertyType propertyType = (BindPropertyType)bindType;

            // For example, bindType 1 maps to Max and returns here. A value such as 5 passes this
            // check but matches no case below, so nothing changes.
            if ((propertyType.Equals(BindPropertyType.Max) || propertyType.Equals(BindPropertyType.Min)) || (propertyInfo == null))
            {
                return;
            }

            /* update "dataList" by it is changed in VM */
            if (propertyType.Equals(BindPropertyType.DATA_LIST))
            {
                SAFLogger.Log("propertyType = BindPropertyType.DATA_LIST");
                // The VM dataList is changed, update the views
                List<System.Object> dataList = (List<System.Object>)propertyInfo.GetValue(_VM);
                // A null list leaves the current items in place. The cast above needs the property
                // to be exactly List<object>; a List<string> would throw InvalidCastException.
                if (dataList == null)
                {
                    return;
                }

                SAFLogger.Log("The VM dataList num  = " + dataList.Count);

                // uodate the list view's data list
                List<System.Object> viewDataList = new List<object>();
                // Copies the items into a new list, so the bridge is given a separate list rather
                // than the view model's own instance.
                foreach (object data in dataList)
                {
                    viewDataList.Add(data);
                }

                // Without a bridge the new data is dropped and the view is not updated.
                ListBridge bridge = base.GetBridge();
                if (bridge != null)
                {
                    SAFLogger.Log("Will setBridge(bridge) to reset data list");
                    // Clear followed by AddAll replaces the contents rather than merging them: 3
                    // old items and 5 new ones leave exactly the 5 new ones.
                    bridge.Clear();
                    bridge.AddAll(viewDataList);
                }
            }
        }

        private bool onKeyEvent(object source, View.KeyEventArgs e)
        {
            SAFLogger.Log("e.Key.State = " + e.Key.State + ", e.Key.KeyPressedName = " + e.Key.KeyPressedName);

            // True tells the caller the key was consumed; false lets it propagate.
            bool flag = false;

            /* source is null, and return! */
            if (source == null)
            {
                SAFLogger.Log("source is null, return");
                return flag;
            }

            // Only key presses are handled; releases fall through and return false.
            if (e.Key.State == Key.StateType.Down)
            {
                // Sources that are not a ListView are ignored and the key is not consumed.
                ListView listView = source as ListView;
                if (listView == null)
                {
                    SAFLogger.Log("listView is null, return!!");
                    return flag;
                }

                SAFFocusMgr safFocusMgr = SAFFocusMgr.GetInstance();
                switch (e.Key.KeyPressedName)
                {
                    case "Right":
                        {
                            // Left and Right always leave the list through the focus manager's
                            // rule. The key is consumed even when there is no neighbour, so focus
                            // simply stays put.
                            View nextView = safFocusMgr.GetNextItemRule(listView, View.FocusDirection.Right);
                            if (nextView != null)
                            {
                                safFocusMgr.SetFocus(nextView);
                            }

                            flag = true;
                        }
                        break;

                    case "Left":
                        {
                            View nextView = safFocusMgr.GetNextItemRule(listView, View.FocusDirection.Left);
                            if (nextView != null)
                            {
                                safFocusMgr.SetFocus(nextView);
                            }
                            flag = true;

                        }
                        break;

                    case "Up":
                        {
                            SAFLogger.Log("listView.FocusItemIndex = " + listView.FocusItemIndex);

                            // For example, at index 3 Up moves to index 2 inside the list; at
                            // index 0 focus is passed to the view above, if any.
                            if (listView.FocusItemIndex > 0)
                            {
                                SAFLogger.Log("");
                                listView.Move("Up");
                            }
                            else
                            {
                                View nextView = safFocusMgr.GetNextItemRule(listView, View.FocusDirection.Up);
                                if (nextView != null)
                                {
                                    safFocusMgr.SetFocus(nextView);
                                }
                            }

                            flag = true;
                        }
                        break;

                    case "Down":
                        {
                            // For example, with NumOfItem 5, index 2 moves down but index 4 leaves
                            // the list. An empty list gives 0 < -1, which is false, so focus
                            // leaves at once.
                            if (listView.FocusItemIndex < (listView.NumOfItem - 1))
                            {
                                listView.Move("Down");
                            }
                            else
                            {
                                View nextView = safFocusMgr.GetNextItemRule(listView, View.FocusDirection.Down);
                                if (nextView != null)
                                {
                                    safFocusMgr.SetFocus(nextView);
                                }
                            }

                            flag = true;
                        }
                        break;

                    case "Return":
                        {
                            // Wraps the focused index as the command parameter and goes through
                            // onItemClicked, so Return behaves like an item click.
                            ListViewCmdArgs args = new ListViewCmdArgs(listView.FocusItemIndex);
                            CommandEventArgs cargs = new CommandEventArgs(e, args);
                            this.onItemClicked(source, cargs);

                            flag = true;
                        }
                        break;

                    // Other keys are left unhandled and return false.
                    default:
                        break;
                }
            }

            return flag;
        }
    }
}
