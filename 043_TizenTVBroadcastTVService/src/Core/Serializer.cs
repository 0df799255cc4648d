/*
 * Writes an object graph into a stream as nested nodes that Deserializer reads back. Each node has
 * a two-byte header with the node type and a ten-bit tag, then a four-byte length, then the
 * payload. The length is first written as zeros and patched once the payload is complete, so the
 * stream must be seekable. SerializeRunner picks the encoding from the runtime type and calls
 * itself for elements and fields. Leaf values are copied raw through Marshal, so byte order and
 * layout are those of the host.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Tizen.TV.Broadcast.TVService.Types;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace Tizen.TV.Broadcast.TVService.Core
{
    public class Serializer : IDisposable
    {
        private Stream stream;
        private bool disposed = false;

        /// <summary>
        /// The Serializer takes the stream over, because disposing the Serializer disposes the
        /// stream.
        /// </summary>
        internal Serializer(Stream stream)
        {
            this.stream = stream;
        }

        /// <summary>
        /// Only the disposing path closes the stream; the finalizer path only marks the object
        /// disposed.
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

        ~Serializer()
        {
            Dispose(false);
        }


        /// <summary>
        /// Shares the other instance's stream and its position, so disposing either one closes the
        /// stream for both.
        /// </summary>
        internal Serializer(Serializer that)
        {
            if (that != null)
            {
                stream = that.stream;
            }
        }
        internal int GetStreamPosition()
        {
            return (int )stream.Position;
        }
        internal int GetStreamLength()
        {
            return (int) stream.Length;
        }

        /// <summary>
        /// Writes Marshal.SizeOf bytes of the value's unmanaged layout. Enums are first converted
        /// to a 4-byte int so they can be marshalled and so that Deserializer reads them back as
        /// int. A failed conversion logs the enum's type details and rethrows.
        /// </summary>
        internal void WriteStructedObject(Object obj)
        {
            Type type = obj.GetType();

            if (type.GetTypeInfo().IsEnum)
            {
                try
                {
                    obj = Convert.ToInt32(obj);
                }
                catch (InvalidCastException)
                {
                    TypeInfo typeInfo = type.GetTypeInfo();
                    Log.Logger.Debug(string.Format("{0} inherits from {1}.", typeInfo, typeInfo.BaseType));
                    Log.Logger.Debug("full name=" + typeInfo.FullName + ".");

                    if (type == typeof(Types.Profile))
                    {
                        Log.Logger.Debug(string.Format("profile={0}", (Types.Profile)obj));
                    }
                    throw;
                }
            }

            int len = Marshal.SizeOf(obj);
            byte[] buffer = new byte[len];

            IntPtr ptr = Marshal.AllocHGlobal(len);
            Marshal.StructureToPtr(obj, ptr, false);
            Marshal.Copy(ptr, buffer, 0, len);
            Marshal.FreeHGlobal(ptr);

            stream.Write(buffer, 0, len);
        }

        internal void WriteStringUTF8(string str)
        {
            byte[] buffer = global::System.Text.Encoding.UTF8.GetBytes(str);
            stream.Write(buffer, 0, buffer.Length);
        }

        internal void WriteStringUTF16(string str)
        {
            byte[] buffer = global::System.Text.Encoding.BigEndianUnicode.GetBytes(str);
            stream.Write(buffer, 0, buffer.Length);
        }

        /// <summary>
        /// Reserves the four-byte length slot that Writelenth fills in once the payload size is
        /// known.
        /// </summary>
        internal void WriteDummyLength()
        {
            stream.WriteByte(0);
            stream.WriteByte(0);
            stream.WriteByte(0);
            stream.WriteByte(0);
        }

        /// <summary>
        /// Overwrites the slot at position with len, then seeks to the end so writing continues
        /// after the payload. Callers pass stream.Length - position - 4. For example, an int leaf
        /// whose slot starts at p ends at p + 8, which gives 4.
        /// </summary>
        internal void Writelenth(long position, int len)
        {
            object obj = len;
            int size = Marshal.SizeOf(obj);
            byte[] buffer = new byte[size];

            IntPtr ptr = Marshal.AllocHGlobal(size);
            Marshal.StructureToPtr(obj, ptr, false);
            Marshal.Copy(ptr, buffer, 0, size);
            Marshal.FreeHGlobal(ptr);

            stream.Position = position;
            stream.Write(buffer, 0, size);
            stream.Position = stream.Length;
        }

        /// <summary>
        /// Puts the type in bits 10 to 15 and the tag in bits 0 to 9, writing the low byte first.
        /// For BranchList (2) and tag 0x205, temp[0] = 8 | 2 = 10 and temp[1] = 0x05. The bytes 05
        /// 0A are read back as 0x0A05, which is type 2 and tag 0x205. A null tag writes tag 0, and
        /// tag bits above the tenth are dropped.
        /// </summary>
        internal void WriteHeader(Formatter.TreeNodeType nodeType, TagAttribute tagAttr)
        {
            byte[] temp = new byte[2];

            if (tagAttr == null)
            {
                temp[0] = (byte)(((int)nodeType & 0x3F) << 2);
                temp[1] = 0;
            }
            else
            {
                temp[0] = (byte)(((int)nodeType & 0x3F) << 2 | (tagAttr.Tag & 0x300) >> 8);
                temp[1] = (byte)tagAttr.Tag;
            }

            stream.WriteByte(temp[1]);
            stream.WriteByte(temp[0]);
        }

        /// <summary>
        /// Requires the stream to be a MemoryStream, and logs each byte on its own line.
        /// </summary>
        internal void PrintMemoryStream()
        {
            for (int i = 0; i < stream.Length; i++)
            {
                Log.Logger.Debug(string.Format("{0:d} ", ((MemoryStream)stream).ToArray()[i]));
            }


            Log.Logger.Debug("");
        }

        internal void PrintMemoryStream(string msg)
        {
            Log.Logger.Debug(msg);
            PrintMemoryStream();
        }

        /// <summary>
        /// Writes obj as one node under objTagData, and an ISpecialMarshal object writes itself.
        /// Otherwise strings and value types become leaves, while collections and plain objects
        /// become BranchList nodes.
        /// </summary>
        internal void SerializeRunner(TagAttribute objTagData, object obj)
        {
            Type type = obj.GetType();
            long position = stream.Position;
                if (obj is ISpecialMarshal)
                {
                    ((ISpecialMarshal)obj).Serialize(this, objTagData);
                }
                else
                {
                    if (type.GetTypeInfo().IsValueType)
                    {
                        WriteHeader(Formatter.TreeNodeType.LeafVariable, objTagData);
                        position = stream.Position;
                        WriteDummyLength();
                        WriteStructedObject(obj);
                        Writelenth(position, (int)(stream.Length - position) - 4);
                    } else if (type.Equals(typeof(String))) {
                        WriteHeader(Formatter.TreeNodeType.LeafVariable, objTagData);
                        position = stream.Position;
                        WriteDummyLength();
                        WriteStringUTF8(obj as string);
                        Writelenth(position, (int)(stream.Length - position) - 4);
                    }
                    else if (type.Name == "StringUTF8Wrapper")
                    {
                        // If the as-cast gives null, nothing is written, not even a header.
                        Types.StringUTF8Wrapper temp = obj as Types.StringUTF8Wrapper;

                        if (temp != null)
                        {
                            WriteHeader(Formatter.TreeNodeType.LeafVariable, objTagData);
                            position = stream.Position;
                            WriteDummyLength();
                            WriteStringUTF8(temp.Str);
                            Writelenth(position, (int)(stream.Length - position) - 4);
                        }
                     }
                    else if (type.Name == "StringUTF16Wrapper")
                    {
                        Types.StringUTF16Wrapper temp = obj as Types.StringUTF16Wrapper;
                        if (temp != null)
                        {
                            WriteHeader(Formatter.TreeNodeType.LeafVariable, objTagData);
                            position = stream.Position;
                            WriteDummyLength();
                            WriteStringUTF16(temp.Str);
                            Writelenth(position, (int)(stream.Length - position) - 4);
                        }
                    }
                    else if (type.IsArray)
                    {
                        WriteHeader(Formatter.TreeNodeType.LeafVariable, objTagData);
                        position = stream.Position;
                        WriteDummyLength();

                        Type elementType = type.GetElementType();
                        Array temp = (Array)obj;

                        if (elementType == null || !elementType.GetTypeInfo().IsValueType)
                        {
                            throw new ArgumentException("Only ValueType is supported");
                        }

                        // Elements are written back to back with no headers, so the reader gets
                        // the count from the length divided by the element size.
                        foreach (object tempvalue in temp)
                        {
                            WriteStructedObject(tempvalue);
                        }

                        Writelenth(position, (int)(stream.Length - position) - 4);
                    }
                    else if (type.Name == "List`1")
                    {
                        WriteHeader(Formatter.TreeNodeType.BranchList, objTagData);
                        position = stream.Position;
                        WriteDummyLength();

                        Type genericType = type.GetTypeInfo().GetGenericArguments()[0];
                        IList arrayList = (IList)obj;
                        IEnumerable enumerable = (IEnumerable)obj;

                        // An empty list writes only its header and a zero length, which
                        // Deserializer treats as nothing to read.
                        if (arrayList.Count != 0)
                        {
                            // Value-type elements go into one untagged leaf nested in the list
                            // node. List<int> {1, 2} gives the outer header and length 14, then an
                            // inner header, length 8 and the two ints.
                            if (genericType.GetTypeInfo().IsValueType)
                            {
                                long position2 = stream.Position;

                                WriteHeader(Formatter.TreeNodeType.LeafVariable, null);
                                position2 = stream.Position;
                                WriteDummyLength();
                                foreach (object unused in enumerable)
                                {
                                    WriteStructedObject(unused);
                                }

                                Writelenth(position2, (int)(stream.Length - position2) - 4);
                            }
                            else
                            {
                                // Each other element becomes an untagged node of its own, so a
                                // boxed byte in a List<object> becomes a leaf of length 1.
                                foreach (object obj_element in enumerable)
                                {
                                    SerializeRunner(null, obj_element);
                                }
                            }
                        }

                        Writelenth(position, (int)(stream.Length - position) - 4);
                    }
                    else if (type.Name == "SortedDictionary`2")
                    {
                        // Dictionaries also use BranchList. Keys and values alternate as untagged
                        // nodes, which Deserializer reads back in pairs.
                        WriteHeader(Formatter.TreeNodeType.BranchList, objTagData);
                        position = stream.Position;
                        WriteDummyLength();

                        IDictionary dic = (IDictionary)obj;

                        //serialize key and value using serializeRunner.
                        foreach (DictionaryEntry entry in dic)
                        {
                            SerializeRunner(null, entry.Key);
                            SerializeRunner(null, entry.Value);
                        }

                        Writelenth(position, (int)(stream.Length - position) - 4);
                    }
                    else
                    {
                        // Every instance field is considered. Fields without TagAttribute are
                        // written with tag 0, and null fields write no node at all.
                        FieldInfo[] fieldInfo = type.GetTypeInfo().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);

                        WriteHeader(Formatter.TreeNodeType.BranchList, objTagData);
                        position = stream.Position;
                        WriteDummyLength();

                        foreach (FieldInfo field in fieldInfo)
                        {
                            TagAttribute tagAttr = field.GetCustomAttribute(typeof(TagAttribute), false) as TagAttribute;
                            object objTemp = field.GetValue(obj);
                            if (objTemp != null)
                            {
                                SerializeRunner(tagAttr, objTemp);
                            }
                        }

                        Writelenth(position, (int)(stream.Length - position) - 4);
                    }
                }
        }

        internal void Serialize(TagAttribute attr, object obj)
        {
            SerializeRunner(attr, obj);
        }
    }
}
