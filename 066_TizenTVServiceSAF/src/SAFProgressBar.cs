/*
 * Progress bar whose current and buffer values can follow named ViewModel properties. Each
 * constructor creates a BindData holding UpdateProperty as its callback. BindProperty and
 * UnBindProperty register or remove a property under the integer value of a BindPropertyType.
 * UpdateProperty copies the bound property's value onto the bar, and an explicit Dispose releases
 * the binding store.
 */
using System;
using System.Reflection;
using Tizen.TV.NUI;
using Tizen.NUI;
using Tizen.NUI.Binding;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.Service.SAF
{
    public class SAFProgressBar : ProgressBar, IBinder
    {
        public SAFProgressBar(string style) : base(style)
        {
            this.bindData = new BindData(UpdateProperty);
        }

        public SAFProgressBar(ProgressBar.Attributes attrs = null) : base(attrs)
        {
            this.bindData = new BindData(UpdateProperty);
        }

        /// <summary>
        /// Returns at once if already disposed. Only an explicit dispose releases bindData, and it
        /// does so before base disposal.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            SAFLogger.Log("SAFProgressBar dispose function in");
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
            SAFLogger.Log("SAFProgressBar dispose function out");
        }
        /// <summary>
        /// Min and Max are bounds, not bindable targets. UpdateProperty ignores both.
        /// </summary>
        public enum BindPropertyType
        {
            Min = -1,
            CURRENT_VALUE = 0,
            BUFFER_VALUE = 1,
            Max = 2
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
            SAFLogger.Log("[SAFProgressBar.cs] srcPropertyName = " + _propertyType + ",VM = " + _VM + ", binding VMPropertyName = " + _VMPropertyName);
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
        /// The value is unboxed to uint, so the bound ViewModel property must hold a uint, or the
        /// cast throws. For example, bindType 1 with a value of 40 sets BufferValue to 40.
        /// </summary>
        public void UpdateProperty(int bindType, System.Reflection.PropertyInfo propertyInfo, ViewModelBase _VM)
        {
            BindPropertyType realType = (BindPropertyType)bindType;
            if ((realType.Equals(BindPropertyType.Min)) || (realType.Equals(BindPropertyType.Max)) || (propertyInfo == null))
            {
                return;
            }

            uint newValue = (uint)propertyInfo.GetValue(_VM, null);
            SAFLogger.Log("[SAFProgressBar.cs] binding,propertyInfo.GetValue['" + _VM + "'] = " + newValue);

            if (realType.Equals(BindPropertyType.CURRENT_VALUE))
            {
                CurrentValue = newValue;
            }

            if (realType.Equals(BindPropertyType.BUFFER_VALUE))
            {
                BufferValue = newValue;
            }
        }
    }
}
