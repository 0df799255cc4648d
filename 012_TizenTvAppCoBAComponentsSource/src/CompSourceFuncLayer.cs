/*
 * Component for a device function layer whose instance ID names the layer kind: UHDBD, BD, HTS or
 * STB. It holds one CompSourceFuncLayerElement and a ComponentControl whose
 * CompSourceFuncLayerList supplies the function children. Both instance IDs and source locations
 * are turned into the Type enum here, and an ID that does not parse becomes Unknown.
 */
using System;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    public class CompSourceFuncLayer : Component
    {
        public enum Type
        {
            Unknown = -1,
            UHDBD = 0,
            BD,
            HTS,
            STB
        }

        public static readonly string CLASS_ID = "s/source.func_layer";

        public CompSourceFuncLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            Elements = new Element[] { new CompSourceFuncLayerElement(this) };
            CurrentElement = Elements[0];
            m_control = new ComponentControl(this, new CompSourceFuncLayerList(this));
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSourceFuncLayer(parent, instanceId);
        }

        /// <summary>
        /// Returns the title last extracted by the element's Update, or null when the current
        /// element is not a CompSourceFuncLayerElement.
        /// </summary>
        public string Title()
        {
            if (CurrentElement is CompSourceFuncLayerElement element)
                return element.title;

            return null;
        }

        /// <summary>
        /// Only the UHDBD layer has a built-in title; every other type, including Unknown, gets an
        /// empty string.
        /// </summary>
        public string DefaultTitle()
        {
            Type type = FunctionLayerType(InstanceID);
            switch (type)
            {
                case Type.UHDBD:
                    return "Ultra HD Blu-ray Menu";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Parsing ignores case, so "uhdbd" gives UHDBD; a string matching no member throws inside
        /// Parse, which is logged and turned into Unknown.
        /// </summary>
        public static Type FunctionLayerType(string instanceID)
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

        /// <summary>
        /// Maps only the four AppLayerFor locations; any other location yields Unknown.
        /// </summary>
        public static Type ConvertSourceLocationToFunctionLayerType(Globals.SourceLocation location)
        {
            switch (location)
            {
                case Globals.SourceLocation.AppLayerForUHDBD:
                    return Type.UHDBD;
                case Globals.SourceLocation.AppLayerForBD:
                    return Type.BD;
                case Globals.SourceLocation.AppLayerForHTS:
                    return Type.HTS;
                case Globals.SourceLocation.AppLayerForSTB:
                    return Type.STB;
                default:
                    return Type.Unknown;
            }
        }
    }
}
