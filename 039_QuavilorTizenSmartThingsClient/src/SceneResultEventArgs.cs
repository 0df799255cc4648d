using System;
using Tizen;

namespace Quavilor.Tizen.SmartThings.Client
{
    /// <summary>
    /// Scene result event arguments.
    /// </summary>
    public class SceneResultEventArgs : System.EventArgs
    {
        /// <summary>
        /// Only the library raises these arguments. SceneId identifies which scene produced the
        /// result, because the event sender is null.
        /// </summary>
        internal SceneResultEventArgs()
        {
        }

        /// <summary>
        /// Gets the scene ID.
        /// </summary>
        public string SceneId { get; internal set; }

        /// <summary>
        /// Gets the resource representation.
        /// </summary>
        public string ResourceRepresentation { get; internal set; }


        /// <summary>
        /// Gets the OCF error code.
        /// </summary>
        public string OCFErrorCode { get; internal set; }
    }
}
