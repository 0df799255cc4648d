/*
 * Builds the search screen's empty-state layer. It is a component holding one element that is not
 * focusable. On each update, that element picks the empty-state UI JSON from ResourceSearch. The
 * choice depends on network connectivity and on the configured start country code. A second
 * element type always returns the recent-preview layer JSON.
 */
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Common = Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Search
{
    public sealed class CompSearchEmpty : Component
    {
        public static readonly string CLASS_ID = "s/search.layer.empty";

        /// <summary>
        /// Elements holds exactly one entry, and CurrentElement points at it, so the layer has a
        /// single fixed child.
        /// </summary>
        public CompSearchEmpty(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            Elements = new Element[1]{
                new EmptyElement(this)
            };
            CurrentElement = Elements[0];
        }
        ~CompSearchEmpty()
        {
            Common.FSLogger.Debug("CompSearchEmpty Destructor");
        }

        /// <summary>
        /// Factory with the same parameters as the constructor; each call creates a new instance.
        /// </summary>
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSearchEmpty(parent, instanceId);
        }
    }

    internal sealed class EmptyElement : Element
    {
        public EmptyElement(Entity parent) : base(parent, null)
        {
            // Not focusable, so focus movement does not land on the empty-state message.
            Focusable = false;
        }

        public override void Update()
        {
            bool isNetworkConnected = Common.FSNetworkUtil.FlagNetworkConnected();
            // When offline, the network-error JSON is used and the country code is never read.
            if (isNetworkConnected)
            {
                var mcc = "";
                Common.FSConfigAdapter.GetInstance().GetConfigStr(Common.FSConfigAdapter.StrKey.START_COUNTRY_CODE, out mcc);
                Common.FSLogger.Debug("FlagNetworkConnected countryCode : " + mcc);
                // The eight listed codes get the plain no-result message and IN gets the
                // discontinuing variant. Any other code, such as "JP", falls to the default
                // beginning variant.
                switch (mcc)
                {
                    case "US":
                    case "GU":
                    case "KR":
                    case "ES":
                    case "FR":
                    case "GB":
                    case "IT":
                    case "DE":
	                    UIJson = ResourceSearch.Data(ResourceSearch.EmptyType.NO_RESULT);
                        break;
                    case "IN":
	                    UIJson = ResourceSearch.Data(ResourceSearch.EmptyType.UAVA_DISCONTINUING);
                        break;
                    default:
	                    UIJson = ResourceSearch.Data(ResourceSearch.EmptyType.UAVA_BEGINNING);
                        break;
                }
            }
            else
            {
                Common.FSLogger.Debug("FlagNetworkConnected false");
                UIJson = ResourceSearch.Data(ResourceSearch.EmptyType.NET_ERROR);
            }
        }
    }

    internal sealed class SearchEmptyLayerElement : Element
    {
        public SearchEmptyLayerElement(Entity parent) : base(parent, null)
        {
        }

        public override void Update()
        {
            UIJson = ResourceSearch.Data(ResourceSearch.UIType.RecentPreviewLayer, 0);
        }
    }
}
