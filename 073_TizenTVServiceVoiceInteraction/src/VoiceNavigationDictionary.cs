/*
 * Translates between the text values carried in voice interaction message bundles and the enums
 * the handler passes to its overridable callbacks, and back again for the app state reply and
 * search term field names. Each of the four classes builds its tables once in a private
 * constructor and keeps them in a single static instance, so callers only use the static lookup
 * methods. An unmatched or null input gives a fixed fallback value instead of an exception, so a
 * bad message still reaches the callback with some value.
 */
using System;
using System.Collections.Generic;

namespace Tizen.TV.Service.VoiceInteraction
{
    internal class VoiceNavigationDictionary
    {
        /// <summary>
        /// Keys are the exact, case-sensitive command names sent in the strData item of a
        /// navigation message.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<string, VoiceNavigation> navigationDictionary;

        private VoiceNavigationDictionary()
        {
            navigationDictionary = new Dictionary<string, VoiceNavigation>
            {
                { "PreviousPageCommand", VoiceNavigation.NAV_PREVIOUS},
                { "NextPageCommand", VoiceNavigation.NAV_NEXT},
                { "MoveRightCommand", VoiceNavigation.NAV_RIGHT},
                { "MoveLeftCommand", VoiceNavigation.NAV_LEFT},
                { "MoveUpCommand", VoiceNavigation.NAV_UP},
                { "MoveDownCommand", VoiceNavigation.NAV_DOWN},
                { "ShowMore", VoiceNavigation.NAV_SHOW_MORE},
            };
        }

        /// <summary>
        /// An unknown name is not an error here. When TryGetValue finds no entry, navigation is
        /// set to NAV_UNKNOWN. Only a null name
        /// throws, and that case is turned into NAV_UNKNOWN.
        /// </summary>
        public static VoiceNavigation GetVoiceNavigation(string vn)
        {
            // The initial 0 is never what gets returned: TryGetValue overwrites it, and both
            // failure paths set NAV_UNKNOWN.
            VoiceNavigation navigation = 0;
            try
            {
                if (!instance.navigationDictionary.TryGetValue(vn, out navigation))
                {
                    navigation = VoiceNavigation.NAV_UNKNOWN;
                }
            }
            catch (Exception)
            {
                navigation = VoiceNavigation.NAV_UNKNOWN;
            }
            return navigation;
        }

        /// <summary>
        /// Each method reads this singleton, which is built when the type is first used.
        /// </summary>
        private static readonly VoiceNavigationDictionary instance = new VoiceNavigationDictionary();
    }

    internal class VoiceApplicationStateDictionary
    {
        /// <summary>
        /// Maps each state to the text sent in the appContext reply and matched against incoming
        /// change-state messages.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<VoiceApplicationState, string> stateDictionary;

        private VoiceApplicationStateDictionary()
        {
            stateDictionary = new Dictionary<VoiceApplicationState, string>
            {
                { VoiceApplicationState.STATE_NONE, "None"},
                { VoiceApplicationState.STATE_HOME, "Home"},
                { VoiceApplicationState.STATE_LIST, "List"},
                { VoiceApplicationState.STATE_PLAYER, "Player"},
                { VoiceApplicationState.STATE_SETTING, "Menu"},
                { VoiceApplicationState.STATE_SEARCH, "Search"},
                { VoiceApplicationState.STATE_UNKNOWN, "Unknown"},
            };
        }

        /// <summary>
        /// Looks the state up in the table; a state with no entry comes back as null, because
        /// TryGetValue writes the default string into its out value when it finds nothing.
        /// </summary>
        internal static string GetStateString(VoiceApplicationState state)
        {
            string stateString = string.Empty;
            try
            {
                instance.stateDictionary.TryGetValue(state, out stateString);
            }
            catch (Exception)
            {
                stateString = string.Empty;
            }
            return stateString;
        }

        /// <summary>
        /// Reverse lookup by linear search: it walks the enum values in the order Enum.GetValues
        /// yields them and stops at the first whose text equals the input, so "Player" gives
        /// STATE_PLAYER. The comparison is case-sensitive, so "player" matches nothing.
        /// </summary>
        internal static VoiceApplicationState GetVoiceApplicationState(string state)
        {
            int i = 0;
            Array values = Enum.GetValues(typeof(VoiceApplicationState));
            foreach (int val in values)
            {
                i = val;
                if (GetStateString((VoiceApplicationState)i) == state)
                {
                    break;
                }
            }
            // If nothing matched, i still holds the last value the loop visited, so unknown text
            // maps to that enum value rather than to a dedicated unknown state.
            return (VoiceApplicationState)i;
        }

        private static VoiceApplicationStateDictionary instance = new VoiceApplicationStateDictionary();
    }

    internal class VoiceSearchTermDictionary
    {
        private readonly System.Collections.Generic.Dictionary<VoiceSearchTermField, string> fieldDictionary;

        private VoiceSearchTermDictionary()
        {
            // Values are the item keys a search term bundle is read with by
            // GetStringDataFromSearchTerm.
            fieldDictionary = new Dictionary<VoiceSearchTermField, string>
            {
                { VoiceSearchTermField.SEARCH_TERM_UTTERANCE,     "utterance" },
                { VoiceSearchTermField.SEARCH_TERM_TITLE,         "title" },
                { VoiceSearchTermField.SEARCH_TERM_GENRE,         "genre" },
                { VoiceSearchTermField.SEARCH_TERM_CAST,          "cast" },
                { VoiceSearchTermField.SEARCH_TERM_CONTENT_TYPE,  "content_type" },
                { VoiceSearchTermField.SEARCH_TERM_RELEASE_DATE_FROM, "from" },
                { VoiceSearchTermField.SEARCH_TERM_RELEASE_DATE_TO, "to" },
                { VoiceSearchTermField.SEARCH_TERM_RAW, "raw" },

            };
        }

        /// <summary>
        /// A field with no entry returns null, which is then used as the bundle key.
        /// </summary>
        internal static string GetFieldString(VoiceSearchTermField field)
        {
            string fieldString = string.Empty;
            try
            {
                instance.fieldDictionary.TryGetValue(field, out fieldString);
            }
            catch (Exception)
            {
                fieldString = string.Empty;
            }
            return fieldString;
        }

        private static VoiceSearchTermDictionary instance = new VoiceSearchTermDictionary();
    }

    internal class VoiceApplicationMediaControlDictionary
    {
        private readonly System.Collections.Generic.Dictionary<string, MediaRepeatMode> repeatDictionary;
        private readonly System.Collections.Generic.Dictionary<string, MediaZoomMode> zoomDictionary;
        private readonly System.Collections.Generic.Dictionary<string, MediaRotateMode> rotateDictionary;

        private VoiceApplicationMediaControlDictionary()
        {
            // Lookups in these tables are case-sensitive, so "Off" or "ALL" are not matched.
            repeatDictionary = new Dictionary<string, MediaRepeatMode>
            {
                { "off", MediaRepeatMode.MEDIA_REPEAT_OFF},
                { "one", MediaRepeatMode.MEDIA_REPEAT_ONE},
                { "all", MediaRepeatMode.MEDIA_REPEAT_ALL},
            };

            zoomDictionary = new Dictionary<string, MediaZoomMode>
            {
                { "in", MediaZoomMode.MEDIA_ZOOM_IN},
                { "out", MediaZoomMode.MEDIA_ZOOM_OUT},
            };

            // Unlike the other tables these keys are capitalised; "right" in lower case finds no
            // entry and falls back to MEDIA_ROTATE_LEFT.
            rotateDictionary = new Dictionary<string, MediaRotateMode>
            {
                { "Left", MediaRotateMode.MEDIA_ROTATE_LEFT},
                { "Right", MediaRotateMode.MEDIA_ROTATE_RIGHT},
            };
        }


        /// <summary>
        /// An unknown mode leaves the default enum value, MEDIA_REPEAT_OFF, from TryGetValue; a
        /// null mode makes TryGetValue throw, and the catch gives the same result.
        /// </summary>
        internal static MediaRepeatMode GetRepeatMode(string mode)
        {
            MediaRepeatMode repeatMode = MediaRepeatMode.MEDIA_REPEAT_OFF;
            try
            {
                instance.repeatDictionary.TryGetValue(mode, out repeatMode);
            }
            catch (Exception)
            {
                repeatMode = MediaRepeatMode.MEDIA_REPEAT_OFF;
            }
            return repeatMode;
        }

        /// <summary>
        /// Same fallback pattern: an unknown or null mode yields MEDIA_ZOOM_IN, so "sideways" zooms
        /// in.
        /// </summary>
        internal static MediaZoomMode GetZoomMode(string mode)
        {
            MediaZoomMode zoomMode = MediaZoomMode.MEDIA_ZOOM_IN;
            try
            {
                instance.zoomDictionary.TryGetValue(mode, out zoomMode);
            }
            catch (Exception)
            {
                zoomMode = MediaZoomMode.MEDIA_ZOOM_IN;
            }
            return zoomMode;
        }

        /// <summary>
        /// Same fallback pattern: any unmatched or null direction yields MEDIA_ROTATE_LEFT.
        /// </summary>
        internal static MediaRotateMode GetRotateMode(string mode)
        {
            MediaRotateMode rotateMode = MediaRotateMode.MEDIA_ROTATE_LEFT;
            try
            {
                instance.rotateDictionary.TryGetValue(mode, out rotateMode);
            }
            catch (Exception)
            {
                rotateMode = MediaRotateMode.MEDIA_ROTATE_LEFT;
            }
            return rotateMode;
        }

        /// <summary>
        /// No table is needed for a two-state toggle: only the exact string "on" turns the function
        /// on, while "On", "true", an empty string or null all give MEDIA_FUNCTION_OFF.
        /// </summary>
        internal static MediaFunctionMode GetFunctionMode(string toggle)
        {
            if (toggle == "on")
            {
                return MediaFunctionMode.MEDIA_FUNCTION_ON;
            }
            return MediaFunctionMode.MEDIA_FUNCTION_OFF;
        }

        private static VoiceApplicationMediaControlDictionary instance = new VoiceApplicationMediaControlDictionary();
    }
}
