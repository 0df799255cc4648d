/*
 * Lazily created single instance that turns an entity's focused and unfocused icon addresses into
 * local file paths. Remote http or https addresses are resolved through the GetPathHandler set by
 * SetPathHandler. If no local file exists yet, the address is collected and registered with the
 * ImageUpdateManager, so the entity is notified once the image arrives. Each icon falls back to
 * the other icon's path when its own cannot be resolved. Image size queries go straight to
 * ImageInfo.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    public class ResourceManager
    {
        private static ResourceManager Instance = null;
        private ImageUpdateManager imageUpdateManager = null;
        private UseDoneImageHandler useDoneHandler = null;

        private GetPathHandler pathHandler;
        public void SetPathHandler(GetPathHandler handler)
        {
            pathHandler = handler;
        }

        public void SetImageUpdateManager(ImageUpdateManager imageUpdateManager)
        {
            this.imageUpdateManager = imageUpdateManager;
        }

        public UseDoneImageHandler UseDoneHandler
        {
            get { return useDoneHandler; }
            // The first non-null value sticks; later assignments are ignored, and assigning null
            // before that changes nothing.
            set
            {
                if (useDoneHandler == null)
                {
                    useDoneHandler = value;
                }
            }
        }

        public static ResourceManager GetInstance()
        {
            if (Instance == null)
            {
                Instance = new ResourceManager();
            }

            return Instance;
        }

        // 싱글턴 원칙을 지키고 사용하는 측에서 인스턴스할 수 없도록 private 메서드 처리
        private ResourceManager()
        {

        }

        public void SetResourcePath(string resourcePath)
        {
        }

        public string GetResourcePath()
        {
            return null;
        }

        //local file image size get
        public void GetImageSize(string path, out int width, out int height)
        {
            // The boolean result is discarded. A missing file or directory still surfaces as an
            // exception from ImageInfo, and width and height come back as 0 or -1 on other
            // failures.
            ImageInfo.GetImageSize(path, out width, out height);
        }

        public void GetLocalPath(Entity entity, string focusedIcon, string unfocusedIcon, out string focusedLocalUrl, out string unfocusedLocalUrl)
        {
            FSLogger.Debug("GetLocalPath");

            var urls = new List<string>();
            // urls.Add is passed as the error callback, so every remote address not yet available
            // on disk is collected into urls, unfocused first.
            string unfocusedLocalPath = GetFullLocalPath(unfocusedIcon, pathHandler, urls.Add);
            string focusedLocalPath = GetFullLocalPath(focusedIcon, pathHandler, urls.Add);

            // Each path falls back to the other. If only "/a.png" resolved for the unfocused icon,
            // both outputs become "/a.png"; if neither resolved, both are empty.
            unfocusedLocalUrl = GetReplacementIfBetter(unfocusedLocalPath, focusedLocalPath);
            focusedLocalUrl = GetReplacementIfBetter(focusedLocalPath, unfocusedLocalPath);
            // Without an ImageUpdateManager, unresolved addresses are dropped and the entity is
            // never told when they arrive.
            if (urls.Count > 0 && imageUpdateManager != null)
            {
                imageUpdateManager.RegisterUrls(entity, urls);
            }
        }

        private string GetFullLocalPath(string rawPath, GetPathHandler pathHandler, Action<string> pathErrorHandler)
        {
            if (string.IsNullOrEmpty(rawPath))
            {
                FSLogger.Debug("Path is empty");
                return string.Empty;
            }

            string path = rawPath;
            // Only addresses starting with "http:" or "https:" (case-sensitive) are resolved. Any
            // other non-empty value is returned unchanged, without an existence check.
            if (rawPath.StartsWith("http:", StringComparison.InvariantCulture) ||
                rawPath.StartsWith("https:", StringComparison.InvariantCulture))
            {
                FSLogger.Debug("Resolve Remote URL to Local Path");
                var resolvedPath = pathHandler?.Invoke(rawPath, requestNotify : true);
                if (string.IsNullOrWhiteSpace(resolvedPath))
                {
                    // When resolution yields nothing, the address is reported here and again
                    // below, because File.Exists on the empty path is false. urls therefore holds
                    // it twice, which the manager's HashSet collapses.
                    pathErrorHandler?.Invoke(rawPath);

                    FSLogger.Debug("Image from " + rawPath + " not yet loaded");
                    path = string.Empty;
                }
                else
                {
                    path = resolvedPath;
                }

                // A resolved path that does not exist on disk is also treated as not yet loaded
                // and reported.
                if (!File.Exists(path))
                {
                    pathErrorHandler?.Invoke(rawPath);

                    FSLogger.Error("Path " + path + " does not exist (originally provided "+rawPath+")");
                    path = string.Empty;
                }
            }
            return path;
        }

        //image size related
        /// <summary>
        /// to handle issues caused by anim.GetCurrent<Size>("ImageSize"); in markup returning null
        /// </summary>
        private string GetReplacementIfBetter(string path, string replacement)
        {
            // Empty or whitespace-only paths are replaced, even if the replacement is empty too.
            if (string.IsNullOrWhiteSpace(path))
            {
                return replacement;
            }

            return path;
        }
    }
}
