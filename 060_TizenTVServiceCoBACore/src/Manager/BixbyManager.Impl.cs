/*
 * Bridges a Bixby library, loaded at run time through reflection, to the handlers registered in
 * BixbyManager. LoadBixby loads the assembly, creates its Bixby object, and caches three of its
 * methods along with the action-handler map it exposes. SetBixbyAction then stores a delegate to
 * BixbyActionHandler in that map under each action ID. When Bixby raises an action,
 * BixbyActionHandler reads the parameters by reflection and looks up the handler for the action ID
 * and item. It runs that handler, copies its response back, and reports completion through the
 * cached CompleteExecutionRequestHandler method. The Complete and Dispose wrappers depend on the
 * object and methods that LoadBixby stores.
 */
using System;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Applications;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    partial class BixbyManager
    {
        /// <summary>
        /// The method is static so it can be bound as a delegate with no target. The event
        /// argument's type is never named here, so Parameters, ActionHandlerKey and Response are
        /// reached by property name through reflection.
        /// </summary>
        public static void BixbyActionHandler(object sender, object e)
        {
            try
            {
                using (CheckTime check = new CheckTime("BixbyActionHandler"))
                {
                    PropertyInfo ParametersProperty = e.GetType().GetProperty("Parameters");
                    // If the value is not a Bundle, the as-cast yields null and the check below
                    // rejects it. A missing property fails earlier, at GetValue.
                    Bundle Parameters = ParametersProperty.GetValue(e, null) as Bundle;

                    if (Parameters == null)
                    {
                        throw new Exception("Parameters is null");
                    }

                    PropertyInfo ActionHandlerKeyProperty = e.GetType().GetProperty("ActionHandlerKey");
                    // Convert.ToInt32 accepts whatever numeric type the property holds. The same
                    // key is handed back to Bixby when completion is reported.
                    int actionHandlerKey = Convert.ToInt32(ActionHandlerKeyProperty.GetValue(e, null));

                    string actionId = Parameters.GetItem<string>("actionId");
                    string item = Parameters.GetItem<string>("item");
                    // Pairing the action ID with the item lets one action ID reach a different
                    // handler for each item.
                    ActionKey key = new ActionKey(actionId, item);

                    FSLogger.Debug(String.Format("actionId:{0}, item:{1}, action:{2}", key.ActionId, key.Item, Parameters.GetItem<string>("action")));

                    // This is null when no handler is registered for the pair, and then only the
                    // completion below is sent.
                    IBixbyHandler handler = Singleton<BixbyManager>.GetInstance().BixbyHandler(key);
                    if (handler != null)
                    {
                        BixbyActionRequestEventArgs args = new BixbyActionRequestEventArgs();
                        args.ActionHandlerKey = actionHandlerKey;
                        args.Parameters = Parameters;

                        // Records the voice client as the caller app ID in Vdb before the handler
                        // runs, so the value is already in place during OnBixbyAction.
                        Singleton<Vdb>.GetInstance().Set(Vdb.StringKey.CallerAppId, "org.tizen.voice-client");
                        handler?.OnBixbyAction(args);

                        // Copies whatever the handler put in args.Response back onto Bixby's own
                        // event object.
                        PropertyInfo ResponseProperty = e.GetType().GetProperty("Response");
                        ResponseProperty.SetValue(e, args.Response);
                    }

                    // Completion is reported as {"result_code":"SUCCESS"} whether or not a handler
                    // was found. If anything above throws, the catch only logs and no completion
                    // is sent.
                    JObject response = new JObject();
                    response["result_code"] = "SUCCESS";
                    Singleton<BixbyManager>.GetInstance().CompleteExecutionRequestHandler(actionHandlerKey, response.ToString());
                }
            }
            catch (Exception ex)
            {
                FSLogger.Exception(ex);
            }
        }

        private void SetBixbyAction(string actionId)
        {
            FSLogger.Debug("");
            // GetMethod requires exactly one public method with this name.
            MethodInfo method = GetMethod(typeof(BixbyManager), "BixbyActionHandler");
            // "Item" is the name C# gives an indexer, so this reaches the map's this[actionId]
            // setter. The delegate type is read from the indexer, so it matches whatever handler
            // type the library declares.
            PropertyInfo ItemProperty = ExecutionRequestHandlerMap.GetType().GetProperty("Item");
            Delegate del = Delegate.CreateDelegate(ItemProperty.PropertyType, method);
            ItemProperty.SetValue(ExecutionRequestHandlerMap, del, new object[] { actionId });
        }

        private void UnsetBixbyAction(string actionId)
        {
            FSLogger.Debug("");
            PropertyInfo ItemProperty = ExecutionRequestHandlerMap.GetType().GetProperty("Item");
            // Writing null under the action ID clears that entry in the library's map.
            ItemProperty.SetValue(ExecutionRequestHandlerMap, null, new object[] { actionId });
        }

        /// <summary>
        /// Exceptions are logged, not thrown. This includes a missing methods entry when LoadBixby
        /// did not finish.
        /// </summary>
        private void CompleteApplicationStateRequestHandler(int appStateHandlerKey, string appState)
        {
            try
            {
                FSLogger.Debug(string.Format("CompleteApplicationStateRequestHandler : {0}, {1}", appStateHandlerKey, appState));
                object[] arr = new object[] { appStateHandlerKey, appState };
                methods[BixbyMethods.CompleteApplicationStateRequestHandler].Invoke(bixbyObj, arr);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Forwards the action key and JSON response to the library. Failures are logged and not
        /// rethrown.
        /// </summary>
        private void CompleteExecutionRequestHandler(int actionHandlerkey, string response)
        {
            try
            {
                FSLogger.Debug(string.Format("CompleteExecutionRequestHandler : {0}, {1}", actionHandlerkey, response));
                object[] arr = new object[] { actionHandlerkey, response };
                methods[BixbyMethods.CompleteExecutionRequestHandler].Invoke(bixbyObj, arr);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Called from the finalizer, so every exception is swallowed here.
        /// </summary>
        private void Dispose()
        {
            try
            {
                FSLogger.Debug("Dispose");
                methods[BixbyMethods.Dispose].Invoke(bixbyObj, null);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Locks the same dictionary that RegisterHandler and UnregisterHandler lock, because this
        /// lookup runs when Bixby raises an action.
        /// </summary>
        private IBixbyHandler BixbyHandler(ActionKey actionKey)
        {
            IBixbyHandler handler = null;

            lock (bixbyHandler)
            {
                if (bixbyHandler.ContainsKey(actionKey) == true)
                {
                    handler = bixbyHandler[actionKey];
                }
            }

            return handler;
        }

        private MethodInfo GetMethod(Type type, string methodName)
        {
            FSLogger.Debug("GetMethod " + methodName + " in " + type.Name);

            // GetMethods with no flags lists only public methods, inherited ones included. Each
            // overload counts separately, so two overloads of the name make this throw.
            var query = from method in type.GetMethods()
                        where method.Name == methodName
                        select method;

            if (query.Count() == 1)
            {
                return query.Single();
            }
            else
            {
                throw new Exception(String.Format("Method not found!! Type={0} MethodName={1}", type, methodName));
            }
        }

        private bool LoadBixby()
        {
            try
            {
                string bixbyPath = DB.PATH_ROOT + "bin/Tizen.Bixby.dll";
                FSLogger.Debug("load : " + bixbyPath);
                Assembly asm = global::System.Reflection.Assembly.LoadFile(bixbyPath);
                if (asm != null)
                {
                    global::System.Type bixby = asm.ExportedTypes.FirstOrDefault(type => type.Name == "Bixby");
                    // Passing true allows a non-public parameterless constructor. If no exported
                    // type is named Bixby, the null type makes this throw into the catch.
                    bixbyObj = Activator.CreateInstance(bixby, true);
                }

                if (bixbyObj != null)
                {
                    foreach (var methodInfo in bixbyObj.GetType().GetMethods())
                    {
                        FSLogger.Debug("Method : " + methodInfo.Name);

                        // methods.Add throws on a repeated key, so an overloaded method name ends
                        // loading in the catch.
                        switch (methodInfo.Name)
                        {
                            case "CompleteApplicationStateRequestHandler":
                                methods.Add(BixbyMethods.CompleteApplicationStateRequestHandler, methodInfo);
                                break;

                            case "CompleteExecutionRequestHandler":
                                methods.Add(BixbyMethods.CompleteExecutionRequestHandler, methodInfo);
                                break;

                            case "Dispose":
                                methods.Add(BixbyMethods.Dispose, methodInfo);
                                break;
                        }
                    }

                    // All three methods must be present; otherwise loading is abandoned.
                    if (methods.Count != 3)
                    {
                        throw new Exception("BixbyMethod is missing");
                    }

                    foreach (var prop in bixbyObj.GetType().GetProperties())
                    {
                        FSLogger.Debug("Property : " + prop.Name);

                        switch (prop.Name)
                        {
                            case "Instance":
                                Instance = prop;
                                break;

                            case "ActionExecutionRequestedEventHandler":
                                ActionExecutionRequestedEventHandler = prop;
                                // The map object is read once and cached. Later SetBixbyAction and
                                // UnsetBixbyAction calls write into this same object.
                                ExecutionRequestHandlerMap = ActionExecutionRequestedEventHandler.GetValue(bixbyObj, null);
                                break;
                        }
                    }

                    if (Instance == null | ActionExecutionRequestedEventHandler == null | ExecutionRequestHandlerMap == null)
                    {
                        throw new Exception("BixbyProperty is missing");
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure leaves bixbyObj null. Entries already added to methods remain.
                FSLogger.Error(String.Format("Exception : {0}", e));
                bixbyObj = null;
            }

            return false;
        }
    }
}
