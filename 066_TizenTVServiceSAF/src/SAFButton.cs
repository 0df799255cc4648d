/*
 * Extends Button with two hooks from a view model: a click command run on the Return key, and
 * property bindings for text, icon URL and tooltip. Each constructor subscribes onKeyEvent and
 * builds a BindData whose callback is UpdateProperty. BindProperty then pushes the current value
 * at once and again whenever the view model raises PropertyChanged. Dispose removes the key
 * handler on every path, and releases the binding only on explicit disposal.
 */
using System;
using System.Reflection;
using Tizen.NUI;
using Tizen.TV.NUI;
using Tizen.NUI.BaseComponents;
using static Tizen.NUI.BaseComponents.View;

namespace Tizen.TV.Service.SAF
{
    public class SAFButton:Button, IBinder
    {
        /// <summary>
        /// The enum values are the integer slots stored in BindData. Min and Max are sentinels that
        /// UpdateProperty rejects.
        /// </summary>
        public enum BindPropertyType
        {
            Min = -1,
            TEXT,
            ICON_URL,
            TOOLTIPS_TEXT,
            Max,
        };
        private BindData bindData = null;
        string ttsText = null;
        /// <summary>
        /// This stays null until BindCommand is called. Until then, Return only logs.
        /// </summary>
        private DelegateCommand ClickCommand { get; set; }

        public SAFButton(string Type)
       : base(Type)
        {
            //VM default binding
            KeyEvent += onKeyEvent;
            bindData = new BindData(this.UpdateProperty);
        }

        public SAFButton()
       : base((Attributes)null)
        {
            //VM default binding
            KeyEvent += onKeyEvent;
            bindData = new BindData(this.UpdateProperty);
        }

        public string TtsText
        {
            get { return ttsText; }
            set { ttsText = value; }

        }
        public SAFButton(Attributes Attrs)
        : base(Attrs)
        {
            //VM default binding
            KeyEvent += onKeyEvent;
            bindData = new BindData(this.UpdateProperty);
        }

        protected override void Dispose(DisposeTypes type)
        {
            SAFLogger.Log("SAFButton dispose function in");
            if (disposed)
            {
                return;
            }
            // BindData is released only on explicit disposal, and the null check makes a repeated
            // explicit call skip it.
            if (type == DisposeTypes.Explicit)
            {
                if (bindData != null)
                {
                    bindData.Dispose();
                    bindData = null;
                }
            }

            // The key handler is removed on every disposal path, not only on explicit ones.
            KeyEvent -= this.onKeyEvent;
            base.Dispose(type);

            SAFLogger.Log("SAFButton dispose function out");
        }

        private bool onKeyEvent(object sender, KeyEventArgs e)
        {
            Button obj = sender as Button;

            // Only a key-down Return runs the command. Other keys and all key-up events fall
            // through.
            if (e.Key.State == Key.StateType.Down)
            {
                SAFFocusMgr focusMgr = SAFFocusMgr.GetInstance();
                object Image = null;

                switch (e.Key.KeyPressedName)
                {
                    case "Return":
                        // Image is always null here, so the command arguments carry the key event
                        // and no image.
                        CommandEventArgs CmdArgs = new CommandEventArgs(e, Image);
                        if (ClickCommand != null)
                        {
                            ClickCommand.Execute(sender, CmdArgs);
                        }
                        else
                        {
                            SAFLogger.Log("[SAFButton.cs@init]clickcommand is null, do nothing");
                        }
                        break;

                    default:
                        break;
                }

            }

            // The result is false even after the command runs, so the key is not consumed and
            // other handlers still see Return.
            return false;
        }
        /// <summary>
        /// External button event command binding
        /// </summary>
        /// <param name="cmd">External command to execute</param>
        public void BindCommand(DelegateCommand cmd)
        {
            ClickCommand = cmd;
        }

        /***
         * binding 에 대한 인터페이스 충족
         */

        // MVVM의 VM객체와 바인딩할 함수, 실행시 ViewModel에서  뷰 화면으로 변경이 일어난는 로직을 수행함
        public void BindProperty(BindPropertyType propertyType, ViewModelBase ViewModel, string VMPropertyName)
        {
            SAFLogger.Log("[SAFButton.cs] srcPropertyName = " + propertyType + ",VM = " + ViewModel + ", binding VMPropertyName = " + VMPropertyName);
            // The view model given here replaces any earlier one for every slot of this button,
            // because BindData tracks a single model.
            bindData.AddBindData((int)propertyType, ViewModel, VMPropertyName);
        }

        public void UnBindProperty(BindPropertyType _propertyType)
        {
            SAFLogger.Log("_propertyType = " + _propertyType);
            // Only the slot is forgotten. The view-model subscription held by BindData stays in
            // place.
            bindData.DelBindData((int)_propertyType);
        }
        /**
          * callback for updating property
          */
        // ViewModel에서 데이터 객체가 변경되어 호출되는 함수 Deletgate에 등록되어 하면 됨.

        public void UpdateProperty(int bindType, PropertyInfo propertyInfo, ViewModelBase _viewModel)
        {
            BindPropertyType propertyType = (BindPropertyType)bindType;
            SAFLogger.Log("bindType = " + bindType + ",propertyType = " + propertyType);
            //Valid check
            if ((propertyType.Equals(BindPropertyType.Min)) || (propertyType.Equals(BindPropertyType.Max)) || (propertyInfo == null))
            {
                SAFLogger.Log("bindType or propertyInfo is null, return");
                return;
            }
            if (propertyType.Equals(BindPropertyType.TEXT))
            {
                // A null property value becomes the empty string, so the text is cleared rather
                // than left unchanged.
                base.Text = propertyInfo.GetValue(_viewModel, null)?.ToString() ?? string.Empty;
            }
            else if (propertyType.Equals(BindPropertyType.ICON_URL))
            {
                // As with Text, a null value clears the icon URL to the empty string.
                base.IconURL = propertyInfo.GetValue(_viewModel, null)?.ToString() ?? string.Empty;
            }
            else if (propertyType.Equals(BindPropertyType.TOOLTIPS_TEXT))
            {
                // if string value is not empty. set to setTooltipsText
                string tooltipText = propertyInfo.GetValue(_viewModel, null)?.ToString() ?? string.Empty;
                // An empty tooltip is skipped, so binding can never clear a tooltip once one is
                // set.
                if (string.Empty.Equals(tooltipText) == false)
                {
                    base.TooltipsText = tooltipText;
                }
            }
            else
            {
                SAFLogger.Log("vmText is not Text either IconURL");
            }
        }

    }
}
