using Tizen.TV.Service.VIV;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

/*
 * @brief This class provides factory object to create Clock widget agent object
 *        Clock widget agent object holds only class ID
 *        this factory object could be stored in the map 
 *        with class id to create Clock widget agent object when it is needed.
 *
 *        VIVVersionManager is a kind of dictionary that maintains
 *        version of given widget agent as a associative container.
 *
 *        As a specific application extends IVIVFactory,
 *        it should override GetVIV(ref VIVVersionManager vvm) function.
 *
 *        the version manager will store factory objects to creat widget agent
 *        and will be created into each widget agent via the delegate with VIVFactory Info.
 *
 * @see VIVVersionManager
 * @see VIVFactory
 * @see Alloc
 * @see DelegateFork
  */
namespace Tizen.TV.Service.VIV
{
    /// <summary>
    /// The version manager keeps this factory under the clock class ID and creates clock agents
    /// through the Alloc delegate when needed.
    /// </summary>
    public sealed class Factory : IVIVFactory
    {
        /*
        * @brief It gets and initializes versions of ClockExtensions into VIVVersionManager
        * @a DelegateFork
        * @return Always true
       */
        public bool GetVIV(ref VIVVersionManager vvm)
        {
            // A failed registration is only logged, and the method still returns true so loading
            // goes on.
            if (vvm.Add(ClockViewExtension.CLASS_ID, new VIVAgent(new DelegateFork(ClockViewExtension.Alloc), 1)) == false)
            {
                FSLogger.Error("Add Clock failed");
            }

            return true;
        }
    }
}
