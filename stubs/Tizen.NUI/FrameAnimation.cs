// Stand-in for the TV toolkit's FrameAnimation: shows a sequence of images (ImageArray) on the image
// views it is attached to. Like Animation, it draws no frames between: played, it sets the last image
// on the main loop and raises Finished.
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI
{
    public class FrameAnimation : Animation
    {
        private readonly List<ImageView> views = new List<ImageView>();
        private int run;

        public FrameAnimation() : base()
        {
        }

        public string[] ImageArray { get; set; }

        /// <summary>Frames a second.</summary>
        public int FPS { get; set; } = 30;

        public void Attach(ImageView view)
        {
            if (view != null && !views.Contains(view))
                views.Add(view);
        }

        public void Detach(ImageView view) => views.Remove(view);

        public void Detach() => views.Clear();

        public new void Play()
        {
            int mine = ++run;
            var images = ImageArray;
            if (images != null && images.Length > 0)
                Duration = images.Length * 1000 / (FPS > 0 ? FPS : 30);
            base.Play();
            AppHost.Post(() =>
            {
                if (run != mine || images == null || images.Length == 0)
                    return;
                foreach (var view in views)
                    if (!view.Disposed)
                        view.ResourceUrl = images[images.Length - 1];
            });
        }

        public new void Stop(EndActions action)
        {
            run++;
            base.Stop(action);
        }
    }
}
