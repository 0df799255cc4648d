/*
 * Declares the plugin-creating delegate and a factory interface that receives the version manager
 * by reference.
 */
namespace Tizen.TV.Service.ViewPlugin
{
    public delegate ViewPluginBase DelegateFork(ViewPluginBase parent, string instanceId);
    public interface IViewPluginFactory
    {
        bool GetViewPlugin(ref ViewPluginVersionManager vvm);
    }
}
