/*
 * An OptionList that handles the Up, Down, Return and Back keys itself and remembers which item
 * was focused. Both constructors subscribe the key and focus-gained handlers, and Dispose removes
 * them. Down on the last item or Up on the first asks SAFFocusMgr for the next view; any other
 * Down or Up moves the index by one. lastFocusIndex is saved after each move and restored when the
 * list regains focus. Return sends the focused index to the command bound through BindCommand, and
 * Back is raised through KeyPressedEvent.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;

namespace Tizen.TV.Service.SAF
{
    public class SAFOptionList : OptionList
    {
        /// <summary>
        /// variable for key pressed event handler event.
        /// </summary>
        private System.EventHandler<Key> keyPressedEvent;
        /// <summary>
        /// Null until BindCommand is called; while it is null, Return presses are only logged.
        /// </summary>
        private DelegateCommand itemClickCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Save  the last select item
        /// </summary>
        public int lastFocusIndex = 0;
        public SAFOptionList(OptionList.Attributes attrs = null) : base(attrs)
        {
            KeyEvent += onKeyEvent;
            FocusGained += onFocusGained;
        }
        public SAFOptionList(string style) : base(style)
        {
            KeyEvent += onKeyEvent;
            FocusGained += onFocusGained;
        }
        /// <summary>
        /// The disposed guard keeps a repeated Dispose from unsubscribing twice.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            SAFLogger.Log("SAFOptionList dispose function in");
            if (disposed)
            {
                return;
            }

            KeyEvent -= onKeyEvent;
            FocusGained -= onFocusGained;
            base.Dispose(type);
            SAFLogger.Log("SAFOptionList dispose function out");
        }
        private void onItemClicked(object sender, CommandEventArgs e)
        {
            SAFLogger.Log("[SAFOptionList.cs]onItemClicked");
            if (itemClickCommand != null)
            {
                SAFLogger.Log("[SAFOptionList.cs]itemClickCommand is not null ");
                itemClickCommand.Execute(sender, e);
            }
            else
            {
                SAFLogger.Log("[SAFOptionList.cs]list item clicked is null, do nothinig");
            }

        }

        /// <summary>
        /// Restores the saved index, so returning to the list refocuses the item that was active
        /// when focus left.
        /// </summary>
        private void onFocusGained(object sender, System.EventArgs e)
        {
            SAFLogger.Log("[SAFOptionList.cs]OnFocusGained lastFocusIndex = " + lastFocusIndex);
            FocusItemIndex = lastFocusIndex;
        }

        public void BindCommand(DelegateCommand cmd)
        {
            itemClickCommand = cmd;
        }
        /// <summary>
        /// Acts only on key-down. It returns true for every key and state, including keys it does
        /// not handle.
        /// </summary>
        private bool onKeyEvent(object source, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                SAFLogger.Log("[SAFOptionList.cs]onOptionListEventHandler: e.Key.KeyPressedName = " + e.Key.KeyPressedName);
                // view is null if the source is not an OptionList; it is still passed to
                // GetNextItemRule.
                OptionList view = source as OptionList;
                SAFLogger.Log("[SAFOptionList.cs]onOptionListEventHandler: view.FocusItemIndex = " + view?.FocusItemIndex);
                SAFFocusMgr focusMgr = SAFFocusMgr.GetInstance();
                switch (e.Key.KeyPressedName)
                {
                    case "Down":
                        SAFLogger.Log("[SAFOptionList.cs]onOptionListEventHandler: Down");

                        // For example, with NumOfItem 5, Down on index 4 hands focus to the rule's
                        // view, and Down on index 2 moves to 3.
                        if (FocusItemIndex == NumOfItem - 1)
                        {
                            Tizen.NUI.BaseComponents.View nextView = focusMgr.GetNextItemRule(view, View.FocusDirection.Down);
                            if (nextView != null)
                            {
                                SAFLogger.Log("[SAFOptionList.cs]onOptionListEventHandler: Down 111");
                                focusMgr.SetFocus(nextView);
                            }
                        }
                        else
                        {
                            FocusItemIndex ++;
                        }
                        // Saved even when focus moves to another view, so the edge index is what
                        // gets restored later.
                        lastFocusIndex = FocusItemIndex;
                        break;
                    case "Up":
                        SAFLogger.Log("[SAFOptionList.cs]onOptionListEventHandler: Up");

                        if (FocusItemIndex == 0)
                        {
                            Tizen.NUI.BaseComponents.View nextView = focusMgr.GetNextItemRule(view, View.FocusDirection.Up);
                            if (nextView != null)
                            {
                                SAFLogger.Log("[SAFOptionList.cs]onOptionListEventHandler: Up 111");
                                focusMgr.SetFocus(nextView);
                            }
                        }
                        else
                        {
                            FocusItemIndex --;
                        }
                        lastFocusIndex = FocusItemIndex;
                        break;
                    case "Return":
                        // The focused item index travels with the original key event args.
                        CommandEventArgs cmdEvt = new CommandEventArgs(e, FocusItemIndex);
                        onItemClicked(source, cmdEvt);
                        break;
                    case "XF86Back":
                        // Back is not handled here; it is raised to KeyPressedEvent subscribers
                        // with the source and key.
                        keyPressedEventHandler(source, e.Key);
                        break;
                    default:
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// Explicit accessors that add and remove subscribers on the private keyPressedEvent field.
        /// </summary>
        public event System.EventHandler<Key> KeyPressedEvent
        {
            add
            {
                keyPressedEvent += value;
            }

            remove
            {
                keyPressedEvent -= value;
            }
        }

        /// <summary>
        /// Does nothing when there are no subscribers.
        /// </summary>
        private void keyPressedEventHandler(object source, Key key)
        {
            keyPressedEvent?.Invoke(source, key);
        }
    }
}
