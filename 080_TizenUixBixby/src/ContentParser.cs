/*
 * Turns a JSON message body into typed objects, picking the shape from the command string given at
 * construction. Both Parse overloads share the stored text and command. The no-argument form
 * builds a State by hand for "emes_state", copies the version, command and content tokens into an
 * ObjectDictionary for "emes_request_context", and otherwise deserializes the whole text into T.
 * The overload taking a key name first requires that key at the top level. It then either builds a
 * PathRuleInfo with its states, parameters and criteria handlers for "emes_pathrule_info", or
 * deserializes only the value under that key.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using System;
using System.Collections.Generic;

namespace Tizen.Uix.Bixby
{
    /// <summary>
    /// The text and command are fixed per instance, and each Parse call parses the text again from
    /// scratch, so two calls return two independent object graphs.
    /// </summary>
    internal class ContentParser
    {
        /// <summary>
        /// Raw JSON text of the message body, parsed anew by every Parse call.
        /// </summary>
        private string jsonContent;
        /// <summary>
        /// Compared with exact, case-sensitive string equality to choose the parsing path; any
        /// unmatched value falls through to plain deserialization.
        /// </summary>
        private string command;

        /// <summary>
        /// Shared by both generic-deserialization fallbacks, so they treat extra JSON members the
        /// same way.
        /// </summary>
        private JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();

        public ContentParser(string jsonContent, string command)
        {
            // With Ignore, JSON members that have no matching member on T are skipped instead of
            // raising an error during deserialization.
            jsonSerializerSettings.MissingMemberHandling = MissingMemberHandling.Ignore;
            this.jsonContent = jsonContent;
            this.command = command;
        }

        /// <summary>
        /// The result's shape depends on the command; for the hand-built cases the object is
        /// returned through Convert.ChangeType, so the caller should ask for T as the built type.
        /// </summary>
        public T Parse<T>()
        {
            Log.Fatal(Configuration.LogTag, "json parse start");
            // For "emes_state" the body is a single state object at the top level, not wrapped in
            // another key.
            if (command == "emes_state")
            {
                State state = new State();

                // Any failure in this block, from malformed JSON to a failed number or boolean
                // conversion, is logged and not rethrown. The caller then gets the State with the
                // fields set before the failure and defaults for the rest.
                try
                {
                    Log.Fatal(Configuration.LogTag, "parse json Content");
                    JObject contentObject = JObject.Parse(jsonContent);
                    Log.Fatal(Configuration.LogTag, "parse json Content end");
                    if (contentObject == null)
                    {
                        Log.Fatal(Configuration.LogTag, "contentObject null");
                        return default(T);
                    }

                    // Each key is optional: a missing key leaves the State property at its default
                    // rather than throwing.
                    if (contentObject["appName"] != null)
                    {
                        state.AppName = contentObject["appName"].ToString();
                    }
                    if (contentObject["seqNum"] != null)
                    {
                        // The token is turned into text first, so both a JSON number 3 and a JSON
                        // string "3" give 3; a non-numeric value such as "x" throws
                        // FormatException and ends parsing here.
                        state.SequenceNumber = Convert.ToInt32(contentObject["seqNum"].ToString());
                    }
                    if (contentObject["stateId"] != null)
                    {
                        state.StateId = contentObject["stateId"].ToString();
                    }
                    if (contentObject["isLandingState"] != null)
                    {
                        // Convert.ToBoolean reads the token's text in any letter case, so both
                        // JSON true and the string "true" give true; other text throws
                        // FormatException.
                        state.IsLandingState = Convert.ToBoolean(contentObject["isLandingState"].ToString());
                    }
                    if (contentObject["isExecuted"] != null)
                    {
                        state.IsExecuted = Convert.ToBoolean(contentObject["isExecuted"].ToString());
                    }
                    if (contentObject["subIntent"] != null)
                    {
                        state.SubIntent = contentObject["subIntent"].ToString();
                    }
                    if (contentObject["ruleId"] != null)
                    {
                        // The JSON key is "ruleId" while the property filled is PathRuleId.
                        state.PathRuleId = contentObject["ruleId"].ToString();
                    }
                    if (contentObject["isLastState"] != null)
                    {
                        state.IsLastState = Convert.ToBoolean(contentObject["isLastState"].ToString());
                    }

                    // When present, the value must be an array, because the cast to JArray throws
                    // for any other token type and ends parsing in the catch below.
                    if (contentObject["parameters"] != null)
                    {
                        Log.Fatal(Configuration.LogTag, "parse parameters");
                        List<Parameter> paramList = new List<Parameter>();
                        JArray paramArray = (JArray)contentObject["parameters"];
                        int paramSize = paramArray.Count;
                        Log.Fatal(Configuration.LogTag, "param size : " + paramSize.ToString());

                        // Array order is kept, so Parameters[j] matches the j-th JSON entry; an
                        // empty array gives an empty list rather than leaving Parameters unset.
                        for (int j = 0; j < paramSize; j++)
                        {
                            Parameter param = new Parameter();
                            // Same optional-key rule as the state fields: absent keys leave
                            // Parameter defaults.
                            if (paramArray[j]["parameterName"] != null)
                            {
                                param.ParameterName = paramArray[j]["parameterName"].ToString();
                            }
                            if (paramArray[j]["parameterType"] != null)
                            {
                                param.ParameterType = paramArray[j]["parameterType"].ToString();
                            }
                            if (paramArray[j]["isMandatory"] != null)
                            {
                                param.IsMandatory = Convert.ToBoolean(paramArray[j]["isMandatory"].ToString());
                            }
                            if (paramArray[j]["slotType"] != null)
                            {
                                param.SlotType = paramArray[j]["slotType"].ToString();
                            }
                            if (paramArray[j]["slotName"] != null)
                            {
                                param.SlotName = paramArray[j]["slotName"].ToString();
                            }
                            if (paramArray[j]["slotValue"] != null)
                            {
                                param.SlotValue = paramArray[j]["slotValue"].ToString();
                            }
                            if (paramArray[j]["slotValueType"] != null)
                            {
                                param.SlotValueType = paramArray[j]["slotValueType"].ToString();
                            }

                            // Criteria handlers nest under each parameter as a "CH_Objects" array;
                            // CriteriaHandlers is assigned only when that key exists.
                            if(paramArray[j]["CH_Objects"] != null)
                            {
                                Log.Fatal(Configuration.LogTag, "ch object is exist");
                                List<CriteriaHandler> chList = new List<CriteriaHandler>();
                                JArray chArray = (JArray)paramArray[j]["CH_Objects"];
                                int chSize = chArray.Count;
                                for (int k = 0; k < chSize; k++)
                                {
                                    // CH_Type, CH_Value and CH_ValueType are each taken as text,
                                    // even when the JSON holds a number or boolean.
                                    CriteriaHandler ch = new CriteriaHandler();
                                    if (chArray[k]["CH_Type"] != null)
                                    {
                                        ch.Type = chArray[k]["CH_Type"].ToString();
                                    }
                                    if (chArray[k]["CH_Value"] != null)
                                    {
                                        ch.Value = chArray[k]["CH_Value"].ToString();
                                    }
                                    if (chArray[k]["CH_ValueType"] != null)
                                    {
                                        ch.ValueType = chArray[k]["CH_ValueType"].ToString();
                                    }
                                    chList.Add(ch);
                                }

                                param.CriteriaHandlers = chList;
                            }

                            paramList.Add(param);
                        }
                        state.Parameters = paramList;
                    }

                    Log.Fatal(Configuration.LogTag, "parameter parse end");
                }
                catch(Exception e)
                {
                    // Only the message is logged; execution goes on to return the partly filled
                    // State.
                    Log.Fatal(Configuration.LogTag, "error : " + e.Message);
                }

                Log.Fatal(Configuration.LogTag, "state parse end");
                // Reached after both success and a caught failure, so a State always comes back
                // from this branch.
                return (T)Convert.ChangeType(state, typeof(T));
            }
            else if (command == "emes_request_context")
            {
                // For "emes_request_context" no fields are interpreted. The three top-level tokens
                // are copied as they are, and nothing here catches errors, so malformed JSON
                // throws to the caller.
                Log.Fatal(Configuration.LogTag, "context parse start");

                ObjectDictionary msg = new ObjectDictionary();
                JObject json = JObject.Parse(jsonContent);

                if (json["version"] != null)
                {
                    // The stored values are JToken instances, not strings, so a nested "content"
                    // object stays a JSON tree. Absent keys are simply not added, so readers have
                    // to check for them.
                    msg.Add("version", json["version"]);
                }
                if (json["command"] != null)
                {
                    msg.Add("command", json["command"]);
                }
                if (json["content"] != null)
                {
                    msg.Add("content", json["content"]);
                }

                Log.Fatal(Configuration.LogTag, "json parse end");
                return (T)Convert.ChangeType(msg, typeof(T));
            }
            else
            {
                // Any other command deserializes the entire body into T in one step; malformed
                // JSON throws to the caller.
                return JsonConvert.DeserializeObject<T>(jsonContent, jsonSerializerSettings);
            }
        }

        /// <summary>
        /// Expects the payload wrapped in a top-level member named by jsonObjectNameToStrip.
        /// Nothing here catches exceptions, so malformed JSON or a failed conversion reaches the
        /// caller.
        /// </summary>
        public T Parse<T>(string jsonObjectNameToStrip)
        {
            Log.Fatal(Configuration.LogTag, "json parse start");

            JObject result = JObject.Parse(jsonContent);
            Log.Fatal(Configuration.LogTag, "json text reader end");

            // A missing wrapper key returns default(T), which is null for reference types, before
            // any command-specific parsing.
            if (result[jsonObjectNameToStrip] == null)
            {
                Log.Fatal(Configuration.LogTag, "Failed to find object : " + jsonObjectNameToStrip);
                return default(T);
            }

            // For "emes_pathrule_info" the fields are read from the fixed key "pathRuleInfo", so
            // that member must be present in the body.
            if (command == "emes_pathrule_info")
            {
                PathRuleInfo pathRuleInfo = new PathRuleInfo();

                List<App> appList = new List<App>();
                // Apps is assigned only when an "apps" array exists; each element must carry
                // "appName", because it is read without a presence check.
                if (result["pathRuleInfo"]["apps"] != null)
                {
                    JArray appArray = (JArray)result["pathRuleInfo"]["apps"];
                    int numberOfItemsInArray = appArray.Count;
                    for (int i = 0; i < numberOfItemsInArray; i++)
                    {
                        App item = new App();
                        item.AppName = result["pathRuleInfo"]["apps"][i]["appName"].ToString();

                        appList.Add(item);
                    }

                    pathRuleInfo.Apps = appList;
                }

                // These scalar fields follow the optional-key rule: absent keys leave PathRuleInfo
                // defaults.
                if (result["pathRuleInfo"]["intent"] != null)
                {
                    pathRuleInfo.Intent = result["pathRuleInfo"]["intent"].ToString();
                }
                if (result["pathRuleInfo"]["executionType"] != null)
                {
                    pathRuleInfo.ExecutionType = result["pathRuleInfo"]["executionType"].ToString();
                }
                if (result["pathRuleInfo"]["isRoot"] != null)
                {
                    pathRuleInfo.IsRoot = Convert.ToBoolean(result["pathRuleInfo"]["isRoot"].ToString());
                }
                if (result["pathRuleInfo"]["pathRuleId"] != null)
                {
                    pathRuleInfo.PathRuleId = result["pathRuleInfo"]["pathRuleId"].ToString();
                }
                if (result["pathRuleInfo"]["id"] != null)
                {
                    // The JSON key "id" fills PathRuleName, while "pathRuleId" above fills
                    // PathRuleId.
                    pathRuleInfo.PathRuleName = result["pathRuleInfo"]["id"].ToString();
                }
                if (result["pathRuleInfo"]["sampleUtterance"] != null)
                {
                    pathRuleInfo.SampleUtterance = result["pathRuleInfo"]["sampleUtterance"].ToString();
                }
                if (result["pathRuleInfo"]["utterance"] != null)
                {
                    pathRuleInfo.Utterance = result["pathRuleInfo"]["utterance"].ToString();
                }

                List<State> stateList = new List<State>();
                // Unlike "apps", "states" is read without a presence check, so the body must hold
                // a states array; an empty array gives an empty States list.
                JArray stateArray = (JArray)result["pathRuleInfo"]["states"];
                int stateSize = stateArray.Count;
                for (int i = 0; i < stateSize; i++)
                {
                    State state = new State();

                    // Each state entry uses the same keys and conversions as the single-state
                    // "emes_state" path in Parse<T>().
                    if (stateArray[i]["appName"] != null)
                    {
                        state.AppName = stateArray[i]["appName"].ToString();
                    }
                    if (stateArray[i]["seqNum"] != null)
                    {
                        state.SequenceNumber = Convert.ToInt32(stateArray[i]["seqNum"].ToString());
                    }
                    if (stateArray[i]["stateId"] != null)
                    {
                        state.StateId = stateArray[i]["stateId"].ToString();
                    }
                    if (stateArray[i]["isLandingState"] != null)
                    {
                        state.IsLandingState = Convert.ToBoolean(stateArray[i]["isLandingState"].ToString());
                    }
                    if (stateArray[i]["isExecuted"] != null)
                    {
                        state.IsExecuted = Convert.ToBoolean(stateArray[i]["isExecuted"].ToString());
                    }
                    if (stateArray[i]["subIntent"] != null)
                    {
                        state.SubIntent = stateArray[i]["subIntent"].ToString();
                    }
                    if (stateArray[i]["ruleId"] != null)
                    {
                        state.PathRuleId = stateArray[i]["ruleId"].ToString();
                    }
                    if (stateArray[i]["isLastState"] != null)
                    {
                        state.IsLastState = Convert.ToBoolean(stateArray[i]["isLastState"].ToString());
                    }
                    
                    // Each state's parameters and their CH_Objects criteria handlers are built
                    // exactly as in Parse<T>().
                    if (stateArray[i]["parameters"] != null)
                    {
                        Log.Fatal(Configuration.LogTag, "parse parameters");
                        List<Parameter> paramList = new List<Parameter>();
                        JArray paramArray = (JArray)stateArray[i]["parameters"];
                        int paramSize = paramArray.Count;
                        Log.Fatal(Configuration.LogTag, "param size : " + paramSize.ToString());

                        for (int j = 0; j < paramSize; j++)
                        {
                            Parameter param = new Parameter();
                            if (paramArray[j]["parameterName"] != null)
                            {
                                param.ParameterName = paramArray[j]["parameterName"].ToString();
                            }
                            if (paramArray[j]["parameterType"] != null)
                            {
                                param.ParameterType = paramArray[j]["parameterType"].ToString();
                            }
                            if (paramArray[j]["isMandatory"] != null)
                            {
                                param.IsMandatory = Convert.ToBoolean(paramArray[j]["isMandatory"].ToString());
                            }
                            if (paramArray[j]["slotType"] != null)
                            {
                                param.SlotType = paramArray[j]["slotType"].ToString();
                            }
                            if (paramArray[j]["slotName"] != null)
                            {
                                param.SlotName = paramArray[j]["slotName"].ToString();
                            }
                            if (paramArray[j]["slotValue"] != null)
                            {
                                param.SlotValue = paramArray[j]["slotValue"].ToString();
                            }
                            if (paramArray[j]["slotValueType"] != null)
                            {
                                param.SlotValueType = paramArray[j]["slotValueType"].ToString();
                            }

                            if(paramArray[j]["CH_Objects"] != null)
                            {
                                Log.Fatal(Configuration.LogTag, "ch object is exist");
                                List<CriteriaHandler> chList = new List<CriteriaHandler>();
                                JArray chArray = (JArray)paramArray[j]["CH_Objects"];
                                int chSize = chArray.Count;
                                for (int k = 0; k < chSize; k++)
                                {
                                    CriteriaHandler ch = new CriteriaHandler();
                                    if (chArray[k]["CH_Type"] != null)
                                    {
                                        ch.Type = chArray[k]["CH_Type"].ToString();
                                    }
                                    if (chArray[k]["CH_Value"] != null)
                                    {
                                        ch.Value = chArray[k]["CH_Value"].ToString();
                                    }
                                    if (chArray[k]["CH_ValueType"] != null)
                                    {
                                        ch.ValueType = chArray[k]["CH_ValueType"].ToString();
                                    }
                                    chList.Add(ch);
                                }

                                param.CriteriaHandlers = chList;
                            }

                            paramList.Add(param);
                        }
                        state.Parameters = paramList;
                    }

                    // add state info to state list
                    stateList.Add(state);
                }

                // set states after iterating all states info
                pathRuleInfo.States = stateList;

                // The assembled PathRuleInfo is returned through Convert.ChangeType, so callers
                // ask for T as PathRuleInfo.
                return (T)Convert.ChangeType(pathRuleInfo, typeof(T));
            }
            else
            {
                // Only the wrapped member's JSON text is deserialized: for {"data":{"a":1}} and
                // the name "data", T is filled from {"a":1}.
                return JsonConvert.DeserializeObject<T>(result[jsonObjectNameToStrip].ToString(), jsonSerializerSettings);
            }
        }
    }
}
