using System.ComponentModel;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;


namespace Tizen.TV.FLUX.Component {
    /// <summary>
    /// The enum value for the enlarge type
    /// </summary>
    public enum EnlargeTypes : int
    {
        /// <summary>
        /// Values are implicit: All is 0 and TextOnly is 1.
        /// </summary>
        All,
        TextOnly
    }
}
