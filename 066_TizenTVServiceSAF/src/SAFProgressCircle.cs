/*
 * Progress circle whose current value can follow a named ViewModel property. The constructors
 * attach UpdateProperty to a new BindData store. BindProperty and UnBindProperty key entries by
 * the enum's integer value. UpdateProperty copies a uint from the ViewModel into CurrentValue, and
 * an explicit Dispose releases the store before the base disposes.
 */
using Tizen.TV.NUI;
using Tizen.NUI;

namespace Tizen.TV.Service.SAF
{
    public class SAFProgressCircle : ProgressCircle, IBinder
    {
        public SAFProgressCircle(string style) : base(style)
        {
            this.bindData = new BindData(UpdateProperty);
        }

        public SAFProgressCircle(ProgressCircle.Attributes attrs = null) : base(attrs)
        {
            this.bindData = new BindData(UpdateProperty);
        }

        /// <summary>
        /// Skips everything if already disposed. Only an explicit dispose frees bindData.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            SAFLogger.Log("SAFProgressCircle dispose function in");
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
            SAFLogger.Log("SAFProgressCircle dispose function out");
        }
        /// <summary>
        /// Max takes the implicit value 1. Min (-1) and Max only bound the one real target,
        /// CURRENT_VALUE.
        /// </summary>
        public enum BindPropertyType
		{
			Min = -1,
            CURRENT_VALUE = 0,
			Max
		}
        private BindData bindData = null;

        /// <summary>
        /// 绑定ViewModel属性
        /// 绑定属性的名字指定绑定类型，调用方不用关注
        /// </summary>
        /// <param name="_propertyType">要绑定的属性的类型</param>
        /// <param name="_VM"> 绑定的ViewModel</param>
        /// <param name="_VMPropertyName">绑定到VM上的属性</param>
        public void BindProperty(BindPropertyType _propertyType, ViewModelBase _VM, string _VMPropertyName)
        {
            SAFLogger.Log("[SAFProgressCircle.cs] srcPropertyName = " + _propertyType + ",VM = " + _VM + ", binding VMPropertyName = " + _VMPropertyName);
            this.bindData.AddBindData((int)_propertyType, _VM, _VMPropertyName);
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
        /// Keys -1 and 1 and a null propertyInfo return early. The property value must be a boxed
        /// uint, or the unboxing cast throws. For example, key 0 with a value of 75 sets
        /// CurrentValue to 75.
        /// </summary>
        public void UpdateProperty(int bindType, global::System.Reflection.PropertyInfo propertyInfo, ViewModelBase _VM)
        {
            BindPropertyType realType = (BindPropertyType)bindType;
            if ((realType.Equals(BindPropertyType.Min)) || (realType.Equals(BindPropertyType.Max)) || (propertyInfo == null))
            {
                return;
            }

            uint newValue = (uint)propertyInfo.GetValue(_VM, null);
            SAFLogger.Log("[SAFProgressCircle.cs] binding,propertyInfo.GetValue['" + _VM + "'] = " + newValue);

            if (realType.Equals(BindPropertyType.CURRENT_VALUE))
            {
                CurrentValue = newValue;
            }
        }
    }
}
