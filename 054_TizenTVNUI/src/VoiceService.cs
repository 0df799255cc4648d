/*
 * Keeps one shared voice-control widget and links spoken commands to on-screen controls. If the
 * first attempt to create or prepare the widget fails, a 100 ms timer repeats it until it
 * succeeds. Each time the widget asks for the current command list, the visible view tree is
 * walked from front to back. Every Control's voice texts are offered as commands and recorded in a
 * table that points at that control's VoiceIndex. A recognized command moves focus to its table
 * entry and feeds a Return key press to the window, while CleanUp tears the widget down.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.Uix.VoiceControlWidget;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    internal sealed class VoiceService
    {
        /// <summary>
        /// Built by the static field initializer, so the first Initialize attempt runs at or before
        /// the first read of Instance.
        /// </summary>
        private static readonly VoiceService instance = new VoiceService();
        private VoiceCommandList voiceTextList = null;
        /// <summary>
        /// Maps spoken text to the VoiceIndex of the first control registered for it in the latest
        /// scan; created only once Initialize gets past Prepare.
        /// </summary>
        private Dictionary<string, VoiceIndex> voiceTextTable;
        /// <summary>
        /// Null whenever creation or Prepare failed; the handlers and
        /// RemoveTargetControlFromVoiceTextTable test it before using voiceTextTable.
        /// </summary>
        private VoiceControlWidget vcw = null;

        private Tizen.NUI.Timer retryTimer = null;

        private VoiceService()
        {
            Initialize();
            if (vcw == null)
            {
                // Created only when the first attempt failed; it fires every 100 ms while the tick
                // handler returns true.
                retryTimer = new Tizen.NUI.Timer(100);
                retryTimer.Tick += OnRetryToInitializeVCW;
                retryTimer.Start();
            }
        }
        /// <summary>
        /// Returning true keeps the timer running for another try, false stops it once a widget
        /// exists.
        /// </summary>
        private bool OnRetryToInitializeVCW(object source, Timer.TickEventArgs e)
        {
            Initialize();
            if (vcw == null)
            {
                TNLog.E("Retry to intialize VoiceCotrolWidget");
                return true;
            }
            else
            {
                TNLog.E("Finish to intialize VoiceCotrolWidget");
                return false;
            }
        }
        public static VoiceService Instance
        {
            get
            {
                return instance;
            }
        }


        public static void CleanUp()
        {
            instance.Terminate();
        }

        /// <summary>
        /// Remove control from a voice text table if it is deleted
        /// </summary>
        /// <param name="voiceTexts">voice texts to remove</param>
        public void RemoveTargetControlFromVoiceTextTable(string[] voiceTexts)
        {
            // Without a widget the table may never have been created, so nothing is removed.
            if (vcw == null)
            {
                return;
            }
            foreach (string voice in voiceTexts)
            {
                // Null, empty and unregistered texts are skipped, so the dictionary never gets a
                // null key.
                if (voice != null && voice != string.Empty && voiceTextTable.ContainsKey(voice))
                {
                    voiceTextTable.Remove(voice);
                }
            }
        }

        /// <summary>
        /// Creates the widget, subscribes both handlers and prepares it; on any caught failure vcw
        /// ends null so a later attempt can start over.
        /// </summary>
        private void Initialize()
        {
            try
            {
                vcw = new VoiceControlWidget();
                vcw.Initialize();
            }
            catch (OutOfMemoryException e)
            {
                TNLog.E("VoiceControlWidget initalization fails : Exception message: " + e.Message);
                vcw = null;
                return;
            }
            catch (InvalidOperationException e)
            {
                TNLog.E("VoiceControlWidget initalization fails : Exception message: " + e.Message);
                vcw = null;
                return;
            }

            try
            {
                vcw.RecognitionResult += OnRecognitionResult;
                vcw.CurrentCommandList += OnMakeCandidatedVoiceTextList;

                // Prepare runs only from the Initialized state, and the table is created only
                // after it returns without an exception.
                if (vcw.State == Tizen.Uix.VoiceControlWidget.State.Initialized)
                {
                    vcw.Prepare();
                }

                voiceTextTable = new Dictionary<string, VoiceIndex>();
            }
            catch (InvalidOperationException e)
            {
                // Undoes both subscriptions and deinitializes the widget before dropping it, so
                // the next attempt builds a fresh one.
                TNLog.E("VoiceControlWidget Prepare fails : Exception message: " + e.Message);
                vcw.CurrentCommandList -= OnMakeCandidatedVoiceTextList;
                vcw.RecognitionResult -= OnRecognitionResult;
                vcw.Deinitialize();
                vcw = null;
            }
        }

        /// <summary>
        /// Stops the retry timer, unprepares and deinitializes the widget, and clears vcw whatever
        /// the try block ends with.
        /// </summary>
        private void Terminate()
        {
            if (vcw == null)
            {
                return;
            }

            try
            {
                if (retryTimer != null)
                {
                    retryTimer.Tick -= OnRetryToInitializeVCW;
                    retryTimer.Stop();
                    retryTimer.Dispose();
                    retryTimer = null;
                }

                if (vcw.State == Tizen.Uix.VoiceControlWidget.State.Initialized
                    || vcw.State == Tizen.Uix.VoiceControlWidget.State.Ready)
                {
                    vcw.Unprepare();
                }
                else
                {
                    // Other states jump to the general catch, so unsubscribing and Deinitialize
                    // are skipped for them; finally still clears vcw.
                    throw new Exception("vcw state is not initalized or ready");
                }

                vcw.CurrentCommandList -= OnMakeCandidatedVoiceTextList;
                vcw.RecognitionResult -= OnRecognitionResult;
                vcw.Deinitialize();
            }
            catch (InvalidOperationException e)
            {
                TNLog.E("VoiceControlWidget Terminate fails : Exception message: " + e.Message);
            }
            catch (Exception e)
            {
                TNLog.E("VoiceControlWidget Terminate fails : Exception message: " + e.Message);
            }
            finally
            {
                if (vcw != null)
                {
                    vcw = null;
                }
            }
        }

        /// <summary>
        /// Synthesizes a full Return press: the same Key object is fed once as Down, then again
        /// with only State changed to Up.
        /// </summary>
        private void SendPressedEnterKey()
        {
            Key key = new Key
            {
                Time = 0,
                KeyModifier = 0,
                KeyPressedName = "Return",
                KeyCode = 36,
                State = Key.StateType.Down
            };
            Tizen.NUI.Window.Instance.FeedKey(key);
            key.State = Key.StateType.Up;
            Tizen.NUI.Window.Instance.FeedKey(key);
        }

        private void OnRecognitionResult(object sender, RecognitionResult e)
        {
            if (vcw == null)
            {
                TNLog.E("vcw is null.");
                return;
            }
            // Current is the recognized command; a null result is only logged.
            VoiceCommand vc = e.CommandList.Current;
            if (vc == null)
            {
                TNLog.E("RecognitionResult VoiceCommand result is null.");
            }
            else
            {
                TNLog.I(string.Format("RecognitionResult Count[{0}] VoiceText[{1}]", e.CommandList.Count, vc.Command));
                // Only texts recorded by the latest command-list scan act; anything else is logged
                // and ignored.
                if (voiceTextTable.ContainsKey(vc.Command))
                {
                    VoiceIndex index = voiceTextTable[vc.Command];
                    // Focus moves first, so the synthesized Enter follows the control that owns
                    // the recognized text.
                    TouchFocusManager.Instance.SetFocus(index.TargetControl, index.IndexOfXAxis, index.IndexOfYAxis);
                    SendPressedEnterKey();
                }
            }
        }

        private void OnMakeCandidatedVoiceTextList(object sender, CurrentCommandListEventArgs e)
        {
            if (vcw == null)
            {
                return;
            }

            TNLog.P("Start to make voice text list");
            // Each request starts from an empty table and a new list, so texts of removed or
            // hidden views drop out.
            voiceTextTable.Clear();

            voiceTextList = new VoiceCommandList();

            bool stopTraverse = false;
            // Layers are visited from the highest index down, skipping null and hidden ones.
            for (int i = (int)Window.Instance.LayerCount - 1; i >= 0; --i)
            {
                Layer layer = Window.Instance.GetLayer((uint)i);

                if (layer == null || !layer.Visibility)
                {
                    continue;
                }

                // Children are placed by SiblingOrder into an array with one spare slot; for
                // orders 0, 1, 2 it has four slots and the walk starts at empty slot 3.
                View[] views = new View[layer.ChildCount + 1];
                View child = null;
                for (uint j = 0; j < layer.ChildCount; ++j)
                {
                    child = layer.GetChildAt(j);
                    if (child != null && child.SiblingOrder >= 0)
                    {
                        views[child.SiblingOrder] = child;
                    }
                }
                // Highest SiblingOrder first; null, invisible and nearly transparent views
                // (opacity below 1e-06) are skipped together with their subtrees.
                for (int z = views.Length - 1; z >= 0; --z)
                {
                    if (views[z] == null || !views[z].Visibility || views[z].Opacity < 1e-06f)
                    {
                        continue;
                    }
                    else if (Traverse(views[z]) == false)
                    {
                        // A modal control was reached, so no further views or lower layers are
                        // scanned.
                        stopTraverse = true;
                        break;
                    }
                }
                if (stopTraverse)
                {
                    break;
                }
            }
            e.CommandList = voiceTextList;

            TNLog.P("End to make voice text list. the count of list " + voiceTextList.Count);
        }

        /// <summary>
        /// Collects the voice texts of a view and its visible subtree, front-most child first;
        /// returns false once a modal Control has been processed, which ends the whole scan.
        /// </summary>
        private bool Traverse(View view)
        {
            if (view as Control is Control control && control.VoiceTexts != null)
            {
                foreach (var voice in control.VoiceTexts)
                {
                    if (voice == null || voice == string.Empty)
                    {
                        continue;
                    }

                    // The first registration wins in the table, but every text still goes into the
                    // command list; two controls saying Play yield two commands, both mapped to
                    // the one visited first.
                    if (voiceTextTable.ContainsKey(voice) == false)
                    {
                        voiceTextTable.Add(voice, control.VoiceIndex);
                        TNLog.I(string.Format("VoiceText[{0}] Target[{1}] Index[{2}:{3}:{4}]", voice, control.VoiceIndex.TargetControl, control.VoiceIndex.IndexOfXAxis, control.VoiceIndex.IndexOfYAxis, control.VoiceIndex.IndexOfZAxis));
                    }
                    else
                    {
                        TNLog.I(string.Format("Detected empty string or duplicated voiceText input[{0}] Target[{1}] Index[{2}:{3}:{4}]", voice, control.VoiceIndex.TargetControl, control.VoiceIndex.IndexOfXAxis, control.VoiceIndex.IndexOfYAxis, control.VoiceIndex.IndexOfZAxis));
                    }

                    VoiceCommand command = new VoiceCommand
                    {
                        Command = voice,
                        Type = CommandType.Widget,
                        Format = CommandFormat.Fixed
                    };

                    voiceTextList.Add(command);
                }
            }

            View[] childViews = new View[view.ChildCount + 1];
            View childView = null;
            for (uint i = 0; i < view.ChildCount; ++i)
            {
                childView = view.GetChildAt(i);
                if (childView != null && childView.SiblingOrder >= 0)
                {
                    childViews[childView.SiblingOrder] = childView;
                }
            }
            // Front-most child first; invisible, transparent and voice-touch-disabled Controls are
            // skipped with all their descendants.
            for (int z = childViews.Length - 1; z >= 0; --z)
            {
                if (childViews[z] == null || !childViews[z].Visibility || childViews[z].Opacity < 1e-06f)
                {
                    continue;
                }
                else if (childViews[z] as Control is Control lastControl && lastControl.StateVoiceTouchEnable == false)
                {
                    continue;
                }
                else
                {
                    // A false result from any descendant propagates up at once.
                    if (Traverse(childViews[z]) == false)
                    {
                        return false;
                    }
                }
            }

            // Checked after the subtree, so a modal Control's own texts and its children are still
            // collected before the scan ends.
            if (view as Control is Control stopControl && stopControl.StateModalEnable)
            {
                return false;
            }

            return true;
        }
    }
}
