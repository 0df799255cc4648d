/*
 * Public entry point whose instances all share one static FSCielDataManagerST, so the cache and
 * progress state are common to every caller. The first constructed instance creates it, and the
 * count of live instances keeps it alive. GetPlacementData registers the listener and then
 * delegates the fetch.
 */
using System.Threading.Tasks;

namespace Tizen.TV.Service.CoBA.Common
{
    public sealed partial class FSCielDataManager
    {
        private static FSCielDataManagerST st = null;
        private static int stCnt = 0;
        private static readonly object stLock = new object();

        public interface ICielDataChangedListener
        {
            void OnDataUpdate(APIType e, string data);
        }

        public enum APIType
        {
            Placement
        }

        public FSCielDataManager()
        {
            // The count is shared across instances, so a static lock guards it.
            lock(stLock)
            {
                if(stCnt == 0)
                {
                    st = new FSCielDataManagerST();
                }
                stCnt++;
            }
        }

        /// <summary>
        /// The shared engine is dropped only when the finalizer of the last counted instance runs,
        /// which happens during garbage collection rather than when callers stop using it.
        /// </summary>
        ~FSCielDataManager()
        {
            lock (stLock)
            {
                stCnt--;
                if(stCnt == 0)
                {
                    st = null;
                }
            }
        }

        public async Task<string> GetPlacementData(FSHttpRequest.RequestData requestData, ICielDataChangedListener listener)
        {
            FSLogger.Debug();
            // st is non-null here, because this instance's own count has not yet been released.
            st.AddListener(requestData, listener);
            return await st.GetPlacementData(requestData);
        }
    }
}
