using Tizen.Applications;
using static Tizen.Applications.Application;

namespace Tizen.TV.Service.SAF
{
}
