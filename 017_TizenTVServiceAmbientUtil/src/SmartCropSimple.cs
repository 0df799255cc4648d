/*
 * Crops an ImageView to the region chosen by photo analysis. It loads the image, asks
 * PhotoAnalysis for a view-sized rectangle, then turns that pixel rectangle into fractions of the
 * image for the pixel area.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.PhotoAnalysis;

namespace Tizen.TV.Service.Ambient.Util
{
	public static class SmartCropSimple
	{
		public static void SmartCrop(this ImageView iv, string url)
		{
			iv.SynchronosLoading = true;
			iv.ResourceUrl = url;
			int nH = iv.NaturalSize2D.Height;
			int nW = iv.NaturalSize2D.Width;
			int H = iv.Size2D.Height;
			int W = iv.Size2D.Width;

			Log.Error(DEFINE.COMMON.LOG_TAG, "url:" + url + " H:" + H + " W:" + W + " nH:" + nH + " nW:" + nW);

			string[] nUrl = new string[1] { url };
			var photoRects = new PhotoRect[1] {
				new PhotoRect {
					Height = H,
					Width = W,
					Sx = 0,
					Sy = 0
				}
			};
			var result = new TypeResultInfo();
			PhotoAnalysis.PhotoAnalysis.Init();
			PhotoAnalysis.PhotoAnalysis.Run(nUrl, photoRects, ref result);
			Log.Error(DEFINE.COMMON.LOG_TAG, "x : " + result.Sx[0] + " y : " + result.Sy[0] + " h : " + result.Height[0] + " w : " + result.Width[0]);

			// Example: for a 1920x1080 image, Sx 240 and Width 1440 give left 0.125 and width
			// 0.75. A natural size of zero makes these float divisions yield infinity or NaN
			// rather than throw.
			float left = (float)result.Sx[0] / (float)iv.NaturalSize2D.Width;
			float top = (float)result.Sy[0] / (float)iv.NaturalSize2D.Height;
			float width = (float)result.Width[0] / (float)iv.NaturalSize2D.Width;
			float height = (float)result.Height[0] / (float)iv.NaturalSize2D.Height;

			iv.PixelArea = new RelativeVector4 (left, top, width, height);
		}	
	}	
}
