/*
 * Holds the list of banner items shown by the banner view and refreshes it from ad responses. The
 * constructor subscribes to the ADWrapper's ADEvent, so a successful request hands the response
 * JSON to Parse and a failed one calls Parse(null); Fetch only starts the request. Parse turns
 * each JSON element into a BannerModel, replaces DataList through SetProperty and then raises
 * UpdateBannerEvent, which the view uses to rebuild its items. Before any response arrives, the
 * list holds a single item with the default image URL.
 */
using LitJson;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Tizen.NUI.Constants;
using Tizen.TV.NUI;

namespace Tizen.TV.Service.SAF
{
    public class BannerViewModel : ViewModelBase
    {
        public delegate void BannerVMDelegate();

        /// <summary>
        /// The constructor attaches an empty private handler here, so the Invoke in Parse has a
        /// target unless a caller assigns the field outright.
        /// </summary>
        public BannerVMDelegate UpdateBannerEvent = null;

        private ADWrapper adWrapper;

        List<object> dataList = new List<object>();

        private string defaultImageUrl;

        public List<object> DataList
        {
            get { return dataList; }
            set { SetProperty(ref dataList, value); }
        }

        /// <summary>
        /// Seeds the list with one default-image item so the banner has something to show before
        /// the first ad response; an empty defaultImageUrl gives that item an empty URL.
        /// </summary>
        public BannerViewModel(ADWrapper adWrapper, string defaultImageUrl="") : base(null)
        {
            this.UpdateBannerEvent += _onUpdateBannerEvent;
            this.adWrapper = adWrapper;
            this.adWrapper.ADEvent += OnADEvent;
            this.defaultImageUrl = defaultImageUrl;

            BannerModel defaultModel = new BannerModel();
            defaultModel.imageurl = this.defaultImageUrl;
            dataList.Add(defaultModel);
        }

        /// <summary>
        /// callback to updated from banner view
        /// </summary>
        private void _onUpdateBannerEvent()
        {
        }

        public void Fetch()
        {
            this.adWrapper.RequestAD();
        }

        /// <summary>
        /// Parse data by adid
        /// </summary>
        public void Parse(JsonData jData = null)
        {
            SAFLogger.Log("");
            // Empties the current list instance before the new one replaces it, so any code still
            // holding the old instance sees it empty.
            this.dataList.Clear();
            List<object> list = new List<object>();
            // Null input, as sent on RequestADFail, yields exactly one default item, while a JSON
            // array with no elements yields an empty list.
            if(jData == null)
            {
                BannerModel defaultModel = new BannerModel();                
                defaultModel.imageurl = this.defaultImageUrl;
                list.Add(defaultModel);
            }
            else
            {
                foreach (JsonData obj in jData)
                {
                    BannerModel item = new BannerModel();
                    // LitJson's indexer throws for a key that is absent. Only imageurl and
                    // rotationInterval are checked with ContainsKey, so adid and cid must be present,
                    // even if their value is null.
                    if (obj["adid"] != null)
                    {
                        item.adid = obj["adid"].ToString();
                    }
                    if (obj["cid"] != null)
                    {
                        item.cid = obj["cid"].ToString();
                    }
                    if (obj.ContainsKey("imageurl") && obj["imageurl"] != null)
                    {
                        item.imageurl = obj["imageurl"].ToString();
                    }
                    else
                    {
                        // An entry without an image URL is still shown, using the default image.
                        item.imageurl = this.defaultImageUrl;
                    }
                    // When the key is absent or null, rotationInterval keeps whatever value a new
                    // BannerModel starts with.
                    if (obj.ContainsKey("rotationInterval") && obj["rotationInterval"] != null)
                    {
                        item.rotationInterval = obj["rotationInterval"].ToString();
                    }

                    list.Add(item);
                }
            }
            

            // Goes through the DataList setter so that SetProperty can report the change; the
            // event that follows lets subscribers rebuild from the new list.
            this.DataList = list;

            UpdateBannerEvent.Invoke();
        }

        private List<object> MakeNewDataList()
        {
            List<object> newList = new List<object>();

            foreach (BannerModel item in this.dataList)
            {
                newList.Add(item);
            }

            return newList;
        }

        private void OnADEvent(ADWrapper.ADEventType type, LitJson.JsonData data)
        {
            SAFLogger.Log("");
            switch (type)
            {
                case ADWrapper.ADEventType.RequestADSuccess:
                    {
                        Parse(data);
                        break;
                    }
                case ADWrapper.ADEventType.RequestADFail:
                    {
                        Parse(null);
                        break;
                    }
            }
        }
    }
}
