/*
 * Client-side bridge that forwards service-list operations to a remote interface over a
 * TVServiceAPIConnection. The constructor blocks until that interface exists, so every later call
 * assumes it is ready. Each method builds a fresh MarshalHelperProxy, pushes an output slot for
 * the integer result, then its own inputs and outputs, and calls Run with the interface name, a
 * FunctionCode member name and a number. If Run fails, the method returns -1. Otherwise it returns
 * the remote result unchanged and copies any outputs back to the caller.
 */
using System;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Core;
using Tizen.TV.Broadcast.TVService.Types;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService;

namespace Tizen.TV.Broadcast.TVService.API.Bridges
{
    internal class Service : TVSDisposable, IService
    {
        private TVServiceAPIConnection tvsConnection = null;
        /// <summary>
        /// Run receives these names through ToString(). Each call also passes a literal equal to
        /// the member's position in this list (FindService is 1, DeleteServiceList is 11), so
        /// inserting or reordering members would make the name and the number disagree.
        /// </summary>
        internal enum FunctionCode
        {
            FindServiceList,
            FindService,
            GetServiceCount,
            UpdateService,
            UpdateServiceList,
            InsertServiceList,
            GetFavorites,
            UpdateFavorites,
            MoveFavorites,
            CopyServiceList,
            ReorderServiceList,
            DeleteServiceList,
            GetProviderList,
            GetBouquets,
            GetBouquetCount,
            GetBouquetName,
            GetServiceBouquets,
            ReorderDigitalServices,
            SaveMemoryDB,
            SetBank,
            RemoveBank,
            GetBankS,
            SetCountries,
            GetCountries,
            SetHotelGenre,
            RemoveHotelGenre,
            GetHotelGenres,
            RestoreService,
            RestoreServiceList,
            FetchFavorites,
            SetHotelLanguages,
            GetHotelLanguages,
            ReorderTVPlusServices,
            GetBouquetsSorted,
            SetHotelLanguagesForServices,
            SetHotelGenresForServices,
            VerifyGenre,
        };

        private string interfaceName = "com.quavilor.IService";

        internal Service(TVServiceAPIConnection pTVSConnection)
        {
            tvsConnection = pTVSConnection;
            // Waits for the remote interface before the object can be used; no method here checks
            // for it again.
            tvsConnection.WaitForCreateInterface(interfaceName);
        }

        public unsafe int FindService(CriteriaHelper criteria, ServiceData service, bool onlyStored)
        {
            int rtn = -1;
            MarshalHelperProxy helper = new MarshalHelperProxy();

            // The stack address of rtn is pushed first as the result slot, and Run writes the
            // remote result through it, which is why the method is unsafe. Because rtn starts at
            // -1, the failure log shows -1 unless Run wrote to it.
            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));
            helper.PushIn(criteria);
            // service is pushed as an output object between the two inputs; the helper receives
            // the arguments in exactly this sequence.
            helper.PushOut(service);
            helper.PushIn(onlyStored);
            if (!helper.Run(tvsConnection, interfaceName, FunctionCode.FindService.ToString(), 1))
            {
                Logger.Error(string.Format("Fail: Run(onlyStored={0}) rtn={1}", onlyStored, rtn));
                return -1;
            }
            Logger.Debug(string.Format("Run(onlyStored={0}) returned: rtn={1}", onlyStored, rtn));
            return rtn;
        }

        public unsafe int GetServiceCount(CriteriaHelper criteria, ref int Count)
        {
            int rtn = -1;
            MarshalHelperProxy helper = new MarshalHelperProxy();

            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));
            helper.PushIn(criteria);

            // A ref parameter's address cannot be taken without fixed, so the count is read into a
            // local and copied to Count only after Run succeeds. On failure Count keeps the
            // caller's value.
            int _Count = 0;
            helper.PushOut(new ValueWrapper(&_Count, _Count.GetType()));
            if (!helper.Run(tvsConnection, interfaceName, FunctionCode.GetServiceCount.ToString(), 2))
            {
                Logger.Error(string.Format("Fail: Run() rtn={0}", rtn));
                return -1;
            }

            Count = _Count;
            Logger.Debug(string.Format("Run() returned: Count={0}, rtn={1}", Count, rtn));
            return rtn;
        }

        public unsafe int InsertServiceList(List<ServiceData> services)
        {
            // services.Count is read before anything else, so a null list throws
            // NullReferenceException before any remote call is made.
            Logger.Debug(string.Format("services.Count={0}", services.Count));
            int rtn = -1;
            MarshalHelperProxy helper = new MarshalHelperProxy();

            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));
            helper.PushIn(services);

            if (!helper.Run(tvsConnection, interfaceName, FunctionCode.InsertServiceList.ToString(), 5))
            {
                Logger.Error(string.Format("Fail: Run() rtn={0}", rtn));
                return -1;
            }

            Logger.Debug(string.Format("Run() returned: rtn={0}", rtn));
            return rtn;
        }

        public unsafe int DeleteServiceList(CriteriaHelper criteria, bool forceDelete)
        {
            int rtn = -1;
            MarshalHelperProxy helper = new MarshalHelperProxy();

            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));
            helper.PushIn(criteria);
            helper.PushIn(forceDelete);
            if (!helper.Run(tvsConnection, interfaceName, FunctionCode.DeleteServiceList.ToString(), 11))
            {
                Logger.Error(string.Format("Fail: Run(forceDelete={0}) rtn={1}", forceDelete, rtn));
                return -1;
            }
            Logger.Debug(string.Format("Run(forceDelete={0}) returned: rtn={1}", forceDelete, rtn));
            return rtn;
        }
    }
}
