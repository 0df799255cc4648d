/*
 * Extension helpers for the notification UI. They detach and dispose NUI views, and read
 * extra-data bundles from notification events without letting lookup exceptions escape. They also
 * fetch the last element of a sequence and normalize strings for display. Others resolve a
 * service's display name through the localized resource table, falling back to its raw name, and
 * check whether a string names an HTTP resource or an existing file.
 */
using System;
using System.Text;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;

using Tizen.Applications.NotificationEventListener;
using Com.Quavilor.TV.NotificationApp.Models;

namespace Com.Quavilor.TV.NotificationApp
{
    public static class Extensions
    {
        public static void UnparentAndDispose(this View v)
        {
            if (v != null)
            {
                // Detaching from the parent comes before disposing, so the parent no longer holds
                // a disposed child.
                v.Unparent();
                v.Dispose();
                v = null;
            }
        }

        public static bool TryGetExtraData(this NotificationEventArgs e, string key, out Tizen.Applications.Bundle extraData)
        {
            try
            {
                // Any exception from the lookup, such as for an absent key, is swallowed and
                // reported as false with a null bundle.
                extraData = e.GetExtraData(key);
                return true;
            }
            catch (Exception)
            {
            }
            extraData = null;
            return false;
        }

        public static bool TryGetVDDetails(this NotificationEventArgs e, out Tizen.Applications.Bundle vdDetails)
        {
            // The "vd_details" bundle is preferred; "service_id" is tried only if that lookup
            // fails, and its bundle comes back through the same out parameter.
            if (e.TryGetExtraData("vd_details", out vdDetails))
                return true;
            else
                return e.TryGetExtraData("service_id", out vdDetails);
        }

        public static TSource GetLast<TSource>(this IEnumerable<TSource> source)
        {
            if (source == null)
                throw new ArgumentNullException();

            // Lists are indexed directly at Count - 1; an empty list skips the else branch and
            // reaches the throw below.
            if (source is IList<TSource> list)
            {
                int count = list.Count;
                if (count > 0)
                    return list[count - 1];
            }
            else
            {
                // Other sequences are walked to the end, keeping the latest Current; for example
                // {3, 7, 9} returns 9.
                using (IEnumerator<TSource> enumerator = source.GetEnumerator())
                {
                    if (enumerator.MoveNext())
                    {
                        TSource item;
                        do
                        {
                            item = enumerator.Current;
                        }
                        while (enumerator.MoveNext());
                        return item;
                    }
                }
            }
            // Reached only for an empty sequence.
            throw new Exception();
        }

        /// <summary>
        /// A wrapper to check the string is Null, empty or whitespaces.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static bool IsNullorEmptyOrWhiteSpace(this string s)
        {
            return string.IsNullOrEmpty(s) || string.IsNullOrWhiteSpace(s);
        }

        /// <summary>
        /// A wrapper for TextBox to prevent error which can be happened when local text string is null/empty.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static string SetValidText(this string s)
        {
            // Null and empty become a single space; whitespace-only strings such as "  " are
            // returned unchanged.
            if (string.IsNullOrEmpty(s))
            {
                return " ";
            }
            else
            {
                return s;
            }
        }

        public static string GetTranslatedName(this ServiceInfo info)
        {
            if(info == null)
            {
                NotiLogger.Error("info is null !!");
                return null;
            }

            // Resolution order is the resource string for the SID first. If that string is null or
            // empty, or the lookup throws, service_name is used instead, and with no SID
            // service_name is returned directly.
            if (!string.IsNullOrEmpty(info.service_name_sid))
            {
                try
                {
                    string translatedServiceName = NotificationAppTextResources.Resources.ResourceManager.GetString(info.service_name_sid);
                    if (string.IsNullOrEmpty(translatedServiceName))
                    {
                        NotiLogger.Error($"ResourceManager returned Null or Empty string. SID : {info.service_name_sid}");
                        translatedServiceName = info.service_name;
                    }
                    return translatedServiceName;
                }
                catch (Exception)
                {
                    NotiLogger.Error($"Failed to get the value from ResourceManager. SID : {info.service_name_sid}");
                }
            }

            return info.service_name;
        }

        public static bool IsValidUri(this string uri)
        {
            if (string.IsNullOrEmpty(uri))
            {
                return false;
            }
            else if (uri.StartsWith("http"))
            {
                return true;
            }
            else
            {
                // Anything else is treated as a local path and accepted only if that file exists
                // at call time.
                return File.Exists(uri);
            }
        }
    }
}
