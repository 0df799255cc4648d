using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// The launch data of a web-app preview tile: the tile json that PreviewManagerST.Tiles.MakeJson
    /// writes.
    /// </summary>
    internal class WebAppTileLaunchData
    {
        public string stored_id = null;
        public string action_play_url = null;
        public string action_type = null;
        public string title = null;
        public string subtitle = null;
        public long tile_id = 0;
        public string section_title = null;
        public string extra_app_id = null;
    }

    /// <summary>
    /// Opens the content of a web-app preview tile in its app (a deep link with the tile's action
    /// url), or sends the app a menu command for the tile.
    /// </summary>
    internal class WebAppTileLauncher
    {
        private readonly WebAppTileLaunchData data;
        private readonly CompWebAppTile tile;

        public WebAppTileLauncher(WebAppTileLaunchData data, CompWebAppTile tile)
        {
            this.data = data;
            this.tile = tile;
        }

        public bool Launch()
        {
            if (string.IsNullOrEmpty(data?.stored_id))
            {
                FSLogger.Error("no store id to launch " + tile?.InstanceID);
                return false;
            }
            AppLauncher.LaunchCommonPreview(data.stored_id, data.action_play_url);
            return true;
        }

        public bool LaunchCommand(string command)
        {
            if (string.IsNullOrEmpty(data?.stored_id))
            {
                FSLogger.Error("no store id for " + command);
                return false;
            }
            AppLauncher.LaunchCommand(data.stored_id, data.action_play_url ?? "", command);
            return true;
        }
    }
}
