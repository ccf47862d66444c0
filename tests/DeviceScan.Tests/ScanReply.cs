/*
 * Builds a device's scan reply as an in-memory tree of tags and reads it back through the reader
 * interfaces the scan service consumes. Complex and Data grow the tree. Each data tag keeps its
 * bytes in its own stream, rewound after writing, and the fixed-size reads decode them with
 * BitConverter. Only the root, made by the public constructor, carries the target byte order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using PELTELOR.ElreVia.Core.Online;

namespace DeviceScan.Tests
{
   /// <summary>
   /// A device's reply to the scan service, kept as a tree of tags in memory (the gateway's wire encoding
   /// is not part of these tests). Header values are written in this machine's order; parameter data is
   /// given as the device sends it.
   /// </summary>
   public class ScanReply : IServiceReader, IServiceTagReader
   {
      private readonly int _nId;
      private readonly bool _bData;
      private readonly List<ScanReply> _children = new List<ScanReply>();
      private readonly MemoryStream _data = new MemoryStream();

      /// <summary>
      /// The root has id 0 and is complex; child tags keep ByteOrder at its default value.
      /// </summary>
      public ScanReply(TargetByteOrder byteOrder) : this(0, false) { ByteOrder = byteOrder; }

      private ScanReply(int nId, bool bData) { _nId = nId; _bData = bData; }

      /// <summary>
      /// Returns the new child, so Data calls chained onto it nest inside it.
      /// </summary>
      public ScanReply Complex(int nId) { ScanReply tag = new ScanReply(nId, false); _children.Add(tag); return tag; }

      public ScanReply Data(int nId, params object[] values)
      {
         ScanReply tag = new ScanReply(nId, true);
         foreach (object value in values)
         {
            // A byte array is copied as it is, a ushort becomes 2 bytes, and anything else is
            // unboxed as int into 4 bytes. For example, Data(3, 7, (ushort)2) stores 4 + 2 = 6
            // bytes. A boxed long or short fails that unboxing with InvalidCastException.
            byte[] bytes = value is byte[] ? (byte[])value : value is ushort ? BitConverter.GetBytes((ushort)value) : BitConverter.GetBytes((int)value);
            tag._data.Write(bytes, 0, bytes.Length);
         }
         // Rewinds the stream so reads start at the first byte; without this, EndOfContent would
         // be true at once.
         tag._data.Position = 0;
         _children.Add(tag);
         // Returns the parent, so chained Data calls add siblings.
         return this;
      }

      public IServiceTagEnumerator GetEnumerator() { return new Enumerator(_children); }
      public IServiceHeader Header { get { return null; } }
      public byte[] GetContent() { return _data.ToArray(); }
      public TargetByteOrder ByteOrder { get; set; }
      public void Close() { }
      public void Dispose() { }

      public int TagId { get { return _nId; } }
      public bool IsDataTag { get { return _bData; } }
      public bool EndOfContent { get { return _data.Position >= _data.Length; } }
      public int ContentSize { get { return (int)_data.Length; } }
      public int UnreadContentSize { get { return (int)(_data.Length - _data.Position); } }
      /// <summary>
      /// These fixed-size reads ignore ByteOrder. If fewer bytes remain, the shorter array makes
      /// BitConverter throw ArgumentException, and ReadByte throws IndexOutOfRangeException.
      /// </summary>
      public byte ReadByte() { return ReadBytes(1)[0]; }
      public short ReadShort() { return BitConverter.ToInt16(ReadBytes(2), 0); }
      public ushort ReadUShort() { return BitConverter.ToUInt16(ReadBytes(2), 0); }
      public int ReadInt() { return BitConverter.ToInt32(ReadBytes(4), 0); }
      public uint ReadUInt() { return BitConverter.ToUInt32(ReadBytes(4), 0); }
      public long ReadLong() { return BitConverter.ToInt64(ReadBytes(8), 0); }
      public ulong ReadULong() { return BitConverter.ToUInt64(ReadBytes(8), 0); }
      public byte[] ReadBytes() { return ReadBytes(UnreadContentSize); }

      public byte[] ReadBytes(int nMaxBytes)
      {
         // The size is clamped to what is left. Asking for more than remains returns only the
         // rest, and at the end it returns an empty array.
         byte[] bytes = new byte[Math.Min(nMaxBytes, UnreadContentSize)];
         _data.Read(bytes, 0, bytes.Length);
         return bytes;
      }

      /// <summary>
      /// Trailing zero bytes are dropped, so the bytes of "IO1" plus one zero byte give "IO1".
      /// </summary>
      public string ReadString(Encoding encoding) { return encoding.GetString(ReadBytes()).TrimEnd('\0'); }

      private sealed class Enumerator : IServiceTagEnumerator
      {
         private readonly List<ScanReply> _tags;
         /// <summary>
         /// The index starts before the first tag, so Current is valid only after MoveNext has
         /// returned true. The enumerator reads the live list, so it also sees tags added later.
         /// </summary>
         private int _nIndex = -1;

         public Enumerator(List<ScanReply> tags) { _tags = tags; }

         public IServiceTagReader Current { get { return _tags[_nIndex]; } }

         public bool MoveNext() { return ++_nIndex < _tags.Count; }
      }
   }
}
