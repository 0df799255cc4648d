/*
 * Bundles two records, the view to insert and the navigation-only view, and creates both with
 * every instance.
 */
namespace Tizen.TV.Service.SAF
{

    public class ViewInfo
    {
        //currentViewInfo用来保存待插入的View，用来计算要插入的Index;
        public CurrentViewInfo currentViewInfo = new CurrentViewInfo();

        //navigateViewInfo用来保存仅用于导航的View，用来计算要从哪个下标切来切展；
        public NavigateViewInfo navigateViewInfo = new NavigateViewInfo();
    }
}
