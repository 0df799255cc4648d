using Tizen.TV.Broadcast.Hybridcast.TVPlus;
using Tizen.TV.Broadcast.Hybridcast.Live;
using Tizen.TV.Broadcast.Hybridcast.Thumbnail;

namespace Tizen.TV.Broadcast.Hybridcast
{
    /// <summary>
    /// Class which generates the instances of various service provider interfaces.
    /// </summary>
    public class HybridcastAPIFactory
    {
        /// <summary>
        /// To Get class instances of TVPlusAPI
        /// This function will generate instance of Class FCTVPlus.
        /// </summary>
        /// <returns>returns an object of interface which is to be operated</returns>
        public static ITVPlus GetTVPlusAPI()
        {
            // Each getter hands back the shared instance of its class rather than a new object, so
            // every caller of one getter works on the same object.
            return FCTVPlus.Instance();
        }

        /// <summary>
        /// API to obtain broadcast service IDs, etc., and get service information
        /// This function will generate instance of Class FCServiceFinder.
        /// </summary>
        /// <returns>returns an object of interface which is to be operated</returns>
        public static IServiceFinder GetServiceFinderAPI()
        {
            return FCServiceFinder.Instance();
        }

        /// <summary>
        /// API to control broadcast services
        /// This function will generate instance of Class FCLive.
        /// </summary>
        /// <returns>returns an object of interface which is to be operated</returns>
        public static ILive GetLiveAPI()
        {
            return FCLive.Instance();
        }

        /// <summary>
        /// API to set and obtain event handling
        /// This function will generate instance of Class EventSubscriber.
        /// </summary>
        /// <returns>returns an object of interface which is to be operated</returns>
        public static IEventSubscriber GetEventSubscriber()
        {
            // Getting the event subscriber for the first time can throw if the caller lacks the
            // platform privilege, because its constructor runs the check.
            return EventSubscriber.Instance();
        }

        /// <summary>
        /// API to get channel thumbnails
        /// This function will generate instance of Class FCThumbnail.
        /// </summary>
        /// <returns>returns an object of interface which is to be operated</returns>
        public static IThumbnail GetThumbnailAPI()
        {
            return FCThumbnail.Instance();
        }
    }
}
