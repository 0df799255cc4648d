/*
 * Holds the request type, JSON request, callback and caller data of one asynchronous proxy
 * request, so the four travel together.
 */
using static Tizen.TV.Service.Pisa.IPC.PisaDefines;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Tizen.TV.Service.Pisa.IPC;

namespace Tizen.TV.Service.Pisa.IPC
{
	class RequestAsyncData
	{
		public RequestAsyncData(string requestType, JObject request, PisaIPCProxyCallback callback, object data)
		{
			RequestType = requestType;
			Request = request;
			Callback = callback;
			UserData = data;
		}

		public string RequestType
		{
			get;
			set;
		}

		public JObject Request
		{
			get;
			set;
		}

		public PisaIPCProxyCallback Callback
		{
			get;
			set;
		}

		public object UserData
		{
			get;
			set;
		}
	}
}
