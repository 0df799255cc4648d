/*
 * Keeps the list of source component IDs for a source layer in a dictionary that is shared with
 * SourceData.SourceCache. The constructor reads two feature flags, loads the shared cache and adds
 * the fixed default entries. Each GetItems call first adopts the shared cache if SourceData has
 * flagged a change. It then reconciles the list against SourceManager: stale sources are dropped
 * and also removed from the app list, removed and added events are applied, and current sources
 * that are still missing are added. The result is written back to SourceData, and a TV Plus entry
 * is put in front when supported. Finally the keys are filtered: app-class entries are dropped
 * when app tiles are unsupported, and invalid IDs are always dropped.
 */
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Source
{
	internal class CompSourceLayerCache : ComponentCache
	{
		/// <summary>
		/// Keys are component IDs. The value is the same ID for HDMI sources and default entries,
		/// and for other sources it is the class ID that Globals.classIDRefTable gives for the
		/// source type.
		/// </summary>
		Dictionary<string, string> itemList = new Dictionary<string, string>();
		bool isNotSupportAppTile = false;
		bool isSupportTVPlusTile = false;

		public CompSourceLayerCache(Component component) : base(component)
		{
			using (var c = new CheckTime("CompSourceLayerCache:Constructor"))
			{
				// Both flags are read once, per instance ID, and are not refreshed later.
				isNotSupportAppTile = CompSourceCommon.HasSupportFeature(component.InstanceID, Globals.SUPPORT_FEATURE_NOAPP);
				isSupportTVPlusTile = CompSourceCommon.HasSupportFeature(component.InstanceID, Globals.SUPPORT_FEATURE_TVPLUS);

				// Load points the field at the shared cache, so SetDefaultItems adds its entries
				// to that same dictionary object.
				Load();
				c.Check();
				SetDefaultItems();
			}
		}

		public override bool GetItems(out string[] items)
		{
			using (new CheckTime("GetItems"))
			{
				// This must run before UpdateItemList so that reconciliation works on the adopted
				// cache and not on a stale local copy.
				UpdateMbrChagnedSources();
				UpdateItemList();

				try
				{
					// Where is lazy and only runs inside ToArray, so an exception from
					// SeperateComponentID or IsValidComponentID is caught by the handler below.
					items = itemList.Keys.Where(item =>
				{
					FSLogger.Info("  [CSL]: " + item);

					if (isNotSupportAppTile)
					{
						string listClassID, listInstanceID;

						Component.SeperateComponentID(item, out listClassID, out listInstanceID);
						if (Globals.appClassIDRefTable.Contains(listClassID))
						{
							FSLogger.Debug(item + " is APP Source!!!");
							return false;
						}
					}

					return CompSourceCommon.IsValidComponentID(item);
					}).ToArray();
				}
				catch (Exception e)
				{
					FSLogger.Error("Cannot build itemList. EX : " + e.Message);

					// On failure the list is reduced to the default entries, and those are
					// returned without the app or validity filter.
					ItemList.Clear();
					SetDefaultItems();

					items = itemList.Keys.ToArray();
				}
			}

			return true;
		}

		void UpdateItemList()
		{
			// Stale entries are removed first. Event lists are applied next, then a catch-up pass
			// adds current sources, so the catch-up sees the final cache.
			RemoveNonExistItems();

			UpdateRemovedItems();
			UpdateAddedItems();
			CheckAndUpdateNotInItemList();

			using (new CheckTime("CP-B-SortItemList CompSourceLayerCache.UpdateItemList"))
			{
				ItemList = itemList;
			}

			CheckAndAddTVPlus();
		}

		/// <summary>
		/// TV Plus is re-added under the same conditions that stop RemoveNonExistItems from
		/// dropping it. The dictionary is rebuilt with the TV Plus pair ahead of the existing
		/// pairs, and the ContainsKey guard keeps ToDictionary from hitting a duplicate key.
		/// </summary>
		void CheckAndAddTVPlus()
		{
			string tvplusID = Component.ComponentID(Globals.CLASS_ID_TV, Globals.TV_TVPLUS);

			if (!itemList.ContainsKey(tvplusID))
			{
				if (isSupportTVPlusTile)
				{
					itemList = new Dictionary<string, string>() { { tvplusID, tvplusID } }.Concat(itemList).ToDictionary(k => k.Key, v => v.Value);
				}
				else if (CompSourceCommon.IsOnlySupportVirtualService())
				{
					itemList = new Dictionary<string, string>() { { tvplusID, tvplusID } }.Concat(itemList).ToDictionary(k => k.Key, v => v.Value);
				}
			}

		}
		/// <summary>
		/// The ContainsKey check prevents Dictionary.Add from throwing on a repeat. An exception,
		/// such as a source type missing from classIDRefTable, is logged and stops processing of
		/// the remaining items.
		/// </summary>
		void UpdateAddedItems()
		{
			List<string> currentList;

			SourceManager.GetInstance().GetAddedList(out currentList);
			try
			{
				foreach (string item in currentList)
				{
					SourceType sourceType = SourceManager.GetInstance().SourceType(item);
					string componentID = CompSourceCommon.GenerateComponentID(sourceType, item);

					if (itemList.ContainsKey(componentID))
					{
						FSLogger.Info("Already Exists : " + componentID);
						continue;
					}

					itemList.Add(componentID, (item.Contains("HDMI")) ? componentID : Globals.classIDRefTable[sourceType]);
					FSLogger.Info("Add Item : " + componentID + " (" + item + ")");
				}
			}
			catch (global::System.Exception ex)
			{
				FSLogger.Exception(ex);
			}
		}

		/// <summary>
		/// Removed entries are source instance IDs. Only the first key whose instance part matches
		/// is removed.
		/// </summary>
		void UpdateRemovedItems()
		{
			List<string> removedList;

			SourceManager.GetInstance().GetRemovedList(out removedList);
			try
			{
				foreach (string item in removedList)
				{
					FSLogger.Info("Removed Item : " + item);

					string removeItem = itemList.Keys.Where(key =>
					{
						string strClassID, strInstanceID;

						Component.SeperateComponentID(key, out strClassID, out strInstanceID);
						return item == strInstanceID;
					}).FirstOrDefault();

					if (removeItem != null)
					{
						itemList.Remove(removeItem);
						FSLogger.Info("Remove Item : " + removeItem + " (" + item + ")");
					}
					else
					{
						FSLogger.Info("Cannot Find Item : " + item);
					}
				}
			}
			catch (global::System.Exception ex)
			{
				FSLogger.Info(string.Format("Exception: {0}", ex));
			}

		}

		void RemoveNonExistItems()
		{
			try
			{
				List<string> currentList;
				SourceManager.GetInstance().GetCurrentList(out currentList);

				FSLogger.Info("ORG from SourceManager : " + currentList.Count);
				foreach (var src in currentList)
				{
					FSLogger.Info("  SourceID : " + src);
				}

				// Entries without an instance ID, such as the default class-ID entries, are
				// excluded, so they are never candidates for removal.
				List<string> cacheList = itemList.Keys
					.Select(kvp => CompSourceCommon.InstanceID(kvp))
					.Where(kvp => kvp != null && kvp.Length > 0)
					.ToList();

				FSLogger.Info("CacheList : " + cacheList.Count);
				foreach (var src in cacheList)
				{
					FSLogger.Info("  SourceID : " + src);
				}

				// Example: cached instances HDMI1 and HDMI2 with current list HDMI1 gives
				// removeList containing only HDMI2.
				List<string> removeList = cacheList.Except(currentList).ToList();

				if (removeList.Count > 0)
				{
					if (CompSourceCommon.IsOnlySupportVirtualService() || isSupportTVPlusTile)
					{
						if (removeList.Contains(Globals.TV_TVPLUS))
						{
							FSLogger.Info("Do not remove TVPLUS component!");
							removeList.Remove(Globals.TV_TVPLUS);
						}
					}

					FSLogger.Info("To be Removed : " + removeList.Count);

					Dictionary<string, string> mbrChangedList = SourceData.GetInstance().MbrChangedList;

					foreach (string item in removeList)
					{
						string removeItem = itemList.Keys.Where(key =>
						{
							string strClassID, strInstanceID;

							Component.SeperateComponentID(key, out strClassID, out strInstanceID);
							return item == strInstanceID;
						}).FirstOrDefault();

						// A source whose ID changed through MBR keeps its entry while the
						// component still has a child with that component ID.
						if (mbrChangedList.ContainsKey(item) && Exist(removeItem))
						{
							FSLogger.Info("Mbr Changed ... SKIP!!! Old:[" + item + "] ---> New:[" + mbrChangedList[item] + "]");
						}
						else
						{
							if (removeItem != null)
							{
								FSLogger.Info("  SourceID : " + item + " ---> convert to Component ID");
								FSLogger.Info("  remove Component ID : " + removeItem);

								itemList.Remove(removeItem);

								RemoveFromHome(removeItem, item);
							}
							else
							{
								FSLogger.Error("removeItem is null");
							}
						}
					}
					// The list is recomputed here only for the log output that follows.
					cacheList = itemList.Keys
					.Select(kvp => CompSourceCommon.InstanceID(kvp))
					.Where(kvp => kvp != null && kvp.Length > 0)
					.ToList();


					FSLogger.Info("after removing - CacheList : " + cacheList.Count);
					foreach (var src in cacheList)
					{
						FSLogger.Info("  - SourceID : " + src);
					}
				}

			}
			catch (global::System.Exception ex)
			{
				FSLogger.Info(string.Format("Exception: {0}", ex));
			}
		}

		/// <summary>
		/// Removes the component itself and the LiveTV component that has the same instance ID. The
		/// LiveTV TV Plus ID is kept.
		/// </summary>
		void RemoveFromHome(string componentID, string instanceID)
		{
			FSLogger.Info("  removed item : " + componentID);

			AppListManager.GetInstance().RemoveComponent(componentID);
			string liveTVComponentID = Component.ComponentID(Globals.LIVETV_CLASSID, instanceID);

			if (liveTVComponentID.Equals(Globals.LIVETV_TVPLUS_ID))
			{
				FSLogger.Info("  skip remove item [LiveTV] : " + liveTVComponentID);
			}
			else
			{
				FSLogger.Info("  removed item [LiveTV] : " + liveTVComponentID);
				AppListManager.GetInstance().RemoveComponent(liveTVComponentID);
			}


		}

		void CheckAndUpdateNotInItemList()
		{
			try
			{
				List<string> currentList;
				SourceManager.GetInstance().GetCurrentList(out currentList);

				List<string> cacheList =
					itemList.Keys.Select(kvp => CompSourceCommon.InstanceID(kvp)).Where(kvp => kvp != null && kvp.Length > 0).ToList();

				foreach (var src in currentList)
				{
					FSLogger.Info("--------Cur: [" + src + "]");
				}

				Dictionary<string, string> mbrChangedList = SourceData.GetInstance().MbrChangedList;
				// If any MBR-changed target is not currently present, the event is treated as old
				// and the whole method returns without adding anything.
				foreach (var src in mbrChangedList)
				{
					FSLogger.Info("--------MbrChanged: [" + src.Key + "|" + src.Value + "]");
					if (currentList.Contains(src.Value) == false)
					{
						FSLogger.Info("--------MbrChanged : Old Event ---> SKIP!");
						return;
					}
				}

				List<string> addList = currentList.Except(cacheList).ToList();

				foreach (string item in addList)
				{
					FSLogger.Info("--------ToBeAdded: [" + item + "]");
				}

				foreach (string item in addList)
				{
					SourceType sourceType = SourceManager.GetInstance().SourceType(item);

					KeyValuePair<string, string> mbrChangedItem = mbrChangedList.Where(kvp => kvp.Value == item).FirstOrDefault();
					// A default pair (null key and value) means that no MBR mapping targets this
					// source.
					if (mbrChangedItem.Equals(default(KeyValuePair<string, string>)))
					{
						FSLogger.Info("  To be Added : [" + item + "]");
						string componentID = CompSourceCommon.GenerateComponentID(sourceType, item);
						itemList.Add(componentID, (item.Contains("HDMI")) ? componentID : Globals.classIDRefTable[sourceType]);
						FSLogger.Info("Add Item : " + componentID + " (" + item + ")");
					}
					else
					{
						string oldCID = CompSourceCommon.GenerateComponentID(sourceType, mbrChangedItem.Key);
						string newCID = CompSourceCommon.GenerateComponentID(sourceType, mbrChangedItem.Value);

						// The new ID is added only when the old ID is neither a child nor cached
						// and the new ID is not cached yet. This avoids both a duplicate key and a
						// second tile for the same source.
						if (Exist(oldCID) == false && itemList.ContainsKey(oldCID) == false
							&& itemList.ContainsKey(newCID) == false)
						{
							FSLogger.Info("Mbr Changed ... but need to add Component!  Old:[" + mbrChangedItem.Key + "] ---> New:[" + mbrChangedItem.Value + "]");
							itemList.Add(newCID, (item.Contains("HDMI")) ? newCID : Globals.classIDRefTable[sourceType]);
							FSLogger.Info("Add Item : " + newCID + " (" + item + ")");
						}
						else
						{
							FSLogger.Info("Mbr Changed ... SKIP!!! Old:[" + mbrChangedItem.Key + "] ---> New:[" + mbrChangedItem.Value + "]");
							continue;
						}
					}
				}

			}
			catch (global::System.Exception ex)
			{
				FSLogger.Info(string.Format("Exception: {0}", ex));
			}

		}


		/// <summary>
		/// Every default entry uses its class ID as both key and value, and each one is guarded by
		/// ContainsKey, so repeated calls add nothing twice. The universal remote entry follows the
		/// current MBR support and is removed when MBR is not supported.
		/// </summary>
		void SetDefaultItems()
		{
			if (isNotSupportAppTile)
			{
				FSLogger.Error("Doesn't support APP Tile --- [" + m_component.InstanceID + "]");
				return;
			}

			if (CompSourceCommon.IsSupport4HdmiMultiView
				&& ComponentManager.GetInstance().AvailableClassID(Globals.CLASS_ID_EXTERNAL_MLED_MULTIVIEW)
				&& !itemList.ContainsKey(Globals.CLASS_ID_EXTERNAL_MLED_MULTIVIEW))
			{
				itemList.Add(Globals.CLASS_ID_EXTERNAL_MLED_MULTIVIEW, Globals.CLASS_ID_EXTERNAL_MLED_MULTIVIEW);
			}

			if (ComponentManager.GetInstance().AvailableClassID("s/source.layer.remoteworkspace")
				&& !itemList.ContainsKey("s/source.layer.remoteworkspace"))
			{
				itemList.Add("s/source.layer.remoteworkspace", "s/source.layer.remoteworkspace");
			}

			if (!itemList.ContainsKey(CompSourceConnectionGuide.CLASS_ID))
			{
				itemList.Add(CompSourceConnectionGuide.CLASS_ID, CompSourceConnectionGuide.CLASS_ID);
			}

			if (!itemList.ContainsKey(Globals.CLASS_ID_EXTERNAL_REMOTE_KEY_GUIDE))
			{
				itemList.Add(Globals.CLASS_ID_EXTERNAL_REMOTE_KEY_GUIDE, Globals.CLASS_ID_EXTERNAL_REMOTE_KEY_GUIDE);
			}

			if (SourceManager.GetInstance().IsMbrSupported())
			{
				if (!itemList.ContainsKey(CompSourceUniversalRemote.CLASS_ID))
				{
					itemList.Add(CompSourceUniversalRemote.CLASS_ID, CompSourceUniversalRemote.CLASS_ID);
				}
			}
			else
			{
				if (itemList.ContainsKey(CompSourceUniversalRemote.CLASS_ID))
				{
					itemList.Remove(CompSourceUniversalRemote.CLASS_ID);
				}
			}
		}

		void UpdateMbrChagnedSources()
		{
			// The flag is cleared after the shared cache is adopted, so each change is picked up
			// only once.
			if (SourceData.GetInstance().ComponentIDChanged == true)
			{
				itemList = SourceData.GetInstance().SourceCache;
				SourceData.GetInstance().ComponentIDChanged = false;
			}
		}

		bool Exist(string componentID)
		{
			return (m_component.Child(componentID) != null) ? true : false;
		}

		Dictionary<string, string> ItemList
		{
			get
			{
				return itemList;
			}
			set
			{
				// The setter stores the value in SourceData and then reads the field back from it,
				// so later changes go to whatever SourceData holds.
				SourceData.GetInstance().SourceCache = value;
				itemList = SourceData.GetInstance().SourceCache;
			}
		}

		void Load()
		{
			FSLogger.Debug("Load");
			// Clear empties only the dictionary the field held before, and the field is then
			// pointed at the shared cache.
			itemList.Clear();
			itemList = SourceData.GetInstance().SourceCache;
		}
	}
}
