namespace Tizen.TV.FLUX
{
    /// <summary>
    /// Video player type.
    /// </summary>
    public enum PlayerType : uint
    {
        /// <summary>
        /// Video player for FLUX tv emulator
        /// </summary>
        TVPLAYER = 0,
    }
}
