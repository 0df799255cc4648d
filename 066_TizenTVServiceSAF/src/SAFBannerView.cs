/*
 * Wraps BannerView so that a view-model list property can fill the banner. BindProperty hands the
 * slot, view model and property name to BindData, which calls UpdateProperty at once and again on
 * every PropertyChanged. UpdateProperty copies a List<object> value into the banner's bridge,
 * resets focus to the first item and then runs the command set by BindUpdateCommand.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Accessibility;
using Tizen.TV.NUI;

namespace Tizen.TV.Service.SAF
{
    public class SAFBannerView : BannerView, IBinder
    {
        /// <summary>
        /// Min and Max bound the valid slots. A -1 from BindData arrives as Min and is rejected in
        /// UpdateProperty.
        /// </summary>
        public enum BindPropertyType
        {
            Min = -1,
            DATA_LIST,
            Max,
        }
        BindData bindData = null;
        DelegateCommand updateCallBack = null;

        public SAFBannerView(string style)
        : base(style)
        {
            // BindData gets UpdateProperty as its callback, so binding needs no further wiring.
            bindData = new BindData(this.UpdateProperty);
        }

        public SAFBannerView(BannerView.Attributes attrs)
        : base(attrs)
        {
            bindData = new BindData(this.UpdateProperty);
        }

        protected override void Dispose(DisposeTypes type)
        {
            SAFLogger.Log("SAFBannerView dispose function in");

            if (this.disposed)
            {
                return;
            }


            // Only explicit disposal releases the BindData and its view-model subscription. After
            // that the field is null, so BindProperty and UnBindProperty must not be called again.
            if (type == DisposeTypes.Explicit)
            {
                bindData.Dispose();
                bindData = null;
            }

            base.Dispose(type);

            SAFLogger.Log("SAFBannerView dispose function out");
        }


        public void BindUpdateCommand(DelegateCommand cmd)
        {
            // The command is optional. It is stored here and run after each successful list
            // refresh.
            updateCallBack = cmd;
        }

        public void BindProperty(BindPropertyType _propertyType, ViewModelBase viewModelBase, string _VMPropertyName)
        {

            SAFLogger.Log("[SAFBannerView.cs] srcPropertyName = " + _propertyType + ",VM = " + viewModelBase + ", binding VMPropertyName = " + _VMPropertyName);
            bindData.AddBindData((int)_propertyType, viewModelBase, _VMPropertyName);
        }

        public void UnBindProperty(BindPropertyType _propertyType)
        {
            SAFLogger.Log("_propertyType = " + _propertyType);
            bindData.DelBindData((int)_propertyType);
        }

        public void UpdateProperty(int bindType, PropertyInfo propertyInfo, ViewModelBase _VM)
        {

            BindPropertyType propertyType = (BindPropertyType)bindType;
            if((propertyType.Equals(BindPropertyType.Max)) || (propertyType.Equals(BindPropertyType.Min)) || (propertyInfo == null) )
            {
                return;
            }
            SAFLogger.Log("[SAFBannerView.cs] binding, propertyInfo.BindPropertyType = " + propertyInfo.PropertyType.ToString());
            SAFLogger.Log("[SAFBannerView.cs] binding, typeof(List<object>) = " + typeof(List<object>));

            if (propertyType.Equals(BindPropertyType.DATA_LIST))
            {
                // The declared property type must be exactly List<object>. A List<string> or any
                // other collection type is ignored.
                if (propertyInfo.PropertyType.Equals(typeof(List<object>)))
                {
                    List<object> dataList = (List<object>)propertyInfo.GetValue(_VM, null);

                    // A null list returns before the bridge is touched, so the current banner
                    // items stay.
                    if (dataList == null)
                    {
                        return;
                    }

                     // The items are copied so the bridge does not hold the view model's own list
                     // instance.
                     List<object> bannerItemList = new List<object>();
                    foreach (object item in dataList)
                    {
                        SAFLogger.Log("[SAFBannerView.cs] updateProperty foreach");
                        bannerItemList.Add(item);
                    }

                    SAFLogger.Log("[SAFBannerView.cs] updateProperty this.NumOfItem = " + this.NumOfItem);
                    SAFLogger.Log("[SAFBannerView.cs] updateProperty this.GetBridge()?.GetCount() = " + this.GetBridge()?.GetCount());
                    // The current items are removed from index 0 using NumOfItem before AddAll
                    // appends the copy. A null bridge skips both calls, but the focus reset and
                    // the command still run.
                    this.GetBridge()?.Remove(0, this.NumOfItem);
                    this.GetBridge()?.AddAll(bannerItemList);
                    this.FocusItemIndex = 0;
                    // The command runs with null sender and arguments after every refresh that
                    // reaches this point.
                    updateCallBack?.Execute(null, null);
                    SAFLogger.Log("[SAFBannerView.cs] updateProperty updateCallBack END");
                }


            }
        }
    }
}
