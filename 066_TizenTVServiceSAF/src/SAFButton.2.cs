using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI.GraphicsEffects;
using Tizen.TV.NUI.GraphicsEffects.Public;
using Tizen.TV.Service;

namespace Tizen.TV.Service.SAF
{
}
