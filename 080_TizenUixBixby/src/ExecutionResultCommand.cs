/*
 * Builds a command whose content serializes as a "result" string plus optional extra members.
 * Values added through AddExtensionData are written by Newtonsoft as sibling properties of
 * "result", so the content becomes one flat JSON object.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Tizen.Uix.Bixby
{
    internal class ExecutionResultCommand : CommandBase
    {
        internal ExecutionResultCommand(string command)
        {
            base.Command = command;
            base.Content = new ExecutionResultContent();
        }

        internal ExecutionResultCommand(string command, string result)
        {
            base.Command = command;
            base.Content = new ExecutionResultContent { Result = result };
        }

        /// <summary>
        /// The dictionary is created on first use, and reusing a name overwrites the earlier value.
        /// If Content holds another type, the call does nothing.
        /// </summary>
        internal void AddExtensionData(string name, object extraResult)
        {
            ExecutionResultContent content = base.Content as ExecutionResultContent;
            if (content != null)
            {
                if (content.ExtensionData == null)
                {
                    content.ExtensionData = new Dictionary<string, object>();
                }
                content.ExtensionData[name] = extraResult;
            }
        }

        internal class ExecutionResultContent
        {
            [JsonProperty("result")]
            public string Result;

            [JsonExtensionData]
            public Dictionary<string, object> ExtensionData { get; set; }
        }
    }
}
