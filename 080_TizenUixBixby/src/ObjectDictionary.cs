/*
 * String-keyed dictionary of arbitrary values; DescribeContents logs one line per entry with the
 * given prefix, and a null value shows as empty text.
 */
using System;
using System.Collections.Generic;
using Tizen.Uix.Bixby;

namespace Tizen.Uix.Bixby
{
    internal class ObjectDictionary : Dictionary<String, object>, IData
    {
        public void DescribeContents(string prefix = "")
        {
            foreach (KeyValuePair<string, object> item in this)
            {
                Log.Info(Configuration.LogTag, prefix + "  . " + item.Key + " : " + (item.Value != null ? item.Value.ToString() : null ));
            }
        }
    }
}
