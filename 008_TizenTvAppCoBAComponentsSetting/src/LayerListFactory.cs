/*
 * Chooses the LayerListCreator for the running device: emulator first, then Wall, then TV. The
 * Wall and TV paths are both keyed by a region type read from the system feature config. Each call
 * makes a new creator, and a type value that names no LayerType member ends in LayerListCreatorAll
 * on both paths, so no path returns null.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.Settings;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class LayerListFactory
    {
        /// <summary>
        /// Members match the raw config integers: Us 0, Eu 1, Kr 2, Emerging 3, Cn 4, TestAll 100.
        /// </summary>
        private enum LayerType : uint
        {
            Us,
            Eu,
            Kr,
            Emerging,
            Cn,
            TestAll = 100
        };

        /// <summary>
        /// The emulator check comes first, so the emulator list is used whatever the region setting
        /// says; The Wall takes its own region's list.
        /// </summary>
        public LayerListCreator LayerListCreatorInstance()
        {
            if (FSSystemProperty.IsSdkEmulator)
            {
                return new LayerListCreatorEmulator();
            }

            if (FSSystemProperty.IsTheWall)
            {
                return LayerListCreatorWallInstance();
            }

            return LayerListCreatorTvInstance();
        }

        private LayerListCreator LayerListCreatorTvInstance()
        {
            FSLogger.Debug("TV Layout");
            LayerType type = GetLayerType();
            // Example: a config value of 3 maps to Emerging and returns LayerListCreatorEmerging;
            // 7 matches no case and falls through to the default below.
            switch (type)
            {
                case LayerType.Us:
                    return new LayerListCreatorUs();
                case LayerType.Eu:
                    return new LayerListCreatorEu();
                case LayerType.Kr:
                    return new LayerListCreatorKr();
                case LayerType.Emerging:
                    return new LayerListCreatorEmerging();
                case LayerType.Cn:
                    return new LayerListCreatorCn();
                case LayerType.TestAll:
                    return new LayerListCreatorAll();
            }

            // Reached for any value not named in LayerType.
            return new LayerListCreatorAll();
        }

        private LayerListCreator LayerListCreatorWallInstance()
        {
            FSLogger.Debug("Wall Layout");
            LayerType type = GetLayerType();
            // Kr and Cn share the Wall Kr list. TestAll and unknown values get the TV-style
            // LayerListCreatorAll, not a Wall list.
            switch (type)
            {
                case LayerType.Us:
                    return new LayerListCreatorWallUs();
                case LayerType.Eu:
                    return new LayerListCreatorWallEu();
                case LayerType.Kr:
                case LayerType.Cn:
                    return new LayerListCreatorWallKr();
                case LayerType.Emerging:
                    return new LayerListCreatorWallEmerging();
                case LayerType.TestAll:
                    return new LayerListCreatorAll();
            }

            return new LayerListCreatorAll();
        }

        /// <summary>
        /// Reads the custom int and reinterprets it as uint before the enum cast, so no range check
        /// happens here. Example: -1 becomes 4294967295, which names no member and later reaches
        /// the default branch.
        /// </summary>
        private LayerType GetLayerType()
        {
            int settingType = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/eden_quick_setting");

            FSLogger.Debug(string.Format("settingType: {0}", settingType));

            LayerType layerType = (LayerType)((uint)settingType);

            FSLogger.Debug(string.Format("settingType: {0} /layerType: {1}", settingType, layerType));
            return layerType;
        }
    }
}
