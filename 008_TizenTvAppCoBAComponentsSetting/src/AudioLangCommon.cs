namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class AudioLangCommon
    {
        /// <summary>
        /// A dimmed audio language tile or menu shows the disable notice; returns whether it did.
        /// </summary>
        public static bool ShowDisableInfomation(bool flagDim)
        {
            if (flagDim)
            {
                CompSettingCommon.ShowDisableMessage();
            }
            return flagDim;
        }
    }
}
