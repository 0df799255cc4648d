/*
 * Builds a NUI view for one ButtonStyle and animates it as focus arrives, moves and leaves. The
 * view holds a "more" icon, a show all and/or clear all FuncButton, and division-line images. The
 * constructor stores texts and switch states, creates animations only for the parts the style has,
 * and calls one Init method, which adds the buttons and lines with opacity 0. FocusIn slides every
 * part by a relative offset, fades the icon out and the buttons in, and sets _curFocus and
 * _holdingFocus; MoveFocus then switches between the two buttons of a Both style, and FocusOut
 * reverses FocusIn. Focus events from the buttons are relayed through OnFocusChange as
 * SideButtonFocusType values.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.Service.SAF
{
    /// <summary>
    /// Two buttons: Show all and Clear all.
    /// </summary>
    internal class SideButton : View
    {
        /// <summary>
        /// FocusChanged delegate
        /// </summary>
        /// <param name="type">focus type</param>
        public delegate void FocusChange(SideButtonFocusType type);

        // OnFocusChange
        public SideButton.FocusChange OnFocusChange;

        // ButtonStyle
        private ButtonStyle _style;
        // more button
        private ImageView _more = null;
        // cut off between two buttons
        private ImageView _middleCutOff = null;
        // cut off between buttons and right side
        private ImageView _sideCutOff = null;

        // show all button
        private FuncButton _showAll = null;
        // clear all button
        private FuncButton _clearAll = null;
        // current focus type
        private string _curFocus;

        // animations
        private Animation _positionAni;
        /// <summary>
        /// Each part has separate position and opacity animations, so a slide and a fade on the
        /// same view can have different timing arguments and be restarted independently. The
        /// constructor gives only the position ones the Bezier curve.
        /// </summary>
        private Animation _moreButtonPositionAni;
        private Animation _moreButtonOpacityAni;

        /// <summary>
        /// Created only for styles with a show all button. They stay null for LeftClearAll and
        /// RightClearAll, and the branches for those styles never pass them.
        /// </summary>
        private Animation _showAllPositionAni;
        private Animation _showAllOpacityAni;

        /// <summary>
        /// Created only for styles with a clear all button. They stay null for LeftShowAll and
        /// RightShowAll.
        /// </summary>
        private Animation _clearAllPositionAni;
        private Animation _clearAllOpacityAni;

        /// <summary>
        /// Created for every style, because each Init method builds a side division line.
        /// </summary>
        private Animation _sideCutOffPositionAni;
        private Animation _sideCutOffOpacityAni;

        /// <summary>
        /// Created only for LeftBoth and RightBoth, the styles that have a division line between
        /// the two buttons.
        /// </summary>
        private Animation _middleCutOffPositionAni;
        private Animation _middleCutOffOpacityAni;

        /// <summary>
        /// One animation collects every AnimateTo entry of a bounce, so one Play call starts them
        /// all. It is built at field initialization and so exists for every style.
        /// </summary>
        private Animation _bounceAni = new Animation();
        /// <summary>
        /// Step in milliseconds between the start times of successive parts in a bounce. Part n
        /// runs from n*50 to 200+n*50 ms; for example, the third part (n = 2) runs from 100 to 300
        /// ms.
        /// </summary>
        private const int _bounceDelay = 50;
        private const int _bounceMovePix = 10;
        /// <summary>
        /// Used as the end time in milliseconds of the first bounced part. AnimateTo takes start
        /// and end times, so every part in the staggered wave lasts 200 ms.
        /// </summary>
        private const int _bounceDuration = 200;

        // high contrast switch state
        private bool _highContrast = false;
        // enlarge text switch state
        private bool _enlarge = false;

        // hold focus switch state
        private bool _holdingFocus = false;

        // background picture
        private string _path = ResourcePath.GetPath();
        /// <summary>
        /// Full paths of the high-contrast and normal division-line images. The constructor fills
        /// them in before any Init method reads them, and SetHighContrastOn/Off switch between them
        /// later.
        /// </summary>
        private string _highContrastDivisionLine = null;
        private string _normalDivisionLine = null;

        // showAll text
        private string _showAllText;
        // clearAll text
        private string _clearAllText;
        // showAll TTS text
        private string _showAllTTS;
        // clearAll TTS text
        private string _clearAllTTS;
        // show all move reason
        private MoveReason _showAllMoveReason;
        // clear all move reason
        private MoveReason _clearAllMoveReason;

        /// <summary>
        /// Get the focused button.
        /// </summary>
        /// <returns>ShowAll if show all contain focus, ClearAll if clear all contain focus, NoFocus if nothing contain focus.</returns>
        public FocusType GetCurrentFocus()
        {
            // _curFocus is null, "ShowAll" or "ClearAll". It is null until the first FocusIn,
            // which gives NoFocus. FocusOut never sets it back to null, so once focus has left,
            // the last focused button is still reported.
            if(_curFocus == "ShowAll")
            {
                // An exact string match on "ShowAll" maps to the enum. Any spelling other than the
                // two literals used by FocusIn and MoveFocus falls through to NoFocus.
                return FocusType.ShowAll;
            }
            else if(_curFocus == "ClearAll")
            {
                return FocusType.ClearAll;
            }
            return FocusType.NoFocus;
        }

        /// <summary>
        /// Only two buttons: Show all and Clear all.
        /// Function button moves focus between show all and clear all.
        /// </summary>
        /// <param name="direction">direction to move: Left or Right</param>
        /// <returns>True if move succeed, false if move failed</returns>
        public bool MoveFocus(string direction)
        {
            // direction: to right or left
            if(direction != "Left" && direction != "Right")
            {
                // Only the exact, case-sensitive strings "Left" and "Right" pass this check.
                // MoreButtonBounce uses lower-case "left" and "right", so the two sets of strings
                // cannot be swapped.
                throw new Exception("Direction should be Left/Right");
            }
            // A false result means focus stayed put: it is already on the outer button on that
            // side, the style has a single button, or FocusIn has not run yet.
            switch(_style)
            {
                // In LeftBoth, clear all sits left of show all (built at X -242 against -47), so
                // Left moves from ShowAll to ClearAll and Right moves back.
                case ButtonStyle.LeftBoth:
                    if(_curFocus == "ShowAll")
                    {
                        if(direction == "Left")
                        {
                            // focus out show all
                            _showAll.FocusOut();
                            // focus in clear all
                            _clearAll.FocusIn();
                            // position animation
                            SAFContentRowUtil.RestartAnimation(_middleCutOffPositionAni, _middleCutOff, "PositionX",
                                _middleCutOff.PositionX + 40, 0, 333);
                            SAFContentRowUtil.RestartAnimation(_showAllPositionAni, _showAll, "PositionX",
                                _showAll.PositionX + 20, 0, 333);
                            SAFContentRowUtil.RestartAnimation(_clearAllPositionAni, _clearAll, "PositionX",
                                _clearAll.PositionX + 20, 0, 333);

                            // _curFocus changes only after the animations are requested.
                            // GetCurrentFocus reads it, and FocusOut uses it to decide which
                            // button to restore and whether to undo this shift.
                            _curFocus = "ClearAll";
                            return true;
                        }
                        else if(direction == "Right")
                        {
                            // Show all is the rightmost button in LeftBoth, so Right has no
                            // neighbour and nothing moves.
                            return false;
                        }
                    }
                    else if(_curFocus == "ClearAll")
                    {
                        // Clear all is the leftmost button, so Left is refused here.
                        if(direction == "Left")
                        {
                            return false;
                        }
                        else if(direction == "Right")
                        {
                            // focus in show all
                            _clearAll.FocusOut();
                            // The reverse move subtracts the same 40 and 20, which brings the
                            // parts back to the show all layout once both moves have settled.
                            _showAll.FocusIn();
                            // position animation
                            SAFContentRowUtil.RestartAnimation(_middleCutOffPositionAni, _middleCutOff, "PositionX",
                                _middleCutOff.PositionX - 40, 0, 333);
                            SAFContentRowUtil.RestartAnimation(_showAllPositionAni, _showAll, "PositionX",
                                _showAll.PositionX - 20, 0, 333);
                            SAFContentRowUtil.RestartAnimation(_clearAllPositionAni, _clearAll, "PositionX",
                                _clearAll.PositionX - 20, 0, 333);

                            _curFocus = "ShowAll";
                            return true;
                        }
                    }
                    // Reached only when _curFocus is neither button name (null before the first
                    // FocusIn), so the method falls through and returns false.
                    break;
                case ButtonStyle.RightBoth:
                    if(_curFocus == "ShowAll")
                    {
                        if(direction == "Left")
                        {
                            // Show all is the leftmost button in RightBoth, so Left is refused.
                            return false;
                        }
                        else if(direction == "Right")
                        {
                            // focus out show all
                            _clearAll.FocusIn();
                            _showAll.FocusOut();
                            // position animation
                            SAFContentRowUtil.RestartAnimation(_middleCutOffPositionAni, _middleCutOff, "PositionX",
                                _middleCutOff.PositionX - 40, 0, 333);
                            SAFContentRowUtil.RestartAnimation(_showAllPositionAni, _showAll, "PositionX",
                                _showAll.PositionX - 20, 0, 333);
                            SAFContentRowUtil.RestartAnimation(_clearAllPositionAni, _clearAll, "PositionX",
                                _clearAll.PositionX - 20, 0, 333);

                            // Focus now rests on clear all, which FocusOut for RightBoth checks in
                            // order to reverse this 40/20 shift.
                            _curFocus = "ClearAll";
                            return true;
                        }
                    }
                    else if(_curFocus == "ClearAll")
                    {
                        // Left from clear all returns to show all and undoes the leftward shift by
                        // adding 40 and 20 to the current X values.
                        if(direction == "Left")
                        {
                            // focus out clear all
                            _clearAll.FocusOut();
                            _showAll.FocusIn();
                            // position animation
                            SAFContentRowUtil.RestartAnimation(_middleCutOffPositionAni, _middleCutOff, "PositionX",
                                _middleCutOff.PositionX + 40, 0, 333);
                            SAFContentRowUtil.RestartAnimation(_showAllPositionAni, _showAll, "PositionX",
                                _showAll.PositionX + 20, 0, 333);
                            SAFContentRowUtil.RestartAnimation(_clearAllPositionAni, _clearAll, "PositionX",
                                _clearAll.PositionX + 20, 0, 333);

                            _curFocus = "ShowAll";
                            return true;
                        }
                        else if(direction == "Right")
                        {
                            // Clear all is the rightmost button in RightBoth, so Right is refused.
                            return false;
                        }
                    }
                    break;
                // Single-button styles have nowhere to move. They refuse both directions without
                // touching any animation, and several of those animations are null for these
                // styles.
                case ButtonStyle.LeftShowAll:
                case ButtonStyle.RightShowAll:
                case ButtonStyle.LeftClearAll:
                case ButtonStyle.RightClearAll:
                    return false;
                default:
                    // Any other ButtonStyle value is logged and then refused by the final return.
                    SAFLogger.Log("unsupported style " + _style);
                    break;
            }
            return false;
        }

        public void FocusGetClose()
        {
            // Animates this view's own X to a fixed column over 667 with _positionAni and its
            // Bezier curve: X 0 for the three left styles and X 1839 for the three right styles.
            // Absolute targets do not accumulate across repeated calls, and any other style
            // requests nothing.
            if (_style == ButtonStyle.LeftBoth || _style == ButtonStyle.LeftShowAll || _style == ButtonStyle.LeftClearAll)
            {
                SAFContentRowUtil.RestartAnimation(_positionAni, this, "PositionX",
                    0, 0, 667);
            }
            else if (_style == ButtonStyle.RightBoth || _style == ButtonStyle.RightShowAll || _style == ButtonStyle.RightClearAll)
            {
                // The right styles all share the column at X 1839. Changing this value moves every
                // right-hand layout together.
                SAFContentRowUtil.RestartAnimation(_positionAni, this, "PositionX",
                    1839, 0, 667);
            }
        }

        public void FocusGetAway()
        {
            // Requests the same absolute targets as FocusGetClose, X 0 for the left styles and X
            // 1839 for the right styles, on the same _positionAni.
            if (_style == ButtonStyle.LeftBoth || _style == ButtonStyle.LeftShowAll || _style == ButtonStyle.LeftClearAll)
            {
                SAFContentRowUtil.RestartAnimation(_positionAni, this, "PositionX",
                    0, 0, 667);
            }
            else if (_style == ButtonStyle.RightBoth || _style == ButtonStyle.RightShowAll || _style == ButtonStyle.RightClearAll)
            {
                SAFContentRowUtil.RestartAnimation(_positionAni, this, "PositionX",
                    1839, 0, 667);
            }
        }

        /// <summary>
        /// Stops a running bounce with Discard, so its partial offsets are not kept as the new
        /// positions. Clear then drops all earlier AnimateTo entries, so the next bounce carries
        /// only targets computed from the current positions.
        /// </summary>
        private void StopBounceAnimation()
        {
            if (_bounceAni != null)
            {
                _bounceAni.Stop(Animation.EndActions.Discard);
                _bounceAni.Clear();
            }
        }

        /// <summary>
        /// Only adds a 10 px move of the more icon to _bounceAni and does not play it. DoBounceAni
        /// calls this after StopBounceAnimation, because Clear would otherwise remove the entry.
        /// Any direction other than lower-case "right" or "left" adds nothing, and so does a null
        /// icon.
        /// </summary>
        private void MoreButtonBounce(string direction)
        {
            if (_more != null && _bounceAni != null)
            {
                if (direction == "right")
                {
                    // Runs from 0 to 200 ms, in step with the first button entry that DoBounceAni
                    // adds.
                    _bounceAni.AnimateTo(_more, "PositionX", _more.PositionX + 10,
                        0, _bounceDuration);
                }
                else if (direction == "left")
                {
                    _bounceAni.AnimateTo(_more, "PositionX", _more.PositionX - 10,
                        0, _bounceDuration);
                }
            }
        }

        public void DoBounceAni()
        {
            SAFLogger.Log();
            // Guards against a null _bounceAni. Dispose hands this field by reference to
            // DisposeAndEraseAni.
            if(_bounceAni == null)
            {
                SAFLogger.Log("_bounceAni is null.");
                return;
            }
            // Left styles nudge their parts 10 px to the right and right styles 10 px to the left,
            // using the builtin Bounce curve set in the constructor. Each target is the part's X
            // read at this call.
            switch (_style)
            {
                case ButtonStyle.LeftBoth:
                    SAFLogger.Log("LeftBoth");
                    // Stop and clear come before the new entries are added, so entries from an
                    // earlier bounce never play in this one.
                    StopBounceAnimation();
                    MoreButtonBounce("right");
                    // In LeftBoth the wave runs clear all from 0 to 200 ms, the middle line from
                    // 50 to 250, show all from 100 to 300 and the side line from 150 to 350. The
                    // more icon also runs from 0 to 200.
                    _bounceAni.AnimateTo(_clearAll, "PositionX", _clearAll.PositionX + 10,
                        0, _bounceDuration);
                    _bounceAni.AnimateTo(_middleCutOff, "PositionX", _middleCutOff.PositionX + 10,
                        _bounceDelay, _bounceDuration + 50);
                    _bounceAni.AnimateTo(_showAll, "PositionX", _showAll.PositionX + 10,
                        _bounceDelay * 2, _bounceDuration + 100);
                    _bounceAni.AnimateTo(_sideCutOff, "PositionX", _sideCutOff.PositionX + 10,
                        _bounceDelay * 3, _bounceDuration + 150);
                    break;
                // RightBoth builds the same staggered wave with -10 offsets and the icon moving
                // left.
                case ButtonStyle.RightBoth:
                    SAFLogger.Log("RightBoth");
                    StopBounceAnimation();
                    MoreButtonBounce("left");
                    _bounceAni.AnimateTo(_clearAll, "PositionX", _clearAll.PositionX - 10,
                        0, _bounceDuration);
                    _bounceAni.AnimateTo(_middleCutOff, "PositionX", _middleCutOff.PositionX - 10,
                        _bounceDelay, _bounceDuration + 50);
                    _bounceAni.AnimateTo(_showAll, "PositionX", _showAll.PositionX - 10,
                        _bounceDelay * 2, _bounceDuration + 100);
                    _bounceAni.AnimateTo(_sideCutOff, "PositionX", _sideCutOff.PositionX - 10,
                        _bounceDelay * 3, _bounceDuration + 150);
                    break;
                // Single-button styles have a two-step wave: the button from 0 to 200 ms and the
                // side line from 50 to 250 ms, plus the more icon from 0 to 200 ms.
                case ButtonStyle.LeftShowAll:
                    SAFLogger.Log("LeftShowAll");
                    StopBounceAnimation();
                    MoreButtonBounce("right");
                    _bounceAni.AnimateTo(_showAll, "PositionX", _showAll.PositionX + 10,
                        0, _bounceDuration);
                    _bounceAni.AnimateTo(_sideCutOff, "PositionX", _sideCutOff.PositionX + 10,
                        _bounceDelay, _bounceDuration + 50);
                    break;
                // Same shape as LeftShowAll, with clear all as the button.
                case ButtonStyle.LeftClearAll:
                    SAFLogger.Log("LeftClearAll");
                    StopBounceAnimation();
                    MoreButtonBounce("right");
                    _bounceAni.AnimateTo(_clearAll, "PositionX", _clearAll.PositionX + 10,
                        0, _bounceDuration);
                    _bounceAni.AnimateTo(_sideCutOff, "PositionX", _sideCutOff.PositionX + 10,
                        _bounceDelay, _bounceDuration + 50);
                    break;
                // Mirror of LeftShowAll, with -10 offsets.
                case ButtonStyle.RightShowAll:
                    SAFLogger.Log("RightShowAll");
                    StopBounceAnimation();
                    MoreButtonBounce("left");
                    _bounceAni.AnimateTo(_showAll, "PositionX", _showAll.PositionX - 10,
                        0, _bounceDuration);
                    _bounceAni.AnimateTo(_sideCutOff, "PositionX", _sideCutOff.PositionX - 10,
                        _bounceDelay, _bounceDuration + 50);
                    break;
                case ButtonStyle.RightClearAll:
                    SAFLogger.Log("RightClearAll");
                    StopBounceAnimation();
                    MoreButtonBounce("left");
                    _bounceAni.AnimateTo(_clearAll, "PositionX", _clearAll.PositionX - 10,
                        0, _bounceDuration);
                    _bounceAni.AnimateTo(_sideCutOff, "PositionX", _sideCutOff.PositionX - 10,
                        _bounceDelay, _bounceDuration + 50);
                    break;
                // Unknown styles return before Play, so nothing is cleared and nothing moves.
                default:
                    return;
            }
            // A single Play starts every entry added above, and each one begins at its own start
            // time.
            _bounceAni.Play();
        }

        /// <summary>
        /// Function button get focus animation.
        /// </summary>
        public void FocusIn()
        {
            // The flag stops a second FocusIn from stacking another relative slide, because every
            // offset below is added to the current X. For example, two calls in LeftBoth would
            // move the parts 518 instead of 259.
            if(_holdingFocus == true)
            {
                SAFLogger.Log("Already has focus, doing nothing.");
                return;
            }
            // Both buttons' move reasons are recorded as FocusIn, whichever style was built.
            _showAllMoveReason = MoveReason.FocusIn;
            _clearAllMoveReason = MoveReason.FocusIn;

            // moveTo stays 0 for the single-button styles, so they slide by 75. The Both styles
            // set it to 259 or -259 instead.
            int moveTo = 0;

            switch (_style)
            {
                // LeftShowAll slides the icon and show all 75 to the right. The icon fades to 0
                // with timing 333 while the button fades to 1 with 667, and the side line goes to
                // the fixed X 226 instead of a relative target.
                case ButtonStyle.LeftShowAll:
                    _curFocus = "ShowAll";

                    // position animation
                    SAFContentRowUtil.RestartAnimation(_moreButtonPositionAni, _more, "PositionX",
                        _more.PositionX + (moveTo + 75), 0, 667);
                    // opacity animation
                    SAFContentRowUtil.RestartAnimation(_moreButtonOpacityAni, _more, "Opacity",
                        0, 0, 333);

                    // position animation
                    SAFContentRowUtil.RestartAnimation(_showAllPositionAni, _showAll, "PositionX",
                        _showAll.PositionX + (moveTo + 75), 0, 667);
                    // opacity animation
                    SAFContentRowUtil.RestartAnimation(_showAllOpacityAni, _showAll, "Opacity",
                        1, 0, 667);

                    // position animation
                    SAFContentRowUtil.RestartAnimation(_sideCutOffPositionAni, _sideCutOff, "PositionX",
                        226, 0, 667);
                    // opacity animation
                    SAFContentRowUtil.RestartAnimation(_sideCutOffOpacityAni, _sideCutOff, "Opacity",
                        1, 0, 667);

                    // show all focus in
                    _showAll.FocusIn();

                    break;
                // LeftClearAll repeats LeftShowAll with clear all in place of show all, including
                // the fixed side-line X of 226.
                case ButtonStyle.LeftClearAll:
                    _curFocus = "ClearAll";

                    // position animation
                    SAFContentRowUtil.RestartAnimation(_moreButtonPositionAni, _more, "PositionX",
                        _more.PositionX + (moveTo + 75), 0, 667);
                    // opacity animation
                    SAFContentRowUtil.RestartAnimation(_moreButtonOpacityAni, _more, "Opacity",
                        0, 0, 333);

                    // position animation
                    SAFContentRowUtil.RestartAnimation(_clearAllPositionAni, _clearAll, "PositionX",
                        _clearAll.PositionX + (moveTo + 75), 0, 667);
                    // opacity animation
                    SAFContentRowUtil.RestartAnimation(_clearAllOpacityAni, _clearAll, "Opacity",
                        1, 0, 667);

                    // position animation
                    SAFContentRowUtil.RestartAnimation(_sideCutOffPositionAni, _sideCutOff, "PositionX",
                        226, 0, 667);
                    // opacity animation
                    SAFContentRowUtil.RestartAnimation(_sideCutOffOpacityAni, _sideCutOff, "Opacity",
                        1, 0, 667);

                    // clear all focus in
                    _clearAll.FocusIn();

                    break;
                // The right single styles slide 75 to the left, and their side line also moves
                // relative to its current X.
                case ButtonStyle.RightShowAll:
                    _curFocus = "ShowAll";

                    // position animation
                    SAFContentRowUtil.RestartAnimation(_moreButtonPositionAni, _more, "PositionX",
                        _more.PositionX - (moveTo + 75), 0, 667);
                    // opacity animation
                    SAFContentRowUtil.RestartAnimation(_moreButtonOpacityAni, _more, "Opacity",
                        0, 0, 333);

                    // position animation
                    SAFContentRowUtil.RestartAnimation(_showAllPositionAni, _showAll, "PositionX",
                        _showAll.PositionX - (moveTo + 75), 0, 667);
                    // opacity animation
                    SAFContentRowUtil.RestartAnimation(_showAllOpacityAni, _showAll, "Opacity",
                        1, 0, 667);

                    // position animation
                    SAFContentRowUtil.RestartAnimation(_sideCutOffPositionAni, _sideCutOff, "PositionX",
                        _sideCutOff.PositionX - (moveTo + 75), 0, 667);
                    // opacity animation
                    SAFContentRowUtil.RestartAnimation(_sideCutOffOpacityAni, _sideCutOff, "Opacity",
                        1, 0, 667);

                    // show all focus in
                    _showAll.FocusIn();

                    break;
                // Same steps as RightShowAll, with clear all as the button that fades in and
                // receives focus.
                case ButtonStyle.RightClearAll:
                    _curFocus = "ClearAll";

                    // position animation
                    SAFContentRowUtil.RestartAnimation(_moreButtonPositionAni, _more, "PositionX",
                        _more.PositionX - (moveTo + 75), 0, 667);
                    // opacity animation
                    SAFContentRowUtil.RestartAnimation(_moreButtonOpacityAni, _more, "Opacity",
                        0, 0, 333);

                    // position animation
                    SAFContentRowUtil.RestartAnimation(_clearAllPositionAni, _clearAll, "PositionX",
                        _clearAll.PositionX - (moveTo + 75), 0, 667);
                    // opacity animation
                    SAFContentRowUtil.RestartAnimation(_clearAllOpacityAni, _clearAll, "Opacity",
                        1, 0, 667);

                    // position animation
                    SAFContentRowUtil.RestartAnimation(_sideCutOffPositionAni, _sideCutOff, "PositionX",
                        _sideCutOff.PositionX - (moveTo + 75), 0, 667);
                    // opacity animation
                    SAFContentRowUtil.RestartAnimation(_sideCutOffOpacityAni, _sideCutOff, "Opacity",
                        1, 0, 667);

                    // clear all focus in
                    _clearAll.FocusIn();

                    break;
                // LeftBoth slides all five parts 259 to the right together, which keeps their
                // spacing. From the built layout, show all goes from -47 to 212, clear all from
                // -242 to 17, the middle line from -65 to 194 and the side line from 143 to 402.
                // Focus always lands on show all.
                case ButtonStyle.LeftBoth:
                    _curFocus = "ShowAll";
                    moveTo = 259;

                    // position animation
                    SAFContentRowUtil.RestartAnimation(_moreButtonPositionAni, _more, "PositionX",
                        _more.PositionX + moveTo, 0, 667);
                    // opacity animation
                    SAFContentRowUtil.RestartAnimation(_moreButtonOpacityAni, _more, "Opacity",
                        0, 0, 333);

                    // position animation
                    SAFContentRowUtil.RestartAnimation(_showAllPositionAni, _showAll, "PositionX",
                        _showAll.PositionX + moveTo, 0, 667);
                    // opacity animation
                    SAFContentRowUtil.RestartAnimation(_showAllOpacityAni, _showAll, "Opacity",
                        1, 0, 667);

                    // position animation
                    SAFContentRowUtil.RestartAnimation(_clearAllPositionAni, _clearAll, "PositionX",
                        _clearAll.PositionX + moveTo, 0, 667);
                    // opacity animation
                    SAFContentRowUtil.RestartAnimation(_clearAllOpacityAni, _clearAll, "Opacity",
                        1, 0, 667);

                    // position animation
                    SAFContentRowUtil.RestartAnimation(_sideCutOffPositionAni, _sideCutOff, "PositionX",
                        _sideCutOff.PositionX + moveTo, 0, 667);
                    // opacity animation
                    SAFContentRowUtil.RestartAnimation(_sideCutOffOpacityAni, _sideCutOff, "Opacity",
                        1, 0, 667);

                    // position animation
                    SAFContentRowUtil.RestartAnimation(_middleCutOffPositionAni, _middleCutOff, "PositionX",
                        _middleCutOff.PositionX + moveTo, 0, 667);
                    // opacity animation
                    SAFContentRowUtil.RestartAnimation(_middleCutOffOpacityAni, _middleCutOff, "Opacity",
                        1, 0, 667);

                    // show all focus in
                    _showAll.FocusIn();

                    break;
                // RightBoth slides everything 259 to the left: show all from -47 to -306, clear
                // all from 148 to -111, the middle line from 143 to -116 and the side line from
                // -63 to -322. Focus lands on show all here too.
                case ButtonStyle.RightBoth:
                    _curFocus = "ShowAll";
                    moveTo = (-259);

                    // position animation
                    SAFContentRowUtil.RestartAnimation(_moreButtonPositionAni, _more, "PositionX",
                        _more.PositionX + moveTo, 0, 667);
                    // opacity animation
                    SAFContentRowUtil.RestartAnimation(_moreButtonOpacityAni, _more, "Opacity",
                        0, 0, 333);

                    // position animation
                    SAFContentRowUtil.RestartAnimation(_showAllPositionAni, _showAll, "PositionX",
                        _showAll.PositionX + moveTo, 0, 667);
                    // opacity animation
                    SAFContentRowUtil.RestartAnimation(_showAllOpacityAni, _showAll, "Opacity",
                        1, 0, 667);

                    // position animation
                    SAFContentRowUtil.RestartAnimation(_clearAllPositionAni, _clearAll, "PositionX",
                        _clearAll.PositionX + moveTo, 0, 667);
                    // opacity animation
                    SAFContentRowUtil.RestartAnimation(_clearAllOpacityAni, _clearAll, "Opacity",
                        1, 0, 667);

                    // position animation
                    SAFContentRowUtil.RestartAnimation(_sideCutOffPositionAni, _sideCutOff, "PositionX",
                        _sideCutOff.PositionX + moveTo, 0, 667);
                    // opacity animation
                    SAFContentRowUtil.RestartAnimation(_sideCutOffOpacityAni, _sideCutOff, "Opacity",
                        1, 0, 667);

                    // position animation
                    SAFContentRowUtil.RestartAnimation(_middleCutOffPositionAni, _middleCutOff, "PositionX",
                        _middleCutOff.PositionX + moveTo, 0, 667);
                    // opacity animation
                    SAFContentRowUtil.RestartAnimation(_middleCutOffOpacityAni, _middleCutOff, "Opacity",
                        1, 0, 667);

                    // show all focus in
                    _showAll.FocusIn();

                    break;
                default:
                    break;
            }

            // Set after the animations are requested and for every style, including one that
            // matched no case. FocusOut then runs once for that style and does nothing.
            _holdingFocus = true;
        }

        /// <summary>
        /// Function button loss focus animation.
        /// </summary>
        public void FocusOut()
        {
            SAFLogger.Log("Side button focus out.");
            // Without focus there is nothing to reverse. Going ahead would slide the parts another
            // 75 or 259 away from their built positions.
            if(_holdingFocus == false)
            {
                SAFLogger.Log("Not contain focus, doing nothing.");
                return;
            }
            // Both buttons' move reasons are switched to FocusOut before any style branch runs.
            _showAllMoveReason = MoveReason.FocusOut;
            _clearAllMoveReason = MoveReason.FocusOut;

            // Each case reverses the matching FocusIn with the same offset and the opposite sign.
            // Buttons and lines fade to 0 with 667, and the more icon returns to opacity 1 with
            // 333.
            int moveTo = 0;
            switch (_style)
            {
                case ButtonStyle.LeftShowAll:
                    // Assigns the value FocusIn already set, so _curFocus is unchanged for the
                    // single styles.
                    _curFocus = "ShowAll";

                    // position animation
                    SAFContentRowUtil.RestartAnimation(_moreButtonPositionAni, _more, "PositionX",
                        _more.PositionX - (moveTo + 75), 0, 667);
                    // opacity animation
                    SAFContentRowUtil.RestartAnimation(_moreButtonOpacityAni, _more, "Opacity",
                        1, 0, 333);

                    // position animation
                    SAFContentRowUtil.RestartAnimation(_showAllPositionAni, _showAll, "PositionX",
                        _showAll.PositionX - (moveTo + 75), 0, 667);
                    // opacity animation
                    SAFContentRowUtil.RestartAnimation(_showAllOpacityAni, _showAll, "Opacity",
                        0, 0, 667);

                    // position animation
                    SAFContentRowUtil.RestartAnimation(_sideCutOffPositionAni, _sideCutOff, "PositionX",
                        _sideCutOff.PositionX - (moveTo + 75), 0, 667);
                    // opacity animation
                    SAFContentRowUtil.RestartAnimation(_sideCutOffOpacityAni, _sideCutOff, "Opacity",
                        0, 0, 667);

                    _showAll.FocusOut();

                    break;
                case ButtonStyle.LeftClearAll:
                    // Reverse of LeftClearAll's FocusIn: everything slides 75 to the left. The
                    // side line moves back relative to its current X, although FocusIn had sent it
                    // to X 226.
                    _curFocus = "ClearAll";

                    // position animation
                    SAFContentRowUtil.RestartAnimation(_moreButtonPositionAni, _more, "PositionX",
                        _more.PositionX - (moveTo + 75), 0, 667);
                    // opacity animation
                    SAFContentRowUtil.RestartAnimation(_moreButtonOpacityAni, _more, "Opacity",
                        1, 0, 333);

                    // position animation
                    SAFContentRowUtil.RestartAnimation(_clearAllPositionAni, _clearAll, "PositionX",
                        _clearAll.PositionX - (moveTo + 75), 0, 667);
                    // opacity animation
                    SAFContentRowUtil.RestartAnimation(_clearAllOpacityAni, _clearAll, "Opacity",
                        0, 0, 667);

                    // position animation
                    SAFContentRowUtil.RestartAnimation(_sideCutOffPositionAni, _sideCutOff, "PositionX",
                        _sideCutOff.PositionX - (moveTo + 75), 0, 667);
                    // opacity animation
                    SAFContentRowUtil.RestartAnimation(_sideCutOffOpacityAni, _sideCutOff, "Opacity",
                        0, 0, 667);

                    _clearAll.FocusOut();

                    break;
                case ButtonStyle.RightShowAll:
                    // The right single styles undo their leftward FocusIn slide by adding 75.
                    _curFocus = "ShowAll";

                    // position animation
                    SAFContentRowUtil.RestartAnimation(_moreButtonPositionAni, _more, "PositionX",
                        _more.PositionX + (moveTo + 75), 0, 667);
                    // opacity animation
                    SAFContentRowUtil.RestartAnimation(_moreButtonOpacityAni, _more, "Opacity",
                        1, 0, 333);

                    // position animation
                    SAFContentRowUtil.RestartAnimation(_showAllPositionAni, _showAll, "PositionX",
                        _showAll.PositionX + (moveTo + 75), 0, 667);
                    // opacity animation
                    SAFContentRowUtil.RestartAnimation(_showAllOpacityAni, _showAll, "Opacity",
                        0, 0, 667);

                    // position animation
                    SAFContentRowUtil.RestartAnimation(_sideCutOffPositionAni, _sideCutOff, "PositionX",
                        _sideCutOff.PositionX + (moveTo + 75), 0, 667);
                    // opacity animation
                    SAFContentRowUtil.RestartAnimation(_sideCutOffOpacityAni, _sideCutOff, "Opacity",
                        0, 0, 667);

                    _showAll.FocusOut();

                    break;
                case ButtonStyle.RightClearAll:
                    // RightClearAll slides its parts back by the same offset FocusIn applied and
                    // fades them out.
                    _curFocus = "ClearAll";

                    // position animation
                    SAFContentRowUtil.RestartAnimation(_moreButtonPositionAni, _more, "PositionX",
                        _more.PositionX + (moveTo + 75), 0, 667);
                    // opacity animation
                    SAFContentRowUtil.RestartAnimation(_moreButtonOpacityAni, _more, "Opacity",
                        1, 0, 333);

                    // position animation
                    SAFContentRowUtil.RestartAnimation(_clearAllPositionAni, _clearAll, "PositionX",
                        _clearAll.PositionX + (moveTo + 75), 0, 667);
                    // opacity animation
                    SAFContentRowUtil.RestartAnimation(_clearAllOpacityAni, _clearAll, "Opacity",
                        0, 0, 667);

                    // position animation
                    SAFContentRowUtil.RestartAnimation(_sideCutOffPositionAni, _sideCutOff, "PositionX",
                        _sideCutOff.PositionX + (moveTo + 75), 0, 667);
                    // opacity animation
                    SAFContentRowUtil.RestartAnimation(_sideCutOffOpacityAni, _sideCutOff, "Opacity",
                        0, 0, 667);

                    _clearAll.FocusOut();

                    break;
                // LeftBoth undoes the 259 slide and, unlike the single styles, leaves _curFocus as
                // MoveFocus set it. That value chooses which button loses focus below.
                case ButtonStyle.LeftBoth:
                    moveTo = 259;

                    // position animation
                    SAFContentRowUtil.RestartAnimation(_moreButtonPositionAni, _more, "PositionX",
                        _more.PositionX - moveTo, 0, 667);
                    // opacity animation
                    SAFContentRowUtil.RestartAnimation(_moreButtonOpacityAni, _more, "Opacity",
                        1, 0, 333);

                    // position animation
                    SAFContentRowUtil.RestartAnimation(_showAllPositionAni, _showAll, "PositionX",
                        _showAll.PositionX - moveTo, 0, 667);
                    // opacity animation
                    SAFContentRowUtil.RestartAnimation(_showAllOpacityAni, _showAll, "Opacity",
                        0, 0, 667);

                    // position animation
                    SAFContentRowUtil.RestartAnimation(_clearAllPositionAni, _clearAll, "PositionX",
                        _clearAll.PositionX - moveTo, 0, 667);
                    // opacity animation
                    SAFContentRowUtil.RestartAnimation(_clearAllOpacityAni, _clearAll, "Opacity",
                        0, 0, 667);

                    // position animation
                    SAFContentRowUtil.RestartAnimation(_sideCutOffPositionAni, _sideCutOff, "PositionX",
                        _sideCutOff.PositionX - moveTo, 0, 667);
                    // opacity animation
                    SAFContentRowUtil.RestartAnimation(_sideCutOffOpacityAni, _sideCutOff, "Opacity",
                        0, 0, 667);

                    // position animation
                    SAFContentRowUtil.RestartAnimation(_middleCutOffPositionAni, _middleCutOff, "PositionX", 
                        _middleCutOff.PositionX - moveTo, 0, 667);
                    // opacity animation
                    SAFContentRowUtil.RestartAnimation(_middleCutOffOpacityAni, _middleCutOff, "Opacity",
                        0, 0, 667);

                    if(_curFocus == "ShowAll")
                    {
                        _showAll.FocusOut();
                    }
                    // If clear all held focus, MoveFocus had shifted the middle line by +40 and
                    // the buttons by +20. These calls request the opposite shift on the same
                    // animation objects restarted above, so the next FocusIn, which always lands
                    // on show all, starts from the show all spacing.
                    if(_curFocus == "ClearAll")
                    {
                        // position animation
                        SAFContentRowUtil.RestartAnimation(_middleCutOffPositionAni, _middleCutOff, "PositionX",
                            _middleCutOff.PositionX - 40, 0, 667);
                        SAFContentRowUtil.RestartAnimation(_showAllPositionAni, _showAll, "PositionX",
                            _showAll.PositionX - 20, 0, 667);
                        SAFContentRowUtil.RestartAnimation(_clearAllPositionAni, _clearAll, "PositionX",
                            _clearAll.PositionX - 20, 0, 667);
                        _clearAll.FocusOut();
                    }

                    break;
                // RightBoth adds 259 to undo FocusIn's -259. When clear all held focus, it adds 40
                // and 20 to undo the leftward shift MoveFocus applied.
                case ButtonStyle.RightBoth:
                    moveTo = 259;

                    // position animation
                    SAFContentRowUtil.RestartAnimation(_moreButtonPositionAni, _more, "PositionX",
                        _more.PositionX + moveTo, 0, 667);
                    // opacity animation
                    SAFContentRowUtil.RestartAnimation(_moreButtonOpacityAni, _more, "Opacity",
                        1, 0, 333);

                    // position animation
                    SAFContentRowUtil.RestartAnimation(_showAllPositionAni, _showAll, "PositionX",
                        _showAll.PositionX + moveTo, 0, 667);
                    // opacity animation
                    SAFContentRowUtil.RestartAnimation(_showAllOpacityAni, _showAll, "Opacity",
                        0, 0, 667);

                    // position animation
                    SAFContentRowUtil.RestartAnimation(_clearAllPositionAni, _clearAll, "PositionX",
                        _clearAll.PositionX + moveTo, 0, 667);
                    // opacity animation
                    SAFContentRowUtil.RestartAnimation(_clearAllOpacityAni, _clearAll, "Opacity",
                        0, 0, 667);

                    // position animation
                    SAFContentRowUtil.RestartAnimation(_sideCutOffPositionAni, _sideCutOff, "PositionX",
                        _sideCutOff.PositionX + moveTo, 0, 667);
                    // opacity animation
                    SAFContentRowUtil.RestartAnimation(_sideCutOffOpacityAni, _sideCutOff, "Opacity",
                        0, 0, 667);

                    // position animation
                    SAFContentRowUtil.RestartAnimation(_middleCutOffPositionAni, _middleCutOff, "PositionX",
                        _middleCutOff.PositionX + moveTo, 0, 667);
                    // opacity animation
                    SAFContentRowUtil.RestartAnimation(_middleCutOffOpacityAni, _middleCutOff, "Opacity",
                        0, 0, 667);

                    if(_curFocus == "ShowAll")
                    {
                        _showAll.FocusOut();
                    }
                    if(_curFocus == "ClearAll")
                    {
                        // position animation
                        SAFContentRowUtil.RestartAnimation(_middleCutOffPositionAni, _middleCutOff, "PositionX",
                            _middleCutOff.PositionX + 40, 0, 667);
                        SAFContentRowUtil.RestartAnimation(_showAllPositionAni, _showAll, "PositionX",
                            _showAll.PositionX + 20, 0, 667);
                        SAFContentRowUtil.RestartAnimation(_clearAllPositionAni, _clearAll, "PositionX",
                            _clearAll.PositionX + 20, 0, 667);
                        _clearAll.FocusOut();
                    }

                    break;
                default:
                    break;
            }

            // Cleared for every style, so the next FocusIn runs again.
            _holdingFocus = false;
        }

        /// <summary>
        /// Subscribed to the show all FuncButton by the Init methods. It turns that button's four
        /// phase events into the ShowAll values of SideButtonFocusType, so one OnFocusChange
        /// delegate can tell the two buttons apart.
        /// </summary>
        private void OnShowAllFocusChange(FuncButton.FunctionButtonFocusType type)
        {
            // Invoking a null delegate would throw NullReferenceException, so with no subscriber
            // the event is only logged.
            if(OnFocusChange == null)
            {
                SAFLogger.Log("In OnShowAllFocusChange, OnFocusChange is null");
                return;
            }
            switch(type)
            {
                case FuncButton.FunctionButtonFocusType.FocusInBegin:
                    OnFocusChange(SideButtonFocusType.ShowAllFocusInBegin);
                    break;
                case FuncButton.FunctionButtonFocusType.FocusInEnd:
                    OnFocusChange(SideButtonFocusType.ShowAllFocusInEnd);
                    break;
                case FuncButton.FunctionButtonFocusType.FocusOutBegin:
                    OnFocusChange(SideButtonFocusType.ShowAllFocusOutBegin);
                    break;
                case FuncButton.FunctionButtonFocusType.FocusOutEnd:
                    OnFocusChange(SideButtonFocusType.ShowAllFocusOutEnd);
                    break;
                // Unmapped values are ignored.
                default:
                    break;
            }
        }

        /// <summary>
        /// Same mapping for the clear all button, onto the ClearAll values.
        /// </summary>
        private void OnClearAllFocusChange(FuncButton.FunctionButtonFocusType type)
        {
            if(OnFocusChange == null)
            {
                SAFLogger.Log("In OnClearAllFocusChange, OnFocusChange is null");
                return;
            }
            switch(type)
            {
                case FuncButton.FunctionButtonFocusType.FocusInBegin:
                    OnFocusChange(SideButtonFocusType.ClearAllFocusInBegin);
                    break;
                case FuncButton.FunctionButtonFocusType.FocusInEnd:
                    OnFocusChange(SideButtonFocusType.ClearAllFocusInEnd);
                    break;
                case FuncButton.FunctionButtonFocusType.FocusOutBegin:
                    OnFocusChange(SideButtonFocusType.ClearAllFocusOutBegin);
                    break;
                case FuncButton.FunctionButtonFocusType.FocusOutEnd:
                    OnFocusChange(SideButtonFocusType.ClearAllFocusOutEnd);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Begin and end of focus in and focus out for each of the two buttons, delivered through
        /// OnFocusChange by the two relay methods.
        /// </summary>
        public enum SideButtonFocusType
        {
            ShowAllFocusInBegin,
            ShowAllFocusInEnd,
            ShowAllFocusOutBegin,
            ShowAllFocusOutEnd,
            ClearAllFocusInBegin,
            ClearAllFocusInEnd,
            ClearAllFocusOutBegin,
            ClearAllFocusOutEnd
        }

        /// <summary>
        /// Stored in _showAllMoveReason and _clearAllMoveReason: FocusIn writes FocusIn to both,
        /// and FocusOut writes FocusOut to both.
        /// </summary>
        private enum MoveReason
        {
            FocusIn,
            FocusOut
        }

        /// <summary>
        /// Builds the single show all layout in a 257x250 view. type must be "left" or "right";
        /// otherwise _showAll stays null and the subscription below throws NullReferenceException.
        /// </summary>
        private void InitSingleShowAll(string type)
        {
            SAFLogger.Log();
            // size
            this.Size2D = new Size2D(257, 250);
            // show all button
            if (type == "left")
            {
                // Left and right differ in the FuncButton style, the button X (-48 against -47)
                // and the side of the line (196, right of the button, against -70, left of it).
                _showAll = new FuncButton(ButtonStyle.LeftShowAll, _highContrast, _enlarge, _showAllText, _showAllTTS);
                _showAll.Position2D = new Position2D(-48, 0);
            }
            else if (type == "right")
            {
                _showAll = new FuncButton(ButtonStyle.RightShowAll, _highContrast, _enlarge, _showAllText, _showAllTTS);
                _showAll.Position2D = new Position2D(-47, 0);
            }
            // Wired once per build, so each focus event of the button reaches OnShowAllFocusChange
            // once.
            _showAll.OnFocusChange += OnShowAllFocusChange;
            // The button starts invisible; FocusIn fades it to 1 as the icon fades out.
            _showAll.Opacity = 0;
            this.Add(_showAll);

            // more button & cut off image
            if (_highContrast)
            {
                // The high contrast state picks both the icon and the line image at build time.
                // SetHighContrastOn/Off replace the images later without rebuilding.
                _more = new ImageView(_path + "/content/icon_more_highcontrast_normal.png");
                _sideCutOff = new ImageView(_highContrastDivisionLine);
            }
            else
            {
                _more = new ImageView(_path + "/content/icon_more_normal.png");
                _sideCutOff = new ImageView(_normalDivisionLine);
            }
            // The 80x80 more icon sits at (0, 48) in every style, and FocusIn slides and fades it
            // away.
            _more.Size2D = new Size2D(80, 80);
            _more.Position2D = new Position2D(0, 48);
            this.Add(_more);
            if (type == "left")
            {
                _sideCutOff.Position2D = new Position2D(196, -19);
            }
            else if (type == "right")
            {
                _more.Opacity = 1;
                _sideCutOff.Position2D = new Position2D(-70, -19);
            }
            // The side line stays hidden until FocusIn fades it in.
            _sideCutOff.Opacity = 0;
            this.Add(_sideCutOff);
        }

        /// <summary>
        /// Clear all counterpart with the same size and positions. An unknown type falls back to
        /// the LeftClearAll style with both the button and the side line at X 0 instead of
        /// throwing.
        /// </summary>
        private void InitSingleClearAll(string type)
        {
            SAFLogger.Log();
            // size
            this.Size2D = new Size2D(257, 250);

            int buttonPosX = 0;
            int imgPosX = 0;
            ButtonStyle btnStyle = ButtonStyle.LeftClearAll;
            // The left layout puts the line at 196, to the right of the button. The right layout
            // below puts it at -70, to the left.
            if (type == "left")
            {
                btnStyle = ButtonStyle.LeftClearAll;
                buttonPosX = (-48);
                imgPosX = 196;
            }
            else if (type == "right")
            {
                btnStyle = ButtonStyle.RightClearAll;
                buttonPosX = (-47);
                imgPosX = (-70);
            }

            // clear all button
            _clearAll = new FuncButton(btnStyle, _highContrast, _enlarge, _clearAllText, _clearAllTTS);
            _clearAll.OnFocusChange += OnClearAllFocusChange;
            _clearAll.Position2D = new Position2D(buttonPosX, 0);
            _clearAll.Opacity = 0;
            this.Add(_clearAll);

            // more button & cut off image
            if (_highContrast)
            {
                _more = new ImageView(_path + "/content/icon_more_highcontrast_normal.png");
                _sideCutOff = new ImageView(_highContrastDivisionLine);
            }
            else
            {
                _more = new ImageView(_path + "/content/icon_more_normal.png");
                _sideCutOff = new ImageView(_normalDivisionLine);
            }
            _more.Size2D = new Size2D(80, 80);
            _more.Position2D = new Position2D(0, 48);
            if (type == "right")
            {
                _more.Opacity = 1;
            }
            this.Add(_more);
            // imgPosX was chosen with the button X above, so the line's side always matches the
            // button's side.
            _sideCutOff.Position2D = new Position2D(imgPosX, -19);
            _sideCutOff.Opacity = 0;
            this.Add(_sideCutOff);
        }

        /// <summary>
        /// Builds the two-button layout in a 439x250 view. Show all is placed first because clear
        /// all and both division lines are computed from its X.
        /// </summary>
        private void InitBothButton(string type)
        {
            SAFLogger.Log();
            ButtonStyle showAllStyle = ButtonStyle.LeftShowAll;
            ButtonStyle clearAllStyle = ButtonStyle.LeftClearAll;
            if (type == "left")
            {
                showAllStyle = ButtonStyle.LeftShowAll;
                clearAllStyle = ButtonStyle.LeftClearAll;
            }
            else if (type == "right")
            {
                showAllStyle = ButtonStyle.RightShowAll;
                clearAllStyle = ButtonStyle.RightClearAll;
            }
            // size
            this.Size2D = new Size2D(439, 250);
            // show all button
            _showAll = new FuncButton(showAllStyle, _highContrast, _enlarge, _showAllText, _showAllTTS);
            // Both buttons route their events through the two relay methods, so a single
            // OnFocusChange subscriber sees both buttons.
            _showAll.OnFocusChange += OnShowAllFocusChange;
            _showAll.Position2D = new Position2D(-47, 0);
            _showAll.Opacity = 0;
            this.Add(_showAll);

            // clear all button & cut off image
            int clearPosition = 0;
            int sideCutOffPosition = 0;
            int middleCutOffPosition = 0;
            if (type == "left")
            {
                // With show all at -47, the left layout puts clear all at -242, the side line at
                // 143 (right of show all) and the middle line at -65 (between the buttons).
                clearPosition = (_showAll.Position2D.X + 19) - 35 - 2 - 35 - 110 - 5 - 27;
                sideCutOffPosition = (_showAll.Position2D.X + 174) + 35 - 19;
                middleCutOffPosition = (_showAll.Position2D.X - 35 - 2) + 19;
            }
            else if (type == "right")
            {
                // The right layout puts clear all at 148, the side line at -63 (left of show all)
                // and the middle line at 143, which mirrors the left layout.
                clearPosition = (_showAll.Position2D.X + 174) - 19 + 35 + 2 + 35 - 5 - 27;
                sideCutOffPosition = (_showAll.Position2D.X + 19) - 35;
                middleCutOffPosition = (_showAll.Position2D.X + 174) - 19 + 35;
            }
            _clearAll = new FuncButton(clearAllStyle, _highContrast, _enlarge, _clearAllText, _clearAllTTS);
            _clearAll.OnFocusChange += OnClearAllFocusChange;
            _clearAll.Position2D = new Position2D(clearPosition, 0);
            // Clear all starts hidden as well; FocusIn for the Both styles fades in both buttons
            // and both lines.
            _clearAll.Opacity = 0;
            this.Add(_clearAll);

            if (_highContrast)
            {
                _more = new ImageView(_path + "/content/icon_more_highcontrast_normal.png");
                _sideCutOff = new ImageView(_highContrastDivisionLine);
                _middleCutOff = new ImageView(_highContrastDivisionLine);
            }
            else
            {
                _more = new ImageView(_path + "/content/icon_more_normal.png");
                _sideCutOff = new ImageView(_normalDivisionLine);
                _middleCutOff = new ImageView(_normalDivisionLine);
            }
            // The icon position matches the single layouts, so FocusIn's slide of the icon starts
            // from the same place in every style.
            _more.Size2D = new Size2D(80, 80);
            _more.Position2D = new Position2D(0, 48);
            this.Add(_more);
            _sideCutOff.Position2D = new Position2D(sideCutOffPosition, -19);
            _sideCutOff.Opacity = 0;
            this.Add(_sideCutOff);
            // Both lines start hidden at Y -19, the same offset the single layouts use.
            _middleCutOff.Position2D = new Position2D(middleCutOffPosition, -19);
            _middleCutOff.Opacity = 0;
            this.Add(_middleCutOff);
        }

        /// <summary>
        /// Protected one-call wrappers that fix the side for each layout. The constructor calls
        /// exactly one of them.
        /// </summary>
        protected void CreateLeftShowAll()
        {
            InitSingleShowAll("left");
        }

        protected void CreateLeftClearAll()
        {
            InitSingleClearAll("left");
        }

        protected void CreateLeftBoth()
        {
            InitBothButton("left");
        }

        protected void CreateRightBoth()
        {
            InitBothButton("right");
        }

        protected void CreateRightClearAll()
        {
            InitSingleClearAll("right");
        }

        protected void CreateRightShowAll()
        {
            InitSingleShowAll("right");
        }

        /// <summary>
        /// Two buttons: show all and clear all
        /// </summary>
        /// <param name="style">enum ButtonStyle</param>
        /// <param name="highContrast">high contrast switch state</param>
        /// <param name="enlarge">enlarge text switch state</param>
        /// <param name="showAllText">show all text</param>
        /// <param name="clearAllText">clear all text</param>
        /// <param name="showAllTTS">show all TTS text</param>
        /// <param name="clearAllTTS">clear all TTS text</param>
        public SideButton(ButtonStyle style, bool highContrast, bool enlarge, string showAllText, string clearAllText, string showAllTTS, string clearAllTTS)
        {
            // Texts are stored before the Init methods run, because the FuncButtons are built from
            // these fields.
            _showAllText = showAllText;
            _clearAllText = clearAllText;
            _showAllTTS = showAllTTS;
            _clearAllTTS = clearAllTTS;

            // background picture
            _highContrastDivisionLine = _path + "/content/line/eden_section_division_line_hc.png";
            // The division-line paths must exist before the switch below builds ImageViews from
            // them.
            _normalDivisionLine = _path + "/content/line/eden_section_division_line.png";

            // switch state
            _highContrast = highContrast;
            // The switch states are read by the Init methods when they choose images and pass the
            // states to each FuncButton.
            _enlarge = enlarge;

            // init all animations
            _positionAni = new Animation();
            // The position animations share a cubic Bezier easing with control points (0.3, 0) and
            // (0.15, 1). The opacity animations keep the default curve.
            _positionAni.DefaultAlphaFunction = new AlphaFunction(new Vector2(0.3f, 0.0f), new Vector2(0.15f, 1.0f));

            _moreButtonOpacityAni = new Animation();
            _moreButtonPositionAni = new Animation();
            _moreButtonPositionAni.DefaultAlphaFunction = new AlphaFunction(new Vector2(0.3f, 0.0f), new Vector2(0.15f, 1.0f));
            // Animations are created only for parts the style has. The style branches in FocusIn,
            // FocusOut, MoveFocus and DoBounceAni touch only those parts.
            if (style == ButtonStyle.LeftBoth || style == ButtonStyle.LeftShowAll || style == ButtonStyle.RightShowAll || style == ButtonStyle.RightBoth)
            {
                _showAllPositionAni = new Animation();
                _showAllPositionAni.DefaultAlphaFunction = new AlphaFunction(new Vector2(0.3f, 0.0f), new Vector2(0.15f, 1.0f));
                _showAllOpacityAni = new Animation();
            }
            if (style == ButtonStyle.LeftBoth || style == ButtonStyle.LeftClearAll || style == ButtonStyle.RightClearAll || style == ButtonStyle.RightBoth)
            {
                _clearAllPositionAni = new Animation();
                _clearAllPositionAni.DefaultAlphaFunction = new AlphaFunction(new Vector2(0.3f, 0.0f), new Vector2(0.15f, 1.0f));
                _clearAllOpacityAni = new Animation();
            }

            // Every style has a side line, so its animations are created unconditionally.
            _sideCutOffPositionAni = new Animation();
            _sideCutOffPositionAni.DefaultAlphaFunction = new AlphaFunction(new Vector2(0.3f, 0.0f), new Vector2(0.15f, 1.0f));
            _sideCutOffOpacityAni = new Animation();

            // Only the Both styles build a middle line that needs animations.
            if (style == ButtonStyle.LeftBoth || style == ButtonStyle.RightBoth)
            {
                _middleCutOffPositionAni = new Animation();
                _middleCutOffPositionAni.DefaultAlphaFunction = new AlphaFunction(new Vector2(0.3f, 0.0f), new Vector2(0.15f, 1.0f));
                _middleCutOffOpacityAni = new Animation();
            }

            // The builtin Bounce curve shapes the 10 px nudges that DoBounceAni queues.
            _bounceAni.DefaultAlphaFunction = new AlphaFunction(AlphaFunction.BuiltinFunctions.Bounce);
            
            // _style is set only after the animations exist, and it selects exactly one builder.
            // An unknown style builds no children, and the methods that switch on _style then move
            // nothing.
            _style = style;
            switch (_style)
            {
                case ButtonStyle.LeftShowAll:
                    CreateLeftShowAll();
                    break;
                case ButtonStyle.RightShowAll:
                    CreateRightShowAll();
                    break;
                case ButtonStyle.LeftClearAll:
                    CreateLeftClearAll();
                    break;
                case ButtonStyle.RightClearAll:
                    CreateRightClearAll();
                    break;
                // Both styles assign _middleCutOff here, before calling the builder.
                case ButtonStyle.LeftBoth:
                    if (_highContrast)
                    {
                        _middleCutOff = new ImageView(_highContrastDivisionLine);
                    }
                    else
                    {
                        _middleCutOff = new ImageView(_normalDivisionLine);
                    }
                    CreateLeftBoth();
                    break;
                case ButtonStyle.RightBoth:
                    if (_highContrast)
                    {
                        _middleCutOff = new ImageView(_highContrastDivisionLine);
                    }
                    else
                    {
                        _middleCutOff = new ImageView(_normalDivisionLine);
                    }
                    CreateRightBoth();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Set enlarge around ON
        /// </summary>
        public void SetEnlargeOn()
        {
            _enlarge = true;
            // Each part is tested as a NUI handle, so a button this style never built is skipped.
            // _enlarge itself is read only when buttons are built.
            if (_showAll)
            {
                _showAll.SetEnlargeOn();
            }
            if (_clearAll)
            {
                _clearAll.SetEnlargeOn();
            }
        }

        /// <summary>
        /// Set enlarge around OFF
        /// </summary>
        public void SetEnlargeOff()
        {
            // Reverse of SetEnlargeOn, with the same skip of buttons this style never built.
            _enlarge = false;
            if (_showAll)
            {
                _showAll.SetEnlargeOff();
            }
            if (_clearAll)
            {
                _clearAll.SetEnlargeOff();
            }
        }

        /// <summary>
        /// Set high contrast around ON
        /// </summary>
        public void SetHighContrastOn()
        {
            // Replaces the more icon and both division lines with their high-contrast images in
            // place and forwards the switch to the buttons. Parts the style lacks are skipped.
            _highContrast = true;
            if (_more)
            {
                _more.SetImage(_path + "/content/icon_more_highcontrast_normal.png");
            }
            if (_sideCutOff)
            {
                _sideCutOff.SetImage(_highContrastDivisionLine);
            }
            if (_middleCutOff)
            {
                _middleCutOff.SetImage(_highContrastDivisionLine);
            }
            if (_showAll)
            {
                _showAll.SetHighContrastOn();
            }
            if (_clearAll)
            {
                _clearAll.SetHighContrastOn();
            }
        }

        /// <summary>
        /// Set high contrast around OFF
        /// </summary>
        public void SetHighContrastOff()
        {
            // Reverse of SetHighContrastOn, restoring the normal icon and line images.
            _highContrast = false;
            if (_more)
            {
                _more.SetImage(_path + "/content/icon_more_normal.png");
            }
            if (_sideCutOff)
            {
                _sideCutOff.SetImage(_normalDivisionLine);
            }
            if(_middleCutOff)
            {
                _middleCutOff.SetImage(_normalDivisionLine);
            }
            if (_showAll)
            {
                _showAll.SetHighContrastOff();
            }
            if (_clearAll)
            {
                _clearAll.SetHighContrastOff();
            }
        }

        /// <summary>
        /// set show all text and TTS text
        /// </summary>
        /// <param name="showAll">show all text</param>
        /// <param name="ttsText">show all TTS text</param>
        public void SetShowAllText(string showAll, string ttsText)
        {
            // The stored copies are what the Init methods pass to new buttons. A button that
            // already exists is updated directly through SetText.
            SAFLogger.Log("ttsText = " + ttsText);
            _showAllText = showAll;
            _showAllTTS = ttsText;
            if(_showAll != null)
            {
                _showAll.SetText(showAll, ttsText);
            }
        }

        /// <summary>
        /// set clear all text and TTS text
        /// </summary>
        /// <param name="clearAll">clear all text</param>
        /// <param name="ttsText">clear all TTS text</param>
        public void SetClearAllText(string clearAll, string ttsText)
        {
            // Same pattern for clear all: store the text, then update the button if this style
            // built one.
            SAFLogger.Log("ttsText = " + ttsText);
            _clearAllText = clearAll;
            _clearAllTTS = ttsText;
            if(_clearAll != null)
            {
                _clearAll.SetText(clearAll, ttsText);
            }
        }

        /// <summary>
        /// Get the middle position of the focused function button
        /// </summary>
        /// <returns>The middle position of the focused function button</returns>
        public float GetFocusItemMiddlePos()
        {
            // The choice comes from _curFocus, so after FocusOut this still returns a value for
            // the last focused button. The result is the button's screen X plus its width; for
            // example, screen X 120 and width 300 give 420.
            if (GetCurrentFocus() == FocusType.ShowAll)
            {
                SAFLogger.Log("ShowAll button is holding focus.");
                return (_showAll.ScreenPosition.X + _showAll.Size2D.Width);
            }
            else if (GetCurrentFocus() == FocusType.ClearAll)
            {
                SAFLogger.Log("ClearAll button is holding focus.");
                // Same sum for clear all, using its own screen X and width.
                return (_clearAll.ScreenPosition.X + _clearAll.Size2D.Width);
            }
            else
            {
                SAFLogger.Log("nothing is holding focus.");
                // 0 is returned only while _curFocus has not been set, that is, before the first
                // FocusIn.
                return 0;
            }
        }

        public void Dispose()
        {
            // Animations are released before the views they target, and each helper receives the
            // field by reference.
            SAFContentRowUtil.DisposeAndEraseAni(ref _positionAni);
            SAFContentRowUtil.DisposeAndEraseAni(ref _moreButtonPositionAni);
            SAFContentRowUtil.DisposeAndEraseAni(ref _moreButtonOpacityAni);
            SAFContentRowUtil.DisposeAndEraseAni(ref _showAllPositionAni);
            SAFContentRowUtil.DisposeAndEraseAni(ref _showAllOpacityAni);
            SAFContentRowUtil.DisposeAndEraseAni(ref _clearAllPositionAni);
            SAFContentRowUtil.DisposeAndEraseAni(ref _clearAllOpacityAni);
            SAFContentRowUtil.DisposeAndEraseAni(ref _sideCutOffPositionAni);
            SAFContentRowUtil.DisposeAndEraseAni(ref _sideCutOffOpacityAni);
            SAFContentRowUtil.DisposeAndEraseAni(ref _middleCutOffPositionAni);
            SAFContentRowUtil.DisposeAndEraseAni(ref _middleCutOffOpacityAni);
            SAFContentRowUtil.DisposeAndEraseAni(ref _bounceAni);
            // The icon and both lines are released next. _middleCutOff exists only for the Both
            // styles.
            SAFContentRowUtil.DisposeAndErase(ref _middleCutOff);
            SAFContentRowUtil.DisposeAndErase(ref _sideCutOff);
            SAFContentRowUtil.DisposeAndErase(ref _more);
            // Null-conditional because single-button styles create only one of the two buttons.
            _showAll?.Dispose();
            _clearAll?.Dispose();
            // The View base is released last, after everything this class created.
            base.Dispose();
        }
    }
}
