/*
 * Manages downloaded thumbnail images through a remote service reached over
 * Interop.FIIPCConnection_Bridge. RequestDownloadItem registers a URL and then chains into
 * GetDownloadedItem with the returned id, so one request makes two remote calls. Status replies
 * are cast straight to DownloadStatus. Instance hands out a lazily created shared object.
 */
using Newtonsoft.Json.Linq;
using Tizen.TV.Broadcast.Hybridcast.Privileage;
using Tizen.TV.Broadcast.Hybridcast.Utility;

namespace Tizen.TV.Broadcast.Hybridcast.Thumbnail
{
    internal class FCThumbnail : IThumbnail
    {
        private static FCThumbnail _instance;

        public FCThumbnail()
        {
            PrivileageUtil.IsAllowed();
        }

        public static FCThumbnail Instance()
        {
            if (_instance == null)
            {
                _instance = new FCThumbnail();
            }
            return _instance;
        }

        public DownloadStatus RequestDownloadItem(string url, DownloadLocation location, out int itemId, out string filePath)
        {
            JObject input = new JObject();
            FCMarshal.UrlToJson(url, ref input);
            FCMarshal.EDownloadLocationToJson(location, ref input);

            JObject returnValue;
            if (!Interop.FIIPCConnection_Bridge.RemoteCall("RegisterDownloadItem", input, out returnValue))
            {
                filePath = "";
                itemId = -1;
                return DownloadStatus.DownloadStatusFail;
            }

            FCMarshal.JsonToInt(returnValue, out itemId);

            // A negative id from the reply counts as failure and is normalized to -1. For example,
            // a reply giving 5 goes on to GetDownloadedItemById with id 5, while a reply giving -3
            // returns DownloadStatusFail with itemId -1.
            if (itemId < 0)
            {
                filePath = "";
                itemId = -1;
                return DownloadStatus.DownloadStatusFail;
            }

            return GetDownloadedItem(itemId, out filePath);
        }

        public DownloadStatus GetDownloadedItem(int id, out string filePath)
        {
            JObject input = new JObject();
            FCMarshal.IdToJson(id, ref input);

            JObject returnValue;
            if (!Interop.FIIPCConnection_Bridge.RemoteCall("GetDownloadedItemById", input, out returnValue))
            {
                filePath = "";
                return DownloadStatus.DownloadStatusFail;
            }
            // Path and status are both read from the same reply object.
            FCMarshal.JsonToFile(returnValue, out filePath);

            int itemStatus;
            FCMarshal.JsonToInt(returnValue, out itemStatus);
            // The integer is cast without a range check, so remote status codes must match
            // DownloadStatus values; an unmatched number becomes an unnamed enum value.
            return (DownloadStatus)itemStatus;
        }

        public DownloadStatus GetDownloadedItem(string url, out string filePath)
        {
            JObject input = new JObject();
            FCMarshal.UrlToJson(url, ref input);

            JObject returnValue;
            if (!Interop.FIIPCConnection_Bridge.RemoteCall("GetDownloadedItemByUrl", input, out returnValue))
            {
                filePath = "";
                return DownloadStatus.DownloadStatusFail;
            }
            FCMarshal.JsonToFile(returnValue, out filePath);

            int itemStatus;
            FCMarshal.JsonToInt(returnValue, out itemStatus);
            // Same cast as the id overload; only the lookup key and command name differ.
            return (DownloadStatus)itemStatus;
        }

        public bool DeleteAllImages(DownloadLocation location)
        {
            JObject input = new JObject();
            FCMarshal.EDownloadLocationToJson(location, ref input);

            JObject returnValue;
            // The command string is DeleteAllImage, singular. The result is the bool the reply
            // reports, so false also covers a failed call.
            if (!Interop.FIIPCConnection_Bridge.RemoteCall("DeleteAllImage", input, out returnValue))
            {
                return false;
            }

            bool outBool;
            FCMarshal.JsonToBool(returnValue, out outBool);
            return outBool;
        }
    }
}
