using System;

namespace Tizen.TV.Broadcast.TVService.Types
{
    /// <summary>
    /// The tag of a field or of a whole message: written into the node header (10 bits) by the
    /// Serializer and matched against the field's tag by the Deserializer.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    internal class TagAttribute : Attribute
    {
        public short Tag;

        public TagAttribute()
        {
        }

        public TagAttribute(short tag)
        {
            Tag = tag;
        }
    }

    /// <summary>
    /// A type that writes and reads its own nodes instead of the field-by-field tree.
    /// </summary>
    internal interface ISpecialMarshal
    {
        void Serialize(Core.Serializer serializer, TagAttribute tag);

        void Deserialize(Core.Deserializer deserializer);
    }

    /// <summary>
    /// An out slot: the reply's leaf bytes are copied to the address it holds (a local of the
    /// calling method, so it is valid only until that method returns).
    /// </summary>
    internal unsafe class ValueWrapper
    {
        public void* Value;
        public Type ValueType;

        public ValueWrapper(void* value, Type valueType)
        {
            Value = value;
            ValueType = valueType;
        }
    }

    /// <summary>A string sent as one UTF-8 leaf.</summary>
    internal class StringUTF8Wrapper
    {
        public string Str;

        public StringUTF8Wrapper()
        {
        }

        public StringUTF8Wrapper(string str)
        {
            Str = str;
        }
    }

    /// <summary>A string sent as one UTF-16 (big-endian) leaf.</summary>
    internal class StringUTF16Wrapper
    {
        public string Str;

        public StringUTF16Wrapper()
        {
        }

        public StringUTF16Wrapper(string str)
        {
            Str = str;
        }
    }

    /// <summary>
    /// A string that the service reads as a C string: one UTF-8 leaf that carries its terminating
    /// NUL. On the way back the NULs are cut off.
    /// </summary>
    internal class MarshalableStringUTF8 : ISpecialMarshal
    {
        public string Str = "";

        public MarshalableStringUTF8()
        {
        }

        public MarshalableStringUTF8(string str)
        {
            Str = str ?? "";
        }

        public void Serialize(Core.Serializer serializer, TagAttribute tag)
        {
            serializer.WriteHeader(Core.Formatter.TreeNodeType.LeafVariable, tag);
            int position = serializer.GetStreamPosition();
            serializer.WriteDummyLength();
            serializer.WriteStringUTF8(Str + "\0");
            serializer.Writelenth(position, serializer.GetStreamLength() - position - 4);
        }

        public void Deserialize(Core.Deserializer deserializer)
        {
            deserializer.DeserializeHeader();
            int len = deserializer.DeserializeLen();
            Str = deserializer.DeserializeStringUTF8(len).TrimEnd('\0');
        }
    }

    /// <summary>The profile and sub (screen) id that every call of a controller is made for.</summary>
    internal class TVSHandle
    {
        public Profile profileId = Profile.Main;
        public ushort subId;

        public TVSHandle()
        {
        }

        public TVSHandle(Profile profileId, ushort subId)
        {
            this.profileId = profileId;
            this.subId = subId;
        }
    }
}
