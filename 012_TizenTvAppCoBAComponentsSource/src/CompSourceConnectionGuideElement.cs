/*
 * Describes the connection guide entry of a source. Each Update reloads its preview UI JSON from
 * the connection guide resource, logs it, and extracts the displayed title using the parent's ID
 * and TITLE.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    internal class CompSourceConnectionGuideElement : CompSourceElementBase
    {
        public static readonly string TITLE = "Connection Guide";

        public CompSourceConnectionGuideElement(Entity entity) : base(entity, false)
        {
        }

        public override void Update()
        {
            UIJson = ResourceSource.SourcePreviewWithoutExtension(CompSourceConnectionGuide.CONNECTION_GUIDE);
            FSLogger.Debug(UIJson);
            title = CompSourceCommon.ExtractTitle(parent.ID, UIJson, TITLE);
        }
    }
}
