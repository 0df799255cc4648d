/*
 * Builds the notification settings popup from focusable text tiles whose labels end in [on] or
 * [off], and keeps the sound, select-all and per-service switches in step. Callers first construct
 * it, which makes the select-all tile. They may then call CreateAllowSoundTile and AddServices,
 * then AddToCustomAfterAddingContent to place the tiles, and only after that SetFocusTo. A Return
 * press on any tile runs the action given to CreateTile; settings go out through ConfigChange and
 * service switches through ServiceOptionChange.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Com.Quavilor.TV.NotificationApp.Models;

namespace Com.Quavilor.TV.NotificationApp.UI
{
    /// <summary>
    /// The notification settings popup, a right popup (047's PopupRight) whose custom area holds an
    /// allow-sound tile, a select-all check box and one check box a service, with its close button
    /// ("Button1"). Return on a tile switches it and raises its change; a change of select-all
    /// switches every service with it.
    /// </summary>
    public class SettingPopup : PopupRight
    {
        public class PopupEventArgs : EventArgs
        {
            public enum PopupItem
            {
                AllowSoundButton,
                SelectAllCheckBox,
            }

            public PopupItem Type { get; internal set; }
            public bool Option { get; internal set; }
        }

        public class ServiceOptionChangedEventArgs : EventArgs
        {
            public ServiceInfo Service { get; internal set; }
            public bool IsChangedByUser { get; internal set; }
        }

        public event EventHandler<ServiceOptionChangedEventArgs> ServiceOptionChange;
        public event EventHandler<PopupEventArgs> ConfigChange;

        /// <summary>
        /// Each service with its tile, in the order added; this is both the tiles' order in the
        /// popup and the order that select-all walks.
        /// </summary>
        private readonly List<(ServiceInfo service, TextBox tile)> services = new List<(ServiceInfo, TextBox)>();
        /// <summary>
        /// Null until CreateAllowSoundTile runs. The AllowSound setter still stores its value
        /// meanwhile, and the tile picks it up when it is made.
        /// </summary>
        private TextBox allowSoundTile;
        private readonly TextBox selectAllTile;
        private bool allowSound;
        private bool selectAll;

        public SettingPopup()
        {
            Name = "SettingPopup";
            TitleText = NotificationAppTextResources.Resources.COM_SID_VOICE_NOTIFICATION;
            ButtonCount = 1;
            SetButtonText(0, NotificationAppTextResources.Resources.COM_SID_CLOSE);
            selectAllTile = CreateTile("SelectAll", () =>
            {
                SelectAllNotifications = !selectAll;
                ConfigChange?.Invoke(this, new PopupEventArgs { Type = PopupEventArgs.PopupItem.SelectAllCheckBox, Option = selectAll });
                // Pushes the new value to every service. Services already at that value return
                // early in SetService, so with 3 services of which 1 is on, selecting all raises
                // only 2 ServiceOptionChange events.
                foreach (var (service, _) in services.ToList())
                    SetService(service, selectAll, true);
            });
        }

        public bool AllowSound
        {
            get => allowSound;
            set
            {
                allowSound = value;
                if (allowSoundTile != null)
                    allowSoundTile.Text = Label("Allow sound", value);
            }
        }

        public bool SelectAllNotifications
        {
            get => selectAll;
            set
            {
                selectAll = value;
                // Unlike the sound tile there is no null check, because the constructor always
                // makes this tile.
                selectAllTile.Text = Label("Select all", value);
            }
        }

        public void CreateAllowSoundTile()
        {
            // A second call keeps the first tile, so at most one allow-sound tile exists.
            if (allowSoundTile != null)
                return;
            allowSoundTile = CreateTile("AllowSound", () =>
            {
                AllowSound = !allowSound;
                ConfigChange?.Invoke(this, new PopupEventArgs { Type = PopupEventArgs.PopupItem.AllowSoundButton, Option = allowSound });
            });
            // Setting the stored value again writes the new tile's first label.
            AllowSound = allowSound;
        }

        public void AddServices(List<ServiceInfo> list)
        {
            if (list == null)
                return;
            foreach (var service in list)
            {
                // The action reads the service's option at press time, so each Return flips it
                // from whatever it is then.
                var tile = CreateTile("Service_" + service.service_id, () => SetService(service, !service.service_onoff_option, true));
                services.Add((service, tile));
                tile.Text = Label(service.service_name, service.service_onoff_option);
            }
        }

        /// <summary>Puts the tiles made so far into the popup's custom area, in their order.</summary>
        public void AddToCustomAfterAddingContent()
        {
            foreach (var tile in new View[] { allowSoundTile, selectAllTile }.Concat(services.Select(s => (View)s.tile)))
            {
                // Null tiles and tiles that already have a parent are skipped, so calling this
                // again after AddServices appends only the new service tiles.
                if (tile != null && tile.GetParent() == null)
                    AddToCustom(tile);
            }
        }

        public List<ServiceInfo> GetLoadedServiceList() => services.Select(s => s.service).ToList();

        /// <summary>Focuses the named service's tile, else the first tile.</summary>
        public void SetFocusTo(string serviceName)
        {
            // A null name matches nothing. With no match, the default tuple's tile is null and
            // focus falls back to the sound tile, else to the select-all tile, which always
            // exists.
            View target = services.FirstOrDefault(s => serviceName != null && s.service.service_name == serviceName).tile
                ?? (View)allowSoundTile ?? selectAllTile;
            FocusManager.Instance.SetCurrentFocusView(target);
        }

        private void SetService(ServiceInfo service, bool on, bool byUser)
        {
            // An unchanged value does nothing: no label change and no event.
            if (service.service_onoff_option == on)
                return;
            service.service_onoff_option = on;
            var tile = services.First(s => s.service == service).tile;
            tile.Text = Label(service.service_name, on);
            ServiceOptionChange?.Invoke(this, new ServiceOptionChangedEventArgs { Service = service, IsChangedByUser = byUser });
            // Turning any service off clears select-all's state and label without raising
            // ConfigChange; turning every service on doesn't set select-all.
            if (!on && selectAll)
                SelectAllNotifications = false;
        }

        private static TextBox CreateTile(string name, Action click)
        {
            var tile = new TextBox { Name = name, Focusable = true, UnitSize = new UnitSize(69, 8) };
            tile.KeyEvent += (s, e) =>
            {
                // Only a key-down Return runs the action and consumes the key; other keys and
                // key-ups are left unhandled.
                if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "Return")
                {
                    click();
                    return true;
                }
                return false;
            };
            return tile;
        }

        /// <summary>
        /// For example, Label("Allow sound", false) gives "Allow sound [off]".
        /// </summary>
        private static string Label(string text, bool on) => text + (on ? " [on]" : " [off]");
    }
}
