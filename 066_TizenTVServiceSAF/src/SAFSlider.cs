/*
 * Slider whose current and loading values can follow named ViewModel properties. Each constructor
 * registers UpdateProperty with a new BindData store. BindProperty and UnBindProperty add or
 * remove entries keyed by the enum's integer value. UpdateProperty writes the bound int into
 * CurrentValue or LoadingValue, and an explicit Dispose frees the store before base disposal.
 */
using Tizen.TV.Service.SAF;
using Tizen.TV.NUI;
using Tizen.NUI;
namespace Tizen.TV.Service.SAF
{
    public class SAFSlider : Slider, IBinder
    {
        /// <summary>
        /// Min and Max mark the range ends and are rejected by UpdateProperty. Only values 0 and 1
        /// map to slider properties.
        /// </summary>
        public enum BindPropertyType
        {
            Min = -1,
            CUR_VALUE = 0,
            LOADING_VALUE = 1,
            Max = 2
        }
        private BindData bindData = null;

        public SAFSlider(string Type) : base(Type)
        {
            this.bindData = new BindData(UpdateProperty);
        }

        public SAFSlider() : base((Attributes)null)
        {
            this.bindData = new BindData(UpdateProperty);
        }

        public SAFSlider(Attributes Attrs) : base(Attrs)
        {
            this.bindData = new BindData(UpdateProperty);
        }

        /// <summary>
        /// Returns early once disposed. Only an explicit dispose releases bindData and sets it to
        /// null.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            SAFLogger.Log("SAFSlider dispose function in");
            if (disposed)
            {
                return;
            }

            if (type == DisposeTypes.Explicit)
            {
                this.bindData.Dispose();
                this.bindData = null;
            }

            base.Dispose(type);
            SAFLogger.Log("SAFSlider dispose function out");
        }
        /// <summary>
        /// 绑定ViewModel属性
        /// 绑定属性的名字指定绑定类型，调用方不用关注
        /// </summary>
        /// <param name="propertyType">要绑定的属性的类型</param>
        /// <param name="ViewModel"> 绑定的ViewModel</param>
        /// <param name="VMPropertyName">绑定到VM上的属性</param>
        public void BindProperty(BindPropertyType propertyType, ViewModelBase ViewModel, string VMPropertyName)
        {
            SAFLogger.Log("[SAFSlider.cs] srcPropertyName = " + propertyType + ",VM = " + ViewModel + ", binding VMPropertyName = " + VMPropertyName);
            // After an explicit dispose bindData is null. Here a fresh store, built without the
            // UpdateProperty callback, is created so AddBindData does not dereference null.
            if (this.bindData == null)
            {
                SAFLogger.Log("[SAFSlider.cs@BindProperty:bindData is null]");
                this.bindData = new BindData();
            }

            this.bindData.AddBindData((int)propertyType, ViewModel, VMPropertyName);
        }

        /// <summary>
        /// 解绑指定属性
        /// </summary>
        /// <param name="_propertyType">要解绑的属性</param>
        public void UnBindProperty(BindPropertyType _propertyType)
        {
            SAFLogger.Log("_propertyType = " + _propertyType);
            this.bindData.DelBindData((int)_propertyType);
        }

        /// <summary>
        /// 更新属性信息
        /// 当Vm上属性发送变化后，会更新属性
        /// </summary>
        /// <param name="bindType"></param>
        /// <param name="propertyInfo"></param>
        /// <param name="_VM"></param>
        public void UpdateProperty(int bindType, global::System.Reflection.PropertyInfo propertyInfo, ViewModelBase _VM)
        {
            BindPropertyType realType = (BindPropertyType)bindType;
            if ((realType.Equals(BindPropertyType.Max)) || (realType.Equals(BindPropertyType.Min)) || (propertyInfo == null))
            {
                return;
            }

            SAFLogger.Log("[SAFSlider.cs] binding,propertyInfo.GetValue['" + _VM + "'] = " + propertyInfo.GetValue(_VM, null));

            // For example, key 0 with a value of 30 sets CurrentValue to 30, and key 1 sets
            // LoadingValue instead.
            if (realType.Equals(BindPropertyType.CUR_VALUE))
            {
                CurrentValue = (int)propertyInfo.GetValue(_VM, null);
            }
            else if (realType.Equals(BindPropertyType.LOADING_VALUE))
            {
                LoadingValue = (int)propertyInfo.GetValue(_VM, null);
            }
            else
            {
                SAFLogger.Log("vmText is not Text either IconURL");
            }
        }
    }
}
