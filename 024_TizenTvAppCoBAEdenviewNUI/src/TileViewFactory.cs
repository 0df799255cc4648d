/*
 * Builds tile views through external view factories, each registered for a set of UI type strings.
 * A tile's current element type chooses the factory, and the tile is turned into a compact JSON
 * string that the factory reads. The factory that made each view is remembered, so that focus and
 * click events, reuse of old views and unregistration all reach the right factory. Focused and
 * unfocused sizes are fetched from the factory once for each tile and cached until TileInvalidated
 * removes that tile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Newtonsoft.Json.Linq;
using Size2D = Tizen.NUI.Size2D;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    internal class TileViewFactory
    {
        /// <summary>
        /// Maps each registered factory object to its wrapper, so registering the same object again
        /// reuses the same wrapper.
        /// </summary>
        private readonly Dictionary<object, IViewFactory<Tizen.NUI.BaseComponents.View>> registeredViewFactories=
            new Dictionary<object, IViewFactory<Tizen.NUI.BaseComponents.View>>();
        /// <summary>
        /// Maps each UI type to its single factory; a type can belong to only one factory at a
        /// time.
        /// </summary>
        private readonly Dictionary<string, IViewFactory<Tizen.NUI.BaseComponents.View>> knownUiTypes=
            new Dictionary<string, IViewFactory<Tizen.NUI.BaseComponents.View>>();
        private readonly Dictionary<Tile, TileCache> tileCaches=
            new Dictionary<Tile, TileCache>();

        /// <summary>
        /// Maps each created view to the factory that built it. An entry for a view is removed only
        /// by DestroyView.
        /// </summary>
        private readonly Dictionary<Tizen.NUI.BaseComponents.View, IViewFactory<Tizen.NUI.BaseComponents.View>> viewCreators=
            new Dictionary<Tizen.NUI.BaseComponents.View, IViewFactory<Tizen.NUI.BaseComponents.View>>();

        internal bool RegisterViewFactory(object factoryObj)
        {
            IViewFactory<Tizen.NUI.BaseComponents.View> viewFactory = 
                registeredViewFactories.GetOrDefault(factoryObj);

            if(viewFactory == null) {
                viewFactory= ViewFactoryDllProxy.MakeViewFactory(factoryObj);
                registeredViewFactories.Add(factoryObj, viewFactory);
            }

            string[] typesToAdd = viewFactory.GetSupportedUiTypes();
            // Registration is all or nothing. If the registered types are {"a"} and the new
            // factory supports {"a", "b"}, then "a" conflicts, the method returns false and "b" is
            // not added either. Registering the same object twice also fails this way, because its
            // own types are already known. The wrapper stays in registeredViewFactories even when
            // this returns false.
            List<string> conflictingUiTypes = knownUiTypes.Keys.Where(key => typesToAdd.Contains(key)).ToList();
            if(conflictingUiTypes.Any()) {
                FSLogger.Error($"TileViewFactory.RegisterViewType Can't register view factory, found non-unique types: {string.Join(", ", conflictingUiTypes)}; return false");
                return false;
            }

            foreach(string type in typesToAdd) {
                FSLogger.Debug($"TileViewFactory.RegisterViewType {type}");
                knownUiTypes.Add(type, viewFactory);
            }

            return true;
        }

        internal bool UnregisterViewFactory(object factoryObj)
        {
            IViewFactory<Tizen.NUI.BaseComponents.View> viewFactory =
                registeredViewFactories.GetOrDefault(factoryObj);

            if(viewFactory == null) {
                FSLogger.Error($"View factory {factoryObj} is not registered");
                return false;
            }

            // A factory cannot be removed while any view it created is still tracked; DestroyView
            // those views first.
            Tizen.NUI.BaseComponents.View usedView = viewCreators
                .FirstOrDefault(pair => pair.Value == viewFactory).Key;
            if(usedView != null) {
                FSLogger.Error($"Cannot unregister view factory {viewFactory}, there is a view associated with it: {usedView}");
                return false;
            }

            // The list is copied first because knownUiTypes is changed inside the loop.
            foreach(var kvp in knownUiTypes.Where(kvp => kvp.Value == viewFactory).ToList()) {
                knownUiTypes.Remove(kvp.Key);
            }
            registeredViewFactories.Remove(factoryObj);

            return true;
        }

        /// <summary>
        /// Drops the cached sizes for the tile, so the next size query asks the factory again.
        /// </summary>
        internal void TileInvalidated(Tile tile)
        {
            tileCaches.Remove(tile);
        }

        private TileCache GetOrCreateTileCache(Tile tile)
        {
            if(!tileCaches.ContainsKey(tile)) {
                tileCaches[tile] = new TileCache();
            }

            return tileCaches[tile];
        }

        private static string GetId(Tile tile)
        {
            return tile?.ID;
        }

        private static string GetUiType(Tile tile)
        {
            return tile?.CurrentElement?.Type;
        }

        /// <summary>
        /// A Size2D of 300 by 200 becomes {"w":300,"h":200}; null stays null.
        /// </summary>
        private static JObject SizeToJson(Size2D size)
        {
            if(size == null)
                return null;
            var obj= new JObject();
            obj["w"]= size.Width;
            obj["h"]= size.Height;
            return obj;
        }

        /// <summary>
        /// The tile must not be null because it is dereferenced directly, while CurrentElement,
        /// MetaElement and Parent may each be null. The entity fields come from the meta element's
        /// parent, and the rest come from the current element.
        /// </summary>
        private static string MakeUIJson(Tile tile)
        {
            JObject entity= new JObject {
                ["id"]= tile.CurrentElement?.MetaElement?.Parent?.ID,
                ["class_id"]= tile.CurrentElement?.MetaElement?.Parent?.ClassID,
                ["instance_id"]= tile.CurrentElement?.MetaElement?.Parent?.InstanceID,
            };

            JObject rootObj= new JObject {
                ["entity"]= entity,
                ["type"]= tile.CurrentElement?.Type,
                ["title"]= tile.CurrentElement?.Title,
                ["subtitle"]= tile.CurrentElement?.Subtitle,
                ["subtitle2"]= tile.CurrentElement?.Subtitle2,
                ["description"]= tile.CurrentElement?.Description,
                ["extension"]= tile.CurrentElement?.UiExtension,
                ["extra_data"]= tile.CurrentElement?.ExtraData,
                ["content_detail"]= tile.CurrentElement?.ContentDetail,
                ["public_extra"]= tile.CurrentElement?.PublicExtra,
                ["focused_icon"]= tile.CurrentElement?.FocusedIcon,
                ["unfocused_icon"]= tile.CurrentElement?.UnfocusedIcon,
                ["focused_background"]= tile.CurrentElement?.FocusedBackground,
                ["unfocused_background"]= tile.CurrentElement?.UnfocusedBackground,
                ["focused_icon_size"]= SizeToJson(tile.CurrentElement?.FocusedIconSize?.Value),
                ["unfocused_icon_size"]= SizeToJson(tile.CurrentElement?.UnfocusedIconSize?.Value),
            };

            return rootObj.ToString(Newtonsoft.Json.Formatting.None);
        }

        internal bool CanCreate(string type)
        {
            IViewFactory<Tizen.NUI.BaseComponents.View> factory = knownUiTypes.GetOrDefault(type);
            if(factory != null) {
                FSLogger.Debug("CanCreate id=" + type);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Expects CanCreate to have returned true for the tile's type. If that factory is still
        /// missing after logging, the call to viewFactory further down has nothing to call.
        /// </summary>
        internal Tizen.NUI.BaseComponents.View CreateOrUpdateView(Tile tile, Tizen.NUI.BaseComponents.View oldView)
        {
            string uiType = GetUiType(tile);

            IViewFactory<Tizen.NUI.BaseComponents.View> viewFactory =
                knownUiTypes.GetOrDefault(uiType);
            if(viewFactory == null) {
                FSLogger.Exception(new Exception("ViewFactory can't become null after CanCreate returned true"));
            }

            // An old view is reused only if the same factory created it. If another factory made
            // it, oldView becomes null and the chosen factory builds a fresh view.
            if(oldView != null) {
                IViewFactory<Tizen.NUI.BaseComponents.View> oldFactory = viewCreators.GetOrDefault(oldView);
                if(oldFactory == null) {
                    FSLogger.Exception(new Exception("Can not find corresponding view factory for old view! : " + oldView.GetType().FullName));
                }

                if(viewFactory != oldFactory) {
                    FSLogger.Error("Recycled a containerTileView with different external view factory! Origin type : " + oldView.GetType().FullName);
                    oldView = null;
                }
            }

            Tizen.NUI.BaseComponents.View returnTileView = viewFactory.CreateOrUpdateView(MakeUIJson(tile), oldView);

            if(returnTileView == null) {
                throw new Exception("CreateOrUpdateView should not return null, maybe the type of returned object is incorrect!");
            }
            else {
                // The returned view is recorded so that events, later reuse and unregistration can
                // find its factory.
                viewCreators[returnTileView] = viewFactory;
                return returnTileView;
            }
        }

        /// <summary>
        /// The view must not be null. Its factory mapping is removed before Dispose, so the factory
        /// can be unregistered afterwards.
        /// </summary>
        internal void DestroyView(Tizen.NUI.BaseComponents.View view)
        {
            viewCreators.Remove(view);
            
            view.Dispose();
        }

        internal Size2D GetUnfocusedSize(Tile tile)
        {
            TileCache tileCache = GetOrCreateTileCache(tile);
            // The size is computed only on the first query for a tile. If no factory knows the
            // type, or the factory returns null, a 0 by 0 size is cached and no new query is made
            // until TileInvalidated.
            if(tileCache.UnfocusedSize == null) {
                string uiType = GetUiType(tile);
                global::System.Drawing.Size? size = knownUiTypes.GetOrDefault(uiType)?
                    .GetUnfocusedSize(MakeUIJson(tile));

                FSLogger.Debug($"TileViewFactory.GetUnfocusedSize id={GetId(tile)} uiType={uiType} = {size}");
                tileCache.UnfocusedSize = size.HasValue ? new Size2D(size.Value.Width, size.Value.Height) : new Size2D(0, 0);
            }

            return tileCache.UnfocusedSize;
        }

        internal Size2D GetFocusedSize(Tile tile)
        {
            TileCache tileCache = GetOrCreateTileCache(tile);
            if(tileCache.FocusedSize == null) {
                string uiType = GetUiType(tile);
                global::System.Drawing.Size? size = knownUiTypes.GetOrDefault(uiType)?
                    .GetFocusedSize(MakeUIJson(tile));

                FSLogger.Debug($"TileViewFactory.GetFocusedSize id={GetId(tile)} uiType={uiType} = {size}");
                tileCache.FocusedSize = size.HasValue ? new Size2D(size.Value.Width, size.Value.Height) : new Size2D(0, 0);
            }

            return tileCache.FocusedSize;
        }

        /// <summary>
        /// Views that are not in viewCreators are ignored; the same rule holds for OnUnfocused and
        /// OnClicked.
        /// </summary>
        internal void OnFocused(Tizen.NUI.BaseComponents.View view)
        {
            IViewFactory<Tizen.NUI.BaseComponents.View> viewFactory =
                viewCreators.GetOrDefault(view);

            viewFactory?.OnFocused(view);
        }

        internal void OnUnfocused(Tizen.NUI.BaseComponents.View view)
        {
            IViewFactory<Tizen.NUI.BaseComponents.View> viewFactory =
                viewCreators.GetOrDefault(view);

            viewFactory?.OnUnfocused(view);
        }

        internal void OnClicked(Tizen.NUI.BaseComponents.View view)
        {
            IViewFactory<Tizen.NUI.BaseComponents.View> viewFactory =
                viewCreators.GetOrDefault(view);

            viewFactory?.OnClicked(view);
        }

        /// <summary>
        /// The selected size is the same as the cached unfocused size.
        /// </summary>
        internal Size2D GetSelectedSize(Tile tile)
        {
            return GetUnfocusedSize(tile);
        }

        private class TileCache
        {
            public Size2D UnfocusedSize;
            public Size2D FocusedSize;
        }
    }
}
