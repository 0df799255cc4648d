/*
 * Acts as the first-screen component: it holds a single AodFirstScreenElement and uses
 * AodCompFirstScreenCache for its items. It also listens for menu-language changes in
 * configuration and rebuilds its children when the language changes.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Com.Quavilor.TV.Aod
{
    public class AodFirstScreen : Component, IConfigStrListener
    {
        public static readonly string CLASS_ID = "s/firstscreen";
        public AodFirstScreen(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.MenuLanguage, this);
            m_control = new ComponentControl(this, new AodCompFirstScreenCache());
            Elements = new Element[1];
            Elements[0] = new AodFirstScreenElement(this);
            CurrentElement = Elements[0];
        }

        /// <summary>
        /// Unregistering in the finalizer ends the language listener only when the object is
        /// collected.
        /// </summary>
        ~AodFirstScreen()
        {
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.MenuLanguage, this);
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new AodFirstScreen(parent, instanceId);
        }

        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            switch(key)
            {
                case FSConfigAdapter.StrKey.MenuLanguage:
                {
                    FSLogger.Info($"[MenuLanguage changed] changedValue: {changedValue}");
                    // Children are reloaded before UpdateAll runs, so the update applies to the
                    // newly built children.
                    ReloadChild();
                    FSLogger.Info($"[MenuLanguage changed] ReloadChild");
                    UpdateAll();
                    FSLogger.Info($"[MenuLanguage changed] UpdateAll");
                    break;
                }
            }
        }
    }
}
