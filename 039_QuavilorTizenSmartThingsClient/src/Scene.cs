using System;
using Tizen;

namespace Quavilor.Tizen.SmartThings.Client
{
    /// <summary>
    /// A stored home scene. DoScene asks the native client to run it, and the outcome comes back
    /// through SceneResultChanged.
    /// </summary>
    public class Scene
    {
        /// <summary>
        /// Contains the scene-id of the Scene available in the SmartThings Cloud.
        /// It will be null for a local Scene. 
        /// </summary>
        private string _SceneId;

        /// <summary>
        /// A WDK-format JSON string that contains a list of Device objects.
        /// The Device objects in the list are private devices registered to the smart hub. 
        /// </summary>
        private string _JsonValue;

        private SmartThingsClientHandle _handle;

        /// <summary>
        /// Returns the result of running the Scene.
        /// </summary>
        public event EventHandler<SceneResultEventArgs> SceneResultChanged
        {
            add
            {
                _sceneResult += value;
            }
            remove
            {
                _sceneResult -= value;
            }
        }
        /// <summary>
        /// This is the backing delegate that the public add and remove accessors combine into. It
        /// is null when nobody is subscribed, which the callback's null check allows for.
        /// </summary>
        private event EventHandler<SceneResultEventArgs> _sceneResult = null;

        internal Scene()
        {
            Log.Debug("SC_CSAPI", "Scene Constructor ");

            // The handle comes from the shared client instance. DoScene fetches the native pointer
            // from it each time it runs.
            _handle = SmartThingsClientHandle.GetInstance();

            _SceneId = string.Empty;
            _JsonValue = string.Empty;

            // The callback copies the native scene id, representation and error code into event
            // arguments. It ignores the result and userData values. The sender is null, so
            // handlers must use SceneId to tell scenes apart.
            _sceneResultCallback = (result, sceneId, rcsRep, ocfErrorCode, userData) =>
            {
                SceneResultEventArgs eventArgs = new SceneResultEventArgs()
                {
                    SceneId = sceneId,
                    ResourceRepresentation = rcsRep,
                    OCFErrorCode = ocfErrorCode
                };
                _sceneResult?.Invoke(null, eventArgs);
            };
        }

        ~Scene()
        {
            Log.Debug("SC_CSAPI", "Scene Destructor ");
            _sceneResultCallback = null;
        }

        /// <summary>
        /// Gets the scene ID.
        /// This value will be null for a local Scene.
        /// </summary>
        public string Id
        {
            get
            {
                return _SceneId;
            }
            internal set
            {
                _SceneId = value;
            }
        }
        /// <summary>
        /// Receives the Device object with JSON-format.
        /// </summary>
        public string Value
        {
            get
            {
                return _JsonValue;
            }
            internal set
            {
                _JsonValue = value;
            }
        }

        /// <summary>
        /// Do the Scene.
        /// </summary>
        /// <exception cref="ArgumentException">Thrown when an invalid scene is passed.</exception>
        /// <exception cref="InvalidOperationException">Thrown when invalid operation is requested.</exception>
        public void DoScene()
        {
            Log.Debug("SC_CSAPI", "Do Scene");

            IntPtr handle = _handle.GetHandle();
            int ret = Interop.SmartThingsClient.DoScene(handle, _SceneId,
                _sceneResultCallback, IntPtr.Zero);
            // A zero return means only that the native call accepted the request. Any other code
            // becomes a managed exception, and the scene's result arrives later through the
            // callback.
            if (ret != 0)
            {
                Log.Debug("SC_CSAPI", "Fail to Do Scene");
                throw SmartThingsClientError.GetException(ret);
            }
        }
        /// <summary>
        /// The delegate is kept in a field so it stays reachable while native code may still call
        /// it. Each Scene keeps its own.
        /// </summary>
        Interop.SmartThingsClient.SceneResultCallback _sceneResultCallback = null;
    }
}
