/*
 * Shows a still image through an NUI ImageView placed in a parent view, and reports when a show or
 * hide has reached the screen. SetWindow and SetView must be called before Prepare, Show or Hide,
 * since those use the window and the image view. Show and Hide register a frame-presented callback
 * tagged with a FrameId and then change opacity. OnShowFinished or OnHideFinished therefore fires
 * once the frame with the new opacity is presented.
 */
using System;

using Tizen.TV.Multimedia.MediaPlayer;
using Tizen.TV.Multimedia.Unipicture;
using Tizen.TV.Security;
using Tizen.TV.System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using System.Dynamic;

namespace Tizen.TV.System.PAM
{
    internal class GraphicsImageEngine : ImageEngine, DisplayEngine
    {
        ImageView imageView;
        String url;
        private Window window;

        public event EventHandler OnStateChanged;
        public event EventHandler OnShowFinished;
        public event EventHandler OnHideFinished;
        Window.FrameCallbackType presentedCb;

        public GraphicsImageEngine()
        {
            // One delegate instance is built here and passed for every registration.
            presentedCb = PresentedCallback;
        }
        public void SetWindow(Window window)
        {
            this.window = window;
        }
        public void SetView(View view)
        {
            if(view == null) {
                throw new ArgumentNullException("view is null");
            }

            // The view starts fully transparent with a placeholder url, so nothing appears until
            // Prepare and Show.
            imageView = new ImageView()
            {
                Size2D = view.Size2D,
                ParentOrigin = NUI.ParentOrigin.Center,
                PositionUsesPivotPoint = true,
                PivotPoint = PivotPoint.Center,
                ResourceUrl = "nothing",
                Opacity = 0, //init to hide
            };
            view.Add(imageView);
            view.LowerToBottom();
        }

        public void Prepare(String url)
        {
            //예외처리
            if (url == null) {
                throw new ArgumentNullException("url is null");
            }
            Log.Info(Define.LogTag, url);
            // The url is assigned only when it differs, so preparing the same image again does not
            // reset the resource.
            if (url != imageView.ResourceUrl)
            {
                imageView.ResourceUrl = url;
            }
        }

        public void Show()
        {
            Log.Info(Define.LogTag, "Show");
            window.AddFramePresentedCallback(presentedCb, (int)Define.FrameId.ShowFinished);
            imageView.Opacity = 1;
        }

        public void Hide()
        {
            Log.Info(Define.LogTag, "Hide");
            window.AddFramePresentedCallback(presentedCb, (int)Define.FrameId.HideFinished);
            imageView.Opacity = 0;
        }

        public void Destroy()
        {
            Log.Info(Define.LogTag, "Destroy"+imageView);
            imageView?.Dispose();
            imageView = null;
        }

        private void PresentedCallback(int id){
            if (id == (int)Define.FrameId.ShowFinished) {
                OnShowFinished?.Invoke(this, new EventArgs());
            }
            else if (id == (int)Define.FrameId.HideFinished) {
                OnHideFinished?.Invoke(this, new EventArgs());
            }
            Log.Info(Define.LogTag, "PresentedCallback id: " + id);
        }
    }
}
