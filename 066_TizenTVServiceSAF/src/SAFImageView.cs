/*
 * Image view whose image URL can follow a view model property. BindProperty records a property
 * type, view model and property name in a BindData instance. The constructors hand UpdateProperty
 * to BindData as its callback, and UpdateProperty reads the named property by reflection and
 * assigns it to ResourceUrl. Explicit disposal releases the BindData before the base view is
 * disposed.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using System;
using System.Reflection;
using System.Linq;

namespace Tizen.TV.Service.SAF
{
    /// <summary>
    /// SAF IMAGE VIEW
    /// </summary>
    public class SAFImageView : ImageView, IBinder
    {

        /// <summary>
        /// BindDataのインスタンス
        /// </summary>
        private BindData bindData = null;

        /// <summary>
        /// SAFImageView
        /// </summary>
        public SAFImageView(string url) : base(url)
        {
            // Passing UpdateProperty here lets BindData push view model values into this view.
            bindData = new BindData(UpdateProperty);
        }

        /// <summary>
        /// SAFImageView
        /// </summary>
        public SAFImageView() : base()
        {
            bindData = new BindData(UpdateProperty);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="type"></param>
        protected override void Dispose(DisposeTypes type)
        {
            // Returns early once the base view reports itself disposed, so bindData is not
            // released a second time.
            if (disposed)
            {
                return;
            }
            // bindData is released and cleared only on explicit disposal, and is left untouched on
            // implicit disposal.
            if (type == DisposeTypes.Explicit)
            {
                bindData.Dispose();
                bindData = null;
            }
            base.Dispose(type);
        }

        /// <summary>
        /// 指定されたタイプのプロパティをビューモデルのプロパティにバインドします。
        /// </summary>
        /// <param name="propertyType">プロパティ</param>
        /// <param name="ViewModel">バインドする ビューモデル </param>
        /// <param name="VMPropertyName">バインドする ビューモデル プロパティ</param>
        public void BindProperty(BindPropertyType propertyType, ViewModelBase ViewModel, string VMPropertyName)
        {
            SAFLogger.Log("[SAFImageView.cs] srcPropertyName = " + propertyType + ",VM = " + ViewModel + ", binding VMPropertyName = " + VMPropertyName);

            // bindData is null after explicit disposal, and is then recreated with the
            // parameterless constructor, which is given no UpdateProperty callback.
            if (bindData == null)
            {
                SAFLogger.Log("[SAFImageView.cs@BindProperty:bindData is null]");
                bindData = new BindData();
            }
            // The enum is stored as its int value, so IMAGE_URL is recorded as 0, and
            // UpdateProperty casts it back.
            bindData.AddBindData((int)propertyType, ViewModel, VMPropertyName);
        }

        /// <summary>
        /// 指定されたタイプのプロパティをバインド解除します。
        /// </summary>
        /// <param name="_propertyType">プロパティ</param>
        public void UnBindProperty(BindPropertyType _propertyType)
        {
            SAFLogger.Log("_propertyType = " + _propertyType);
            // Uses the same int key as BindProperty, so unbinding IMAGE_URL removes the entry
            // stored under 0.
            bindData.DelBindData((int)_propertyType);
        }

        /// <summary>
        /// ビューモデルの値に更新
        /// </summary>
        /// <param name="bindType"></param>
        /// <param name="propertyInfo"></param>
        /// <param name="_VM">ビューモデル。</param>
        public void UpdateProperty(int bindType, PropertyInfo propertyInfo, ViewModelBase _VM)
        {
            BindPropertyType property = (BindPropertyType)bindType;
            // Min (-1) and Max (1) only bound the enum range and are not bindable properties, and
            // a null propertyInfo leaves nothing to read.
            if ((property.Equals(BindPropertyType.Min)) ||
                (property.Equals(BindPropertyType.Max)) ||
                propertyInfo == null)
            {
                return;
            }

            if (property.Equals(BindPropertyType.IMAGE_URL))
            {
                // A null view model value yields a null ResourceUrl through the null-conditional
                // call instead of throwing.
                ResourceUrl = propertyInfo.GetValue(_VM, null)?.ToString();
            }
            else
            {
                SAFLogger.Log("vmText is not Text either IconURL");
            }
        }

        /// <summary>
        /// BindPropertyType
        /// </summary>
        public enum BindPropertyType
        {
            /// <summary>
            /// Min
            /// </summary>
            Min = -1,

            /// <summary>
            /// IMAGE URL
            /// </summary>
            IMAGE_URL,

            /// <summary>
            /// Max
            /// </summary>
            Max,
        }
    };
}
