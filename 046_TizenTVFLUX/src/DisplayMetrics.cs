using Tizen.NUI;

namespace Tizen.TV.FLUX
{
    /// <summary>
    /// The unit grid of the TV's screen: the screen is 135 units high, so a unit is 8 pixels on a
    /// 1080-line screen and 16 on a 2160-line one. ScaleFactor is the scale against the 1080-line screen.
    /// </summary>
    public class DisplayMetrics
    {
        private const int UnitsHigh = 135;
        private const int BasePPU = 8;
        private static readonly DisplayMetrics instance = new DisplayMetrics();

        private DisplayMetrics()
        {
        }

        public static DisplayMetrics Instance => instance;

        /// <summary>Pixels per unit.</summary>
        public int PPU
        {
            get
            {
                int ppu = Window.Instance.WindowSize.Height / UnitsHigh;
                return ppu > 0 ? ppu : BasePPU;
            }
        }

        public float ScaleFactor => (float)PPU / BasePPU;

        public int UnitToPixel(int unit) => unit * PPU;

        public float UnitToPixel(float unit) => unit * PPU;

        public int PixelToUnit(int pixel) => pixel / PPU;

        public float PixelToUnit(float pixel) => pixel / PPU;
    }
}
