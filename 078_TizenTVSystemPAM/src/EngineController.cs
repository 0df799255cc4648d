/*
 * Chooses which display engine should show the ambient image and tracks which one does. The
 * constructor builds a priority list from the user or from CustomPolicy, with Graphics always
 * last. It then creates an engine for each listed resource it knows and registers resource-state
 * callbacks. properResource is the engine the caller should switch to next; currentResource is the
 * one the caller reports as shown through SetCurrentImageEngine. Conflict and availability
 * callbacks move properResource along the list and raise OnStateChanged, so the caller can
 * re-query GetProperImageEngine. Transition and clip engines are created lazily, and engines are
 * destroyed on Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Tizen.TV.Multimedia.MediaPlayer;
using Tizen.TV.Multimedia.Unipicture;
using Tizen.TV.Security;
using Tizen.TV.System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using System.Runtime.CompilerServices;

namespace Tizen.TV.System.PAM
{
    internal class EngineController : IDisposable
    {
        ResourceChecker resourceChecker;
        List<PAMResource> priorityList;
        /// <summary>
        /// Maps each resource in priorityList to its engine; None maps to null if it is listed.
        /// </summary>
        Dictionary<PAMResource, ImageEngine> engineDic;
        public GraphicsImageEngine Graphics;
        public VideoImageEngine MainScaler;
        /// <summary>
        /// Holds the last sub-scaler engine created; each sub-scaler still keeps its own entry in
        /// engineDic.
        /// </summary>
        public VideoImageEngine SubScaler;
        public VideoClipEngine VideoClip;
        GraphicsTransitionEngine transitionEngine;
        //Event
        public event EventHandler OnStateChanged;

        PAMResource currentResource;//현재 화면 출력중인 리소스 or
        PAMResource properResource;
        CustomPolicy customPolicy;
        Boolean muted;
        Window window;
        Tizen.NUI.BaseComponents.View BGView;
        /// <summary>
        /// The value is also stored so that a clip engine created later starts with the same mute
        /// state.
        /// </summary>
        public bool Muted
        {
            set
            {
                ///move to clip engine
                if (VideoClip != null)
                {
                    VideoClip.Muted = value;
                }
                muted = value;
            }
        }

        /// <summary>
        /// With forceTakeResource the top entry is chosen even if busy; priorityList always holds
        /// at least Graphics, so index 0 exists. Otherwise the first available entry wins, and if
        /// none is available properResource keeps its previous value.
        /// </summary>
        private void SetProperResource(bool forceTakeResource)
        {
            Log.Info(Define.LogTag, "[count]" + priorityList.Count);
            if (forceTakeResource)
            {
                properResource = priorityList[0];
            }
            else
            {
                foreach (PAMResource resource in priorityList)
                {
                    if (resourceChecker.GetAvailability(resource))
                    {
                        properResource = resource;

                        Log.Info(Define.LogTag, "proper resource is " + resource);
                        return;
                    }
                }
            }
        }

        public EngineController(PAMAttribute attribute)
        {
            // SetWindow runs first because every engine created below needs the window and the
            // background view.
            SetWindow(attribute.window);
            resourceChecker = new ResourceChecker();
            resourceChecker.OnAvailable+=OnAvailable;
            if (attribute.UserPriorityList == null)
            {
                Log.Info(Define.LogTag, "use custom priority");
                priorityList = ResourceChecker.GetResourceList();
                customPolicy = new CustomPolicy();
                customPolicy.GetPriorityList(ref priorityList);
            }
            else
            {
                Log.Info(Define.LogTag, "use user priority");
                priorityList = attribute.UserPriorityList;
                // Duplicates are removed so engineDic.Add never sees the same key twice, and
                // Graphics is moved to the end as the last fallback. For example, [Graphics,
                // SubScaler1, SubScaler1] becomes [SubScaler1, Graphics].
                priorityList=priorityList.Distinct().ToList();
                priorityList.Remove(PAMResource.Graphics);
                priorityList.Add(PAMResource.Graphics);
            }
            engineDic = new Dictionary<PAMResource, ImageEngine>();
            foreach (PAMResource resource in priorityList)
            {
                resourceChecker.RegisterStateChangeCallback(resource);
                CreateImageEngine(resource);
            }
            SetProperResource(attribute.ForceTakeResource);
            // Nothing is shown yet; the caller reports the shown engine later through
            // SetCurrentImageEngine.
            currentResource = PAMResource.None;
            Log.Info(Define.LogTag, "set proper resource : " + properResource);
        }

        /// <summary>
        /// Builds the engine for one resource and stores it in engineDic. Scaler engines forward
        /// their state changes to OnConflict, and the graphics engine draws into BGView. A resource
        /// matched by no case gets no entry.
        /// </summary>
        void CreateImageEngine(PAMResource resource)
        {
            switch (resource)
            {
                case PAMResource.MainScaler:
                    {
                        MainScaler = new VideoImageEngine();
                        MainScaler.SetWindow(window);
                        MainScaler.SetScalerType(resource);
                        MainScaler.OnStateChanged += OnConflict;
                        engineDic.Add(resource, MainScaler);
                        break;
                    }
                case PAMResource.SubScaler1:
                case PAMResource.SubScaler2:
                case PAMResource.SubScaler3:
                    {
                        SubScaler = new VideoImageEngine();
                        SubScaler.SetWindow(window);
                        SubScaler.SetScalerType(resource);
                        SubScaler.OnStateChanged += OnConflict;
                        engineDic.Add(resource, SubScaler);
                        break;
                    }
                case PAMResource.Graphics:
                    {
                        Graphics = new GraphicsImageEngine();
                        Graphics.SetWindow(window);
                        Graphics.SetView(BGView);
                        engineDic.Add(resource, Graphics);
                        break;
                    }
                case PAMResource.None:
                    {
                        engineDic.Add(resource, null);
                        break;
                    }
            }
            Log.Info(Define.LogTag, "construct engine of " + resource);
        }

        /// <summary>
        /// An unknown resource logs an error and returns null, so callers must handle null.
        /// </summary>
        ImageEngine GetImageEngine(PAMResource resource)
        {
            //예외 처리
            if (engineDic.ContainsKey(resource))
            {
                return engineDic[resource];
            }
            else
            {
                Log.Error(Define.LogTag, "not supported resource" + resource.ToString());
                return null;
            }
        }

        /// <summary>
        /// Runs when a scaler engine reports a state change. The next available resource after the
        /// sender in priority order becomes proper. OnStateChanged is raised even if none was
        /// found, which leaves properResource unchanged. For example, with [SubScaler1, Graphics]
        /// and a conflict on SubScaler1, only Graphics is checked. A sender missing from the list
        /// gives index -1, so the scan starts at the top.
        /// </summary>
        public void OnConflict(object sender, EventArgs e)
        {
            ResourceEventArgs resourceArgs = e as ResourceEventArgs;
            if (resourceArgs != null)
            {
                Log.Info(Define.LogTag, resourceArgs.PAMResource + " conflict!");
                //이 이벤트를 보낸 리소스가 currentResource가 아니라면
                // exception
                if (currentResource != resourceArgs.PAMResource)
                {
                    Log.Error(Define.LogTag, resourceArgs.PAMResource + " is not current resource");
                }

                int availableIndex = priorityList.IndexOf(resourceArgs.PAMResource);

                for (int i = availableIndex + 1; i < priorityList.Count; i++)
                {
                    if (resourceChecker.GetAvailability(priorityList[i]))
                    {
                        //find the proper resource to set
                        properResource = priorityList[i];
                        Log.Info(Define.LogTag, "find proper resource : " + properResource);
                        break;
                    }
                }

                OnStateChanged?.Invoke(sender, new EventArgs());
            }

        }

        /// <summary>
        /// Switches properResource only to a listed resource that ranks above the one now shown.
        /// For example, with [MainScaler, SubScaler1, Graphics] and Graphics shown, MainScaler
        /// becoming available (index 0 &lt; 2) raises OnStateChanged. When currentResource is not
        /// in the list its index is -1, and nothing ranks above it.
        /// </summary>
        void OnAvailable(object sender, EventArgs e)
        {
            ResourceEventArgs resourceArgs = e as ResourceEventArgs;
            if (resourceArgs != null)
            {
                if (priorityList.Contains(resourceArgs.PAMResource) && priorityList.IndexOf(resourceArgs.PAMResource) < priorityList.IndexOf(currentResource))
                {
                    Log.Info(Define.LogTag, resourceArgs.PAMResource + " is available");
                    properResource = resourceArgs.PAMResource;
                    OnStateChanged?.Invoke(sender, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Created on first request and then reused; it draws into the same background view as the
        /// graphics engine.
        /// </summary>
        public TransitionEngine GetTransitionEngine()
        {
            //rule for creating graphics engine
            if (transitionEngine == null)
            {
                transitionEngine = new GraphicsTransitionEngine();
                transitionEngine.SetWindow(window);
                transitionEngine.SetView(BGView);
            }
            return transitionEngine;
        }

        /// <summary>
        /// Returns the cached clip engine when the goal scaler's engine is the one on screen or the
        /// goal is free, and null otherwise. The engine is built once, with the goal scaler of the
        /// first successful call and the current mute state.
        /// </summary>
        public VideoClipEngine GetProperClipEngine()
        {
            //rule for clipping
            if (customPolicy == null) customPolicy = new CustomPolicy();
            PAMResource goalResource = customPolicy.GetClipResource(ref priorityList);

            if (GetImageEngine(goalResource) == GetCurrentImageEngine() || resourceChecker.GetAvailability(goalResource))
            {
                if (VideoClip == null)
                {
                    VideoClip = new VideoClipEngine();
                    VideoClip.SetScaler(goalResource);
                    VideoClip.SetWindow(window);
                    VideoClip.Muted = muted;
                }
                return VideoClip;
            }
            else return null; //exception->null

        }

        /// <summary>
        /// Records the window and creates a full-window background view kept at the bottom of the
        /// stacking order. Engine image views added to it therefore sit beneath the window's other
        /// content.
        /// </summary>
        void SetWindow(Window window)
        {

            window.AddAuxiliaryHint("wm.comp.win.effect.enable", "0");
            this.window = window;
            BGView = new Tizen.NUI.BaseComponents.View();
            BGView.Size2D = window.Size;
            window.Add(BGView);
            BGView.LowerToBottom();
        }

        public ImageEngine GetProperImageEngine()
        {
            return GetImageEngine(properResource);
        }

        public ImageEngine GetCurrentImageEngine()
        {
            return GetImageEngine(currentResource);
        }

        /// <summary>
        /// Maps the current resource to a coarse state: any scaler is video, Graphics is graphics,
        /// and None or anything else is none.
        /// </summary>
        public DisplayState GetCurrentState()
        {
            DisplayState displayState;
            switch (currentResource)
            {
                case PAMResource.None:
                    displayState = DisplayState.DisplayNone;
                    break;
                case PAMResource.MainScaler:
                case PAMResource.SubScaler1:
                case PAMResource.SubScaler2:
                case PAMResource.SubScaler3:
                    displayState = DisplayState.DisplayVideo;
                    break;
                case PAMResource.Graphics:
                    displayState = DisplayState.DisplayGraphics;
                    break;
                default:
                    displayState = DisplayState.DisplayNone;
                    break;
            }
            Log.Info(Define.LogTag, "[state] " + displayState);
            return displayState;
        }

        /// <summary>
        /// Called once an engine is shown. It finds the listed resource that owns that engine and
        /// makes it both current and proper. An engine not in the list sets current to None and
        /// restores proper to the previously current resource. Reporting the engine that is already
        /// current returns early.
        /// </summary>
        public void SetCurrentImageEngine(ImageEngine currentEngine)
        {
            Log.Error(Define.LogTag, "[current Image]" + currentEngine?.ToString().Substring("Tizen.TV.System.PAM.".Length));

            if (GetImageEngine(currentResource) == currentEngine) return;

            PAMResource backup = currentResource;
            currentResource = PAMResource.None;
            foreach (PAMResource resource in priorityList)
            {
                if (GetImageEngine(resource) == currentEngine)
                {
                    currentResource = resource;
                    break;
                }
            }
            Log.Error(Define.LogTag, "[current resource]" + currentResource + ", [current engine]" + currentEngine?.ToString().Substring("Tizen.TV.System.PAM.".Length));

            if (currentResource == PAMResource.None)
            {
                properResource = backup;
            }
            else
            {
                properResource = currentResource;
            }
        }


        #region IDisposable
        private bool disposedValue = false;

        /// <summary>
        /// Every listed engine, the clip engine and the resource checker are released in both
        /// paths. The transition engine and the list are released only on an explicit Dispose. The
        /// engine loop runs before priorityList.Clear because it walks that list.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            Log.Info(Define.LogTag, "dispose:" + disposing);
            if (!disposedValue)
            {

                foreach (PAMResource resource in priorityList)
                {
                    var engine = GetImageEngine(resource);
                    Log.Info(Define.LogTag, "destroy " + engine);
                    engine?.Destroy();
                    engine = null;
                }

                if (disposing)
                {
                    priorityList.Clear();

                    transitionEngine?.Destroy();
                    transitionEngine = null;
                }
                VideoClip?.Destroy();
                VideoClip = null;
                resourceChecker.Dispose();

                disposedValue = true;
            }
        }

        ~EngineController()
        {
            Log.Info(Define.LogTag, "finalizer");
            Dispose(false);
        }

        // 삭제 가능한 패턴을 올바르게 구현하기 위해 추가된 코드입니다.
        public void Dispose()
        {
            // 이 코드를 변경하지 마세요. 위의 Dispose(bool disposing)에 정리 코드를 입력합니다.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
