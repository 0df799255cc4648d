/*
 * A NUI tooltip whose text can follow a view-model property. Every constructor creates a BindData
 * and hands it UpdateProperty as its change callback. BindProperty registers a bind type and
 * property name with that BindData. UpdateProperty reads the property by reflection and, for TEXT,
 * sets Text. An explicit Dispose releases the BindData.
 */
using System;
namespace Tizen.TV.Service.SAF
{
    public class SAFTooptip : NUI.Tooltip, IBinder
    {
        /// <summary>
        /// Min and Max only bound the range, and UpdateProperty ignores both, so TEXT is the only
        /// type that changes anything.
        /// </summary>
        public enum BindPropertyType
        {
            Min = -1,
            TEXT = 0,
            Max
        }
        private DelegateCommand ClickCommand { set; get; }
        private BindData bindData = null;

        public SAFTooptip(string Text)
            :base(Text)
        {
            bindData = new BindData(new BindData.PropertyChangeHdl(UpdateProperty));
        }

        public SAFTooptip()
            :base((Attributes)null)
        {
            bindData = new BindData(new BindData.PropertyChangeHdl(UpdateProperty));
        }

        public SAFTooptip(Attributes Attrs)
            :base(Attrs)
        {
            bindData = new BindData(new BindData.PropertyChangeHdl(UpdateProperty));
        }

        protected override void Dispose(Tizen.NUI.DisposeTypes type)
        {
            SAFLogger.Log("SAFTooptip dispose function in");
            // Once disposed, the call returns early without touching bindData.
            if (this.disposed)
            {
                return;
            }
            // Only an explicit dispose releases bindData, and other dispose types leave it as is.
            if (type == Tizen.NUI.DisposeTypes.Explicit)
            {
                // Called by User
                // Release your own managed resources here.
                bindData.Dispose();
                bindData = null;
            }
            base.Dispose(type);
            SAFLogger.Log("SAFTooptip dispose function out");
        }
        public void BindProperty(BindPropertyType propertyType, ViewModelBase VM, string VMPropertyName)
        {
            SAFLogger.Log("[SAFTooptip.cs] srcPropertyName = " + propertyType + ",VM = " + VM + ", binding VMPropertyName = " + VMPropertyName);
            // The enum is stored as its int value, which UpdateProperty later casts back.
            bindData.AddBindData((int)propertyType, VM, VMPropertyName);
        }

        public void UnBindProperty(BindPropertyType _propertyType)
        {
            SAFLogger.Log("_propertyType = " + _propertyType);
            bindData.DelBindData((int)_propertyType);
        }

        public void UpdateProperty(int bindType, global::System.Reflection.PropertyInfo propertyInfo, ViewModelBase _VM)
        {
            BindPropertyType _takeType = (BindPropertyType)bindType;
            // A null propertyInfo would make the GetValue calls below throw, so the method returns
            // before logging.
            if (_takeType.Equals(BindPropertyType.Max) || _takeType.Equals(BindPropertyType.Min) || propertyInfo == null)
            {
                return;
            }
            SAFLogger.Log("[SAFButton.cs] binding,propertyInfo.GetValue['" + _VM + "'] = " + propertyInfo.GetValue(_VM, null));
            if (_takeType.Equals(BindPropertyType.TEXT))
            {
                // A null property value yields an empty string, which clears the tooltip text.
                Text = Convert.ToString(propertyInfo.GetValue(_VM, null));
            }
            else
            {
                // Reached for any other int, for example 5, because the cast to BindPropertyType
                // does not check the range.
                SAFLogger.Log("the bind data is not tooltip text");
            }
        }
    }
}
