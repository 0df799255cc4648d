/*
 * Registers this plugin's view types with the ViewPluginVersionManager supplied by the caller.
 * GetViewPlugin works through a fixed list of twenty view classes and passes each one's CLASS_ID,
 * DOXYGEN text, a version number and its Alloc delegate to AddViewPlugin. AddViewPlugin wraps the
 * delegate and version in a ViewPluginAgent and adds it under the class ID. A failed addition is
 * only logged, so registration goes on with the rest of the list.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// Factory
    /// </summary>
    public sealed class Factory : IViewPluginFactory
    {
        public bool GetViewPlugin(ref ViewPluginVersionManager vvm)
        {
            FSLogger.Debug($"Add Edenview ViewPlugin", nameof(GetViewPlugin));
            // Views are added in the order written. The fourth argument is the version stored in
            // each agent, and it is 3 for the first eighteen views.
            AddViewPlugin(ref vvm, VPAcceleratorImageView.CLASS_ID, VPAcceleratorImageView.DOXYGEN, 3, VPAcceleratorImageView.Alloc);
            AddViewPlugin(ref vvm, VPWebAppImageView.CLASS_ID, VPWebAppImageView.DOXYGEN, 3, VPWebAppImageView.Alloc);
            AddViewPlugin(ref vvm, VPDescriptionView.CLASS_ID, VPDescriptionView.DOXYGEN, 3, VPDescriptionView.Alloc);
            AddViewPlugin(ref vvm, VPSourceIconView.CLASS_ID, VPSourceIconView.DOXYGEN, 3, VPSourceIconView.Alloc);
            AddViewPlugin(ref vvm, VPInternetImageView.CLASS_ID, VPInternetImageView.DOXYGEN, 3, VPInternetImageView.Alloc);
            AddViewPlugin(ref vvm, VPLiveTVRecommendedChPreview.CLASS_ID, VPLiveTVRecommendedChPreview.DOXYGEN, 3, VPLiveTVRecommendedChPreview.Alloc);
            AddViewPlugin(ref vvm, VPFunctionIconView.CLASS_ID, VPFunctionIconView.DOXYGEN, 3, VPFunctionIconView.Alloc);
            AddViewPlugin(ref vvm, VPAcceleratorTextView.CLASS_ID, VPAcceleratorTextView.DOXYGEN, 3, VPAcceleratorTextView.Alloc);
            AddViewPlugin(ref vvm, VPSetupPreview.CLASS_ID, VPSetupPreview.DOXYGEN, 3, VPSetupPreview.Alloc);
            AddViewPlugin(ref vvm, VPLiveTVDefaultChView.CLASS_ID, VPLiveTVDefaultChView.DOXYGEN, 3, VPLiveTVDefaultChView.Alloc);
            AddViewPlugin(ref vvm, VPImageTitlePreviewView.CLASS_ID, VPImageTitlePreviewView.DOXYGEN, 3, VPImageTitlePreviewView.Alloc);
            AddViewPlugin(ref vvm, VPSettingIconView.CLASS_ID, VPSettingIconView.DOXYGEN, 3, VPSettingIconView.Alloc);
            AddViewPlugin(ref vvm, VPVideoTileView.CLASS_ID, VPVideoTileView.DOXYGEN, 3, VPVideoTileView.Alloc);
            AddViewPlugin(ref vvm, VPContentImageView.CLASS_ID, VPContentImageView.DOXYGEN, 3, VPContentImageView.Alloc);
            AddViewPlugin(ref vvm, VPBookMarkContentView.CLASS_ID, VPBookMarkContentView.DOXYGEN, 3, VPBookMarkContentView.Alloc);
            AddViewPlugin(ref vvm, VPDefaultContentView.CLASS_ID, VPDefaultContentView.DOXYGEN, 3, VPDefaultContentView.Alloc);
            AddViewPlugin(ref vvm, VPContentVideoView.CLASS_ID, VPContentVideoView.DOXYGEN, 3, VPContentVideoView.Alloc);
            AddViewPlugin(ref vvm, VPIconPreview.CLASS_ID, VPIconPreview.DOXYGEN, 3, VPIconPreview.Alloc);
            // The last two views, the ad banner and the button, are registered with version 1
            // instead of 3.
            AddViewPlugin(ref vvm, VPAdBannerView.CLASS_ID, VPAdBannerView.DOXYGEN, 1, VPAdBannerView.Alloc);
            AddViewPlugin(ref vvm, VPButtonView.CLASS_ID, VPButtonView.DOXYGEN, 1, VPButtonView.Alloc);
            // The result is true however many Add calls failed. Failures show up only as error log
            // entries.
            return true;
        }
        /// <summary>
        /// The manager is taken by ref, but only its Add method is called here, so the caller's
        /// reference is never replaced.
        /// </summary>
        private void AddViewPlugin(ref ViewPluginVersionManager vvm, string classID, string doxygen, int version, DelegateFork function)
        {
			// When Add returns false, that class ID is logged as failed and skipped.
			if (!vvm.Add(classID, new ViewPluginAgent(function, version), doxygen))
			{
				FSLogger.Error($"Add {classID} failed", nameof(AddViewPlugin));
			}
		}
	}
}
