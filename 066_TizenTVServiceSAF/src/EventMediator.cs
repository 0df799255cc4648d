/*
 * Routes named events from code that registers handlers with On to code that fires them with
 * Trigger, through one static table of multicast delegates. By default each name is prefixed with
 * the namespace of the method calling On, Remove or Trigger, so the same base name in different
 * namespaces stays separate. SetEventScopeInCurNS(false) turns the prefix off for all later calls,
 * and handlers registered under one setting are not found after it changes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace Tizen.TV.Service.SAF
{
	public static class EventMediator
	{
		private static char separator = '_';
		private static bool isScopeInCurNamespace = true;
		private static Dictionary<string, _EventHandler> eventTable = new Dictionary<string, _EventHandler>();
		public static void SetEventScopeInCurNS(bool isOnlyInCurNS = true)
		{
			SAFLogger.Log("event name only used in current namespace : " + isOnlyInCurNS);
			isScopeInCurNamespace = isOnlyInCurNS;
		}

		public static void On(string eventBaseName, _EventHandler eh)
		{
			string name = concatEventName(eventBaseName);
			if (eventTable.ContainsKey(name))
			{
				// Repeated On calls for one name chain handlers; the same handler added twice runs
				// twice.
				eventTable[name] += eh;
			}
			else
			{
				eventTable.Add(name, eh);
			}
		}

		public static void Remove(string eventBaseName, _EventHandler eh = null)
		{
			string name = concatEventName(eventBaseName);
			if (eventTable.ContainsKey(name) && eventTable[name] != null)
			{
				// A null handler clears every handler for the name, and the emptied entry is then
				// dropped from the table.
				if (eh == null)
				{
					SAFLogger.Log("CB is null, remove all of CBS for event = " + name);
					var dgts = eventTable[name].GetInvocationList();
					SAFLogger.Log(name + "'s dgts.count=" + dgts.Count());
					foreach (var delg in dgts)
					{
						var eventHandler = (_EventHandler)delg;
						eventTable[name] -= eventHandler;
					}
				}
				else
				{
					eventTable[name] -= eh;
				}

				if (eventTable[name] == null)
				{
					SAFLogger.Log(name + " not any Hander, remove the reigster event ");
					eventTable.Remove(name);
				}
			}
			else
			{
				SAFLogger.Log("Can not find event: " + name);
			}

		}

		public static void Trigger(string eventBaseName, object para = null)
		{
			string name = concatEventName(eventBaseName);
			if (eventTable.ContainsKey(name) && eventTable[name] != null)
			{
				// Each handler is called separately, so an exception is logged and the remaining
				// handlers still run.
				var dgts = eventTable[name].GetInvocationList();
				SAFLogger.Log(name + "'s dgts.count = " + dgts.Count());
				foreach (var delg in dgts)
				{
					_EventHandler CB = (_EventHandler)delg;
					try
					{
						SAFLogger.Log("Exe Event:" + name + "'s callback = " + CB.Method.Name + "()");
						CB(para);
					}
					catch (Exception ex)
					{
						SAFLogger.Log("Fatal!!! event:" + name + "'s callback[" + CB.Method.Name + "()] throw exception = " + ex.Message);
					}
				}

			}
			else
			{
				SAFLogger.Log("can not find event:" + name);
			}
		}

		private static string getEventCallerNamespace(int depth = 1)
		{
			string declEventNamespace = string.Empty;
			StackTrace stackTrace = new StackTrace(true);
			// Frame 0 is this method and frame 1 is concatEventName, so depth 2 reads frame 3: the
			// caller of On, Remove or Trigger.
			var methodCaller = stackTrace.GetFrame(depth + 1).GetMethod();
			declEventNamespace = methodCaller.DeclaringType.Namespace;
			return declEventNamespace;
		}
		private static string concatEventName(string eventBaseName)
		{
			if (isScopeInCurNamespace == false)
				return eventBaseName;

			string declNamespace = getEventCallerNamespace(2);
			// For namespace "A.B" and base name "Play", this gives "A.B_Play".
			return declNamespace + separator + eventBaseName;
		}

		private static string[] splitEventName(string newEventName)
		{
			return newEventName.Split(separator);
		}
	}
}
