/*
 * Builds and reads typed JSON parameter sets for inter-process calls, after a Cynara privilege
 * check on the calling process. Constructing a PisaIPCBase, and so any bundle, function call or
 * result, first runs PisaPrivilegeCheck, which throws if the process lacks the platform privilege.
 * Each setter wraps a value as an object with a type tag and a value, and stores it under its name
 * in the shared JsonParam. Each getter looks the name up and converts the value back only when the
 * tag matches. The bundle and function classes wrap that object in GetJson, while the result class
 * nests parameters under a params key beside a result flag.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.TV.Security.Privilege;

namespace SSCredentials
{
	/// <summary>
	/// Public copy of the module identity values; the same values are repeated in the internal
	/// class below, so a change must be made in both places.
	/// </summary>
	public class SSCredentialsPISA_SERVICE_NATIVE
	{
		public const uint PISA_SERVICE_NATIVE_moduleid = 1434061498;
		public const ulong PISA_SERVICE_NATIVE_uuid1 = 9544970983984330543;
		public const ulong PISA_SERVICE_NATIVE_uuid2 = 15954518676103038708;
		public const string PISA_SERVICE_NATIVE_modulename = "pisa-service_NATIVE";
	}

	class SSDataPISA_SERVICE_NATIVE
	{
		internal const uint PISA_SERVICE_NATIVE_moduleid = 1434061498;
		internal const ulong PISA_SERVICE_NATIVE_uuid1 = 9544970983984330543;
		internal const ulong PISA_SERVICE_NATIVE_uuid2 = 15954518676103038708;
		internal const string PISA_SERVICE_NATIVE_modulename = "pisa-service_NATIVE";
		internal const uint PISA_SERVICE_NATIVE_ver_maj = 1;
		internal const uint PISA_SERVICE_NATIVE_ver_min = 0;
		internal const string PISA_SERVICE_NATIVE_ss_data_name_key = "pisa_ipc_key";
	}
}

namespace Tizen.TV.Service.Pisa.IPC
{
	class PisaPrivilegeCheck
	{
		/// <summary>
		/// The whole check runs in the constructor: initialize Cynara, read the process's security
		/// label as the client, take the user id as the session, then ask for the platform
		/// privilege. If the privilege is allowed, the constructor returns normally. If it is
		/// denied, the Cynara session is finished and MethodAccessException is thrown, so no object
		/// is created.
		/// </summary>
		public PisaPrivilegeCheck()
		{
			string userName = "";
			string session = "";
			string previlege = "";

			try
			{
				// Any nonzero return from initialization is treated as failure and aborts
				// construction with a general Exception.
				if (Cynara.CynaraInitialize(false) != 0)
				{
					InternalLog.Info("PISA_DOT_NET_IPC", "Failed to initialize Cynara API");
					
					throw new System.Exception("Cynara Initialization Fail");
				}

				// The label read from the process's own attribute file serves as the client name
				// in the check below.
				userName = File.ReadAllText("/proc/self/attr/current");
				session = Cynara.GetUid();

				if (Cynara.CynaraCheck(userName, previlege, session, "http://tizen.org/privilege/internal/default/platform") == Cynara.CynaraResult.CynaraAllow)
				{
					InternalLog.Info("PISA_DOT_NET_IPC", "Cynara Privilege Check success : App has privilege");
			
					Cynara.CynaraFinish();
				}
				else
				{
					InternalLog.Info("PISA_DOT_NET_IPC", "Cynara Privilege Check success : App doesn't have privilege");
			
					Cynara.CynaraFinish();
					throw new MethodAccessException("http://tizen.org/privilege/internal/default/platform");
				}
			}
			catch (ObjectDisposedException e)
			{
				// Only ObjectDisposedException is logged here before being rethrown; other
				// exceptions leave the constructor unlogged.
				InternalLog.Info("PISA_DOT_NET_IPC", "Failed to initialize Cynara API" + " : Failed to perform privilege check " + "(" + e.Message + ")");
				throw;
			}

		}
	}

	public class PisaIPCBase
	{
		/// <summary>
		/// 10 * 1000 = 10000 ms; every constructor applies it until SetTimeout changes it.
		/// </summary>
		internal const int DefaultTimeoutInMs = 10 * 1000;
		/// <summary>
		/// Holds all parameters keyed by name. It stays null until the first setter, SetResult or
		/// SetJsonParam, which is why every getter checks it first.
		/// </summary>
		protected JObject JsonParam = null;
		protected int TimeoutInMs = 0;

		public PisaIPCBase()
		{
			// The instance itself is discarded; the constructor is called for the exception it
			// throws when the privilege is missing, so construction of any subclass fails without
			// it.
			PisaPrivilegeCheck privCheck = new PisaPrivilegeCheck();

			TimeoutInMs = DefaultTimeoutInMs;
		}

		/// <summary>
		/// For SetParamInt("count", 5), JsonParam gains "count": {"type":"int","value":5}.
		/// JObject.Add throws ArgumentException if the name already exists, so each name can be set
		/// only once per instance.
		/// </summary>
		public void SetParamInt(string name, int param)
		{
			JObject paramTemp = new JObject();

			if (JsonParam == null)
			{
				JsonParam = new JObject();
			}

			paramTemp.Add("type", "int");
			paramTemp.Add("value", param);

			JsonParam.Add(name, paramTemp);
		}

		public void SetParamString(string name, string param)
		{
			JObject paramTemp = new JObject();

			if (JsonParam == null)
			{
				JsonParam = new JObject();
			}

			paramTemp.Add("type", "string");
			paramTemp.Add("value", param);

			JsonParam.Add(name, paramTemp);
		}

		public void SetParamIntArray(string name, int[] param)
		{
			JObject paramTemp = new JObject();
			JArray paramArray = new JArray();

			if (JsonParam == null)
			{
				JsonParam = new JObject();
			}

			paramTemp.Add("type", "int_array");

			// A null array throws when enumerated; an empty array stores an empty JSON array.
			foreach (int tempValue in param)
			{
				paramArray.Add(tempValue);
			}

			paramTemp.Add("value", paramArray);

			JsonParam.Add(name, paramTemp);
		}

		public void SetParamStringArray(string name, string[] param)
		{
			JObject paramTemp = new JObject();
			JArray paramArray = new JArray();

			if (JsonParam == null)
			{
				JsonParam = new JObject();
			}

			paramTemp.Add("type", "string_array");

			// Null elements are dropped, so ["a", null, "b"] is stored as ["a", "b"] and comes
			// back shorter.
			foreach (string tempValue in param)
			{
				if (tempValue != null)
				{
					paramArray.Add(tempValue);
				}
			}

			paramTemp.Add("value", paramArray);

			JsonParam.Add(name, paramTemp);
		}
		
		/// <summary>
		/// Replaces the whole parameter object with the caller's instance, not a copy, so later
		/// setters also modify the caller's JObject.
		/// </summary>
		public void SetJsonParam(JObject param)
		{
			if (JsonParam == null)
			{
				JsonParam = new JObject();
			}

			JsonParam = param;
		}

		public void SetTimeout(int timeoutInMs)
		{
			TimeoutInMs = timeoutInMs;
		}

		/// <summary>
		/// Returns false when no parameters exist or the name is absent; in that case value stays
		/// -1.
		/// </summary>
		public bool GetParamInt(string name, out int value)
		{
			value = -1;

			if (JsonParam == null)
			{
				return false;
			}
			else if (JsonParam[name] == null)
			{
				return false;
			}

			if (JsonParam[name]["type"].ToString().CompareTo("int") == 0)
			{
				value = JsonParam[name]["value"].ToObject<int>();
			}

			return true;
		}

		public bool GetParamString(string name, out string value)
		{
			value = "";

			if (JsonParam == null)
			{
				return false;
			}
			else if (JsonParam[name] == null)
			{
				return false;
			}

			if (JsonParam[name]["type"].ToString().CompareTo("string") == 0)
			{
				value = JsonParam[name]["value"].ToObject<string>();
			}

			return true;
		}

		public bool GetParamIntArray(string name, out int[] value)
		{
			value = null;

			if (JsonParam == null)
			{
				return false;
			}
			else if (JsonParam[name] == null)
			{
				return false;
			}

			if (JsonParam[name]["type"].ToString().CompareTo("int_array") == 0)
			{
				// The stored JSON array is turned back into text and parsed again into int[].
				value = JsonConvert.DeserializeObject<int[]>((JsonParam[name]["value"]).ToString());
			}

			return true;
		}

		public bool GetParamStringArray(string name, out string[] value)
		{
			value = null;

			if (JsonParam == null)
			{
				return false;
			}
			else if (JsonParam[name] == null)
			{
				return false;
			}

			if (JsonParam[name]["type"].ToString().CompareTo("string_array") == 0)
			{
				value = JsonConvert.DeserializeObject<string[]>((JsonParam[name]["value"]).ToString());
			}

			return true;
		}

		public JObject GetParamJson()
		{
			return JsonParam;
		}

		public int GetTimeout()
		{
			return TimeoutInMs;
		}
	}

	/// <summary>
	/// Adds Base64-encoded byte arrays to the base parameters. GetJson wraps the set as {"bundle":
	/// {...}}, or returns an empty object when nothing was set.
	/// </summary>
	public class PisaIPCBundle : PisaIPCBase
	{
		public void SetParamBinary(string name, byte[] param)
		{
			JObject paramTemp = new JObject();

			if (JsonParam == null)
			{
				JsonParam = new JObject();
			}

			// Bytes travel as Base64 text, for example {1,2,3} becomes "AQID"; GetParamBinary
			// decodes it back.
			string outBase64 = Convert.ToBase64String(param);

			paramTemp.Add("type", "binary");
			paramTemp.Add("value", outBase64);

			JsonParam.Add(name, paramTemp);
		}

		public bool GetParamBinary(string name, out byte[] value)
		{
			value = null;

			if (JsonParam == null)
			{
				return false;
			}
			else if (JsonParam[name] == null)
			{
				return false;
			}

			if (JsonParam[name]["type"].ToString().CompareTo("binary") == 0)
			{
				value = System.Convert.FromBase64String(JsonParam[name]["value"].ToString());
			}

			return true;
		}

		public JObject GetJson()
		{
			JObject json = new JObject();

			if (JsonParam != null)
			{
				json.Add("bundle", JsonParam);
			}

			return json;
		}
	}

	/// <summary>
	/// Describes one call. GetJson yields {"method": name, "params": {...}, "timeout": ms} and
	/// omits params when none were set; for example, new PisaIPCFunc("get") with no parameters
	/// gives {"method":"get","timeout":10000}.
	/// </summary>
	public class PisaIPCFunc : PisaIPCBase
	{
		private string Method;

		public PisaIPCFunc(string method)
		{
			SetMethodName(method);
		}

		public void SetMethodName(string method)
		{
			Method = method;
		}

		public string GetMethodName()
		{
			return Method;
		}

		public JObject GetJson()
		{
			JObject json = new JObject();

			json.Add("method", Method);

			if (JsonParam != null)
			{
				json.Add("params", JsonParam);
			}

			json.Add("timeout", TimeoutInMs);

			return json;
		}
	}

	/// <summary>
	/// Result shape keeps parameters nested: {"result": bool, "params": {name: {type, value}}}. Its
	/// setters and getters hide the base versions rather than override them. A call through a
	/// PisaIPCBase reference therefore reads or writes top-level names instead of entries under
	/// params.
	/// </summary>
	public class PisaIPCFuncResult : PisaIPCBase
	{
		public PisaIPCFuncResult()
		{
			// Sets result to false, so JsonParam exists from construction on.
			SetResult(false);
		}

		public void SetParamInt(string name, int param)
		{
			JObject paramTemp = new JObject();

			if (JsonParam == null)
			{
				JsonParam = new JObject();
			}

			paramTemp.Add("type", "int");
			paramTemp.Add("value", param);

			if (JsonParam["params"] == null)
			{
				JsonParam["params"] = new JObject();
			}

			// Indexer assignment overwrites an existing entry, unlike the base Add, so setting a
			// name twice keeps the last value.
			JsonParam["params"][name] = paramTemp;
		}

		public void SetParamString(string name, string param)
		{
			JObject paramTemp = new JObject();

			if (JsonParam == null)
			{
				JsonParam = new JObject();
			}

			paramTemp.Add("type", "string");
			paramTemp.Add("value", param);

			if (JsonParam["params"] == null)
			{
				JsonParam["params"] = new JObject();
			}

			JsonParam["params"][name] = paramTemp;
		}

		public void SetParamIntArray(string name, int[] param)
		{
			JObject paramTemp = new JObject();
			JArray paramArray = new JArray();

			if (JsonParam == null)
			{
				JsonParam = new JObject();
			}

			paramTemp.Add("type", "int_array");

			foreach (int tempValue in param)
			{
				paramArray.Add(tempValue);
			}

			paramTemp.Add("value", paramArray);

			if (JsonParam["params"] == null)
			{
				JsonParam["params"] = new JObject();
			}

			JsonParam["params"][name] = paramTemp;
		}

		public void SetParamStringArray(string name, string[] param)
		{
			JObject paramTemp = new JObject();
			JArray paramArray = new JArray();

			if (JsonParam == null)
			{
				JsonParam = new JObject();
			}

			paramTemp.Add("type", "string_array");

			foreach (string tempValue in param)
			{
				if (tempValue != null)
				{
					paramArray.Add(tempValue);
				}
			}

			paramTemp.Add("value", paramArray);

			if (JsonParam["params"] == null)
			{
				JsonParam["params"] = new JObject();
			}

			JsonParam["params"][name] = paramTemp;
		}

		public void SetResult(bool result)
		{
			if (JsonParam == null)
			{
				JsonParam = new JObject();
			}

			JsonParam["result"] = result;
		}

		/// <summary>
		/// Looks under params and returns false if the parameters, the params object or the name is
		/// missing.
		/// </summary>
		public bool GetParamInt(string name, out int value)
		{
			value = -1;

			if (JsonParam == null)
			{
				return false;
			}
			else if (JsonParam["params"] == null)
			{
				return false;
			}
			else if (JsonParam["params"][name] == null)
			{
				return false;
			}

			if (JsonParam["params"][name]["type"].ToString().CompareTo("int") == 0)
			{
				value = JsonParam["params"][name]["value"].ToObject<int>();
			}

			return true;
		}

		public bool GetParamString(string name, out string value)
		{
			value = "";

			if (JsonParam == null)
			{
				return false;
			}
			else if (JsonParam["params"] == null)
			{
				return false;
			}
			else if (JsonParam["params"][name] == null)
			{
				return false;
			}

			if (JsonParam["params"][name]["type"].ToString().CompareTo("string") == 0)
			{
				value = JsonParam["params"][name]["value"].ToObject<string>();
			}

			return true;
		}

		public bool GetParamIntArray(string name, out int[] value)
		{
			value = null;

			if (JsonParam == null)
			{
				return false;
			}
			else if (JsonParam["params"] == null)
			{
				return false;
			}
			else if (JsonParam["params"][name] == null)
			{
				return false;
			}

			if (JsonParam["params"][name]["type"].ToString().CompareTo("int_array") == 0)
			{
				value = JsonConvert.DeserializeObject<int[]>((JsonParam["params"][name]["value"]).ToString());
			}

			return true;
		}

		public bool GetParamStringArray(string name, out string[] value)
		{
			value = null;

			if (JsonParam == null)
			{
				return false;
			}
			else if (JsonParam["params"] == null)
			{
				return false;
			}
			else if (JsonParam["params"][name] == null)
			{
				return false;
			}

			if (JsonParam["params"][name]["type"].ToString().CompareTo("string_array") == 0)
			{
				value = JsonConvert.DeserializeObject<string[]>((JsonParam["params"][name]["value"]).ToString());
			}

			return true;
		}

		/// <summary>
		/// Reads the flag written by SetResult, and returns false when the parameters or the result
		/// key are absent.
		/// </summary>
		public bool GetResult()
		{
			bool result = false;

			if (JsonParam != null)
			{
				if (JsonParam["result"] != null)
				{
					result = JsonParam["result"].ToObject<bool>();
				}
			}

			return result;
		}
	}
}
