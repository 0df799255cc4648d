/*
 * Builds an image subtitle event from native data. The base constructor first marshals the
 * attribute array into _attributes. This constructor then reads the region attributes from that
 * array and copies a pixel buffer whose size comes from the region.
 */
using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.Multimedia
{
    /// <summary>
    /// Provides subtitle data of type extention.
    /// </summary>
    /// <since_tizen> 5 </since_tizen>
    public class ImageSubtitleUpdatedEventArgs : SubtitleExtentionUpdatedEventArgs
    {
        internal ImageSubtitleUpdatedEventArgs(ulong duration, IntPtr sub, uint attributeCount, IntPtr attributes) :
           base(duration, attributeCount, attributes)
        {
            Log.Info(LogTag, "Image");
            // A region value whose attribute is absent stays 0. Each present value is a float that
            // the int cast truncates toward zero, so 12.9 becomes 12.
            int x = 0, y = 0, w = 0, h = 0;
            for (uint i = 0; i < attributeCount; ++i)
            {
                switch (_attributes[i].Type)
                {
                    case PlayerSubtitleAttributeType.REGION_HEIGHT:
                        h = (int)_attributes[i].UnionData._float;
                        break;
                    case PlayerSubtitleAttributeType.REGION_WIDTH:
                        w = (int)_attributes[i].UnionData._float;
                        break;
                    case PlayerSubtitleAttributeType.REGION_X_POS:
                        x = (int)_attributes[i].UnionData._float;
                        break;
                    case PlayerSubtitleAttributeType.REGION_Y_POS:
                        y = (int)_attributes[i].UnionData._float;
                        break;
                }
            }
            Region = new Tizen.Multimedia.Rectangle(x, y, w, h);

            // The buffer is assumed to hold four bytes per pixel, so a 100 by 20 region gives 8000
            // bytes to copy from sub.
            int length = w * h * 4;

            // When width or height is zero, nothing is copied and Subtitle stays null.
            if (length > 0)
            {
                Subtitle = new byte[length];
                Marshal.Copy(sub, Subtitle, 0, length);
            }
        }

        /// <summary>
        /// Gets the actual subtitle.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public byte[] Subtitle { get; }

        /// <summary>
        /// Gets the region for subtitle
        /// </summary>
        /// <value> the region for subtitle </value>
        /// <since_tizen> 5 </since_tizen>
        public Tizen.Multimedia.Rectangle Region { get; }
    }
}
