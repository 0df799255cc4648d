/*
 * Keeps a map from a widget's integer bind slot to a view-model property name, and forwards
 * view-model changes to one widget callback. AddBindData with a view model subscribes to that
 * model's PropertyChanged, records the slot and pushes the current value at once. Later,
 * onVMPropertyChanged turns each changed property name back into a slot through
 * GetBindSrcProperty. It then hands the callback that slot, the reflected PropertyInfo and the
 * view model. Only one view model is tracked per instance, and Dispose must run to remove the
 * subscription.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using System.ComponentModel;

namespace Tizen.TV.Service.SAF
{
    class BindData : IDisposable
    {
        /// <summary>
        /// The callback receives -1 as the slot when the property name is not in the map, and a
        /// null PropertyInfo when the view model has no property of that name. The widgets that use
        /// this class return early in both cases.
        /// </summary>
        public delegate void PropertyChangeHdl(int propertyType, PropertyInfo propertyInfo, ViewModelBase _vm);

        private Dictionary<int, string> bindListMap;
        /// <summary>
        /// This is the single view model this instance listens to. It is null until the first
        /// AddBindData that takes a model, and every slot is resolved against it.
        /// </summary>
        private ViewModelBase viewModel = null;
        /// <summary>
        /// This stays null with the parameterless constructor. Such an instance only keeps the map
        /// and never notifies anyone.
        /// </summary>
        PropertyChangeHdl onPropertyChangeCB = null;

        // implement class의 생성자에서 초기화 해줘야 한다.
        public BindData()
        {
            bindListMap = new Dictionary<int, string>();
        }

        public BindData(PropertyChangeHdl propertyChangeCB)
        {
            bindListMap = new Dictionary<int, string>();
            onPropertyChangeCB = propertyChangeCB;
        }

        // implement class의 dispose함수에서 호출해줘야 한다.
        public void Dispose()
        {
            // The map is cleared before unsubscribing. A second call repeats both steps, and
            // removing a handler that is no longer attached does nothing.
            clearBindData();
            if (viewModel != null)
            {
                viewModel.PropertyChanged -= onVMPropertyChanged;
            }
        }

        public void AddBindData(int propertyType, ViewModelBase vm, string _VMPropertyName)
        {
            // Switching to a different view model unsubscribes from the old one first, so one
            // instance never listens to two models. Slots bound earlier are then resolved against
            // the new model too.
            if (viewModel == null)
            {
                viewModel = vm;
                viewModel.PropertyChanged += onVMPropertyChanged;
            }
            else
            {
                if (!viewModel.Equals(vm))
                {
                    viewModel.PropertyChanged -= onVMPropertyChanged;
                    viewModel = vm;
                    viewModel.PropertyChanged += onVMPropertyChanged;
                }
            }
            SAFLogger.Log("propertyType = " + propertyType + ", _VMPropertyName = " + _VMPropertyName);

            // Binding a slot again replaces its name instead of throwing on a duplicate key.
            if (bindListMap.ContainsKey(propertyType)==true)
            {
                bindListMap.Remove(propertyType);
            }
            bindListMap.Add(propertyType, _VMPropertyName);

            // The first push resolves the slot from the name again. If two slots share this name,
            // the callback may receive the other slot instead of propertyType.
            updatePropertyField(_VMPropertyName, viewModel);
        }

        private void updatePropertyField(string VMPropertyName, ViewModelBase _viewModel)
        {
            int propertyType = -1;
            // An unbound name yields -1, which the widgets' enums define as Min.
            propertyType = GetBindSrcProperty(VMPropertyName);
            SAFLogger.Log("binding, propertyType =" + propertyType + ", VMPropertyName =" + VMPropertyName);

            //get data from bindCard
            Type type = _viewModel.GetType();
            PropertyInfo propertyInfo = null;

            // get property svalue of object by binding name (string)
            propertyInfo = type.GetRuntimeProperty(VMPropertyName);
            
            SAFLogger.Log("Invoke Callback that the widget set");
            // In both callers the parameter and the field hold the same object, so the callback
            // always receives the current view model.
            onPropertyChangeCB?.Invoke(propertyType,propertyInfo, viewModel);

        }
        
        /// <summary>
        /// This overload only records the slot. It neither subscribes nor pushes a value, so the
        /// caller must handle PropertyChanged itself, as SAFContentRow does.
        /// </summary>
        public void AddBindData(int propertyType, string _VMPropertyName)
        {
            SAFLogger.Log("[BindData.cs@addBindData] propertyType=" + propertyType + " and _VMPropertyName=" + _VMPropertyName);
            if (bindListMap.ContainsKey(propertyType) ==true)
            {
                bindListMap.Remove(propertyType);
            }
            bindListMap.Add(propertyType,_VMPropertyName);
        }

        private void onVMPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SAFLogger.Log("e.PropertyName = " + e.PropertyName);
            // Every PropertyChanged reaches the callback, including names that are not bound. In
            // that case the slot is -1.
            updatePropertyField(e.PropertyName, viewModel);
        }

        public bool IsBindType(int propertyType)
        {
            bool ret = false;
            if(bindListMap.ContainsKey(propertyType) == true)
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// This lets a caller that subscribes on its own filter out unbound names before resolving
        /// them.
        /// </summary>
        public bool IsBindProperty(string propertyName)
        {
            bool ret = false;
            if (bindListMap.ContainsValue(propertyName) == true)
            {
                ret = true;
            }
            return ret;
        }

        public int GetBindSrcProperty(string target)
        {
            int key = -1;

            // The loop does not stop at a match, so every entry is logged and the last match in
            // enumeration order wins when several slots share a name.
            foreach (KeyValuePair<int, string> item in bindListMap)
            {
                SAFLogger.Log(
                          "[BindData.cs@getBindSrcProperty] key = " + item.Key + ", value =" + item.Value);
                if (item.Value.Equals(target))
                {
                    SAFLogger.Log("[BindData.cs@getBindSrcProperty] target = " + target + "'s key =" + item.Key);
                    key = item.Key;
                }
            }
            if (key == -1)
            {
                SAFLogger.Log("[BindData.cs@getBindSrcProperty] This value is not bind into this widget");
            }
            return key;
        }

        /// <summary>
        /// Removing a slot keeps the view-model subscription. Later changes to that name then map
        /// to -1, or to another slot with the same name.
        /// </summary>
        public void DelBindData(int propertyType)
        {
            SAFLogger.Log("[BindData.cs@DelBindData] propertyType=" + propertyType);
            if (bindListMap.ContainsKey(propertyType))
            {
                bindListMap.Remove(propertyType);
            }
        }

        private void clearBindData()
        {
            bindListMap.Clear();
        }
    }
}
