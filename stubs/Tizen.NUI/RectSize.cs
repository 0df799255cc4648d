// Stand-in for Tizen.NUI.RectSize, the toolkit's rectangle size that the FLUX controls import under its
// own name (using RectSize = Tizen.NUI.RectSize) and name no member of.
namespace Tizen.NUI
{
    public class RectSize
    {
    }
}
