/*
 * Reads the pixel width and height of a local image file without decoding the image. GetImageSize
 * opens the file and reads its first 24 bytes. It then passes the same open stream to the PNG or
 * JPEG reader whose signature check matches, and that reader seeks within the stream to find the
 * size. If neither format matches, or an error other than a missing file or directory occurs, the
 * stream is closed. A path ending in "svg" is then parsed as XML, and the size is taken from the
 * root element's viewBox. A missing file or directory is logged and rethrown; every other failure
 * returns false.
 */
using System.IO;
using Tizen.TV.Service.CoBA.Common;
using System.Xml;
using System.Xml.Linq;
using System;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    /// <summary>
    /// 이미지사이즈를 추출하는 모듈
    /// https://stackoverflow.com/questions/111345/getimagedimensions-where-do-you-store-the-image-dimensions/112488#112488
    /// </summary>
    public class ImageInfo
    {
        /// <summary>
        /// Only the first three bytes are tested; the caller always passes the 24-byte signature
        /// buffer, so the indexes are in range.
        /// </summary>
        private static bool IsJpegHeader(byte[] buf)
        {
            return ((buf[0] == 0xff) && (buf[1] == 0xd8) && (buf[2] == 0xff));
        }

        //return dimensions of JPEG image file
        private static bool GetJpegSize(FileStream stream, out int x, out int y)
        {
            //skip 2-byte SOI marker
            stream.Seek(2, SeekOrigin.Begin);
            bool found = false;
            // Both sizes stay -1 and found stays false unless the walk reaches one of the listed
            // frame-marker segments.
            x = y = -1;

            // loop through the JPEG file looking for a SOF marker (except a few that 
            // are not SOFn)
            int r = 0;
            byte[] buf = new byte[10];
            // Each read takes 10 bytes at the current segment start: 0xff, the marker type, a
            // two-byte length and, for frame markers, the fields up to the width.
            r = stream.Read(buf, 0, buf.Length);
            // The walk ends on an empty read or when the byte at the expected segment start is not
            // 0xff. It does not stop at the first frame marker, so a later one overwrites x and y.
            while ((r > 0) && (buf[0] == 0xff)) //0xff: start of frame marker
            {
                // The length is big-endian and counts its own two bytes; bytes 0x00 0x11 give 17.
                int skiplen = buf[2] * 256 + buf[3];
                switch (buf[1])
                {
                    // SOF: start of frame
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
                    case 0xCF:
                        {
                            // read image size
                            y = buf[5] * 256 + buf[6];
                            // Height comes before width: bytes 5-6 of 0x01 0xE0 give y = 480, and
                            // bytes 7-8 of 0x02 0x80 give x = 640.
                            x = buf[7] * 256 + buf[8];
                            found = true;
                            break;
                        }

                    // APP1: APPlication marker 1
                    case 0xE1:
                        {
                            // These listed non-frame markers, like any marker not listed, only
                            // fall through to the common skip below.
                            break;
                        }
                    // DHT: Define Huffman Table
                    case 0xC4:
                        {
                            break;
                        }
                    // JPG: JPEG extension
                    case 0xC8:
                        {
                            break;
                        }
                    // DAC: Define Arithmetic Coding
                    case 0xCC:
                        {
                            break;
                        }
                }
                // The stream sits r bytes past the segment start, and the next segment starts 2 +
                // skiplen bytes past it. With skiplen 17 and r 10 the seek is +9, landing at start
                // + 19.
                stream.Seek(skiplen - r + 2, SeekOrigin.Current);
                r = stream.Read(buf, 0, buf.Length);
            }
            return found;
        }

        /// <summary>
        /// Fixed values are compared at offsets 0-7 and 12-15; bytes 8-11 are not checked.
        /// </summary>
        private static bool IsPngHeader(byte[] buf)
        {
            return ((buf[0] == 0x89) && (buf[1] == 0x50) && (buf[2] == 0x4e) && (buf[3] == 0x47) &&
                (buf[4] == 0xd) && (buf[5] == 0xa) && (buf[6] == 0x1a) && (buf[7] == 0xa) &&
                (buf[12] == 0x49) && (buf[13] == 0x48) && (buf[14] == 0x44) && (buf[15] == 0x52));
        }

        private static bool GetPngSize(FileStream stream, out int x, out int y)
        {
            // Rewinds because the caller has already read past the header while checking the
            // signature.
            stream.Seek(0, SeekOrigin.Begin);

            byte[] buf = new byte[24];
            int r = stream.Read(buf, 0, buf.Length);
            if (r < 24)
            {
                x = y = -1;
                return false;
            }

            // Width is a big-endian 32-bit value at offsets 16-19; bytes 00 00 05 56 give 1366.
            // Height at 20-23 is read the same way.
            x = (((int)buf[16]) << 24) + (((int)buf[17]) << 16) + (((int)buf[18]) << 8) + buf[19];
            y = (((int)buf[20]) << 24) + (((int)buf[21]) << 16) + (((int)buf[22]) << 8) + buf[23];
            return true;
        }

        /// <summary>
        /// Returns true with x and y filled for a recognised PNG, JPEG or SVG. Otherwise it returns
        /// false, with x and y at 0 for a file shorter than 24 bytes and -1 for any other failure.
        /// </summary>
        public static bool GetImageSize(string path, out int x, out int y)
        {
            byte[] signature = new byte[24];
            x = y = 0;

            try
            {
                using (FileStream stream = File.OpenRead(path))
                {
                    long length = stream.Length;
                    // This early return skips the SVG attempt as well, so an SVG file shorter than
                    // 24 bytes is also rejected.
                    if (length < 24)
                    {
                        FSLogger.Error($"GetImageSize strange file size, len = {length}");
                        return false;
                    }

                    stream.Read(signature, 0, signature.Length);

                    if (IsPngHeader(signature) && GetPngSize(stream, out x, out y))
                    {
                        FSLogger.Debug($"GetImageSize is {x}x{y} for PNG {path}");
                        return true;
                    }
                    else if (IsJpegHeader(signature) && GetJpegSize(stream, out x, out y))
                    {
                        FSLogger.Debug($"GetImageSize is {x}x{y} for JPEG {path}");
                        return true;
                    }
                }
            }
            catch (DirectoryNotFoundException e)
            {
                FSLogger.Error("MESSAGE:" + e.Message);
                // The exception is rethrown so that callers such as SizeManager.AnalyzeImageSize
                // can tell a missing file from an unreadable one.
                throw;
            }
            catch (FileNotFoundException e)
            {
                FSLogger.Error("MESSAGE:" + e.Message);
                throw;
            }
            catch (Exception e)
            {
                // Other errors are only logged, and control falls through to the SVG attempt.
                FSLogger.Error(e);
            }

            try
            {
                // The check is a case-sensitive suffix test on the path, so "icon.SVG" is not
                // tried.
                if (path.EndsWith("svg"))
                {
                    // DTDs are parsed rather than rejected, and with no XmlResolver no external
                    // resource is loaded.
                    XmlReaderSettings settings = new XmlReaderSettings
                    {
                        DtdProcessing = DtdProcessing.Parse,
                        XmlResolver = null
                    };
                    using (XmlReader reader = XmlReader.Create(path, settings))
                    {
                        XDocument xdoc = XDocument.Load(reader);
                        // A document's Elements() yields only its root element, so the loop runs
                        // once.
                        var svgElements = xdoc.Elements();
                        string svgViewBox = null;
                        foreach (var element in svgElements)
                        {
                            FSLogger.Debug($"{element}");
                            // A root without a viewBox makes Attribute return null; the resulting
                            // exception is caught below and the method returns false.
                            svgViewBox = element.Attribute("viewBox").Value;
                        }

                        if (svgViewBox != null)
                        {
                            FSLogger.Debug(svgViewBox);
                            // If viewBox="0 0 1366 768", RawWidth is 1366, Height is 768
                            string[] svgViewBoxList = svgViewBox.Split(' ');
                            // Splitting on single spaces means "0 0 1366 768" gives x = 1366 and y
                            // = 768. Commas or doubled spaces make int.Parse throw, which is
                            // caught below.
                            x = int.Parse(svgViewBoxList[2]);
                            y = int.Parse(svgViewBoxList[3]);
                            FSLogger.Info($"GetImageSize is {x}x{y} for SVG {path}");
                            return true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
            FSLogger.Error("Unsupported file format for " + path);
            // PNG or JPEG readers that ran but failed may have set other values, so both are reset
            // to -1 here.
            x = y = -1;
            return false;
        }
    }
}
