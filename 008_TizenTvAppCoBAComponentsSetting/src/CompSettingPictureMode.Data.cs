/*
 * Fills pictureModeData with the normal picture modes that avoc accepts, using the running count
 * as each new key.
 */
using System.Linq;
using Tizen.TV.Service.CoBA.Common;
using InteropModule = Tizen.TV.System.Avoc;
using LibavocModule = Tizen.TV.System.Avoc.LibavocEnum;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public partial class CompSettingPictureMode
    {
        /// <summary>
        /// Adds, under keys 0..n-1, each normal mode that avoc offers on the current input.
        /// </summary>
        private void UpdateNormalData()
        {
            // Modes are visited in the order that pictureTypeData enumerates them.
            var normalModes = from p in pictureTypeData
                              where p.Value == PictureType.NormalType
                              select p.Key;
            foreach (var mode in normalModes)
            {
                // A mode that avoc rejects for the current input is skipped and uses no key.
                if (InteropModule.Avocd.AvocCheckPictureModeByMode((LibavocModule.AvocPictureModee)mode) != LibavocModule.AvocErrore.AvocExitSuccess)
                {
                    continue;
                }
                // Count is the next key, so starting from an empty map, two accepted modes get
                // keys 0 and 1 even if a rejected mode lay between them.
                pictureModeData.Add(pictureModeData.Count, new PictureModeData { pictureMode = mode, element = ElementByPictureMode(mode) });
            }
            FSLogger.Debug($"Normal picture modes: {pictureModeData.Count}");
        }
    }
}
