/*
 * Parses a wall-screen state change from JSON into a begin condition, an end condition and a
 * default virtual-screen rectangle, all held in readonly fields. Condition maps the state, style
 * and mode strings to enums through case-insensitive tables, and Condition.Init must build those
 * tables before any Condition is created. VirtualScreenRect reads its four coordinates as strings
 * and parses them as integers. Any failure in the JSON constructor comes out as an
 * InvalidOperationException that wraps the original error.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.System;

using LitJson;

using Tizen.TV.System;
using Tizen.System.PlatformConfig;

namespace Com.Quavilor.TV.NotificationApp
{
    public class WallScreenState
    {
        public readonly Condition begin;
        public readonly Condition end;
        public readonly VirtualScreenRect rect;

        public WallScreenState(string jsonString)
        {
            try
            {
                NotiLogger.Info(jsonString);

                // Expects an object with "begin", "end" and "defaultvs_rect" members, as in the
                // sample shown above Condition below.
                JsonData d = JsonMapper.ToObject(jsonString);

                begin = new Condition(d.GetValue("begin"));
                end = new Condition(d.GetValue("end"));
                rect = new VirtualScreenRect(d.GetValue("defaultvs_rect"));
            }
            catch (Exception e)
            {
                // A missing key, an unknown enum name, a bad number or Init not yet having run all
                // end up here as the inner exception.
                throw new InvalidOperationException("failed to create instance", e);
            }
        }

        /// <summary>
        /// Stores the given parts unchanged.
        /// </summary>
        public WallScreenState(Condition begin, Condition end, VirtualScreenRect rect)
        {
            this.begin = begin;
            this.end = end;
            this.rect = rect;
        }

        public void Dump()
        {
            NotiLogger.Info(begin.ToString());
            NotiLogger.Info(end.ToString());
            NotiLogger.Info(rect.ToString());
        }

        // {"transaction_id":0, "begin" : {"state" : "normal", "style" : "middle", "mode" : "default"}, "end" : {"state" : "normal", "style" : "full", "mode" : "default"}, "defaultvs_rect" : {"x":"0", "y":"0", "w":"3840", "h":"2160"}}
        public class Condition
        {
            /// <summary>
            /// Init fills each table with every enum name, matched regardless of case, so "middle"
            /// and "Middle" both give Style.Middle.
            /// </summary>
            private static Dictionary<string, State> stateTable = null;
            private static Dictionary<string, Style> styleTable = null;
            private static Dictionary<string, Mode> modeTable = null;

            public enum State { Default, Normal, Eden }
            public enum Style { Default, Full, Middle, PIG }
            public enum Mode { Default, Art, Tv }

            public readonly State state;
            public readonly Style style;
            public readonly Mode mode;

            public static void Init()
            {
                // Each table is built only while it is null, so repeated Init calls keep the
                // existing tables.
                if (stateTable == null)
                {
                    stateTable = new Dictionary<string, State>(StringComparer.OrdinalIgnoreCase);
                    foreach (Enum enumValue in Enum.GetValues(typeof(State)))
                        stateTable.Add(enumValue.ToString(), (State)enumValue);
                }

                if (styleTable == null)
                {
                    styleTable = new Dictionary<string, Style>(StringComparer.OrdinalIgnoreCase);
                    foreach (Enum enumValue in Enum.GetValues(typeof(Style)))
                        styleTable.Add(enumValue.ToString(), (Style)enumValue);
                }

                if (modeTable == null)
                {
                    modeTable = new Dictionary<string, Mode>(StringComparer.OrdinalIgnoreCase);
                    foreach (Enum enumValue in Enum.GetValues(typeof(Mode)))
                        modeTable.Add(enumValue.ToString(), (Mode)enumValue);
                }
            }

            public Condition(string state, string style, string mode)
            {
                // A name outside the enums, such as "portrait", throws KeyNotFoundException. If
                // Init has not run, the null table throws NullReferenceException.
                this.state = stateTable[state];
                this.style = styleTable[style];
                this.mode = modeTable[mode];
            }

            /// <summary>
            /// Each member is converted with ToString, so the JSON values are used in their text
            /// form.
            /// </summary>
            public Condition(JsonData jsonData) : this(jsonData.GetValue("state").ToString(), jsonData.GetValue("style").ToString(), jsonData.GetValue("mode").ToString())
            {
            }

            public override string ToString()
            {
                return string.Format("state:{0} style:{1} mode:{2}", state, style, mode);
            }
        }
        
        public class VirtualScreenRect
        {
            public readonly int x;
            public readonly int y;
            public readonly int w;
            public readonly int h;

            /// <summary>
            /// Both constructors end here. The JSON constructor first runs int.Parse on x, y, w and
            /// h, so the sample's "3840" becomes 3840, and a non-numeric value throws.
            /// </summary>
            public VirtualScreenRect(int x, int y, int w, int h)
            {
                this.x = x;
                this.y = y;
                this.w = w;
                this.h = h;
            }

            //{"x":"0", "y":"0", "w":"3840", "h":"2160"}
            public VirtualScreenRect(JsonData jsonData) : this(int.Parse(jsonData.GetValue("x").ToString()), int.Parse(jsonData.GetValue("y").ToString()), int.Parse(jsonData.GetValue("w").ToString()), int.Parse(jsonData.GetValue("h").ToString()))
            {
            }

            /// <summary>
            /// Produces text such as "x:0 y:0 w:3840 h:2160", which Dump logs.
            /// </summary>
            public override string ToString()
            {
                return string.Format("x:{0} y:{1} w:{2} h:{3}", x, y, w, h);
            }
        }
    }
}
