using System.Collections.Generic;
namespace Tizen.Tv.App.CoBA.Components.LiveTV
{


    public interface ISLiveEventListener
    {
        void OnSLiveEvent(SLiveEventArgs args);
    }

    public interface IContextAwareEventListener
    {
        /// <summary>
        /// Notify Context Aware Channel's Current Change or Update.
        /// 
        /// In case of Context Aware Event(Isn't cache update or event like providing cache not supporting source type )
        /// 
        /// Normal Channel need to be set to Context Aware Channel.
        /// 
        /// In the case of Set Complete Event, Context Aware Channel need to be removed.
        /// </summary>
        void OnContextAwareEvent(Tizen.TV.ContextAware.ContextAwareEventType eventType, Tizen.TV.Service.CoBA.Core.Manager.SourceType source);
    }

    public interface IParameterUpdate
    {
        bool UpdateLiveTVParam();
    }

    public interface ITitleUpdate
    {
        void UpdateTitleText();
    }

    /// <summary>
    /// Receives the source whose context-aware cache changed and the full replacement list for it.
    /// </summary>
    public delegate void OnContextAwareCacheUpdated(Tizen.TV.Service.CoBA.Core.Manager.SourceType source, List<ContextAwareChannel> newCache);


}
