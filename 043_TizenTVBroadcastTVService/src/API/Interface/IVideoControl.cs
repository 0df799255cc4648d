using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    /// <summary>The picture size and the position and size of the video of one profile.</summary>
    public interface IVideoControl : IDisposable
    {
        int SetPictureSize(PictureSizeType pictureSize, bool save = true);

        int GetPictureSize(ref PictureSizeType pictureSize);

        int CheckPictureSize(PictureSizeType pictureSize, ref bool result);

        int SetSize(int x, int y, int h, int w);

        int GetSize(ref int x, ref int y, ref int h, ref int w);
    }
}
