/*
 * Declares the callback and listener contracts that core components implement. They cover
 * home-screen changes, app sync progress, value changes, web app changes, downloads, service
 * commands, resets and setup previews. Each interface only declares methods; the code that holds
 * the implementers decides when they are called and in what order. Internal interfaces can be
 * implemented and called only within this assembly, while the public ones are open to other
 * assemblies.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
namespace Tizen.TV.Service.CoBA.Core
{
    internal interface IAddToHome
    {
        void OnAddToHome(FSEventManager.Object context);

        void OnRemoveFromHome(FSEventManager.Object context);
    }

    internal interface IAppSync
    {
        void OnProgress(bool dim, int percent, string progress_img);

        void OnInstallcomplete();
    }

    public interface IChangeValue
    {
        /// <summary>
        /// Three overloads let a listener take a string-keyed or integer-keyed Vdb change, or a raw
        /// string key with an untyped value.
        /// </summary>
        void OnChangeValue(Vdb.StringKey key, string value);
        void OnChangeValue(Vdb.IntegerKey key, int value);
        void OnChangeValue(string key, Object value);
    }

    public interface IChangedWebAppListener
    {
        void OnChangedUSBApp(string storedId, bool isExist);
        void OnChangedLockApp(string storedId, bool islocked);
        void OnChangedSetupPreview(string storeId);
        void OnWASIconUpdated();
    }

    // General Interface relating to check 'url' to be removed
    internal interface ICheckRemoveHandler
    {
        void Begin();
        void End();
        
        // return false :: check list when [Begin - End] called
        // return true :: don't check list when [Begin - End] called, exectue directly
        bool CheckRemove(string url);
    }

    internal interface IComponent
    {
        /// <summary>
        /// The priority is passed by ref, so an implementer can read the caller's value and hand
        /// back a changed one along with its answer.
        /// </summary>
        bool WantToFocus(ref int priority);
    }

    public interface IComponentFactory
    {
        /// <summary>
        /// The manager is passed by ref, so the implementer may replace the caller's reference as
        /// well as fill it.
        /// </summary>
        bool GetComponents(ref ComponentVersionManager cvm);
    }

    public interface IComponentListener
    {
        bool OnCompPreCondition(CompEventType eventType, Object obj);

        void OnCompPostCondition(CompEventType eventType, Object obj);

        void OnCompNotify(CompNotifyType notifyType, Object obj);
    }

    public interface IContentStatusListener
    {
        void OnUpdate(string id);
    }

    public interface IDownloadManagerListener
    {
        void OnDownloadComplete(bool success, DownloadManager.Url url);
    }

    public interface IHandleService
    {
        void OnCommand(string command, global::System.Collections.Generic.Dictionary<string, string> values, ServiceManager.ReplyCallback callback);
    }

    internal interface IGlobalHandler
    {
        void OnDownloadComponet(DownloadManager.Url url, bool success);
        void OnRemove(string url);
    }

    public interface IReset
    {
        void OnReset(global::System.Collections.Generic.List<string> list);
    }

    internal interface IServicePlugin
    {
        void Load();
    }

    public interface IServiceReady
    {
        void OnServiceReady(string command);
    }

    internal interface ISetupPreview
    {
        /// <summary>
        /// Both data methods return their results only through out parameters, so every implementer
        /// must assign each one before returning.
        /// </summary>
        void UIData(out global::System.Collections.Generic.Dictionary<string, string> uiData);
        void ActionData(out string actionType, out string application, out global::System.Collections.Generic.Dictionary<string, string> payload);
        void SetRefreshCallback(Action callback);
        bool NeedToShowSetupPreview();
    }
}
