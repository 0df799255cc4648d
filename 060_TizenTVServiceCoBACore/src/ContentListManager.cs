/*
 * Inserts and removes components under the component with id "s/terra.layer". That component is
 * looked up through AppListManager and cached in compTerraLayer until ClearTerraLayer drops it.
 * Both public methods assert that they run on the main thread reported by BPIFactory, then resolve
 * the layer again if needed. When no layer is found they do nothing, and InsertComponent returns
 * null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    /// @class ContentListManager
    /// @brief Content List Manager Class.
    /// @details This class provides management functions for the contents list.
    public class ContentListManager : Singleton<ContentListManager>
    {
        private Component compTerraLayer = null;

        private ContentListManager()
        {
            GetTerraLayer();
        }

        private void GetTerraLayer()
        {
            if (compTerraLayer == null)
            {
                List<Component> comps = new List<Component>();
                // Takes the first component returned, or null if there is none; a null result is
                // looked up again on the next call.
                AppListManager.GetInstance().GetComponents("s/terra.layer", ref comps, 1, 1);
                compTerraLayer = comps.FirstOrDefault<Component>();
            }
        }

        private void CheckMainThread()
        {
            FSLogger.Assert(Thread.CurrentThread.ManagedThreadId == BPIFactory.GetInstance().MainThreadID());
        }

        internal void ClearTerraLayer()
        {
            FSLogger.Debug("ClearTerraLayer");
            // Forces the next InsertComponent or RemoveComponent to look the layer up again.
            compTerraLayer = null;
        }

        public Component InsertComponent(string previous, string id)
        {
            using (var checkTime = new CheckTime($"InsertComponent {id} / prev = {previous}"))
            {
                CheckMainThread();
                GetTerraLayer();
                Component compIns = null;
                if (compTerraLayer != null)
                {
                    compIns = ComponentManager.GetInstance().Instance(id, compTerraLayer);
                    if (compIns == null)
                    {
                        throw new Exception(id + " component is not exist in ComponentManager");
                    }
                    else
                    {
                        // With no previous id the new component goes to the front; otherwise it
                        // goes right after previous. Example: the list [A, B, C] with previous "B"
                        // gives index 1, indexNew 2, and the list [A, B, X, C].
                        int indexNew = 0;
                        Component compPrev = null;
                        if (!string.IsNullOrEmpty(previous))
                        {
                            int index = compTerraLayer.m_control.listComponent.FindIndex(_comp => _comp.ID == previous);
                            FSLogger.Debug($"previousIndex:{index}");
                            if (index == -1)
                            {
                                throw new Exception("previousIndex should not -1");
                            }
                            else
                            {
                                compPrev = compTerraLayer.m_control.listComponent[index];
                                indexNew = index + 1;
                            }
                        }
                        // The component is run with its predecessor (null at the front) before it
                        // is placed in the list and its elements and item are updated.
                        compIns.Run(compPrev);
                        compTerraLayer.m_control.listComponent.Insert(indexNew, compIns);
                        compIns.UpdateElements();
                        compIns.UpdateItem();
                    }
                }
                return compIns;
            }
        }

        public void RemoveComponent(string id)
        {
            using (var checkTime = new CheckTime($"RemoveComponent {id}"))
            {
                CheckMainThread();
                GetTerraLayer();
                if (compTerraLayer != null)
                {
                    Component compRemove = compTerraLayer.Child(id);
                    // An unknown id gives a null compRemove, which skips RemoveChild and passes
                    // null to RemoveItem.
                    compRemove?.Parent.RemoveChild(compRemove);
                    BPIFactory.GetInstance().RemoveItem(compRemove?.Node);
                }
            }
        }
    }
}
