/*
 * Keeps a per-URL disk cache of HTTP response bodies keyed by their ETag, under an ETAG folder in
 * the application's data directory. GetETag supplies the stored tag for a conditional request.
 * SaveContent records a fresh body with its tag and a SHA-1 hex hash. LoadContent returns the
 * cached body when the server answers that nothing changed. Each entry is one JSON file holding
 * the URL, tag, body and hash. A load that fails any check deletes the file and rethrows, so the
 * next request goes out without a tag. The single instance is reached through Instance.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Tizen.Applications;

namespace Tizen.TV.Service.Ambient.Util
{
    internal sealed class ETagManager
    {
        /// <summary>
        /// If Application.Current is null, eTagDataPath stays null, no folder is created, and only
        /// the log line records it.
        /// </summary>
        private ETagManager()
        {
            if (Tizen.Applications.Application.Current != null)
            {
                eTagDataPath = Tizen.Applications.Application.Current.DirectoryInfo?.Data + "ETAG/";

                if (!Directory.Exists(eTagDataPath))
                {
                    Log.Error(DEFINE.COMMON.LOG_TAG, "create dir");
                    Directory.CreateDirectory(eTagDataPath);
                }
            }
            else
            {
                Log.Error(DEFINE.COMMON.LOG_TAG, "Application.Current return null");
            }
        }

        public string GetETag(string url)
        {
            try
            {
                var path = GetStoredDataPath(url);
                if (!File.Exists(path))
                {
                    Log.Info(DEFINE.COMMON.LOG_TAG, "no etag cache file for " + url);
                    return null;
                }
                var file = File.ReadAllText(path);
                var content = JsonConvert.DeserializeObject<ContentInfo>(file);
                // Several URLs can map to one file, so the stored URL must equal the request URL
                // exactly. A mismatch is treated as having no tag.
                if (content.Url != url)
                {
                    throw new Exception("unmatched url " + content.Url);
                }

                return content.ETag;
            }
            catch (Exception e)
            {
                Log.Error(DEFINE.COMMON.LOG_TAG, e.ToString());
                return null;
            }
        }

        public string LoadContent(string url, string etag)
        {
            try
            {
                var path = GetStoredDataPath(url);
                var file = File.ReadAllText(path);
                var content = JsonConvert.DeserializeObject<ContentInfo>(file);
                if (content.Url != url)
                {
                    throw new Exception("invalid url : " + content.Url);
                }
                if (content.ETag != etag)
                {
                    throw new Exception("invalid etag : " + content.ETag);
                }
                // Recomputes the hash of the stored body and compares it with the hash recorded at
                // save time.
                if (GenerateHash(content.Content) != content.Hash)
                {
                    throw new Exception("diff hash : " + content.Content.GetHashCode() + " != " + content.Hash);
                }
                return content.Content;
            }
            catch (Exception e)
            {
                Log.Error(DEFINE.COMMON.LOG_TAG, e.ToString());
                // Deleting the entry makes GetETag return null next time, so the following request
                // is sent without If-None-Match.
                RemoveContent(url);
                throw;
            }
        }

        public void SaveContent(string url, string etag, string content)
        {   
            try
            {
                var path = GetStoredDataPath(url);
                var json = JsonConvert.SerializeObject(new ContentInfo
                {
                    Url = url,
                    ETag = etag,
                    Content = content,
                    Hash = GenerateHash(content)
                });
                Log.Error(DEFINE.COMMON.LOG_TAG, "ser : " + json);
                File.WriteAllText(path, json);
            }
            catch (Exception e)
            {
                Log.Error(DEFINE.COMMON.LOG_TAG, "failed to save " + e.ToString());
                RemoveContent(url);
            }
        }

        private void RemoveContent(string url)
        {
            try
            {
                var path = GetStoredDataPath(url);
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
            catch (Exception e)
            {
                Log.Info(DEFINE.COMMON.LOG_TAG, e.ToString());
            }
        }

        private string GetStoredDataPath(string url)
        {
            var uri = new Uri(url);
            var path = eTagDataPath + Regex.Replace(uri.AbsolutePath, "[^a-zA-Z0-9]", "_");
            Log.Error(DEFINE.COMMON.LOG_TAG, path);
            return path;
        }

        private string GenerateHash(string cont)
        {
            var sha = new SHA1CryptoServiceProvider();
            // SHA-1 gives 20 bytes, written as 40 uppercase hex characters, two per byte.
            var data = sha.ComputeHash(Encoding.UTF8.GetBytes(cont));
            var sb = "";
            foreach (var b in data)
            {
                sb += b.ToString("X2");
            }
            return sb;
        }

        private string eTagDataPath;
        public static ETagManager Instance { get; } = new ETagManager();

        private struct ContentInfo
        {
            public string Url { get; set; }

            public string ETag { get; set; }

            public string Content { get; set; }

            public string Hash { get; set; }
        }
    }
}
