/*
 * Crops user-supplied images for an ImageView by asking the PhotoAnalysis service for the best
 * region at the view's size and then showing only that region. IsProcessCrop decides which images
 * qualify by instance ID, file existence and aspect ratio, and passes the rest to SmartCrop, which
 * returns false on any exception.
 */
using System;
using System.IO;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.PhotoAnalysis;

namespace Tizen.Tv.App.CoBA.Aodview.UIComponent.ImageControl
{
  public class SmartCropSimple
  {
    public bool
    SmartCrop(Tizen.NUI.BaseComponents.ImageView iv, String url)
    {
      try {
        // Synchronous loading makes NaturalSize2D valid right after the URL is assigned.
        iv.SynchronosLoading = true;
        iv.ResourceUrl = url;
        int nh = iv.NaturalSize2D.Height;
        int nw = iv.NaturalSize2D.Width;
        int h = iv.Size2D.Height;
        int w = iv.Size2D.Width;

        FSLogger.Info("url:" + url + " H:" + h + " W:" + w + " nH:" + nh + " nW:" + nw);
        string[] src = new string[1] { url };

        PhotoRect[] dstRect = new PhotoRect[1] { new PhotoRect { Height = h, Width = w, Sx = 0, Sy = 0 } };
        TypeResultInfo dstResult = new TypeResultInfo();
        PhotoAnalysis.Init();
        PhotoAnalysis.Run(src, dstRect, ref dstResult, 1);
        FSLogger.Info("x : " + dstResult.Sx[0] + " y : " + dstResult.Sy[0] + " h : " + dstResult.Height[0] + " w : " + dstResult.Width[0]);

        // The returned rectangle is in image pixels, but PixelArea takes fractions of the natural
        // size. A 4000x3000 image with a result of x 500, y 0, width 3000, height 3000 gives
        // (0.125, 0, 0.75, 1).
        float px = ((float)dstResult.Sx[0]) / ((float)iv.NaturalSize2D.Width);
        float py = ((float)dstResult.Sy[0]) / ((float)iv.NaturalSize2D.Height);
        float ew = ((float)dstResult.Width[0]) / ((float)iv.NaturalSize2D.Width);
        float eh = ((float)dstResult.Height[0]) / ((float)iv.NaturalSize2D.Height);
        iv.PixelArea = new Tizen.NUI.RelativeVector4(px, py, ew, eh);
        return true;
      } catch (Exception e) {
        FSLogger.Error(e);
        return false;
      }
    }

    internal bool IsProcessCrop(string InstanceID, Tizen.NUI.BaseComponents.ImageView preview, string path)
    {
      if (!InstanceID.Contains("_user")) {
        return false;
      }

      if (string.IsNullOrEmpty(path)) {
        FSLogger.Error("file was not found");
        return false;
      }

      if (!File.Exists(path)) {
        FSLogger.Error("path:" + path + " file was not found");
        return false;
      }

      int width, height;
      ImageInfo.GetImageSize(path, out width, out height);

      FSLogger.Debug(string.Format("InstanceID:{0}, width:{1}, height:{2}, path:{3}", InstanceID, width, height, path));
      // For a 1080x1920 portrait image the rounded values are 9 and 16, so it is left uncropped.
      // For 1920x1080 they are 28 and 5, so cropping goes ahead. The test looks for the digits in
      // the numbers' text rather than comparing values.
      double widthResize = (16.0 * width) / height;
      double heightResize = (9.0 * height) / width;

      FSLogger.Debug(string.Format("widthResize:{0}, heightResize:{1}", widthResize, heightResize));
      widthResize = Math.Round(widthResize);
      heightResize = Math.Round(heightResize);
      FSLogger.Debug(string.Format("===> widthResize:{0}, heightResize:{1}", widthResize, heightResize));
      if (widthResize.ToString().Contains("9") && heightResize.ToString().Contains("16")) {
        FSLogger.Debug("This ratio is 9:16");
        return false;
      }

      return SmartCrop(preview, path);
    }
  }
}
