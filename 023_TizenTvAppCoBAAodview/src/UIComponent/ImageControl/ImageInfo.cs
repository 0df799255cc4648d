/*
 * Reads the pixel width and height of a PNG or JPEG file by inspecting its first bytes and then
 * parsing that format's header. GetImageSize opens the file and picks the parser from the leading
 * signature. For JPEG it then opens the file a second time, reads all of it, and checks the Exif
 * orientation. When the orientation means the picture is shown turned a quarter turn, the width
 * and height are swapped. Pack assembles the multi-byte big-endian or little-endian integers that
 * the Exif walk needs.
 */
using FSLogger = Tizen.TV.Service.CoBA.Common.FSLogger;
using System;
using System.IO;
using System.Diagnostics;

namespace Tizen.Tv.App.CoBA.Aodview.UIComponent.ImageControl
{
    class ImageInfo
    {
        /// <summary>
        /// Matches the JPEG start-of-image marker FF D8 followed by the FF that begins the next
        /// marker. Indexing needs at least 3 bytes; GetImageSize always passes its 24-byte buffer.
        /// </summary>
        static bool IsJpegHeader(byte[] buf)
        {
            return buf[0] == 0xFF && buf[1] == 0xD8 && buf[2] == 0xFF;
        }

        /// <summary>
        /// Walks the marker segments after start-of-image, reading a 10-byte window at the start of
        /// each one. Reading stops at end of file, or when the window does not begin with FF, such
        /// as at entropy-coded scan data. A later frame marker overwrites the size taken from an
        /// earlier one.
        /// </summary>
        static bool GetJpegSize(string path, FileStream stream, out int x, out int y)
        {
            // Offset 2 skips the FF D8 start-of-image marker, which has no length field.
            stream.Seek(2, SeekOrigin.Begin);

            bool found = false;
            // The -1 values remain if no frame marker is found.
            x = y = -1;

            int len = 0;
            byte[] bt = new byte[10];

            while ((len = stream.Read(bt, 0, bt.Length)) > 0 && bt[0] == 0xFF)
            {
                // The big-endian segment length counts its own two bytes but not the two marker
                // bytes.
                int bufflen = bt[2] << 8 | bt[3];

                switch (bt[1])
                {
                    // These are the start-of-frame markers. C4, C8 and CC fall in this range but
                    // are excluded below, because they do not carry frame dimensions.
                    case 0xc0:
                    case 0xc1:
                    case 0xc2:
                    case 0xc3:
                    case 0xc5:
                    case 0xc6:
                    case 0xc7:
                    case 0xc9:
                    case 0xca:
                    case 0xcb:
                    case 0xcd:
                    case 0xce:
                    case 0xcf:
                        // In a frame header, byte 4 is the sample precision, then height (bytes
                        // 5-6) and width (bytes 7-8) follow.
                        y = bt[5] << 8 | bt[6];
                        x = bt[7] << 8 | bt[8];

                        found = true;
                        break;
                    case 0xe1:
                        break;
                    case 0xc4:
                        break;
                    case 0xc8:
                        break;
                    case 0xcc:
                        break;
                }

                // Moves to the next marker from the current position, which is len bytes into this
                // segment. For example, if bufflen is 17 and 10 bytes were read, the stream seeks
                // 17 - 10 + 2 = 9 bytes forward.
                stream.Seek(bufflen - len + 2, SeekOrigin.Current);
            }

            // Exif orientations 5 to 8 transpose the image, so the stored width and height are
            // swapped.
            if (found && IsRotated(path))
            {
                int temp = x;

                x = y;
                y = temp;
            }

            return found;
        }

        /// <summary>
        /// Matches the fixed 8-byte PNG signature and the IHDR chunk type at bytes 12-15, which
        /// must be the first chunk. Needs a buffer of at least 16 bytes.
        /// </summary>
        private static bool IsPngHeader(byte[] buf)
        {
            return (buf[0] == 0x89 &&
                    buf[1] == 0x50 &&
                    buf[2] == 0x4e &&
                    buf[3] == 0x47 &&
                    buf[4] == 0x0d &&
                    buf[5] == 0x0a &&
                    buf[6] == 0x1a &&
                    buf[7] == 0x0a &&
                    buf[12] == 0x49 &&
                    buf[13] == 0x48 &&
                    buf[14] == 0x44 &&
                    buf[15] == 0x52);
        }

        private static bool GetPngSize(FileStream stream, out int x, out int y)
        {
            stream.Seek(0, SeekOrigin.Begin);

            byte[] bt = new byte[24];

            // Bytes 16-23 hold the IHDR width and height, so a short read gives -1 and false.
            int len = stream.Read(bt, 0, bt.Length);
            if (len < 24)
            {
                x = y = -1;
                return false;
            }

            // Big-endian 32-bit values: bytes 00 00 07 80 give a width of 1920.
            x = (bt[16] << 24) + (bt[17] << 16) + (bt[18] << 8) + bt[19];
            y = (bt[20] << 24) + (bt[21] << 16) + (bt[22] << 8) + bt[23];

            return true;
        }

        /// <summary>
        /// Returns true with the size of a PNG or JPEG file. Returns false with -1 for an unknown
        /// format or any error except a missing file or directory. A file shorter than 24 bytes
        /// returns false with both values left at 0.
        /// </summary>
        public static bool GetImageSize(string path, out int x, out int y)
        {
            byte[] bt = new byte[24];
            x = y = 0;

            try
            {
                using (FileStream stream = File.OpenRead(path))
                {
                    long length = stream.Length;

                    // 24 bytes is the smallest header GetPngSize reads, and it is also the buffer
                    // the signature checks index into.
                    if (length < 24)
                    {
                        FSLogger.Error($"GetImageSize strange file size, len = {length}");
                        return false;
                    }

                    stream.Read(bt, 0, bt.Length);

                    // PNG is tried first. Because of the short-circuit, a parser runs only when
                    // its signature matches, and a failed PNG parse falls through to the JPEG
                    // check.
                    if (IsPngHeader(bt) && GetPngSize(stream, out x, out y))
                    {
                        FSLogger.Debug($"GetImageSize is {x}x{y} for PNG {path}");
                        return true;
                    }

                    if (IsJpegHeader(bt) && GetJpegSize(path, stream, out x, out y))
                    {
                        FSLogger.Debug($"GetImageSize is {x}x{y} for JPEG {path}");
                        return true;
                    }
                }
            }
            catch (DirectoryNotFoundException ex)
            {
                FSLogger.Error("MESSAGE:" + ex.Message);
                // Missing-path errors are logged and then passed on to the caller instead of being
                // turned into a false return.
                throw;
            }
            catch (FileNotFoundException ex)
            {
                FSLogger.Error("MESSAGE:" + ex.Message);
                throw;
            }
            catch (Exception ex)
            {
                // Any other exception is logged and swallowed, and the method reports it as an
                // unsupported format below.
                FSLogger.Error(ex);
            }

            FSLogger.Error("Unsupported file format for " + path);
            y = x = -1;
            return false;
        }

        static bool IsRotated(string path)
        {
            using (FileStream fs = File.OpenRead(path))
            {
                byte[] imgHeader = new Byte[fs.Length];

                int offset = 0; int orLength = 0;
                // The whole file is loaded into memory, and the marker walk indexes into this
                // array.
                fs.Read(imgHeader, 0, (int)fs.Length);
                // Each iteration consumes one FF; the marker byte follows it. The offset + 3 bound
                // keeps the marker and its 2-byte length inside the array.
                while (offset + 3 < imgHeader.Length && imgHeader[offset++] == 0xFF)
                {
                    int marker = imgHeader[offset];
                    if (marker == 0xFF)
                        continue;  // consume duplicated 0xff's
                    offset++;      // offset 0xff marker
                    // --- JPEG markers have no field inside
                    if (marker == 0xD8 || marker == 0x01)
                        continue;  // deal w/ these
                    if (marker == 0xD9 ||        // end
                        marker == 0xDA)          // start
                        break;
                    // ---  store up  field length
                    orLength = Pack(imgHeader, offset, 2, false);
                    // --- basic check of marker sanity
                    if (orLength < 2 || offset + orLength > imgHeader.Length)
                        return false;
                    // --- primary hook is the Exif app marker (0xFFE1).
                    if (marker == 0xE1 && orLength >= 8 && Pack(imgHeader, offset + 2, 4, false) == 0x45786966 && // 'Exif'
                        Pack(imgHeader, offset + 6, 2, false) == 0)
                    {
                        // Skips the 2-byte length, the 4-byte Exif tag and 2 zero bytes, leaving
                        // offset at the TIFF header. orLength becomes the number of bytes left
                        // from there.
                        offset += 8; orLength -= 8;
                        break;   // found Exif, i-e TIFF info bloc
                    }
                    // --- skip past the field we just processed and continue
                    offset += orLength;
                    orLength = 0;
                }
                // Ok... TIFF hdr--> 8 bytes is min length (2 order tag,2 magic tag, 4 offset)
                if (orLength > 8)
                {
                    // The byte-order mark is read big-endian, so it compares directly against the
                    // II and MM constants. The mark's value then sets the endianness for every
                    // later read.
                    int tif_mark = Pack(imgHeader, offset, 4, false);
                    if (tif_mark != 0x49492A00 &&             // 'II\x2A\x00'
                        tif_mark != 0x4D4D002A)               // 'MM\x00\x2A'
                        return false;
                    bool little_endian = (tif_mark == 0x49492A00);
                    // --- walk through directory offsets
                    int entries = Pack(imgHeader, offset + 4, 4, little_endian) + 2;
                    // The value read is the offset of the first directory from the TIFF start,
                    // plus 2 to step over its entry count. It must be at least 10, because the
                    // TIFF header itself is 8 bytes.
                    if (entries < 10 || entries > orLength)
                        return false;
                    offset += entries; orLength -= entries;
                    // --- got sane looking thing. unpack bytecode info to extract tags
                    entries = Pack(imgHeader, offset - 2, 2, little_endian);
                    // Each directory entry is 12 bytes: tag (2), type (2), count (4) and value
                    // (4).
                    while (entries-- > 0 && orLength >= 12)
                    {
                        int tag = Pack(imgHeader, offset, 2, little_endian);
                        // 0x0112 is the Exif Orientation tag. The first occurrence decides the
                        // result.
                        if (tag == 0x0112)
                        {
                            // A short value sits left-justified in the 4-byte value field at entry
                            // offset 8.
                            int orientation = Pack(imgHeader, offset + 8, 2, little_endian);
                            FSLogger.Debug("orientation: " + orientation);
                            switch (orientation)
                            {
                                case 5:
                                case 6:
                                case 7:
                                case 8:
                                    return true;
                                default:
                                    return false;
                            }
                        }
                        offset += 12; orLength -= 12;
                    }
                }
                return false;  // although its a valid jpg by itself
            }
        }

        /// <summary>
        /// Builds an integer from length bytes, most significant first. For little-endian data it
        /// starts at the last byte and walks backward, so bytes 34 12 give 0x1234. A 4-byte value
        /// with the top bit set comes out negative.
        /// </summary>
        static int Pack(byte[] bytes, int offset, int length, bool littleEndian)
        {
            int step = 1;
            if (littleEndian)
            {
                offset += (length - 1); step = -1;
            }
            int packed = 0;
            while (length-- > 0)
            {
                packed = (packed << 8) | bytes[offset]; offset += step;
            }
            return packed;
        }
    }
}
