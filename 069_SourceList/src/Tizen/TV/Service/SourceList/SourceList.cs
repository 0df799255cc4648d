/*
 * Exposes the native source API as static methods for listing input sources, switching between
 * them, reading and writing a source's edit name and device type, fetching USB data and
 * subscribing to list changes. Every public method first runs the shared privilege check and turns
 * a MethodAccessException into a plain Exception. GetSourceList is the exception: it wraps every
 * failure in InvalidOperationException. List and USB replies are JSON text, while a false bool
 * from a connect or set call becomes an InvalidOperationException. The only state is the privilege
 * helper and the callback list, both static.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Newtonsoft.Json;
using tlog = Tizen.Log;

namespace Tizen.TV.Service.SourceList
{
	public class SourceList
	{
		/// <summary>
		/// Created by the static initializer. If Cynara initialization fails there, the first use
		/// of SourceList throws TypeInitializationException.
		/// </summary>
		private static PrivilegeUtil privTest = new PrivilegeUtil();
		/// <summary>
		/// Holds a reference to each registered delegate so the garbage collector does not reclaim
		/// it while the native library may still call it; created on the first registration.
		/// </summary>
		private static List<SourceListChanged> mCallBack = null;
		private const string logTag = "dotnet-sourcelist";

		public static void NotifySourceListChanged(SourceListChanged callBack)
		{
			try
			{
				privTest.PrivilegeChecker();
				if (null == callBack)
				{
					tlog.Info(logTag, "callBack is null!!");
					throw new ArgumentNullException("Input value is Null");
				}

				if (null == mCallBack)
				{
					mCallBack = new List<SourceListChanged>();
				}

				// Duplicates are kept: registering the same delegate twice adds two entries, and
				// each IgnoreSourceListChanged call removes one.
				mCallBack.Add(callBack);
				// The delegate's function pointer doubles as the userData token, and
				// IgnoreSourceListChanged recomputes it from the same delegate to name the
				// registration to drop.
				var handler = Marshal.GetFunctionPointerForDelegate(callBack);
				tlog.Info(logTag, "register_sourcelist_changed_callback: " + handler);
				Interop.SourceAPI.register_sourcelist_changed_callback(callBack, handler);
			}
			catch (MethodAccessException e)
			{
				throw new Exception("Access Deneied", e);
			}
		}

		public static void IgnoreSourceListChanged(SourceListChanged callBack)
		{
			try
			{
				privTest.PrivilegeChecker();
				if (null == callBack)
				{
					tlog.Info(logTag, "callBack is null!!");
					throw new ArgumentNullException("Input value is Null");
				}

				var handler = Marshal.GetFunctionPointerForDelegate(callBack);
				tlog.Info(logTag, "unregister_sourcelist_changed_callback: " + handler);
				Interop.SourceAPI.unregister_sourcelist_changed_callback(handler);
				// Removed only after the native unregistration, so the delegate stays reachable
				// until the library has been told to stop calling it; the null-conditional covers
				// the case where nothing was ever registered.
				mCallBack?.Remove(callBack);
			}
			catch (MethodAccessException e)
			{
				throw new Exception("Access Deneied", e);
			}
		}

		public static void GetSourceList(out List<SourceItem> sourceList)
		{
			try
			{
				privTest.PrivilegeChecker();
				tlog.Info(logTag, "GetSourceList Called!!");
				var retValue = Interop.SourceAPI.get_source_list();
				// A null, empty or whitespace-only reply counts as failure.
				if (string.IsNullOrWhiteSpace(retValue))
				{
					tlog.Info(logTag, "GetSourceList Fail!!");
					throw new InvalidOperationException("source information is empty");
				}
				else
				{
					tlog.Info(logTag, retValue);
					// Expects a JSON array of objects whose property names match the SourceItem
					// constructor parameters; the literal null deserializes to null and is caught
					// below.
					sourceList = JsonConvert.DeserializeObject<List<SourceItem>>(retValue);
					if (null == sourceList)
					{
						tlog.Info(logTag, "sourceList is NULL!!");
						throw new InvalidOperationException("sourceList is NULL");
					}
					else
					{
						// Percent-decodes the two name fields in place, e.g. an editName of
						// "Game%20Console" becomes "Game Console".
						sourceList = DecodeSourceList(sourceList);
					}
				}
			}
			catch (MethodAccessException e)
			{
				throw new InvalidOperationException(@"Access Deneied", e);
			}
			catch (Exception e)
			{
				throw new InvalidOperationException(@"Exception", e);
			}
		}

		public static void GetUsbData(string uniqueKey, out USBData outUSBData)
		{
			try
			{
				privTest.PrivilegeChecker();
				tlog.Info(logTag, "GetUsbData Called!!");
				if (string.IsNullOrWhiteSpace(uniqueKey))
				{
					tlog.Info(logTag, "uniqueKey is empty!!");
					throw new ArgumentException("uniqueKey is empty");
				}

				var retValue = Interop.SourceAPI.get_usb_data(uniqueKey);
				if (string.IsNullOrWhiteSpace(retValue))
				{
					tlog.Info(logTag, "GetUsbData Fail!!");
					throw new InvalidOperationException("usb data is empty");
				}
				else
				{
					tlog.Info(logTag, retValue);
					// The JSON object is mapped onto USBData's constructor parameters by name; a
					// reply of the literal null yields a null outUSBData without an exception.
					outUSBData = JsonConvert.DeserializeObject<USBData>(retValue);
				}
			}
			catch (MethodAccessException e)
			{
				throw new Exception("Access Deneied", e);
			}
		}

		public static void ChangeSource(int sourceType)
		{
			try
			{
				privTest.PrivilegeChecker();
				// Only negative values are rejected here; any non-negative number, within the
				// SourceType enum or not, reaches the native call, whose false result becomes
				// InvalidOperationException.
				if (sourceType < 0)
				{
					throw new ArgumentException(@"invalid sourceType");
				}
				var retValue = Interop.SourceAPI.connect_source(sourceType);
				tlog.Info(logTag, "ChangeSource Called!! retValue: " + retValue);
				if (!retValue)
				{
					tlog.Info(logTag, "Fail to Change Source!!");
					throw new InvalidOperationException("");
				}
			}
			catch (MethodAccessException e)
			{
				throw new Exception("Access Deneied", e);
			}
		}

		public static void ChangeSourceWithUniqueKey(int sourceType, string uniqueKey)
		{
			try
			{
				privTest.PrivilegeChecker();
				if (sourceType < 0)
				{
					throw new ArgumentException(@"invalid sourceType");
				}
				if (string.IsNullOrWhiteSpace(uniqueKey))
				{
					tlog.Info(logTag, "uniqueKey is empty!!");
					throw new ArgumentException("uniqueKey is empty");
				}
				var retValue = Interop.SourceAPI.connect_source_with_uniquekey(sourceType, uniqueKey);
				tlog.Info(logTag, "ChangeSourceWithUniqueKey Called!! retValue: " + retValue);
				if (!retValue)
				{
					tlog.Info(logTag, "Fail to Change Source With UniqueKey!!");
					throw new InvalidOperationException("");
				}
			}
			catch (MethodAccessException e)
			{
				throw new Exception("Access Deneied", e);
			}
		}

		/// <summary>
		/// When mbrActivityIndex is omitted, -2 is passed to the native call unchanged, and
		/// editName is forwarded without checks.
		/// </summary>
		public static void SetSourceEditName(int sourceType, string editName, int mbrActivityIndex = -2)
		{
			try
			{
				privTest.PrivilegeChecker();
				tlog.Info(logTag, "SetSourceEditName sourceType[" + sourceType + "] editName[" + editName + "] mbrActivityIndex[" + mbrActivityIndex + "]");
				if (sourceType < 0)
				{
					tlog.Info(logTag, "Invalid SourceType!!");
					throw new ArgumentException("Invalid SourceType!!");
				}
				else
				{
					var retValue = Interop.SourceAPI.set_edit_name(sourceType, editName, mbrActivityIndex);
					tlog.Info(logTag, "SetSourceEditName Called!! retValue: " + retValue);
					if (!retValue)
					{
						tlog.Info(logTag, "SetSourceEditName Fail!!");
						throw new InvalidOperationException("SetSourceEditName Fail!!");
					}
				}
			}
			catch (MethodAccessException e)
			{
				throw new Exception("Access Deneied", e);
			}
		}

		public static void SetSourceDeviceType(int sourceType, int deviceType, int mbrActivityIndex = -2)
		{
			try
			{
				privTest.PrivilegeChecker();
				tlog.Info(logTag, "SetSourceDeviceType sourceType[" + sourceType + "] deviceType[" + deviceType + "] mbrActivityIndex[" + mbrActivityIndex + "]");
				if (sourceType < 0)
				{
					tlog.Info(logTag, "Invalid SourceType!!");
					throw new ArgumentException(@"invalid sourceType");
				}
				else
				{
					var retValue = Interop.SourceAPI.set_device_type(sourceType, deviceType, mbrActivityIndex);
					tlog.Info(logTag, "SetSourceDeviceType Called!! retValue: " + retValue);
					if (!retValue)
					{
						tlog.Info(logTag, "SetSourceDeviceType Fail!!");
						throw new InvalidOperationException("SetSourceDeviceType Fail!!");
					}
				}
			}
			catch (MethodAccessException e)
			{
				throw new Exception("Access Deneied", e);
			}
		}

		public static void GetSourceEditName(int sourceType, out string editName, int mbrActivityIndex = -2)
		{
			try
			{
				privTest.PrivilegeChecker();
				tlog.Info(logTag, "GetSourceEditName sourceType[" + sourceType + "] mbrActivityIndex[" + mbrActivityIndex + "]");
				if (sourceType < 0)
				{
					tlog.Info(logTag, "Invalid SourceType!!");
					throw new ArgumentException(@"invalid sourceType");
				}
				else
				{
					// The native string is returned as is, with no percent-decoding and no failure
					// check, unlike the names in GetSourceList.
					editName = Interop.SourceAPI.get_edit_name(sourceType, mbrActivityIndex);
					tlog.Info(logTag, "GetSourceEditName success [" + editName + "]");
				}
			}
			catch (MethodAccessException e)
			{
				throw new Exception("Access Deneied", e);
			}
		}

		public static void GetSourceDeviceType(int sourceType, out int deviceType, int mbrActivityIndex = -2)
		{
			try
			{
				privTest.PrivilegeChecker();
				tlog.Info(logTag, "GetSourceDeviceType sourceType[" + sourceType + "] mbrActivityIndex[" + mbrActivityIndex + "]");
				if (sourceType < 0)
				{
					tlog.Info(logTag, "Invalid SourceType!!");
					throw new ArgumentException(@"invalid sourceType");
				}
				else
				{
					deviceType = Interop.SourceAPI.get_device_type(sourceType, mbrActivityIndex);
					tlog.Info(logTag, "GetSourceDeviceType success [" + deviceType + "]");
				}
			}
			catch (MethodAccessException e)
			{
				throw new Exception("Access Deneied", e);
			}
		}

		/// <summary>
		/// Rewrites editName and detectedName of each item in place and returns the same list. A
		/// null name makes Uri.UnescapeDataString throw ArgumentNullException, which GetSourceList
		/// then wraps.
		/// </summary>
		private static List<SourceItem> DecodeSourceList(List<SourceItem> sourceList)
		{
			try
			{
				privTest.PrivilegeChecker();
				for (int i = 0; i < sourceList.Count; i++)
				{
					sourceList[i].editName = System.Uri.UnescapeDataString(sourceList[i].editName);
					sourceList[i].detectedName = System.Uri.UnescapeDataString(sourceList[i].detectedName);
				}
				return sourceList;
			}
			catch (MethodAccessException e)
			{
				throw new Exception("Access Deneied", e);
			}
		}
	}
}
