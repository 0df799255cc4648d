/*
 * Holds the options passed to EngineController: an optional user priority list, whether to take
 * the top resource regardless of availability, a transition switch, and the target window. The
 * window defaults to Window.Instance when this constructor gets none; new PAMAttribute() with no
 * arguments zero-initializes instead.
 */
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.Multimedia.MediaPlayer;
using Tizen.TV.Multimedia.Unipicture;
using Tizen.TV.Security;
using Tizen.TV.System;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;

namespace Tizen.TV.System.PAM
{
    public struct PAMAttribute
    {
        public List<PAMResource> UserPriorityList;
        public bool ForceTakeResource;
        public bool UseTransition;

        public Tizen.NUI.Window window;

        public PAMAttribute(List<PAMResource> _userPriorityList = null, bool _forceTakeResource = true, Window _window = null, bool _useTransition = false)
        {
            this.UserPriorityList = _userPriorityList;
            this.ForceTakeResource = _forceTakeResource;

            this.window = (_window != null) ? _window : Tizen.NUI.Window.Instance;
            this.UseTransition = _useTransition;
        }
    }
}
