/*
 * Reads the tagged tree format that Serializer writes and fills existing objects from it, using
 * reflection to decide how each object is filled. Every node starts with a two-byte header and a
 * four-byte length of the payload that follows. The header holds the node type in its top six bits
 * and the tag in its low ten. DeserializeRunner is the entry point: it fills arrays, lists, sorted
 * dictionaries, string wrappers or tagged fields, and calls itself for nested objects. Leaf values
 * are rebuilt from raw bytes through Marshal, so their layout and byte order must match what
 * Serializer produced on the same host.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.Types;


namespace Tizen.TV.Broadcast.TVService.Core
{
    public class Deserializer : IDisposable
    {
        private Stream stream;
        private bool disposed = false;

        /// <summary>
        /// The Deserializer takes the stream over, because disposing the Deserializer disposes the
        /// stream.
        /// </summary>
        internal Deserializer(Stream stream)
        {
            this.stream = stream;
        }

        /// <summary>
        /// Shares the other instance's stream, so both read from and move the same position, and
        /// disposing either one closes the stream for both. A null argument leaves the stream null.
        /// </summary>
        internal Deserializer(Deserializer that)
        {
            if (that != null)
            {
                stream = that.stream;
            }
        }

        /// <summary>
        /// Only the disposing path closes the stream; a call from the finalizer only marks the
        /// object disposed. Repeated calls return early.
        /// </summary>
        internal virtual void Dispose(bool disposing)
        {
            if (disposed)
                return;

            if (disposing)
            {
            }
            if (disposing && stream != null)
            {
                Log.Logger.Info("stream", "Dispose");
                stream.Dispose();
                stream = null;
            }
            disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~Deserializer()
        {
            Dispose(false);
        }


        internal long GetPosition()
        {
            return stream.Position;
        }

        internal long GetStreamLength()
        {
            return stream.Length;
        }

        /// <summary>
        /// Accepts any position from 0 up to and including the length, so a reader may be placed
        /// exactly at the end.
        /// </summary>
        internal void SetPosition(long position)
        {
            if (position > stream.Length || position < 0)
            {
                throw new ArgumentOutOfRangeException();
            }
            stream.Position = position;
        }
        /// <summary>
        /// Reads exactly Marshal.SizeOf(type) bytes, for example 2 for a short or 4 for an int.
        /// Enums are read as a 4-byte int and returned as a boxed int, not as the enum type, which
        /// matches Serializer writing them through Convert.ToInt32.
        /// </summary>
        internal object DeserializeValue(Type type)
        {
            if (type.GetTypeInfo().IsEnum)
            {
                type = typeof(int);
            }

            int size = Marshal.SizeOf(type);
            byte[] buffer = new byte[size];
            ReadFully(buffer, size);

            IntPtr ptr = Marshal.AllocHGlobal(size);
            Marshal.Copy(buffer, 0, ptr, size);
            object obj = Marshal.PtrToStructure(ptr, type);
            Marshal.FreeHGlobal(ptr);
            return obj;
        }

        /// <summary>
        /// Loops because Stream.Read may return fewer bytes than asked for. It stops only when the
        /// buffer is full or the stream runs dry.
        /// </summary>
        private void ReadFully(byte[] buffer, int size)
        {
            int offset = 0;
            while (offset < size)
            {
                int read = stream.Read(buffer, offset, size - offset);
                if (read <= 0)
                {
                    // Past the end the rest reads as zeros, as a reply that ends after its result
                    // does; the position still moves on, so the loops reach their end position.
                    stream.Position += size - offset;
                    break;
                }
                offset += read;
            }
        }

        /// <summary>
        /// Copies the payload as raw bytes into the native memory at value.Value, so that memory
        /// must have room for at least size bytes.
        /// </summary>
        private unsafe void DeserializeValueWrapper(ValueWrapper value, int size)
        {
            byte[] buffer = new byte[size];
            stream.Read(buffer, 0, size);

            IntPtr ptr = new IntPtr(value.Value);
            Marshal.Copy(buffer, 0, ptr, size);
        }

        /// <summary>
        /// Takes the top six bits as the node type. A header read as 0x0805 gives 0x0805 &gt;&gt;
        /// 10 = 2, which is BranchList.
        /// </summary>
        internal Formatter.TreeNodeType GetNodeTypeFromHeader(short header)
        {
            short type = (short)(header >> 10);
            return (Formatter.TreeNodeType)type;
        }

        /// <summary>
        /// Keeps the low ten bits, so 0x0805 gives tag 5 and tags range from 0 to 1023.
        /// </summary>
        internal short GetTagFromHeader(short header)
        {
            return (short)(header & 0x03FF);
        }

        internal short DeserializeHeader()
        {
            return (short)DeserializeValue(typeof(short));
        }

        internal int DeserializeLen()
        {
            return (int)DeserializeValue(typeof(int));
        }

        internal long GetStreamPosition()
        {
            return stream.Position;
        }

        internal string DeserializeStringUTF8(int len)
        {
            byte[] buffer = new byte[len];
            stream.Read(buffer, 0, buffer.Length);
            return global::System.Text.Encoding.UTF8.GetString(buffer);
        }

        /// <summary>
        /// len counts bytes, not characters, and the big-endian UTF-16 must match
        /// Serializer.WriteStringUTF16.
        /// </summary>
        internal string DeserializeStringUTF16(int len)
        {
            byte[] buffer = new byte[len];
            stream.Read(buffer, 0, buffer.Length);
            return global::System.Text.Encoding.BigEndianUnicode.GetString(buffer);
        }

        /// <summary>
        /// Consumes a whole leaf node: the header, which is discarded, then the length, then the
        /// payload. Value types take their size from the type rather than from len, and strings
        /// read len bytes. Any other type returns null and reads no payload.
        /// </summary>
        internal object DeserializePremitive(Type type)
        {
            DeserializeHeader();
            int len = DeserializeLen();

            if (type.GetTypeInfo().IsEnum)
            {
                return DeserializeValue(typeof(int));
            }
            else if (type.GetTypeInfo().IsValueType)
            {
                return DeserializeValue(type);
            }
            else if (type.Equals(typeof(string)))
            {
                return DeserializeStringUTF8(len);
            }

            return null;
        }

        /// <summary>
        /// Fills obj in place from the node at the current position, so callers must pass an object
        /// that is already constructed. Kinds are recognized by type name, not by type identity.
        /// </summary>
        internal void DeserializeRunner(object obj)
        {
            Type type = obj.GetType();

            if (obj is ISpecialMarshal)
            {
                ((ISpecialMarshal)obj).Deserialize(this);
            }
            else
            {
                short header = DeserializeHeader();
                int len = DeserializeLen();
                // An empty node, such as a list serialized with no elements, leaves obj untouched.
                // Its header and length are already consumed, so the stream sits at the next node.
                if (len == 0)
                {
                    return;
                }

                if (type.Name == "ValueWrapper")
                {
                    DeserializeValueWrapper((Types.ValueWrapper) obj, len);
                }
                else if (type.Name == "StringUTF8Wrapper")
                {
                    ((Types.StringUTF8Wrapper)obj).Str = DeserializeStringUTF8(len).ToString();
                }
                else if (type.Name == "StringUTF16Wrapper")
                {
                    ((Types.StringUTF16Wrapper)obj).Str = DeserializeStringUTF16(len).ToString();
                }
                else if (type.IsArray)
                {
                    // Elements are packed with no headers and are read until the payload ends. The
                    // array must hold len divided by the element size, or SetValue throws.
                    long endPos = stream.Position + len;
                    Type elementType = type.GetElementType();
                    int i = 0;
                    if (elementType == null || !elementType.GetTypeInfo().IsValueType)
                    {
                        throw new ArgumentException("Only ValueType is supported");
                    }

                    while (stream.Position < endPos)
                    {
                        object obj1 = DeserializeValue(elementType);
                        ((Array)obj).SetValue(obj1, i);
                        i++;
                    }
                }
                else if (type.Name == "List`1")
                {
                    long endPos = stream.Position + len;
                    IList list = (IList)obj;
                    Type genericType = type.GetTypeInfo().GetGenericArguments()[0];

                    // In a List<object> the elements are targets that already exist, and each is
                    // filled in place from one node, in list order. An empty list has nothing to
                    // receive the nodes and is rejected.
                    if (genericType.Equals(typeof(object)))
                    {
                        if (list.Count == 0)
                        {
                            throw new ArgumentNullException();
                        }

                        IEnumerable enumerable = (IEnumerable)obj;
                        foreach (object temp in enumerable)
                        {
                            if (temp is ISpecialMarshal)
                            {
                                ((ISpecialMarshal)temp).Deserialize(this);
                            }
                            else
                            {
                                DeserializeRunner(temp);
                            }
                        }
                    }
                    else
                    {
                        // Mirrors Serializer, which wraps all value-type elements in one untagged
                        // leaf. The inner header and length are read, then elements are appended
                        // until that leaf ends; an inner length of 8 adds two ints to a List<int>.
                        if (genericType.GetTypeInfo().IsValueType)
                        {
                            DeserializeHeader();
                            int len1 = DeserializeLen();
                            long endPos1 = stream.Position + len1;

                            while (stream.Position < endPos1)
                            {
                                object obj1 = DeserializeValue(genericType);
                                list.Add(obj1);
                            }
                        }
                        else
                        {
                            while (stream.Position < endPos)
                            {
                                object obj1;

                                if (genericType.Equals(typeof(string)))
                                {
                                    obj1 = DeserializePremitive(genericType);
                                }
                                else
                                {
                                    obj1 = Activator.CreateInstance(genericType);
                                    DeserializeRunner(obj1);
                                }

                                if (obj1 != null)
                                {
                                    list.Add(obj1);
                                }
                            }
                        }
                    }
                }
                else if (type.Name == "SortedDictionary`2")
                {
                    long endPos = stream.Position + len;

                    IDictionary dic = (IDictionary)obj;
                    Type keyType = type.GetTypeInfo().GetGenericArguments()[0];
                    Type valueType = type.GetTypeInfo().GetGenericArguments()[1];

                    // Keys and values alternate as separate nodes. A repeated key overwrites the
                    // earlier value through the indexer instead of throwing.
                    while (stream.Position < endPos)
                    {
                        object obj1, obj2;

                        if (keyType.Equals(typeof(string)) || keyType.GetTypeInfo().IsValueType)
                        {
                            obj1 = DeserializePremitive(keyType);
                        }
                        else
                        {
                            obj1 = Activator.CreateInstance(keyType);
                            DeserializeRunner(obj1);
                        }

                        if (valueType.Equals(typeof(string)) || valueType.GetTypeInfo().IsValueType)
                        {
                            obj2 = DeserializePremitive(valueType);
                        }
                        else
                        {
                            obj2 = Activator.CreateInstance(valueType);
                            DeserializeRunner(obj2);
                        }

                        dic[obj1] = obj2;
                    }
                }
                else
                {
                    // Matches stream nodes to fields in field order. The code reads a header, then
                    // skips fields until one carries the same tag, keeping that header across the
                    // skipped fields. A field with no TagAttribute, or with no node in the stream,
                    // keeps its value, so nodes must appear in the same relative order as the
                    // fields.
                    FieldInfo[] fieldInfo = type.GetTypeInfo().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                    long endPos = stream.Position + len;
                    bool doDeserializeHeader = true;
                    short tempheader = 0, temptag = 0;

                    foreach (FieldInfo field in fieldInfo)
                    {
                        if (doDeserializeHeader)
                        {
                            if (stream.Position >= endPos)
                            {
                                break;
                            }
                            tempheader = DeserializeHeader();
                            temptag = GetTagFromHeader(tempheader);
                        }

                        TagAttribute attribute = field.GetCustomAttribute(typeof(TagAttribute), false) as TagAttribute;
                        if (attribute == null || temptag != attribute.Tag)
                        {
                            doDeserializeHeader = false;
                            continue;
                        }
                        else
                        {
                            doDeserializeHeader = true;
                        }

                        Type type1 = field.FieldType;
                        // Steps back over the two-byte header just peeked, because
                        // DeserializePremitive and DeserializeRunner each read the header again.
                        stream.Position -= 2;

                        if (type1.GetTypeInfo().IsValueType || type1.Equals(typeof(string)))
                        {
                            field.SetValue(obj, DeserializePremitive(type1));
                        }
                        else if (type1.IsArray)
                        {
                            // Peeks the length to size the array, then steps back six bytes (the
                            // two-byte header plus the four-byte length) so that DeserializeRunner
                            // reads the node itself. For example, len 12 with int elements gives
                            // an array of 3.
                            tempheader = DeserializeHeader();
                            len = DeserializeLen();
                            stream.Position -= 6;
                            Type elementType = type1.GetElementType();

                            if (elementType == null || !elementType.GetTypeInfo().IsValueType)
                            {
                                throw new ArgumentException("Only ValueType is supported");
                            }

                            Array temparray = Array.CreateInstance(elementType, len / Marshal.SizeOf(elementType));
                            field.SetValue(obj, temparray);
                            DeserializeRunner(temparray);
                        }
                        else
                        {
                            object fieldValue = Activator.CreateInstance(type1);
                            field.SetValue(obj, fieldValue);
                            DeserializeRunner(fieldValue);
                        }
                    }
                    // Jumps to the payload end however many nodes were matched, so unmatched
                    // trailing nodes are skipped and the parent resumes at the right place.
                    stream.Position = endPos;
                }
            }
        }


        internal void Deserialize(object obj)
        {
            DeserializeRunner(obj);
        }
    }
}
