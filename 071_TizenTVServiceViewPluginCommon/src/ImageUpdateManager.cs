/*
 * Tracks which entities are waiting for which image URL and calls the delegate given to the
 * constructor when that URL is reported ready. RegisterUrls adds entities; NotifyUrlUpdate informs
 * each waiting entity once and then drops the URL. Remove detaches an entity from every URL it was
 * registered under.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using System.Linq;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    /// <summary>
    /// 이미지 성공/실패를 통보하는 모듈
    /// 하나의 URL이 여러 인스턴스에 할당될 수 있으므로 url to List form을 따름
    /// </summary>
    public class ImageUpdateManager
    {
        public delegate void ImageUpdateDelegate(Entity entity);
        private ImageUpdateDelegate imageUpdated;
        /// <summary>
        /// Using a HashSet means registering the same entity twice for one URL still produces only
        /// one notification.
        /// </summary>
        private Dictionary<string, HashSet<Entity>> dicEntity = new Dictionary<string, HashSet<Entity>>();

        public ImageUpdateManager(ImageUpdateDelegate imageUpdated)
        {
            this.imageUpdated = imageUpdated;
        }

        private void RegisterUrl(Entity entity, string url)
        {
            if (!dicEntity.ContainsKey(url))
            {
                dicEntity[url] = new HashSet<Entity>();
            }
            dicEntity[url].Add(entity);
        }

        public void RegisterUrls(Entity entity, List<string> urls)
        {
            if (urls != null)
            {
                foreach (string url in urls)
                {
                    RegisterUrl(entity, url);
                }
            }
        }

        public void Remove(Entity entity)
        {
            // Empty keys are collected first and deleted after the loop, because removing from a
            // Dictionary while enumerating it invalidates the enumerator.
            List<string> deleteKeys = new List<string>();

            foreach (KeyValuePair<string, HashSet<Entity>> kvp in dicEntity)
            {
                if (kvp.Value == null)
                {
                    // The message lists every registered URL through GetErrorInfo.
                    throw new global::System.Exception("Current vpObj list is unexpectedly null!\nCurrnt URL = " + (kvp.Key ?? "Key is null") + "\nAll URL:\n" + GetErrorInfo());
                }
                kvp.Value.Remove(entity);
                if (kvp.Value.Count == 0)
                {
                    deleteKeys.Add(kvp.Key);
                }
            }

            foreach (string key in deleteKeys)
            {
                dicEntity.Remove(key);
            }
        }

        public void NotifyUrlUpdate(string url)
        {
            if (!dicEntity.ContainsKey(url))
            {
                FSLogger.Info("not found entity by " + url);
                return;
            }
            var entities = dicEntity[url];
            // The key is removed before the callbacks run. If a callback registers the same URL
            // again, a new set is created, and the set being enumerated is not modified.
            dicEntity.Remove(url);
            foreach (Entity entity in entities)
            {
                if (entity == null)
                {
                    continue;
                }
                FSLogger.Info("Notify to " + entity.ID);
                imageUpdated?.Invoke(entity);
            }
        }

        private string GetErrorInfo()
        {
            // With keys "a" and "b" this yields "\t< a >\n\t< b >".
            return "\t< "+string.Join(" >\n\t< ", dicEntity.Keys) + " >";
        }
    }
}
