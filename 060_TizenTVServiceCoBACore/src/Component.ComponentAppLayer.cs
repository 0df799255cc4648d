/*
 * Defines a base app-layer component whose management operations (reload, add, remove, rename,
 * move, count, insert) are all virtual defaults that do nothing or return false, zero or null, so
 * a subclass overrides only what it supports.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    public class ComponentAppLayerBase : Component
    {
        public static readonly string CLASS_ID = "s/app.layer";

        public ComponentAppLayerBase(Component parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
        }

        public virtual void ReloadSmartHub(bool force = false)
        {

        }

        public virtual bool AddComponent(string id, bool move, object userdata)
        {
            return false;
        }

        public virtual void RemoveComponent(string id)
        {

        }

        public virtual void RenameComponent(string oldname, string newname)
        {

        }

        public virtual void MoveComponent(int from, int to)
        {

        }

        public virtual int LauncherTileCount()
        {
            return 0;
        }

        /// <summary>
        /// Default returns null, so a caller holding only the base type gets no inserted component
        /// back.
        /// </summary>
        public virtual Component InsertComponent(string previous, string id, bool move, object userdata)
        {
            return null;
        }
    }
}
