/*
 * Static helpers for source components. They build edit-menu payloads from SourceManager data, map
 * source types and categories to edit menu items, convert and check component IDs, and choose icon
 * sets for a source. Source changes and app launches either go straight to SourceManager and
 * AppLauncher, or go through LaunchMultiScreenForSourceChange, which packs the source data as JSON
 * for a multi-view launch. Feature flags are read from system_info on first use and cached in
 * nullable static fields; a failed read returns false and is not cached, so the next get reads
 * again. Menu-item conversion depends on ResourceSource.EditMenuItem names matching category and
 * device-type strings, because it uses a case-insensitive Enum.Parse and sends anything unmatched
 * to EditMenuItem.None.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.System;
using Tizen.TV.System.Config;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Newtonsoft.Json.Linq;

using Button = Tizen.TV.Service.CoBA.BPI.MessageBox.Button;
using StrKey = Tizen.TV.Service.CoBA.Common.FSConfigAdapter.StrKey;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    public static class CompSourceCommon
    {
        /// <summary>
        /// Builds the string map for the edit menu of one source instance and throws if
        /// SourceManager has no info for the ID. Name and icon fall back to the preview resource
        /// tuple (Item1 name, Item2 icon) when the source has no detected, original or edited
        /// values. Entries whose value is an empty string are removed before the map is returned.
        /// </summary>
        public static void GetPayloadForEditMenu(string instanceID, out Dictionary<string, string> payload)
        {
            FSLogger.Info();

            SourceInfo sourceInfo;
            SourceManager.GetInstance().GetSourceInfo(instanceID, out sourceInfo);
            if (sourceInfo == null)
            {
                throw new Exception(Globals.EXCEPTION_NON_EXIST_SOURCE_ID + " : [" + instanceID + "]");
            }

            // On a device without MBR support, an HDMI source looks up its preview resources under
            // the type name plus ResourceSource.NON_MBR_FLAG. For example, HDMI2 is looked up as
            // "HDMI2" followed by that flag. Every other source, or any source on an MBR-capable
            // device, uses the plain type name.
            string mbrFlag = (sourceInfo.SourceType.ToString().StartsWith("HDMI") && SourceManager.GetInstance().IsMbrSupported() == false) ? ResourceSource.NON_MBR_FLAG : "";
            Tuple<string, string, string, string, string> altInfo;
            ResourceSource.GetResourceInfoWithFullPath(ResourceSource.ComponentType.SourcePreview, sourceInfo.SourceType.ToString() + mbrFlag, out altInfo);

            SourceCategory sourceCategory = SourceManager.GetInstance().SourceCategory(sourceInfo);
            // The category string is parsed into a menu item. A category with no matching
            // EditMenuItem name becomes None, and that leaves the device type as "none" below.
            ResourceSource.EditMenuItem position = ConvertSourceDeviceTypeToMenuItem(sourceCategory.ToString());
            bool isUserEdited = IsUserEditedSource(sourceInfo, position);

            string editDeviceType = string.IsNullOrEmpty(sourceInfo.EditDeviceType) ? "none" : sourceInfo.EditDeviceType;
            // If the source has no edited device type and no detected name, it takes its device
            // type from its category so the menu can preselect that item. A source with a detected
            // name keeps "none".
            if (editDeviceType == "none" && string.IsNullOrEmpty(sourceInfo.DetectedName) && position != ResourceSource.EditMenuItem.None)
            {
                editDeviceType = position.ToString();
            }

            // sourceNumber and mbrIndex carry the integer values of the enums, not their names.
            Dictionary<string, string> payloadForMenu = new Dictionary<string, string>()
            {
                { "sourceId", instanceID },
                { "sourceNumber", Convert.ToInt32(sourceInfo.SourceType).ToString() },
                { "sourceTypeName", sourceInfo.DetectedName ?? altInfo.Item1 },
                { "sourceIcon", sourceInfo.OrgIconPath ?? altInfo.Item2 },
                { "mbrIndex", Convert.ToInt32(sourceInfo.MbrActivityIndex).ToString() },
                { "deviceType", editDeviceType },
                { "sourceName", sourceInfo.EditName ?? altInfo.Item1 }
            };

            foreach (var item in payloadForMenu)
            {
                FSLogger.Info("  " + item.Key + " - " + item.Value);
            }

            // The empty keys are copied to a list first, because removing entries from a
            // Dictionary while enumerating its Keys throws InvalidOperationException.
            var removeKeys = payloadForMenu.Keys.Where(k => payloadForMenu[k].Length == 0).ToList();
            foreach (string removeKey in removeKeys)
            {
                payloadForMenu.Remove(removeKey);
            }

            payload = payloadForMenu;
        }

        /// <summary>
        /// Passes the payload of the last edit menu and its result to SourceManager. A null payload
        /// is skipped, and any exception is only logged, so the caller never sees a failure.
        /// </summary>
        public static void SetEditInfo(Dictionary<string, string> previousEditPayload, string result)
        {
            if (previousEditPayload == null)
            {
                FSLogger.Info("Previous Edit Payload is null... SKIP");
                return;
            }
            try
            {
                SourceManager.GetInstance().SetEditInfoToSourceList(previousEditPayload, result);
            }
            catch (Exception e)
            {
                FSLogger.Info(String.Format("Exception: {0}", e));
            }
        }

        /// <summary>
        /// Returns only the instance part of a component ID, as split by
        /// Component.SeperateComponentID.
        /// </summary>
        public static string InstanceID(string id)
        {
            string classID;
            string instID;
            Component.SeperateComponentID(id, out classID, out instID);
            return instID;
        }

        /// <summary>
        /// Class-ID prefix that IsValidComponentID requires of every source component that is not
        /// on the exceptional list.
        /// </summary>
        private static readonly string SOURCE_CLASSID_PREFIX = "s/source.layer.";

        /// <summary>
        /// If any of these substrings appears anywhere in a component ID, IsValidComponentID
        /// accepts the ID without checking its prefix or instance.
        /// </summary>
        private static string[] exceptionalSourceType =
                {
            "tv", "connectionguide", "universalremote",
            "remoteworkspace", Globals.CLASS_ID_EXTERNAL_MLED_MULTIVIEW, Globals.CLASS_ID_EXTERNAL_REMOTE_KEY_GUIDE
        };

        /// <summary>
        /// Uses the enum name as the instance ID. For example, HDMI1 gives instance "HDMI1" under
        /// the class ID that SourceIDConverter returns for HDMI1.
        /// </summary>
        public static string GenerateComponentID(SourceType sourceType)
        {
            return GenerateComponentID(sourceType, sourceType.ToString());
        }

        /// <summary>
        /// Returns null instead of throwing when the class-ID lookup or the composition fails, so
        /// callers must check for null.
        /// </summary>
        public static string GenerateComponentID(SourceType sourceType, string sourceID)
        {
            try
            {
                return Component.ComponentID(SourceIDConverter.SourceClassID(sourceType), sourceID);
            }
            catch (Exception e)
            {
                FSLogger.Error(String.Format("Exception: {0}", e));
                return null;
            }
        }

        /// <summary>
        /// Maps an external component ID to a source-layer ID. Source-layer IDs pass through
        /// unchanged, LiveTV IDs become HDMI or TV source-layer IDs, and any other ID gives null.
        /// </summary>
        public static string CompSourceIDFromExtID(string id)
        {
            //CoBA Source Layer format
            //  c/source.layer.xxxx/s/source.layer.xxxx
            if (id.StartsWith(Globals.CLASS_ID_SOURCE_LAYER))
            {
                return id;
            }
            //LiveTV format
            //  c/livetv/s/livetv
            else if (id.StartsWith(Globals.LIVETV_CLASSID))
            {
                string classId, instId;
                Component.SeperateComponentID(id, out classId, out instId);
                // Replace changes every "livetv" in the ID. For example, c/livetv/s/HDMI2 becomes
                // c/source.layer.hdmi/s/HDMI2.
                if (instId.StartsWith("HDMI")) // If it is HDMI Source, convert id c/source.layer.hdmi/s/HDMIx 
                    return id.Replace("livetv", "source.layer.hdmi");
                else // Otherwise should be TV so return c/source.layer.tv/s/TV
                    return Component.ComponentID(Globals.CLASS_ID_TV, "TV");
            }
            return null;
        }

        /// <summary>
        /// For AV and component inputs, the menu item comes from the user's EditDeviceType. For
        /// HDMI inputs it comes from the category SourceManager reports. Any other type is logged
        /// and gives None, as does any exception.
        /// </summary>
        public static ResourceSource.EditMenuItem ConvertSourceDeviceTypeToMenuItem(SourceInfo sourceInfo)
        {
            try
            {
                switch (sourceInfo.SourceType)
                {
                    case SourceType.AV1:
                    case SourceType.AV2:
                    case SourceType.AV3:
                    case SourceType.COMP1:
                    case SourceType.COMP2:
                    case SourceType.COMP3:
                        return ConvertSourceDeviceTypeToMenuItem(sourceInfo.EditDeviceType);
                    case SourceType.HDMI1:
                    case SourceType.HDMI2:
                    case SourceType.HDMI3:
                    case SourceType.HDMI4:
                    case SourceType.HDMI5:
                    case SourceType.HDMI6:
                        SourceCategory sourceCategory = SourceManager.GetInstance().SourceCategory(sourceInfo);
                        return ConvertSourceDeviceTypeToMenuItem(sourceCategory.ToString());
                    default:
                        FSLogger.Error(String.Format("Invalid SourceType: [{0}]", sourceInfo.SourceType));
                        return ResourceSource.EditMenuItem.None;
                }
            }
            catch (Exception e)
            {
                FSLogger.Info("Exception: " + e.Message);
                return ResourceSource.EditMenuItem.None;
            }
        }

        /// <summary>
        /// The parse ignores case, so "home_theater" matches HOME_THEATER. A null, empty or unknown
        /// string throws inside Enum.Parse and gives None. A numeric string such as "3" parses to
        /// that underlying value even when no member has it.
        /// </summary>
        public static ResourceSource.EditMenuItem ConvertSourceDeviceTypeToMenuItem(string sourceDeviceType)
        {
            try
            {
                ResourceSource.EditMenuItem menuItem = (ResourceSource.EditMenuItem)Enum.Parse(typeof(ResourceSource.EditMenuItem), sourceDeviceType, true);
                FSLogger.Info(string.Format("  [{0}]", menuItem));
                return menuItem;
            }
            catch (Exception e)
            {
                FSLogger.Info("Exception: " + e.Message);
                return ResourceSource.EditMenuItem.None;
            }
        }

        /// <summary>
        /// A source counts as user-edited when its EditName differs from the default title of its
        /// menu item. A null EditName compared with a non-null title counts as edited. If the title
        /// lookup throws, the result is false.
        /// </summary>
        public static bool IsUserEditedSource(SourceInfo sourceInfo, ResourceSource.EditMenuItem menuItem)
        {
            try
            {
                string menuItemEditName = ResourceSource.EditMenuItemTitle(menuItem);
                FSLogger.Info("EditName: [" + sourceInfo.EditName + "]");
                FSLogger.Info("EditMenu: [" + menuItemEditName + "]");

                return sourceInfo.EditName != menuItemEditName;
            }
            catch (Exception e)
            {
                FSLogger.Info("Exception: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Returns true only for a component that is not the original and is in
        /// WaitingForUserResponse. The log line reads comp.Parent.ID, so that component must have a
        /// parent.
        /// </summary>
        public static bool IsMovableState(bool originalComponent, Component comp)
        {
            if (!originalComponent && comp.GetStatus() == Component.Status.WaitingForUserResponse)
            {
                FSLogger.Info("MovableState : " + comp.ID + " is waiting for user response on " + comp.Parent.ID + ".");
                return true;
            }

            return false;
        }

        //element in compDic is always different (all differnet instance) even though the component generating same id.
        //must use Reference(pointer comparison)!!!
        public static bool IsValidComponent(string componentID, Component component)
        {
            var compList = new List<Component>();

            // AppListManager is built with a null argument just to list the live components
            // registered under this ID. The result is true only if this exact instance is among
            // them.
            if (new AppListManager(null).GetComponents(componentID, ref compList) == true)
            {
                // Casting both sides to object makes == compare references and bypass any operator
                // overload on Component.
                if (compList.Any(comp => ((object)comp == (object)component)))
                {
                    FSLogger.Error("Valid [" + componentID + "]");
                    return true;
                }
            }

            FSLogger.Error("Invalid [" + componentID + "]");
            return false;
        }

        /// <summary>
        /// Accepts the ID at once if it contains an exceptional substring. Otherwise the class ID
        /// must start with SOURCE_CLASSID_PREFIX, and the instance ID must start with the
        /// upper-cased rest of the class ID. For example, a class ID ending "hdmi" after the prefix
        /// needs an instance ID such as "HDMI3".
        /// </summary>
        public static bool IsValidComponentID(string componentID)
        {
            string classID, instID;
            bool result = false;

            // Failures while splitting the ID, and the two checks, are thrown into the catch
            // block, logged there, and leave result false.
            try
            {
                Component.SeperateComponentID(componentID, out classID, out instID);

                // This is a plain substring test over the whole ID, so any ID containing "tv"
                // anywhere passes here.
                if (exceptionalSourceType.Any(id => componentID.Contains(id)))
                {
                    return true;
                }

                if (!classID.StartsWith(SOURCE_CLASSID_PREFIX))
                {
                    throw new Exception("[" + componentID + "] wrong ClassID");
                }

                if (!instID.StartsWith(classID.Substring(SOURCE_CLASSID_PREFIX.Length).ToUpperInvariant()))
                {
                    throw new Exception("[" + componentID + "] wrong InstanceID");
                }

                result = true;
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            return result;
        }

        /// <summary>
        /// Takes one of three paths: an information box when the source service is not ready, a
        /// multi-view launch, or a direct change through SourceManager followed by
        /// SourceChangeContext.
        /// </summary>
        public static void ChangeSource(string sourceID, Tuple<string, string> resourceInfo = null, bool viaMultiScreen = false)
        {
            SourceInfo info = null;
            // The source is looked up only when the service is ready. For a USB source, a mount
            // path that is no longer valid is treated like an unready service, so the user sees
            // the try-again message instead of a change.
            bool isBridgeNotReady = !SourceManager.GetInstance().IsSourceServiceReady();
            if (!isBridgeNotReady)
            {
                SourceManager.GetInstance().GetSourceInfo(sourceID, out info);
                if (info != null && info.SourceType == SourceType.USB)
                {
                    isBridgeNotReady = !USBInfo.IsValidMountPath(info.UsbDevicePath);
                }
            }
            if (isBridgeNotReady)
            {
                FSLogger.Error("SourceService is not ready yet. Show Info MsgBox.");
                ShowUpdatingTryAgainMessage();
            }
            else if (viaMultiScreen && info != null)
            {
                // Sends the type and MBR index as integers. The name falls back from EditName to
                // DetectedName to resourceInfo.Item1, and the icon falls back from IconPath to
                // resourceInfo.Item2.
                Dictionary<string, string> sourceData = new Dictionary<string, string>()
                {
                    { "change_source", ((int)info.SourceType).ToString() },
                    { "sourceName", info.EditName ?? info.DetectedName ?? resourceInfo?.Item1 },
                    { "sourceIcon", info.IconPath ?? resourceInfo?.Item2 },
                    { "mbrIndex", ((int)info.MbrActivityIndex).ToString() },
                    { "uniqueKey", info.UniqueKey }
                };
                LaunchMultiScreenForSourceChange(sourceData);
            }
            else
            {
                // This path is also taken when viaMultiScreen is set but no source info was found,
                // in which case info is null. A SourceChangeContext failure is logged only, after
                // SourceManager has already been asked to change source.
                SourceManager.GetInstance().ChangeSource(sourceID, resourceInfo);
                try
                {
                    SourceChangeContext.ChangeSource(info, resourceInfo);
                }
                catch (Exception e)
                {
                    FSLogger.Error("[" + sourceID + "] - Source Change Error : " + e.Message + " ");
                }
            }
        }

        /// <summary>
        /// Does something only on multi-view devices: it asks AppAllocator to place the app in the
        /// currently focused VS slot.
        /// </summary>
        public static void RequestToSetFocusedVSID(string appID)
        {
            if (CompSourceCommon.IsSupportMultiView == true)
            {
                using (new CheckTime("RequestToSetFocusedVSID : [" + appID + "]"))
                {
                    string focusedVSID = Singleton<AppAllocator>.GetInstance().GetFocusedVSId();
                    //skip launching VS-App if there is no focused VS-App
                    if (focusedVSID == string.Empty)
                    {
                        FSLogger.Debug("focusedVSID is empty");
                        return;
                    }
                    Singleton<AppAllocator>.GetInstance().AllocRequest(appID, focusedVSID);
                    FSLogger.Info("AllocRequest APPID : " + appID + ", focusedVSID : " + focusedVSID);
                }
            }
        }

        /// <summary>
        /// On the multi-view path, appID is not used. The target app is chosen from the payload's
        /// "change_source" value, and a missing payload or key ends in a logged exception inside
        /// LaunchMultiScreenForSourceChange.
        /// </summary>
        public static void LaunchApp(string appID, Dictionary<string, string> payload = null, bool viaMultiScreen = false)
        {
            if (viaMultiScreen)
            {
                LaunchMultiScreenForSourceChange(payload);
            }
            else
            {
                using (new CheckTime("LaunchApp : [" + appID + "]"))
                {
                    // The VS allocation is requested before the launch, so the app starts in the
                    // focused slot.
                    RequestToSetFocusedVSID(appID);
                    FSLogger.CheckTime("BEGIN - LaunchApp : [" + appID + "]");
                    AppLauncher.LaunchApp(appID, payload, false);
                    FSLogger.CheckTime("END - LaunchApp : [" + appID + "]");
                }
            }
        }

        /// <summary>
        /// Shows a modal information box with one OK button that has a null action, over a dimmed
        /// screen.
        /// </summary>
        public static void ShowUpdatingTryAgainMessage()
        {
            FSLogger.Error();
            List<Button> buttons = new List<Button>()
            {
                new Button(ResourceSource.CommonText(ResourceSource.CommonTextType.Ok), null)
            };
            string title = ResourceSource.CommonText(ResourceSource.CommonTextType.Information);
            string message = ResourceSource.CommonText(ResourceSource.CommonTextType.UpdateingTryAgain);
            MessageBox msgBox = new MessageBox(title, message, buttons, 0, DimType.DIM_SCREEN);
            msgBox.Show();
        }

        /// <summary>
        /// Produces an icon tuple or null, tried in order: edit resources, brand logo, then MBR
        /// activity icon. The first step that succeeds returns. In the brand-logo step, the tuple
        /// holds the icon path, then the focused launcher icon, then the unfocused launcher icon.
        /// </summary>
        public static void CoordinateIconPath(SourceInfo sourceInfo, out Tuple<string, string, string> info)
        {
            string editName = sourceInfo.EditName;
            SourceCategory srcCategory = SourceManager.GetInstance().SourceCategory(sourceInfo);
            // A name counts as a brand name when an edit name exists and either the category is
            // HOME_THEATER or the name is exactly "Soundbar" or "Receiver".
            bool isBrandName = editName != null && ((srcCategory == SourceCategory.HOME_THEATER) || editName == "Soundbar" || editName == "Receiver");
            bool hasBrandLogo = sourceInfo.Conditions.HasFlag(SourceCondition.BrandLogo);
            bool hasLauncherIcon = !string.IsNullOrEmpty(sourceInfo.LauncherFocusedIconPath) && !string.IsNullOrEmpty(sourceInfo.LauncherUnfocusedIconPath);

            // get EDIT ICON
            if (sourceInfo.Conditions.HasFlag(SourceCondition.Edited) | isBrandName)
            {
                // The test above uses the non-short-circuit | on two bools, which gives the same
                // result as ||.
                FSLogger.Info("try to get Edit resources");
                try
                {
                    string menuString = srcCategory.ToString();
                    if (isBrandName)
                    {
                        // Brand names use HOME_THEATER resources. A soundbar or receiver,
                        // recognised by its edit name or its icon file-name prefix, returns only a
                        // launcher icon in Item2.
                        menuString = ResourceSource.EditMenuItem.HOME_THEATER.ToString();
                        if (!string.IsNullOrEmpty(sourceInfo.IconPath))
                        {
                            string fileName = global::System.IO.Path.GetFileName(sourceInfo.IconPath);
                            if (editName == "Soundbar" || fileName.StartsWith("source_icon_soundbar"))
                            {
                                info = new Tuple<string, string, string>(null, ResourceSource.GetReceiverLauncherIcon(ResourceSource.ReceiverType.SoundBar), (null));
                                return;
                            }
                            else if (editName == "Receiver" || fileName.StartsWith("source_icon_receiver"))
                            {
                                info = new Tuple<string, string, string>(null, ResourceSource.GetReceiverLauncherIcon(ResourceSource.ReceiverType.Receiver), (null));
                                return;
                            }
                        }
                    }
                    var editMenuItem = ConvertSourceDeviceTypeToMenuItem(menuString);
                    // An edited source with no EditDeviceType that has a brand logo and both
                    // launcher icons skips this step and falls through, so the brand-logo step
                    // keeps its original icons.
                    if (string.IsNullOrEmpty(sourceInfo.EditDeviceType) && hasBrandLogo && hasLauncherIcon)
                    {
                        FSLogger.Error("Edited, but need to keep Original Source Icon Info");
                    }
                    else
                    {
                        Tuple<string, string, string> altInfo;
                        ResourceSource.GetEditMenuResource(editMenuItem, out altInfo);
                        // Item1 is null for brand names and for a None menu item; Items 2 and 3
                        // always come from the edit-menu resources.
                        info = new Tuple<string, string, string>(isBrandName ? null : ((editMenuItem == ResourceSource.EditMenuItem.None) ? null : altInfo.Item1), altInfo.Item2, altInfo.Item3);
                        return;
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Info(string.Format("Exception: {0}", e));
                }
            }

            // get BRAND LOGO
            if (sourceInfo.Conditions.HasFlag(SourceCondition.BrandLogo))
            {
                FSLogger.Info("try to get Brand Logo resources");
                try
                {
                    // Uses both launcher icons only when both are non-empty. Otherwise Items 2 and
                    // 3 come from the category's edit-menu resources, and the source's own
                    // IconPath is kept as Item1.
                    if (hasLauncherIcon)
                    {
                        info = new Tuple<string, string, string>(sourceInfo.IconPath, sourceInfo.LauncherFocusedIconPath, sourceInfo.LauncherUnfocusedIconPath);
                    }
                    else
                    {
                        var editMenuItem = ConvertSourceDeviceTypeToMenuItem(sourceInfo.SourceCategory.ToString());
                        Tuple<string, string, string> altInfo;
                        ResourceSource.GetEditMenuResource(editMenuItem, out altInfo);
                        info = new Tuple<string, string, string>(sourceInfo.IconPath, altInfo.Item2, altInfo.Item3);
                    }
                    return;
                }
                catch (Exception e)
                {
                    FSLogger.Info(string.Format("Exception: {0}", e));
                }
            }

            // get MBR ICON
            SourceMbrActivityMode activityMode = SourceManager.GetInstance().MbrActivityMode(sourceInfo);
            // When the MBR activity mode is None, the MBR icon is skipped. The ResourceSource
            // enum must contain a name matching each mode, or Parse throws and info ends up null.
            if (sourceInfo.Conditions.HasFlag(SourceCondition.Mbr) && activityMode != SourceMbrActivityMode.None)
            {
                FSLogger.Info("try to get MBR resources");
                try
                {
                    var mbrIconKey = (ResourceSource.MbrActivityMode)Enum.Parse(typeof(ResourceSource.MbrActivityMode), activityMode.ToString(), true);
                    Tuple<string, string, string> mbrIconResource;
                    ResourceSource.GetActivityModeResource(mbrIconKey, out mbrIconResource);
                    // A null resource tuple falls through to the final null result.
                    if (mbrIconResource != null)
                    {
                        info = new Tuple<string, string, string>(mbrIconResource.Item1, mbrIconResource.Item2, mbrIconResource.Item3);
                        return;
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Info(string.Format("Exception: {0}", e));
                }
            }

            // NOTHING TO DO
            FSLogger.Info("NOTHING to get ... ");
            // Reached when no step applied or every step that applied threw.
            info = null;
        }

        /// <summary>
        /// Returns the "title" field of the JSON. Invalid or null JSON, or a missing title (where
        /// json["title"] is null and ToString throws), returns defaultTitle instead.
        /// </summary>
        public static string ExtractTitle(string id, string UIJson, string defaultTitle)
        {
            string title = null;
            try
            {
                JObject json = JObject.Parse(UIJson);
                title = json["title"].ToString();
                FSLogger.Info("[" + id + "] Extracted Tile : " + title);
            }
            catch (Exception e)
            {
                FSLogger.Info(String.Format("[{0}] No Title : {1}", id, e));
                title = defaultTitle;
            }
            return title;
        }

        /// <summary>
        /// Treats the instance ID as a '+'-separated feature list and tests for an exact,
        /// case-sensitive entry. For example, "A+B" with feature "B" gives true, while "A+BC" gives
        /// false. A null or empty argument gives false.
        /// </summary>
        public static bool HasSupportFeature(string instanceID, string feature)
        {
            bool isSupport = false;

            string[] featureArray;

            if (!String.IsNullOrEmpty(instanceID) && !String.IsNullOrEmpty(feature))
            {
                try
                {
                    featureArray = instanceID.Split(new Char[] { '+' });
                    isSupport = featureArray.Any(item => item == feature);
                }
                catch (Exception)
                {
                    // do nothing
                }
            }

            FSLogger.Error(string.Format("Support [{0}]? [{1}]", feature, isSupport));
            return isSupport;
        }

        /// <summary>
        /// Returns true exactly when FSSystemProperty.TheWallVersion equals 2.
        /// </summary>
        public static bool IsOnlySupportVirtualService()
        {
            if (FSSystemProperty.TheWallVersion == 2)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only a TV component under the source layer gets a type; every other component gives
        /// None. When TVPlus is supported, or only virtual services are, the instance TV_TV maps to
        /// TV and any other instance maps to TVPlus. Otherwise the combined TV | TVPlus value is
        /// returned, to be resolved by RealTVType.
        /// </summary>
        public static Globals.TVType GetTVTypeFromComponent(Component component)
        {
            if (component.ClassID != Globals.CLASS_ID_TV || component.Parent.ClassID != Globals.CLASS_ID_SOURCE_LAYER)
                return Globals.TVType.None;

            if (HasSupportFeature(component.Parent.InstanceID, Globals.SUPPORT_FEATURE_TVPLUS) || IsOnlySupportVirtualService())
            {
                if (component.InstanceID == Globals.TV_TV)
                    return Globals.TVType.TV;
                else
                    return Globals.TVType.TVPlus;
            }

            return Globals.TVType.TV | Globals.TVType.TVPlus;
        }

        /// <summary>
        /// TV stays TV. TVPlus stays TVPlus only if the service manager reports at least one
        /// virtual service, and otherwise becomes None. Any other value, such as the combined TV |
        /// TVPlus, becomes TVPlus with virtual services and TV without them. Equals needs an exact
        /// match, so the combined value falls to the last branch.
        /// </summary>
        public static Globals.TVType RealTVType(Globals.TVType type)
        {
            if (type.Equals(Globals.TVType.TV))
            {
                return Globals.TVType.TV;
            }
            else if (type.Equals(Globals.TVType.TVPlus))
            {
                int count = 0;
                var bRet = Singleton<TVServiceManager>.GetInstance().GetVirtualServiceCount(ref count);
                return (bRet == true && count > 0) ? Globals.TVType.TVPlus : Globals.TVType.None;
            }
            else
            {
                int count = 0;
                var bRet = Singleton<TVServiceManager>.GetInstance().GetVirtualServiceCount(ref count);
                return (bRet == true && count > 0) ? Globals.TVType.TVPlus : Globals.TVType.TV;
            }
        }

        #region 4HDMI MVP (Support Multi Screen)
        private static readonly string FMS_MULTIVIEW_APP_SUPPORT = "com.quavilor/featureconf/multiview.apps_support";
        /// <summary>
        /// Null means not read yet; after a successful read the flag keeps that value for the
        /// process.
        /// </summary>
        private static bool? isSupportMultiView = null;
        public static bool IsSupportMultiView
        {
            get
            {
                if (isSupportMultiView == null)
                {
                    try
                    {
                        isSupportMultiView = system_info.GetCustomBoolean(FMS_MULTIVIEW_APP_SUPPORT);
                        FSLogger.Debug(String.Format("[{0}|{1}]", FMS_MULTIVIEW_APP_SUPPORT, isSupportMultiView));
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error("Exception:[" + FMS_MULTIVIEW_APP_SUPPORT + "] - " + e.Message);
                        // The failure is not cached, so the next get calls system_info again.
                        return false;
                    }
                }

                return (bool)isSupportMultiView;
            }
        }

        /// <summary>
        /// Not cached: the config string is read and parsed on every get. The result is true only
        /// on multi-view devices whose config JSON has "mode" equal to "on". Parse errors are
        /// logged and give false.
        /// </summary>
        public static bool IsMultiViewOn
        {
            get
            {
                if (IsSupportMultiView)
                {
                    try
                    {
                        string multiscreenInfo;
                        FSConfigAdapter.GetInstance().GetConfigStr(StrKey.MULTIVIEW_INFO, out multiscreenInfo);

                        if (!String.IsNullOrEmpty(multiscreenInfo))
                        {
                            FSLogger.Debug("multiscreenInfo:" + multiscreenInfo);

                            var tizenObj = JObject.Parse(multiscreenInfo);
                            if (tizenObj["mode"] != null && tizenObj["mode"].ToString() == "on")
                            {
                                FSLogger.Info("multiscreen type is on");
                                return true;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error("Exception: " + e.Message);
                    }
                }
                return false;
            }
        }

        private static readonly string FMS_4HDMI_MULTIVIEW_SUPPORT = "com.quavilor/featureconf/4hdmi_multiview.support";
        /// <summary>
        /// Read-once cache for the 4-HDMI multi-view flag, following the same pattern as
        /// isSupportMultiView.
        /// </summary>
        private static bool? isSupport4HdmiMultiView = null;
        public static bool IsSupport4HdmiMultiView
        {
            get
            {
                if (isSupport4HdmiMultiView == null)
                {
                    try
                    {
                        isSupport4HdmiMultiView = system_info.GetCustomBoolean(FMS_4HDMI_MULTIVIEW_SUPPORT);
                        FSLogger.Debug(String.Format("[{0}|{1}]", FMS_4HDMI_MULTIVIEW_SUPPORT, isSupport4HdmiMultiView));
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error("Exception:[" + FMS_4HDMI_MULTIVIEW_SUPPORT + "] - " + e.Message);
                        return false;
                    }
                }

                return (bool)isSupport4HdmiMultiView;
            }
        }

        /// <summary>
        /// Needs an integer "change_source" entry and adds "app_id" to launchData itself. A missing
        /// key, a non-numeric value or an existing "app_id" throws; the exception is logged and no
        /// launch happens.
        /// </summary>
        private static void LaunchMultiScreenForSourceChange(Dictionary<string, string> launchData)
        {
            FSLogger.Error("[MVP] Launch Start");
            try
            {
                int sourceType = Convert.ToInt32(launchData["change_source"]);
                string appID = GetLaunchAppIDbySourceType(sourceType);

                // The relocation key is dropped so it is not forwarded in LaunchData; removing a
                // missing key has no effect.
                launchData.Remove("__K_RELOCATE_BELOW");
                launchData.Add("app_id", appID);
                foreach (var data in launchData)
                {
                    FSLogger.Error("[MVP] " + data.Key + "|" + data.Value);
                }
                // The whole source map is sent as a single JSON string under "LaunchData", next to
                // the "LaunchBy" marker.
                string jsonData = Newtonsoft.Json.JsonConvert.SerializeObject(launchData);
                var dict = new Dictionary<string, string>
                {
                    { "LaunchBy", "SourcesPreview" },
                    { "LaunchData", jsonData }
                };

                // Normally the multi-screen app is launched. When the running package is that app,
                // the viewer chosen by source type is launched directly instead, with a mode and a
                // VS allocation.
                string multiviewAppId = APPID_MULTISCREEN;

                if (DB.PACKAGE_NAME == APPID_MULTISCREEN)
                {
                    multiviewAppId = appID;

                    if (sourceType == (int)SourceType.USBCAM)
                    {
                        FSLogger.Error("[MVP] Launch UsbCam");
                    }
                    else
                    {
                        // The mode is the lower-cased enum name, for example "hdmi2" for HDMI2. A
                        // TV source becomes "rf" when its name is exactly "TV", and "tvplus" for
                        // any other name.
                        string mode = ((SourceType)sourceType).ToString().ToLowerInvariant();
                        if (mode == "tv")
                        {
                            mode = (launchData["sourceName"] != "TV") ? "tvplus" : "rf";
                        }
                        dict.Add("multiview_mode", mode);
                        dict.Add("called_app", "multiview");
                    }

                    var focusedVSID = Singleton<AppAllocator>.GetInstance().GetFocusedVSId();
                    // The focused VS ID is added as given, even when it is empty or null.
                    dict.Add("LaunchVSID", focusedVSID);
                    Singleton<AppAllocator>.GetInstance().AllocRequest(multiviewAppId, focusedVSID);
                    // The focused VS id is expected to have the form "VS<number>", such as "VS2"
                    // giving 2. Any other form, or a null or empty id, is logged as 0 and the
                    // launch goes on.
                    int focusedVSNumber;
                    int.TryParse(focusedVSID?.Replace("VS", ""), out focusedVSNumber);
                    FSLogger.Info(string.Format("[MVP] AllocRequest APPID : {0}, focusedVSID : {1}|{2}", multiviewAppId, focusedVSID, focusedVSNumber));

                    foreach (var data in dict)
                    {
                        FSLogger.Error("[MVP] converted data : " + data.Key + "|" + data.Value);
                    }
                }
                AppLauncher.LaunchApp(multiviewAppId, dict, false);
                FSLogger.CheckTime("[MVP] Launch END");
            }
            catch (Exception e)
            {
                FSLogger.Error("[MVP] Exception: " + e.Message);
            }
        }

        /// <summary>
        /// USBCAM goes to the USB camera app. Any other non-TV source goes to the sub viewer when
        /// TV/HDMI separation is supported. TV, or any source on a device without separation, goes
        /// to the default viewer. For example, HDMI1 with separation gives the sub viewer.
        /// </summary>
        private static string GetLaunchAppIDbySourceType(int sourceType)
        {
            string appID = DefaultTVViewerAppID;
            if (sourceType == (int)SourceType.USBCAM)
            {
                appID = UsbCamAppID;
            }
            else if (sourceType != (int)SourceType.TV && IsTvHdmiSeparationSupport)
            {
                appID = SubTVViewerAppID;
            }
            return appID;
        }
        /// <summary>
        /// Compared against DB.PACKAGE_NAME to decide whether the multi-screen launch is made from
        /// inside that app.
        /// </summary>
        private static string APPID_MULTISCREEN = "com.quavilor.tv.multiscreen";
        private static readonly string DefaultTVViewerAppID = "org.tizen.tv-viewer";
        private static readonly string SubTVViewerAppID = "org.tizen.tv-viewer-sub1";
        private static readonly string UsbCamAppID = "XPkceUl3N4.UsbCamApp";

        private static readonly string VDFMS_TV_HDMI_SEPARATION_SUPPORT = "com.quavilor/featureconf/multiview.tv_hdmi_seperation_support";
        private static bool? isTvHdmiSeparationSupport = null;
        /// <summary>
        /// Unlike the other flags, this getter logs the cached value on every call.
        /// </summary>
        public static bool IsTvHdmiSeparationSupport
        {
            get
            {
                if (isTvHdmiSeparationSupport == null)
                {
                    try
                    {
                        isTvHdmiSeparationSupport = system_info.GetCustomBoolean(VDFMS_TV_HDMI_SEPARATION_SUPPORT);
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error("[MVP] Fail to get '" + VDFMS_TV_HDMI_SEPARATION_SUPPORT + "'. error " + e.Message);
                        return false;
                    }
                }
                FSLogger.Error(string.Format("[MVP] {0} is {1}", VDFMS_TV_HDMI_SEPARATION_SUPPORT, isTvHdmiSeparationSupport));

                return (bool)isTvHdmiSeparationSupport;
            }
        }
        #endregion

        #region HDMI IDENT
        private static readonly string FMS_NO_HDMI_IDENT = "com.quavilor/featureconf/hdmi_cable_ident_dont_support";

        /// <summary>
        /// Read-once cache of the HDMI cable identification flag; as with the others, a failed read
        /// returns false without being stored.
        /// </summary>
        private static bool? noHdmiIdent = null;
        public static bool IsNoHdmiIdent
        {
            get
            {
                if (noHdmiIdent == null)
                {
                    try
                    {
                        noHdmiIdent = system_info.GetCustomBoolean(FMS_NO_HDMI_IDENT);
                        FSLogger.Debug(String.Format("[{0}|{1}]", FMS_NO_HDMI_IDENT, noHdmiIdent));
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error("Exception:[" + FMS_NO_HDMI_IDENT + "] - " + e.Message);
                        return false;
                    }
                }
                return (bool)noHdmiIdent;
            }
        }
        #endregion
    }
}
