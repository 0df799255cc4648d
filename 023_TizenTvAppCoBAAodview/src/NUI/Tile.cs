using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Aodview.NUI
{
    /// <summary>
    /// One entity of the CoBA tree as the portrait screen shows it: its identity, its current
    /// element and the callbacks into the entity. FSEdenModel fills it.
    /// </summary>
    class Tile
    {
        public string ID { get; set; }
        public string ClassID { get; set; }
        public string InstanceID { get; set; }
        /// <summary>
        /// Raised by each fill; TileViewModel keeps the value it was built with.
        /// </summary>
        public long Version { get; set; } = 0;
        public bool Visible { get; set; } = false;
        public TileElement CurrentElement { get; set; } = null;

        public Action Selected = null;
        public Action<int, int> Move = null;
        public Action<Entity> Remove = null;
        public event Action Show = null;
        public event Action Hide = null;

        /// <summary>
        /// The handler is the model's answer to an image that does not exist; no view reports one.
        /// </summary>
        public Tile(Action<Tile> imageExistErrorHandler)
        {
        }

        public bool IsVisible() => Visible;

        /// <summary>
        /// Clears identity and callbacks; the version is kept.
        /// </summary>
        public void Clear()
        {
            ID = null;
            ClassID = null;
            InstanceID = null;
            CurrentElement = null;
            Selected = null;
            Move = null;
            Remove = null;
            Show = null;
            Hide = null;
        }

        public void InvokeShow() => Show?.Invoke();

        public void InvokeHide() => Hide?.Invoke();

        public override string ToString() => ID ?? "ID is null";
    }

    /// <summary>
    /// The element of a tile, parsed from its UI JSON by JsonParser.
    /// </summary>
    class TileElement
    {
        internal Element MetaElement { get; private set; }
        public string UIJson { get; set; }
        public JObject UiExtension { get; set; }
        public JObject ExtraData { get; set; }
        public JObject PublicExtra { get; set; }
        public string Title { get; set; }
        public string Subtitle { get; set; }
        public string Type { get; set; }
        public string UnfocusedIcon { get; set; }
        public string FocusedIcon { get; set; }
        public float FocusedIconOpacity { get; set; }
        public string UnfocusedBackground { get; set; }
        public string FocusedBackground { get; set; }
        public List<string> UnloadedUrls { get; set; }
        public bool DefaultFocus { get; set; }
        /// <summary>Whether the page of this launcher element takes the focus (a null element or Focusable does).</summary>
        public bool PageFocusable { get; }
        /// <summary>The element of the current source, which must take the focus.</summary>
        public bool IsForcedFocus => UiExtension?.Value<bool?>("current_source") ?? false;

        public TileElement(Element element, GetPathHandler pathHandler)
        {
            MetaElement = element;
            PageFocusable = element?.Focusable ?? true;
            JsonParser.Parse(element, this, pathHandler);
        }
    }
}
