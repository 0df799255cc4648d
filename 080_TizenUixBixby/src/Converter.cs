/*
 * Maps four enums to the exact strings placed in outgoing messages, one static switch per enum.
 * Any value outside the listed cases, such as an integer cast to the enum, throws
 * ArgumentException naming that value.
 */
using System;

namespace Tizen.Uix.Bixby
{
    /// <summary>
    /// Stateless helper; each method reads only its argument.
    /// </summary>
    internal class Converter
    {

        // Convert ConfirmMode to a string
        internal static string ConfirmModeToString(ConfirmMode confirmMode)
        {
            string s = "";
            switch (confirmMode)
            {
                case ConfirmMode.SEND:
                    s = "send";
                    break;

                case ConfirmMode.DELETE:
                    s = "delete";
                    break;

                // TURN_ON maps to camel case "turnOn", not "turn_on".
                case ConfirmMode.TURN_ON:
                    s = "turnOn";
                    break;

                case ConfirmMode.APPLY:
                    s = "apply";
                    break;

                case ConfirmMode.FORWARD:
                    s = "forward";
                    break;

                case ConfirmMode.MERGE:
                    s = "merge";
                    break;

                case ConfirmMode.DISCARD:
                    s = "discard";
                    break;

                case ConfirmMode.RESET:
                    s = "reset";
                    break;

                case ConfirmMode.UPDATE:
                    s = "update";
                    break;

                case ConfirmMode.EXECUTE:
                    s = "execute";
                    break;

                case ConfirmMode.INQUIRE:
                    s = "inquire";
                    break;

                case ConfirmMode.SAVE:
                    s = "save";
                    break;

                case ConfirmMode.REPLY:
                    s = "reply";
                    break;

                case ConfirmMode.COMMON:
                    s = "common";
                    break;

                // Reached only for numeric values with no named case; the enum's ToString then
                // yields the bare number, e.g. "Unknown ConfirmMode(99)".
                default:
                    throw new ArgumentException("Invalid Parameter : Unknown ConfirmMode(" + confirmMode.ToString() + ")");
            }

            return s;
        }

        // Convert NlgParamMode to a string
        internal static string NlgParamModeToString(NlgParamMode nlgParamMode)
        {
            string s = "";
            switch (nlgParamMode)
            {
                // NONE maps to the word "none" rather than to an empty string, so a mode is always
                // written out.
                case NlgParamMode.NONE:
                    s = "none";
                    break;

                case NlgParamMode.TARGETED:
                    s = "targeted";
                    break;

                case NlgParamMode.MULTIPLE:
                    s = "multiple";
                    break;

                 case NlgParamMode.CONFIRM:
                    s = "confirm";
                    break;

                default:
                    // Any value other than the four named modes ends up here, so callers get an
                    // exception instead of a string.
                    throw new ArgumentException("Invalid Parameter : Unknown NlgParamMode(" + nlgParamMode.ToString() + ")");
            }

            return s;
        }

        // Convert TtsMode to a string
        internal static string TtsModeToString(TtsMode ttsMode)
        {
            string s = "";
            // Only CUT and WAIT are accepted; any other value throws.
            switch (ttsMode)
            {
                case TtsMode.CUT:
                    s = "cut";
                    break;

                case TtsMode.WAIT:
                    s = "wait";
                    break;

                default:
                    throw new ArgumentException("Invalid Parameter : Unknown TtsMode(" + ttsMode.ToString() + ")");
            }

            return s;
        }

        // Convert StateResult to a string
        internal static string StateResultToString(StateResult stateResult)
        {
            string s = "";
            switch (stateResult)
            {
                case StateResult.SUCCESS:
                    s = "success";
                    break;

                case StateResult.FAILURE:
                    s = "failure";
                    break;

                // RULE_COMPLETE keeps its underscore as "rule_complete", unlike ConfirmMode's
                // "turnOn".
                case StateResult.RULE_COMPLETE:
                    s = "rule_complete";
                    break;

                default:
                    // As with the other converters, an unnamed numeric value appears in the
                    // message as its bare number.
                    throw new ArgumentException("Invalid Parameter : Unknown StateResult(" + stateResult.ToString() + ")");
            }

            return s;
        }
    }
}
