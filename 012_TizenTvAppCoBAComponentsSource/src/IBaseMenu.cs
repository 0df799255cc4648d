using System.Collections.Generic;
using static Tizen.Tv.App.CoBA.Components.Source.ResourceSource;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.System.Mbr;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    public delegate void DelegateAddToHome();

    /// <summary>
    /// The popup data comes back through an out parameter, so each implementation must assign it
    /// before returning.
    /// </summary>
    public delegate void DelegateGetDetailInformation(out UsbDetailInfo viewInfo);

    public delegate void DelegateGetPayloadForEditMenu(out Dictionary<string, string> payload);

    public delegate void DelegateGetPayloadForSetUpTVMenu(out Dictionary<string, string> payload);

    /// <summary>
    /// Class used to check what menus are available.
    /// </summary>
    public interface IMenuEnabler
    {
        /// <summary>
        /// Each MenuEnablerType value is a separate condition; a menu shows only when its check
        /// returns true.
        /// </summary>
        bool CheckMenuEnabler(MenuEnablerType type);
    }

    /// <summary>
    /// Lets a source supply Home adding and popup payloads to the menu, each through an out
    /// parameter the implementer must set.
    /// </summary>
    public interface IMenuDelegator
    {
        /// <summary>
        /// Method used to delegate adding to Home to CompSource.
        /// </summary>
        void DelegateAddToHome();
        /// <summary>
        /// Method used to delegate to CompSource the payload for detailed info popup.
        /// </summary>
        /// <param name="viewInfo">Popup view data set.</param>
        void DelegateGetDetailInformation(out UsbDetailInfo viewInfo);
        /// <summary>
        /// Method used to delegate to CompSource the payload for Edit popup.
        /// </summary>
        /// <param name="payload">Payload for edit popup.</param>
        void DelegateGetPayloadForEditMenu(out Dictionary<string, string> payload);
        /// <summary>
        /// Method used to delegate to CompSource the payload for Set Up TV Inputs popup.
        /// </summary>
        /// <param name="payload">Payload for Set Up TV Inputs popup.</param>
        void DelegateGetPayloadForSetUpTVMenu(out Dictionary<string, string> payload);
    }

    /// <summary>
    /// Each value names one condition checked through IMenuEnabler.CheckMenuEnabler.
    /// </summary>
    public enum MenuEnablerType
    {
        /// <summary>
        /// Does MBR ability available.
        /// </summary>
        MbrAbility,
        /// <summary>
        /// Was original source deleted.
        /// </summary>
        NotDuplicated,
        /// <summary>
        /// Is child source editable.
        /// </summary>
        Editable,
        /// <summary>
        /// Is child source - original source.
        /// </summary>
        OriginalComponent,
        /// <summary>
        /// Is child source - receiver.
        /// </summary>
        Receiver,
        /// <summary>
        /// Is child source - Usb or UsbCam.
        /// </summary>
        Usb,
        /// <summary>
        /// Is Set Up TV available.
        /// </summary>
        SetUpTVAvailable,
    }
}
