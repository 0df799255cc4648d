/*
 * Turns an element's UI JSON into the fields of a TileElement and resolves each image reference to
 * a local file. Parse deserializes the JSON into UIData and copies the text fields. It then passes
 * the four image paths through GetFullLocalPath. That method maps http and https URLs through the
 * supplied path handler and prefixes shared-resource paths with Globals.SHARED_LIB_PATH. When no
 * file exists, it substitutes GUIDef.IMG_BAD and records the raw path. GetReplacementIfBetter then
 * lets one focus state's image stand in for the other's. The recorded paths end up in
 * tile.UnloadedUrls.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Aodview.NUI
{
    static class JsonParser
    {
        /// <summary>
        /// The property names match the JSON keys because ToObject maps by name, so renaming a
        /// property stops its key from being read.
        /// </summary>
        private class UIData
        {
            public string title { get; set; }
            public string subtitle { get; set; }
            public string focused_icon { get; set; }
            /// <summary>
            /// A missing key leaves 0.
            /// </summary>
            public float focused_icon_opacity { get; set; }
            public string unfocused_icon { get; set; }
            public string focused_bg_icon { get; set; }
            public string unfocused_bg_icon { get; set; }
            public string type { get; set; }
            /// <summary>
            /// Kept as JObject, so any nested content passes through untouched.
            /// </summary>
            public JObject extra_data { get; set; }
            public JObject extension { get; set; }
            public JObject public_extra { get; set; }
        }

        /// <summary>
        /// Returns false without touching the tile when the element or its JSON is null, when the
        /// JSON fails to parse, or when deserialization gives null. Otherwise it fills the tile and
        /// returns true.
        /// </summary>
        public static bool Parse(Element element, TileElement tile, GetPathHandler pathHandler)
        {
            if (element == null || element.UIJson == null)
            {
                FSLogger.Error($"Null uijson for {element}");
                return false;
            }

            UIData data = null;
            JToken extension = null;
            JToken extraData = null;
            JToken publicExtra = null;

            try
            {
                FSLogger.Debug("Parse: " + element.UIJson);
                // JObject.Parse throws on malformed text and on a top-level array; the catch below
                // turns both into a false result.
                JObject jsonObject = JObject.Parse(element.UIJson);
                data = jsonObject.ToObject<UIData>();
                extension = data?.extension;
                extraData = data?.extra_data;
                publicExtra = data?.public_extra;
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                return false;
            }

            if (data == null)
            {
                FSLogger.Debug("NULL Json Object");
                return false;
            }
            // A missing title or subtitle becomes an empty string, while a missing type stays
            // null.
            tile.Title = data.title ?? string.Empty;
            tile.Subtitle = data.subtitle ?? string.Empty;
            tile.Type = data.type;
            FSLogger.Debug("UIJson type for " + tile.Title + ": " + tile.Type);

            // Passed to GetFullLocalPath as its error callback, so it collects every raw path that
            // did not resolve.
            List<string> unloadedUrls = new List<string>();
            // The variable named nativeFocused receives the unfocused_icon path and
            // nativeUnfocused receives focused_icon. The assignments below pair them so that each
            // tile icon still takes its own JSON field first.
            string nativeFocused = GetFullLocalPath(data.unfocused_icon, pathHandler, unloadedUrls.Add);
            string nativeUnfocused = GetFullLocalPath(data.focused_icon, pathHandler, unloadedUrls.Add);
            string backgroundFocused = GetFullLocalPath(data.unfocused_bg_icon, pathHandler, unloadedUrls.Add);
            string backgroundUnfocused = GetFullLocalPath(data.focused_bg_icon, pathHandler, unloadedUrls.Add);

            // Example: if unfocused_icon is null, GetFullLocalPath returns an empty string, so
            // UnfocusedIcon falls back to the resolved focused image.
            tile.UnfocusedIcon = GetReplacementIfBetter(nativeFocused, nativeUnfocused);
            tile.FocusedIcon = GetReplacementIfBetter(nativeUnfocused, nativeFocused);
            tile.FocusedIconOpacity = data.focused_icon_opacity;
            tile.UnfocusedBackground = GetReplacementIfBetter(backgroundFocused, backgroundUnfocused);
            tile.FocusedBackground = GetReplacementIfBetter(backgroundUnfocused, backgroundFocused);
            tile.UiExtension = extension as JObject;
            tile.ExtraData = extraData as JObject;
            tile.PublicExtra = publicExtra as JObject;
            tile.UnloadedUrls = unloadedUrls;
            tile.UIJson = element.UIJson;

            return true;
        }

        // this function can help the FE to show the better image when dynamic image is not ready yet
        private static string GetReplacementIfBetter(string path, string replacement)
        {
            // The cases are checked in order. An empty path takes the replacement, or IMG_BAD if
            // that is empty too. An IMG_BAD path takes a non-empty replacement. Any other path is
            // kept. Examples: ("", "") gives IMG_BAD, (IMG_BAD, "a.png") gives "a.png", and
            // ("b.png", "a.png") gives "b.png".
            if (string.IsNullOrWhiteSpace(path))
            {
                if (string.IsNullOrWhiteSpace(replacement))
                {
                    return GUIDef.IMG_BAD;
                }
                return replacement;
            }
            else if (path == GUIDef.IMG_BAD && !string.IsNullOrWhiteSpace(replacement))
            {
                return replacement;
            }
            return path;
        }

        // this function can help the FE to access local file correctly
        private static string GetFullLocalPath(string rawPath, GetPathHandler pathHandler, Action<string> pathErrorHandler)
        {
            // Null returns an empty string and is not recorded as unloaded. An empty string
            // instead goes on to the File.Exists check below.
            if (rawPath == null)
            {
                FSLogger.Debug("Path is empty");
                return string.Empty;
            }

            string full = rawPath;

            if (rawPath.StartsWith("http:", StringComparison.InvariantCulture) ||
                rawPath.StartsWith("https:", StringComparison.InvariantCulture))
            {
                FSLogger.Debug($"Resolve Remote URL to Local Path");
                // A null handler or a blank result counts as not yet loaded.
                string path = pathHandler?.Invoke(rawPath,true);
                if (string.IsNullOrWhiteSpace(path))
                {
                    pathErrorHandler?.Invoke(rawPath);
                    FSLogger.Debug($"Image from {rawPath} not yet loaded");
                    full = GUIDef.IMG_BAD;
                }
                else
                {
                    full = path;
                }
            }

            // The test is on rawPath rather than full, so only shared-resource relative paths get
            // the library prefix.
            if (rawPath.StartsWith("Resource/", StringComparison.InvariantCulture) ||
                rawPath.StartsWith("../shared/", StringComparison.InvariantCulture))
            {
                full = Globals.SHARED_LIB_PATH + rawPath;
            }

            // The final existence check applies to whatever full holds, whether resolved, prefixed
            // or left as given.
            if (!File.Exists(full))
            {
                pathErrorHandler?.Invoke(rawPath);
                FSLogger.Error($"Path {full} does not exist (originally provided {rawPath})");
                full = GUIDef.IMG_BAD;
            }

            return full;
        }
    }
}
