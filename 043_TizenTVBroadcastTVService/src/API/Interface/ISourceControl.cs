/*
 * Contract of int-returning calls for the input source and the picture-by-picture settings. Each
 * PBP setting (layout, source count, order and focus) has a setter and a getter that returns the
 * value through ref. CheckSourceStatus fills a sorted map from each requested source to its
 * status.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    /// <summary>The input source of one profile and its picture-by-picture layout.</summary>
    public interface ISourceControl : IDisposable
    {
        /// <summary>
        /// One form chooses a source only; the other also passes a service id. Both pass the
        /// caller's appID.
        /// </summary>
        int SetSource(Source sourcetype, string appID);

        int SetSource(Source sourcetype, ulong serviceid, string appID);

        int GetCurrentSourceInfo(ref Source source);

        int GetSourceState(ref SourceState sourceState);

        int CheckSourceStatus(List<Source> sources, ref SortedDictionary<Source, SourceStatus> status);

        int DeactivateSource();

        int SetPBPLayout(string layout);

        int GetPBPLayout(ref string layout);

        int SetPBPSourceCount(uint sourceCount);

        int GetPBPSourceCount(ref uint sourceCount);

        int SetPBPSourceOrder(uint sourceOrder);

        int GetPBPSourceOrder(ref uint sourceOrder);

        int SetPBPFocus(uint focus, FocusType focusType);

        int GetPBPFocus(ref uint focus, FocusType focusType);
    }
}
