/*
 * Builds the UI JSON for one LiveTV function item from its parameter. It chooses the title and
 * function name, and copies the enabled state when the owning component is a web-app function.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    class FunctionElement : Element
    {
        LiveTVParameter param;

        public FunctionElement(Entity parent, LiveTVParameter param)
            : base(parent)
        {
            this.param = param;
        }

        public override void Update()
        {
            UIDataFunction uiData = new UIDataFunction();

            // Option is shown as RelatedMenu when the digital country code is BRA. In any other
            // country, or for other functions, the function's own name is used for both the text
            // lookup and func_name.
            if (param.Function.ToString() == ParamFunction.Option.ToString() &&
                LiveTVUtil.GetDigitalCountryCode() == (int)FSConfigAdapter.DigitalCountryCode.BRA)
            {
                var relatedMenu = "RelatedMenu";
                uiData.title = ResourceFunction.GetFunctionText(relatedMenu);
                uiData.func_name = relatedMenu;
            }
            else 
            {
                uiData.title = ResourceFunction.GetFunctionText(param.Function.ToString());
                uiData.func_name = param.Function.ToString();
            }
            
            if(Parent is CompFunctionWebApp)
            {
                uiData.enabled = ((CompFunctionWebApp)Parent).enabled;
            }

            UIJson = ResourceFunction.GenerateFunction(uiData);
        }
    }
}
