/*
 * Reads an image file's pixel width and height from its header without decoding the image.
 * GetImageSize reads the first 24 bytes, tries the PNG header test and then the JPEG one, and
 * passes the open stream to the matching size reader, which seeks on its own. Any failure ends
 * with both outputs set to -1 and a false result. A missing file or directory is the exception: it
 * is logged and rethrown to the caller.
 */
using System.IO;

namespace Tizen.Tv.App.FirstScreen.Common.Manager
{
    class ImageInfo
    {
        /// <summary>
        /// Needs at least three bytes; callers pass the 24-byte header buffer.
        /// </summary>
        private static bool IsJpegHeader(byte[] buf)
        {
            return buf[0] == 0xFF && buf[1] == 0xD8 && buf[2] == 0xFF;
        }

        /// <summary>
        /// Walks the marker segments that follow the first two bytes, reading 10 bytes at each
        /// segment head: byte 0 must be 0xFF, byte 1 is the marker type and bytes 2 and 3 are the
        /// big-endian segment length.
        /// </summary>
        private static bool GetJpegSize(FileStream stream, out int x, out int y)
        {
            stream.Seek(2, SeekOrigin.Begin);
            bool found = false, swap = false;
            x = y = -1;

            int pos = 0;
            byte[] buf = new byte[10];

            pos = stream.Read(buf, 0, buf.Length);
            // Stops at end of file, or at the first position that does not start with 0xFF.
            while (pos > 0 && buf[0] == 0xFF)
            {
                int len = (buf[2] << 8) | buf[3];
                switch (buf[1])
                {
                    case 0xC0:
                    case 0xC1:
                    case 0xC2:
                    case 0xC3:
                    case 0xC5:
                    case 0xC6:
                    case 0xC7:
                    case 0xC9:
                    case 0xCA:
                    case 0xCB:
                    case 0xCD:
                    case 0xCE:
                    case 0xCF:// SOF0~SOF15
                        // Byte 4 is skipped, and height comes before width, each two bytes
                        // big-endian; a later frame marker in the file overwrites these values.
                        y = (buf[5] << 8) | buf[6];
                        x = (buf[7] << 8) | buf[8];
                        found = true;
                        break;
                    case 0xE1: // Exif information
                        break;
                    case 0xC4: // Define Huffman Table
                        break;
                    case 0xC8: // JPGn
                        break;
                    case 0xCC: // Define Arithmetic coding conditioning
                        break;
                    default:
                        break;
                }
                // Moves to the next marker: a segment spans its 2 marker bytes plus len, and pos
                // of those were already read. Example: len 17 with 10 bytes read seeks 9 further,
                // landing 19 bytes past the segment start.
                stream.Seek(len - pos + 2, SeekOrigin.Current);
                pos = stream.Read(buf, 0, buf.Length);
            }

            if (found && swap)
            {
                int tmp = x;
                x = y;
                y = tmp;
            }
            return found;
        }

        /// <summary>
        /// Needs at least 16 bytes; it tests fixed values at offsets 0 to 7 and 12 to 15.
        /// </summary>
        private static bool IsPngHeader(byte[] buf)
        {
            return buf [0] == 0x89
                && buf [1] == 0x50
                && buf [2] == 0x4E
                && buf [3] == 0x47
                && buf [4] == 0x0D
                && buf [5] == 0x0A
                && buf [6] == 0x1A
                && buf [7] == 0x0A
                && buf [12] == 0x49
                && buf [13] == 0x48
                && buf [14] == 0x44
                && buf [15] == 0x52;
        }

        /// <summary>
        /// Rereads from the start instead of using the caller's buffer; width and height are the
        /// big-endian 32-bit values at offsets 16 and 20.
        /// </summary>
        private static bool GetPngSize (FileStream stream, out int x, out int y)
        {
            stream.Seek(0, SeekOrigin.Begin);
            byte[] buf = new byte[24];
            int ret = stream.Read(buf, 0, buf.Length);
            if (ret >= 24)    {
                x = (buf[16] << 24) + (buf[17] << 16) + (buf[18] << 8) + (buf[19]);
                y = (buf[20] << 24) + (buf[21] << 16) + (buf[22] << 8) + (buf[23]);
                return true;
                }
                x = y = -1;
                return false;
            }

        public static bool GetImageSize(string path, out int x, out int y)
        {
            y = x = 0;
            byte[] buf = new byte[24];
            try
            {
                using (FileStream f = File.OpenRead(path))
                {
                    long len = f.Length;
                    // Shorter files cannot hold the 24 header bytes the PNG test reads, so they
                    // are rejected before any format check.
                    if (len < 24)
                    {
                        Logger.Error(string.Format("GetImageSize strange file size, len = {0}", len));
                        return false;
                    }
                    f.Read(buf, 0, 24);

                    // check for PNG
                    if (IsPngHeader(buf))
                    {
                        if (GetPngSize(f, out x, out y))
                        {
                            Logger.Debug(string.Format("GetImageSize is {0}x{1} for PNG {2}", x, y, path));
                            return true;
                        }
                    }
                    else if (IsJpegHeader(buf))
                    {
                        if (GetJpegSize(f, out x, out y))
                        {
                            Logger.Debug(string.Format("GetImageSize is {0}x{1} for JPEG {2}", x, y, path));
                            return true;
                        }
                    }
                }
            }
            catch (global::System.IO.DirectoryNotFoundException e)
            {
                Logger.Error("MESSAGE:" + e.Message);
                throw;
            }
            catch (global::System.IO.FileNotFoundException e)
            {
                Logger.Error("MESSAGE:" + e.Message);
                throw;
            }
            catch (global::System.Exception e)
            {
                Logger.Error(e);
            }
            Logger.Error("Unsupported file format for " + path);
            y = x = -1;
            return false;
        }
    }
}
