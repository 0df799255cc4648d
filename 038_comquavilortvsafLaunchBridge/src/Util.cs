/*
 * Decides whether content must be locked for parental control. It reads the country code from
 * system info to pick one of three rule sets: KOR, the two INDIA values, or everything else. It
 * then reads channel-lock and rating-lock settings from vconf. Per-region helpers turn a rating
 * string into a minimum age and compare it with either a fixed adult age or the user's rating-lock
 * level. Other helpers read the focus-zoom setting, report whether the stored PIN is still the
 * default, wrap LitJson, and ask SealOntv to map an onTV provider/service pair to a TCServiceId.
 * Every member is static, and the only state is the read-only vconf key strings.
 */
using System;
using System.Linq;
using System.Text;
using Tizen.TV.Service.Seal;
using Tizen.TV.System;
using Tizen.TV.System.Information;
using Tizen.TV.System.Config;
using Config = Tizen.TV.System.Config;
using static Tizen.TV.System.Vconf;
using LitJson;
using com.quavilor.tv.safLaunchBridge;


namespace com.quavilor.tv.safLaunchBridge
{
    public static class Util
    {
        /// <summary>
        /// Keys for the lock checks below. Going by how they are read, the channel-lock key holds a
        /// bool, the DVB program-rating key an int level, and the plain program-rating key a bool.
        /// </summary>
        public static readonly string DB_MENU_BROADCASTING_CHANNEL_LOCK = "db/menu/broadcasting/channel_lock";
        public static readonly string DB_MENU_BROADCASTING_PROGRAM_RATING_LOCK_DVB = "db/menu/broadcasting/program-rating-lock-dvb";
        public static readonly string DB_MENU_BROADCASTING_PROGRAM_RATING_LOCK = "db/menu/broadcasting/program-rating-lock";
        /// <summary>
        /// Read as an int by IsEnlarge.
        /// </summary>
        public static readonly string VCONF_DB_MENU_FOCUSZOOM = "db/menu/system/accessibility/focuszoom";

        //KOR Adult Check
        private static bool IsSafeToKidKOR(string content_rating)
        {
            // Takes the text before the first '+' as the minimum age, so "15+" gives 15 and "19"
            // gives 19. Any age of 19 or more is not safe for kids. A rating that fails to parse,
            // such as "+15" (empty first part) or plain text, also becomes 19 and so counts as
            // adult.
            bool isSafeToKid = new bool();
            int minAge = -1;

            char[] charSeparators = new char[] { '+' };
            string[] result;

            result = content_rating.Split(charSeparators);

            if (result != null && result.Length != 0)
            {
                try
                {
                    minAge = Int32.Parse(result[0]);
                }
                catch (Exception ex)
                {
                    LaunchBridgeLogger.Log("Unable to parse as int it's " + result[0] + " " + ex.Message);
                    if (content_rating == "제한")
                    {
                        minAge = 19;
                    }
                    else
                    {
                        minAge = 19;
                    }
                }
            }
            // Example: "12+" gives 12, which is safe; "19+" gives 19, which is not safe.
            isSafeToKid = minAge >= 19 ? false : true;

            return isSafeToKid;
        }

        //EU Stuff
        public static bool IsEnlarge()
        {
            // Converting the int means 0 gives false and any other value gives true.
            bool enlargeSet = Convert.ToBoolean(SealVconf.GetVconfInt(VCONF_DB_MENU_FOCUSZOOM));
            if (enlargeSet == false)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// 법정 내보호방(성인방)
        /// </summary>
        public static bool CheckAdultLock(string content_rating)
        {
            // Returns true when the content should be locked. A null or empty rating skips every
            // settings read and returns false.
            LaunchBridgeLogger.Log("begin");
            bool isLock = false;
            // Values other than KOR, ED_INDIA and EA_INDIA all fall into the last branch.
            string localSet = Config.system_info.GetString(SystemInfoKeye.SYSINFO_KEY_VALUE_COUNTRY);
            LaunchBridgeLogger.Log("content_rating: " + content_rating);
            LaunchBridgeLogger.Log("localSet: " + localSet);
            if (content_rating != null && content_rating.Length > 0)
            {
                if(localSet == "KOR")
                {
                    LaunchBridgeLogger.Log("KOR parent lock");
                        // The result starts as the channel-lock setting and is only ever cleared
                        // when the rating is under 19. So if the setting is off, the result is
                        // false for any rating.
                        Vconf.GetBool(DB_MENU_BROADCASTING_CHANNEL_LOCK, out isLock);
                        LaunchBridgeLogger.Log("system_lock : " + isLock);
                        if (isLock == true && IsSafeToKidKOR(content_rating))
                        {
                            isLock = false;
                        }
                }
                else if (localSet == "ED_INDIA" || localSet == "EA_INDIA")
                {
                    LaunchBridgeLogger.Log("INDIA parent lock");
                    // If the channel lock is off, the result stays false in every sub-branch
                    // below, because those steps only clear it or keep it true.
                    Vconf.GetBool(DB_MENU_BROADCASTING_CHANNEL_LOCK, out isLock);
                    LaunchBridgeLogger.Log(Convert.ToString(isLock));
                        int programLockDVB = new int();
                        Vconf.GetInt(DB_MENU_BROADCASTING_PROGRAM_RATING_LOCK_DVB, out programLockDVB);
                        LaunchBridgeLogger.Log("programLockDVB: " + Convert.ToString(programLockDVB));
                        LaunchBridgeLogger.Log("this is when DB_MENU_BROADCASTING_PROGRAM_RATING_LOCK_DVB is used from menu"); 
                        // A level of 255 turns the lock off before the rating is looked at.
                        if(programLockDVB == 255)
                        {
                            isLock = false;
                        }
                        else
                        {
                            // Here a cleared channel lock gives false. A set channel lock with a
                            // rating safe for the chosen age also gives false.
                            if (isLock == true && IsSafeToKidINDIA(content_rating, programLockDVB))
                            {
                                isLock = false;
                            }
                            else if (isLock == true)
                            {
                                isLock = true;
                            }
                        }                                                    
                }
                else //EU 의 경우
                {
                    // This path ignores the channel-lock setting. A DVB type of 1 uses the numeric
                    // rating-lock level; other types use the bool rating-lock setting, and only
                    // for adult-looking ratings.
                    int dtvType = Config.system_info.GetInt(SystemInfoKeye.SYSINFO_KEY_VALUE_DVB_TYPE);
                    LaunchBridgeLogger.Log("dtvType: " + Convert.ToString(dtvType));
                    bool dvbS2_use = false;
                    if (dtvType == 1 /*DtvType.DTV_TYPE_DVB*/)
                    {
                        dvbS2_use = true;
                        }
                    if (dvbS2_use == true)
                    {                        
                        // Here the lock follows the rating alone. Example: level 13 gives a
                        // threshold of 16, so rating "16" is locked and "12" is not. A rating that
                        // is not a plain number stays at -1 and is unlocked for any level of 0 or
                        // more.
                        int programLockDVB = new int();
                        Vconf.GetInt(DB_MENU_BROADCASTING_PROGRAM_RATING_LOCK_DVB, out programLockDVB);
                        LaunchBridgeLogger.Log("programLockDVB: " + Convert.ToString(programLockDVB));
                        LaunchBridgeLogger.Log("this is when DB_MENU_BROADCASTING_PROGRAM_RATING_LOCK_DVB is used from menu");
                        if (programLockDVB == 255)
                        {
                            isLock = false;
                        }
                        else
                        {
                            if (IsSafeToKidEU(content_rating, programLockDVB))
                            {
                                isLock = false;
                            }
                            else
                            {
                                isLock = true;
                            }
                        }
                    }
                    else if (content_rating.Contains("R") ||
                        content_rating.Contains("NC-17") ||
                        content_rating.Contains("TVMA") )
                    {
                        // The tests above are substring checks, so any rating text containing an
                        // uppercase R, NC-17 or TVMA reaches here. The result is then just the
                        // stored bool setting.
                        LaunchBridgeLogger.Log("this is when DB_MENU_BROADCASTING_PROGRAM_RATING_LOCK is used from menu");
                        Vconf.GetBool(DB_MENU_BROADCASTING_PROGRAM_RATING_LOCK, out isLock);
                    }
                    else
                    {
                        LaunchBridgeLogger.Log("this is not adult lock!");
                        isLock = false;
                    }
                }
                LaunchBridgeLogger.Log("return lock flag = " + isLock);
                return isLock;
            }
            LaunchBridgeLogger.Log("return lock flag = " + isLock);
            return isLock;
           
        }

        //INDIA Adult Check
        private static bool IsSafeToKidINDIA(string content_rating, int programLock)
        {
            // U is always safe and S is never safe. U/A maps to 12 and A to 18, and each is
            // compared with level + 3. Example: level 10 gives a threshold of 13, so U/A (12) is
            // safe and A (18) is not. Any other rating keeps -1, which counts as safe whenever the
            // level is -3 or more.
            bool isSafeToKid = new bool();
            int minAge = -1;

            if (content_rating == "U")
            {
                isSafeToKid = true;
                return isSafeToKid;
            }
            else if (content_rating == "U/A")
            {
                minAge = 12;
            }
            else if (content_rating == "A")
            {
                minAge = 18;
            }
            else if (content_rating == "S")
            {
                isSafeToKid = false;
                return isSafeToKid;
            }

            isSafeToKid = minAge >= programLock + 3 ? false : true;
            return isSafeToKid;
        }

        //EU Adult Check
        private static bool IsSafeToKidEU(string content_rating, int programLock)
        {
            // Parses the whole rating as an integer, so "16" works but "16+" fails and leaves -1.
            // It then uses the same level + 3 comparison as the INDIA rule.
            bool isSafeToKid = new bool();
            int minAge = -1;

            if (content_rating != null && content_rating.Length > 0)
            {
                try
                {
                    minAge = Int32.Parse(content_rating);
                }
                catch (Exception ex)
                {
                    LaunchBridgeLogger.Log("Unable to parse as int it's " + content_rating + " " + ex.Message);
                }
            }
            isSafeToKid = minAge >= programLock + 3 ? false : true;

            return isSafeToKid;
        }
        
        /// <summary>
        /// 法定内保护方 
        ///
        /// KOR Only
        /// </summary>
        /// <returns>성인방 여부[false-> 아님, true -> 성인방]</returns>
        public static bool NeedToShowAdultLockPopUpWhenTune()
        {
            // Depends only on the country code, not on any rating or lock setting.
            bool ret = false;

            string localSet = Config.system_info.GetString(SystemInfoKeye.SYSINFO_KEY_VALUE_COUNTRY);
            LaunchBridgeLogger.Log("localSet: " + localSet);

            //if db value is 'KOR'
            if (localSet == "KOR")
            {
                LaunchBridgeLogger.Log("it's KOR should show popup!");
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Convert2Json and ParseJson are thin wrappers over LitJson's JsonMapper. The callers
        /// below catch any exception ParseJson raises.
        /// </summary>
        public static string Convert2Json(Object t)
        {
            return JsonMapper.ToJson(t);
        }

        public static JsonData ParseJson(string jsonStr)
        {
            return JsonMapper.ToObject(jsonStr);
        }

        public static string GetTCServiceId(string provider_id, string service_id)
        {
            // Builds the {onTvProviderId, onTvServiceId} request for SealOntv. A reply of the
            // exact text "error" is passed straight back.
            JsonData tDicObj = new JsonData();
            tDicObj["onTvProviderId"] = provider_id;
            tDicObj["onTvServiceId"] = service_id;
            LaunchBridgeLogger.Log("GetServiceIdFromOnTVProviderAndService inputData: " + Convert2Json(tDicObj));
            string GetServiceIdFromOntvJson
                = SealOntv.GetServiceIdFromOnTVProviderAndService(Convert2Json(tDicObj));
            LaunchBridgeLogger.Log("GetServiceIdFromOnTVProviderAndService output: " + GetServiceIdFromOntvJson);

            if (GetServiceIdFromOntvJson == "error")
            {
                return "error";
            }

            // If the reply parses but has no TCServiceId key, the raw reply is returned unchanged.
            // Callers can therefore get "error", the id (for example "25009"), or that raw JSON.
            try
            {
                JsonData tmpObj = Util.ParseJson(GetServiceIdFromOntvJson);

                if (tmpObj != null)
                {
                    //{TCServiceId : 25009}
                    if (tmpObj.ContainsKey("TCServiceId"))
                    {                        
                        GetServiceIdFromOntvJson = tmpObj["TCServiceId"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                LaunchBridgeLogger.Log("error: " + ex.ToString());
                return "error";
            }
            return GetServiceIdFromOntvJson;
        }

        /// <summary>
        /// Puts the TCServiceId of the query VC into its model.
        /// </summary>
        /// <param name="model">query VC</param>
        public static bool GetTCServiceIdForVC(ref JsonData model)
        {
            LaunchBridgeLogger.Log("in");
            // These reads are outside the try block, so any exception they raise goes to the
            // caller.
            string service_id = model["service_id"].ToString();
            string provider_id = model["provider_id"].ToString();

            JsonData tDicObj = new JsonData();
            tDicObj["onTvProviderId"] = provider_id;
            tDicObj["onTvServiceId"] = service_id;
            LaunchBridgeLogger.Log("GetServiceIdFromOnTVProviderAndService inputData: " + Convert2Json(tDicObj));
            string GetServiceIdFromOntvJson
                = SealOntv.GetServiceIdFromOnTVProviderAndService(Convert2Json(tDicObj));
            LaunchBridgeLogger.Log("GetServiceIdFromOnTVProviderAndService output: " + GetServiceIdFromOntvJson);
            if (GetServiceIdFromOntvJson == "error")
            {
                return false;
            }
            // Returns false only for an "error" reply or a parse exception. A reply without
            // TCServiceId still returns true and leaves model without that key.
            try
            {
                JsonData tmpObj = Util.ParseJson(GetServiceIdFromOntvJson);

                if (tmpObj != null)
                {
                    //{TCServiceId : 25009}
                    if (tmpObj.ContainsKey("TCServiceId"))
                    {
                        LaunchBridgeLogger.Log("");
                        string TCServiceId = tmpObj["TCServiceId"].ToString();
                        // Stored as a string in the caller's JsonData, so the change is visible
                        // through model after return.
                        model["TCServiceId"] = TCServiceId;
                    }
                }
            }
            catch (Exception ex)
            {
                LaunchBridgeLogger.Log("error: " + ex.ToString());
                return false;
            }
            return true;
        }

        /****************************************************************
        * Name: IsDefaultPinCode
        * Description
        * - check default pin number is 0000
        * Argument: none
        * Return: bool
        *****************************************************************/
        public static bool IsDefaultPinCode() 
        {
            LaunchBridgeLogger.Log("start");
            int tempCountry;
            // The settings int is cast straight to SystemSettingsCountry. The six countries listed
            // below report no default PIN without reading the stored one.
            SystemSettings.GetValueInt(SystemSettingsKey.LocaleCountry, out tempCountry);
            SystemSettingsCountry country;
            country = (SystemSettingsCountry)tempCountry;
            LaunchBridgeLogger.Log("SYSTEM_SETTINGS_KEY_COUNTRY : " + country);

            if (country == SystemSettingsCountry.EU_TURKEY ||
                country == SystemSettingsCountry.ASIA_TAIWAN ||
                country == SystemSettingsCountry.LATIN_MEXICO ||
                country == SystemSettingsCountry.EU_RUSSIA ||
                country == SystemSettingsCountry.ASIA_HONG_KONG ||
                country == SystemSettingsCountry.CENTRAL_AFRICA
                )
            {
                LaunchBridgeLogger.Log("this country no default pin.");
                return false;
            }

            // Compares the stored PIN string with "0000"; any other value, including null, gives
            // false.
            string pinPassword = SealVconf.GetVconfString("db/menu/system/change_pin");
            LaunchBridgeLogger.Log("pin password read");
            if (pinPassword == "0000")
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
