using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
	/// <summary>
	/// Every PreviewManager object is a thin handle onto one shared PreviewManagerST. The static
	/// reference count tracks how many handles exist, and the shared store lives while it is above
	/// zero.
	/// </summary>
	public sealed class PreviewManager
	{
		private static PreviewManagerST singleton = null;
		private static int referenceCount = 0;
		private static readonly object autolock = new object();
		private static PreviewManager instance = null;

		/// <summary>
		/// Initializes a new instance of the <see cref="T:Tizen.TV.Service.CoBA.Core.PreviewManager"/> class.
		/// </summary>
		public PreviewManager()
		{
			lock (autolock)
			{
				referenceCount++;
				if (referenceCount == 1)
				{
					singleton = new PreviewManagerST();
					singleton.Create();
					// The lock is reentrant, so this nested construction runs on the same thread
					// without deadlock. It raises the count to 2, which skips the create branch,
					// and stores the extra object in the static field. That keeps the shared store
					// from being created twice.
					GetInstance();
				}

				FSLogger.Debug("PreviewManager Constructor Ref:" + referenceCount);
			}
		}

		/// <summary>
		/// Finalizes an instance of the <see cref="T:Tizen.TV.Service.CoBA.Core.PreviewManager"/> class.
		/// </summary>
		~PreviewManager()
		{
			// This runs on the finalizer thread whenever the collector reclaims a handle. It takes
			// the same lock as the constructor so the count cannot change while a new handle is
			// being created.
			lock (autolock)
			{
				referenceCount--;
				FSLogger.Debug("PreviewManager Destructor Ref:" + referenceCount);
				// Only the last handle to be finalized destroys the shared store and clears it. A
				// handle constructed afterwards builds a fresh one.
				if (referenceCount == 0)
				{
					singleton.Destroy();
					singleton = null;
				}
			}
		}

		/// <summary>
		/// Gets the instance.
		/// </summary>
		/// <returns>The instance.</returns>
		public static PreviewManager GetInstance()
		{
			if (instance == null)
			{
				// The object created here stays referenced by the static field, so its finalizer
				// cannot run while that field holds it. It therefore keeps one count alive.
				instance = new PreviewManager();
			}
			return instance;
		}

		/// <summary>
		/// Clear this instance.
		/// </summary>
		public static void Clear()
		{
			FSLogger.Debug("Clear");
			// These static members act on PreviewManagerST itself, so they do not depend on a
			// handle existing.
			PreviewManagerST.Clear();
		}

		/// <summary>
		/// Enables the sync.
		/// </summary>
		public static void EnableSync()
		{
			FSLogger.Debug("EnableSync");
			// The flag is static on PreviewManagerST, so switching sync affects every handle at
			// once.
			PreviewManagerST.ContentDBSync = true;
		}

		/// <summary>
		/// Disables the sync.
		/// </summary>
		public static void DisableSync()
		{
			FSLogger.Debug("DisableSync");
			PreviewManagerST.ContentDBSync = false;
		}

		/// <summary>
		/// Set the specified id, values and save.
		/// </summary>
		/// <param name="id">Identifier.</param>
		/// <param name="values">Values.</param>
		/// <param name="save">If set to <c>true</c> save.</param>
		public void Set(string id, string values, bool save)
		{
			FSLogger.Debug("id:" + id + ", values:" + values);
			// Instance calls take the shared store's own lock, so operations from different
			// handles on the store are serialized.
			lock (singleton.singletonLock)
			{
				singleton.Set(id, values, save);
			}
		}

		/// <summary>
		/// Get the specified id, key and value.
		/// </summary>
		/// <param name="id">Identifier.</param>
		/// <param name="key">Key.</param>
		/// <param name="value">Value.</param>
		public bool Get(string id, string key, ref string value)
		{
			lock (singleton.singletonLock)
			{
				return singleton.Get(id ,key ,ref value);
			}
		}

		/// <summary>
		/// Set the specified id, key, value and save.
		/// </summary>
		/// <param name="id">Identifier.</param>
		/// <param name="key">Key.</param>
		/// <param name="value">Value.</param>
		/// <param name="save">If set to <c>true</c> save.</param>
		public void Set(string id, string key, string value, bool save = false)
		{
			FSLogger.Debug("id:" + id + ", key:" + key + ", value:" + value);
			lock (singleton.singletonLock)
			{
				singleton.Set(id, key, value, save);
			}
		}

		/// <summary>
		/// Save this instance.
		/// </summary>
		public void Save()
		{
			FSLogger.Debug("Save");
			lock (singleton.singletonLock)
			{
				singleton.Save();
			}
		}

		/// <summary>
		/// Data the specified id.
		/// </summary>
		/// <returns>The data.</returns>
		/// <param name="id">Identifier.</param>
		public string Data(string id)
		{
			FSLogger.Debug("Data:" + id);
			lock (singleton.singletonLock)
			{
				return singleton.Data(id);
			}
		}

		/// <summary>
		/// Sets the childs.
		/// </summary>
		/// <returns><c>true</c>, if childs was set, <c>false</c> otherwise.</returns>
		/// <param name="id">Identifier.</param>
		/// <param name="childs">Childs.</param>
		/// <param name="save">If set to <c>true</c> save.</param>
		public bool SetChilds(string id, List<string> childs, bool save)
		{
			FSLogger.Debug("SetChlids:" + id);
			lock (singleton.singletonLock)
			{
				return singleton.SetChilds(id, childs, save);
			}
		}

		/// <summary>
		/// Childs the specified id.
		/// </summary>
		/// <returns>The childs.</returns>
		/// <param name="id">Identifier.</param>
		public string[] Childs(string id)
		{
			FSLogger.Debug("Childs:" + id);
			lock (singleton.singletonLock)
			{
				return singleton.Childs(id);
			}
		}

		/// <summary>
		/// Remove the specified id and save.
		/// </summary>
		/// <param name="id">Identifier.</param>
		/// <param name="save">If set to <c>true</c> save.</param>
		public void Remove(string id, bool save)
		{
			// The short overload always passes false for check.
			Remove(id, save, false);
		}

		/// <summary>
		/// Remove the specified id, save and check.
		/// </summary>
		/// <param name="id">Identifier.</param>
		/// <param name="save">If set to <c>true</c> save.</param>
		/// <param name="check">If set to <c>true</c> check.</param>
		public void Remove(string id, bool save, bool check)
		{
			FSLogger.Debug("Remove:" + id);
			lock (singleton.singletonLock)
			{
				singleton.Remove(id, save, check);
			}
		}

		/// <summary>
		/// Update the specified id.
		/// </summary>
		/// <param name="id">Identifier.</param>
		public void Update(string id)
		{
			FSLogger.Debug("API Update" + id);
			lock (singleton.singletonLock)
			{
				singleton.Update(id);
			}
		}

		/// <summary>
		/// Registers the content status listener.
		/// </summary>
		/// <param name="handler">Handler.</param>
		/// <param name="monitor">Monitor.</param>
		public void RegisterContentStatusListener(IContentStatusListener handler, string monitor)
		{
			// Unlike the data operations, this call is made without taking the store lock.
			singleton.RegisterContentStatusListener(handler, monitor);
		}

		/// <summary>
		/// Unregisters the content status listener.
		/// </summary>
		/// <param name="handler">Handler.</param>
		/// <param name="monitor">Monitor.</param>
		public void UnregisterContentStatusListener(IContentStatusListener handler, string monitor)
		{
			singleton.UnregisterContentStatusListener(handler, monitor);
		}

		/// <summary>
		/// Notify the specified id.
		/// </summary>
		/// <param name="id">Identifier.</param>
		public void Notify(string id)
		{
			singleton.Notify(id);
		}

		/// <summary>
		/// Prints the tree.
		/// </summary>
		public void PrintTree()
		{
			lock (singleton.singletonLock)
			{
				singleton.PrintTree();
			}
		}

		/// <summary>
		/// Keys this instance.
		/// </summary>
		/// <returns>The keys.</returns>
		public List<string> Keys()
		{
			lock (singleton.singletonLock)
			{
				return singleton.Keys();
			}
		}

		/// <summary>
		/// Finish this instance.
		/// </summary>
		public void Finish()
		{
			lock (singleton.singletonLock)
			{
				singleton.Finish();
			}
		}

		/// <summary>
		/// Sets the essential list.
		/// </summary>
		/// <param name="packageName">Package name.</param>
		public void SetEssentialList(string packageName)
		{
			lock (singleton.singletonLock)
			{
				singleton.SetEssentialList(packageName);
			}
		}

		/// <summary>
		/// Removes the essential list.
		/// </summary>
		/// <param name="packageName">Package name.</param>
		public void RemoveEssentialList(string packageName)
		{
			lock (singleton.singletonLock)
			{
				singleton.RemoveEssentialList(packageName);
			}
		}
	}
}
