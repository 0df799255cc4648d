/*
 * Declares the view lifecycle contract of render, show, hide, destroy, resume and pause, each
 * taking an optional ViewInfo.
 */
namespace Tizen.TV.Service.SAF
{
    public interface IBaseView
    {
        void RenderView(ViewInfo viewInfo = null);
        void ShowView(ViewInfo viewInfo = null);
        void HideView(ViewInfo viewInfo = null);
        void DestroyView(ViewInfo viewInfo = null);
        void ResumeView(ViewInfo viewInfo = null);
        void PauseView(ViewInfo viewInfo = null);
    }
}
