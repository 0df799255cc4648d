/*
 * Holds shared constants and lazily cached device lookups for the search components.
 * ProgramLockKey lists configuration key paths for rating locks. Globals resolves the package
 * install path and the resource assembly names that Factory loads. TVSystemInfo caches two boolean
 * device properties read from system configuration. Each cached lookup is kept after its first
 * read that does not throw; an exception is logged and reported as false without filling the
 * cache, so the next access tries again.
 */
using System;
using System.IO;
using Tizen.TV.System.Config;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Search
{
    public static class ProgramLockKey
    {
        public static readonly string PROGRAMLOCK = "db/menu/broadcasting/program-rating-lock";
        public static readonly string TV_Y = "db/menu/broadcasting/program_rating_lock/tv_rating/tv_y";
        public static readonly string TV_Y7 = "db/menu/broadcasting/program_rating_lock/tv_rating/tv_y7";
        public static readonly string TV_G = "db/menu/broadcasting/program_rating_lock/tv_rating/tv_g";
        public static readonly string TV_PG = "db/menu/broadcasting/program_rating_lock/tv_rating/tv_pg";
        public static readonly string TV_14 = "db/menu/broadcasting/program_rating_lock/tv_rating/tv_14";
        public static readonly string TV_MA = "db/menu/broadcasting/program_rating_lock/tv_rating/tv_ma";
        public static readonly string MOVIE_RATING = "db/menu/broadcasting/program_rating_lock/movie_rating";
        public static readonly string MOVIE_RATING_NR = "db/menu/broadcasting/program_rating_lock/movie_rating_nr";
    }

    public static class Globals
    {
        public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.search";
        /// <summary>
        /// Looks up the install path of PACKAGE_ID through PackageManagerAgent on first access and
        /// keeps it in basePath for later calls.
        /// </summary>
        public static string BASE_PATH
        {
            get
            {
                if (basePath == null)
                {
                    basePath = PackageManagerAgent.GetInstance().Path(PACKAGE_ID);
                    FSLogger.Debug("[" + PACKAGE_ID + "] Base Path : [" + basePath + "]");
                }
                return basePath;
            }
        }

        /// <summary>
        /// Built once during type initialization from BASE_PATH with "/shared/res/" appended, so it
        /// does not follow later changes to basePath.
        /// </summary>
        public static readonly string SHARED_LIB_PATH = BASE_PATH + "/shared/res/";
        public static readonly string RESOURCE_LOGIC_DLL = "ResourceSearch.dll";
        public static readonly string TEXT_RESOURCE_DLL = "TextResourceSearch.dll";
        public static readonly string TEXT_RESOURCE_LOCAL_DLL = "TextResourceSearch.resources.dll";

        private static string basePath = null;
    }

    public static class TVSystemInfo
    {
        /// <summary>
        /// Nullable so that "not read yet" is distinct from a cached false.
        /// </summary>
        private static bool? isATSC = null;
        private static bool? isKOR = null;
        public static bool IsATSC
        {
            get
            {
                try
                {
                    if (!isATSC.HasValue)
                    {
                        // Only a country value of 0 yields true; every other value caches false.
                        FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.SETUP_COUNTRY, out int country);
                        if (country == 0)
                        {
                            isATSC = true;
                        }
                        else
                        {
                            isATSC = false;
                        }
                    }
                    return isATSC.Value;
                }
                catch (Exception e)
                {
                    FSLogger.Info("Exception: " + e.Message);
                }
                return false;
            }
        }
        public static bool IsKOR
        {
            get
            {
                try
                {
                    // The result of this feature key is cached in isKOR after the first read that
                    // does not throw.
                    string KEY_SEARCHALL_ADULT_LOCK_SERVICE_NAME = "com.quavilor/featureconf/searchall.adult_lock";
                    if (!isKOR.HasValue)
                    {
                        isKOR = system_info.GetCustomBoolean(KEY_SEARCHALL_ADULT_LOCK_SERVICE_NAME);
                    }
                    return isKOR.Value;
                }
                catch (Exception e)
                {
                    FSLogger.Info("Exception: " + e.Message);
                }
                return false;
            }
        }
    }
}
