namespace Tizen.TV.Service.SAF
{
    /// <summary>
    /// View基类
    /// </summary>
    public abstract class SAFBaseView : IBaseView
    {
        /// <summary>
        /// 实现View的业务逻辑内容，用于同类View对象createView
        /// 完毕后要进行复用，则调用renderView接口用于业务数据的
        /// 初始化设置；
        /// </summary>
        public abstract void RenderView(ViewInfo viewInfo=null);

        /// <summary>
        /// 显示View
        /// </summary>
        public abstract void ShowView(ViewInfo viewInfo=null);

        /// <summary>
        /// 隐藏View
        /// </summary>
        public abstract void HideView(ViewInfo viewInfo=null);

        /// <summary>
        /// 销毁View
        /// </summary>
        public abstract void DestroyView(ViewInfo viewInfo=null);

        /// <summary>
        /// Resume View
        /// 在View栈视最高级View显示出来或调用PushNewViewInCurrentContext的情况下，认为resumeView被调用；
        /// 在这种情况中，不代表一定调用了hideView或者destroyView;
        /// </summary>
        public abstract void ResumeView(ViewInfo viewInfo = null);

        /// <summary>
        /// Pause View,跟hideView和destroyView的区别是，pause只是不把当前View加入到栈中；
        /// 除了调用CaptureView必须加入栈中外，则通常情况，poPupSingleMCtrl.PushNewView接口通常在
        /// 应用于菜单时使用；
        /// </summary>
        public abstract void PauseView(ViewInfo viewInfo = null);

        /// <summary>
        /// 窗口焦点变化
        /// </summary>
        public abstract void WinFocusChange(bool isFocusIn);

        /// <summary>
        /// Empty body: calling it has no effect, and it is not virtual, so a subclass can only hide
        /// it, not override it.
        /// </summary>
        public void SetFocus()
        {

        }
    }
}
