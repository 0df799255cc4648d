/*
 * Declares an engine that draws an image from a URL or byte buffer on a window, fades it in or out
 * over a millisecond duration, and raises an event when each fade ends.
 */
using System;
using Tizen.NUI;
using Tizen.TV.Multimedia;

namespace Tizen.TV.System.PAM
{
    interface TransitionEngine
    {
        void SetWindow(Window window);
        void SetImage(string url);
        void SetImage(byte[] buffers);
        void FadeIn(int durationMilisec);
        void FadeOut(int durationMilisec);
        void Show();
        void Hide();
        void Destroy();
        void SetStopFlag(bool value);
        event EventHandler FadeInFinished;
        event EventHandler FadeOutFinished;
    }


}
