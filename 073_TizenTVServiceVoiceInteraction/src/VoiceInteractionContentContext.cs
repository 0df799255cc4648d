using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.VoiceInteraction
{
    /// <summary>
    /// Represents the class which contains voice content context.
    /// </summary>
    public class VoiceInteractionContentContext
    {
        private int _positionX;
        private int _positionY;
        private string _title;
        private List<string> _alias;
        private bool _bFocused;
        private string logTag = "VIHandler";

        /// <summary>
        /// Initializes a new instance of the VoiceInteractionContentContext class.
        /// </summary>
        /// <param name="positionX">The x-coordinate location.</param>
        /// <param name="positionY">The y-coordinate location.</param>
        /// <param name="title">The title of content.</param>
        /// <param name="alias">The alias of content.</param>
        /// <param name="bFocused">The focus of content.</param>
        public VoiceInteractionContentContext(int positionX, int positionY, string title, string[] alias, bool bFocused)
        {
            _positionX = positionX;
            _positionY = positionY;
            _title = title;
            // The alias array is copied into a new list, so later changes to the caller's array do
            // not show up here. A null array makes the List constructor throw.
            _alias = new List<string>(alias);
            _bFocused = bFocused;
        }

        /// <summary>
        /// Builds one JSON object. Its keys are the ones the voice service reads: positionX,
        /// positionY, title, alias (a string array) and bFocused.
        /// </summary>
        private JObject ToJObject()
        {
            JObject jvoiceContentContext = new JObject();
            jvoiceContentContext.Add("positionX", this._positionX);
            jvoiceContentContext.Add("positionY", this._positionY);
            jvoiceContentContext.Add("title", this._title);

            JArray jarray = new JArray();
            foreach (var item in this._alias)
            {
                jarray.Add(item);
            }
            jvoiceContentContext.Add("alias", jarray);
            jvoiceContentContext.Add("bFocused", this._bFocused);
            Log.Info(logTag, "VoiceInteractionContentContext ToJObject : " + jvoiceContentContext.ToString());
            return jvoiceContentContext;
        }

        /// <summary>
        /// Build VoiceContentContextResponse.
        /// </summary>
        /// <param name="contentContexts">The list of VoiceInteractionContentContext.</param>
        /// <returns>The string describing voice content context.</returns>
        public static string BuildVoiceInteractionContentContextResponse(List<VoiceInteractionContentContext> contentContexts)
        {
            JArray jarray = new JArray();
            foreach (VoiceInteractionContentContext item in contentContexts)
            {
                jarray.Add(item.ToJObject());
            }

            // Formatting.None keeps the whole array on one line, so it fits in the single strData
            // string of the reply bundle.
            string message = jarray.ToString(Newtonsoft.Json.Formatting.None);
            Log.Info("VIHandler", "BuildVoiceInteractionContentContextResponse : " + message);
            return message;
        }
    }
}
