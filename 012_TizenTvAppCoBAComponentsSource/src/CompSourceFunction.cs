/*
 * Component for one function key of a function layer, with the instance ID naming the function.
 * Unless Valsalin.ShowPopup returns true, selecting it sends a KPI select event. Under an HDMI
 * source it then switches to that source if needed and reads the current MBR activity to pick the
 * target device. The parsed function is sent as a key index through Mbr.SendKeyIndex, and the BPI
 * factory is then paused.
 */
using System;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.System.Framework;
using Tizen.TV.System.Mbr;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    public class CompSourceFunction : Component
    {
        /// <summary>
        /// Each value is cast straight to MbrKeyIndex when sending, so names with equal values send
        /// the same key. UHDBDDiscMenu and SoundMode both send 61, UHDBDOpenCloseTray and DiskTray
        /// send 44, and UHDBDTools and Tools send 48.
        /// </summary>
        public enum Type
        {
            Unknown = -1,
            UHDBDPlayDisc = 79,
            UHDBDDiscMenu = 61,
            UHDBDTitleMenu = 47,
            UHDBDTools = 48,
            UHDBDSettings = 46,
            UHDBDConnectedDevice = 74,
            UHDBDOpenCloseTray = 44,
            UHDBDPower = 10,
            Record = 21,
            Source = 33,
            SoundMode = 61,
            DiskTray = 44,
            Tools = 48
        }

        public static readonly string CLASS_ID = "s/source.func_layer.function";

        public CompSourceFunction(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            Elements = new Element[] { new CompSourceFunctionElement(this, instanceId) };
            CurrentElement = Elements[0];
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSourceFunction(parent, instanceId);
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);
            // A true result ends the selection here, before the KPI event is sent or any key goes
            // out.
            if (Tizen.TV.Service.CoBA.Core.Util.Valsalin.ShowPopup())
            {
                return;
            }

            KPIManager.SendSelect(this);

            // Get Device type
            MbrDeviceType deviceType = (MbrDeviceType)(-2);
            // The grandparent is the source that owns the function layer. When it is not an HDMI
            // source, the device type keeps the preset value above and no activity lookup is done.
            if (Parent.Parent is CompSourceHdmi source)
            {
                bool needSourceChange = true;
                // The source change is skipped only when the source's current element already
                // reports the Selected state.
                if (source.CurrentElement is CompSourceElementBase elementBase)
                    if (elementBase.currentSourceState == CurrentSourceState.Selected)
                        needSourceChange = false;

                if (needSourceChange)
                {
                    source.DoSourceChange();
                }

                ActivityInfoUnit activityInfo = null;
                try
                {
                    // A false result from the timed call and a null activityInfo are both raised
                    // as an exception, so each is logged and the selection ends without sending a
                    // key.
                    if (!FSTimeoutCall.Run(delegate (object o) { Mbr.GetCurrentActivityInfo(out activityInfo); }, null, 5000) || activityInfo == null)
                    {
                        throw new InvalidOperationException("Timeout - Mbr.GetCurrentActivityInfo");
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error(string.Format("Cannot get Activity Info - Exception: {0}", e));
                    return;
                }
                SourceMbrActivityMode mode = source.SourceInfo.MbrActivityMode;
                mode = SourceManager.GetInstance().MbrActivityMode(source.SourceInfo);
                // Single-device modes target the first device of the activity; a mode not listed
                // here logs an error and ends the selection.
                switch (mode)
                {
                    case SourceMbrActivityMode.STB:
                    case SourceMbrActivityMode.BD:
                    case SourceMbrActivityMode.OTT:
                    case SourceMbrActivityMode.HTSOut:
                    case SourceMbrActivityMode.HTSIn:
                        deviceType = activityInfo.firstDeviceType;
                        break;

                    case SourceMbrActivityMode.STBHTS:
                    case SourceMbrActivityMode.BDHTS:
                    case SourceMbrActivityMode.OTTHTS:
                        // Combined modes pass over the generic DEVICE entry: if the first device
                        // is DEVICE the second one is used, otherwise the first.
                        deviceType = activityInfo.firstDeviceType == MbrDeviceType.DEVICE ? activityInfo.secondDeviceType : activityInfo.firstDeviceType;
                        break;

                    default:
                        FSLogger.Error("Invalid MBR Device Type");
                        return;
                }
            }

            // Get function Type
            Type functionType = FunctionType(InstanceID);
            // FunctionType ignores case; a name matching no member gives Unknown, and nothing is
            // sent.
            if (functionType == Type.Unknown)
            {
                FSLogger.Error("Invalid FunctionType: [" + InstanceID + "]");
                return;
            }

            // Perform action
            try
            {
                FSLogger.Info(string.Format("Send Key [{0}] to [{1}]", functionType, deviceType));
                bool result = FSTimeoutCall.Run(delegate (object o) { Mbr.SendKeyIndex((MbrKeyIndex)functionType, deviceType, false); }, null, 5000);
                if (!result)
                {
                    FSLogger.Error("Timeout - Mbr.SendKeyIndex");
                }

                // Runs even when the key send timed out; only an exception from the calls above
                // skips it.
                BPIFactory.GetInstance().Pause();
            }
            catch (InvalidOperationException e1)
            {
                FSLogger.Error(string.Format("Invalid Operation Exception: {0}", e1));
            }
            catch (Exception e2)
            {
                FSLogger.Error(string.Format("Exception: {0}", e2));
            }
            FSLogger.Info("OnSelected() called!!! KEY:" + InstanceID);
        }

        public override string ContentInfo()
        {
            // Uses the HDMI source's title when the grandparent is an HDMI source, otherwise the
            // default title shared by all function layer elements.
            if (Parent.Parent is CompSourceHdmi parent)
                return parent.Title();

            return CompSourceFuncLayerElement.DefaultTitle;
        }

        public override string ContentType()
        {
            return "source";
        }

        public override string AcceleratorSectionInfo()
        {
            // Can return null when the layer's current element is not a
            // CompSourceFuncLayerElement; AcceleratorInfo returns the same text.
            if (Parent is CompSourceFuncLayer funcLayer)
                return funcLayer.Title();

            return CompSourceFuncLayerElement.DefaultTitle;
        }

        public override string AcceleratorInfo()
        {
            return AcceleratorSectionInfo();
        }

        public override string AcceleratorType()
        {
            return "function";
        }

        public static Type FunctionType(string instanceID)
        {
            try
            {
                return (Type)Enum.Parse(typeof(Type), instanceID, true);
            }
            catch (Exception e)
            {
                FSLogger.Error(string.Format("Exception: {0}", e));
            }
            return Type.Unknown;
        }
    }
}
