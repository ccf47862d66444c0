/*
 * Builds a binary service request as a tree of writers and serializes it with a fixed header. A
 * TaggedServiceWriter is the root and holds a ServiceHeaderWriter, ComplexNodeWriter nodes hold
 * child tags, and DataNodeWriter leaves buffer their bytes in memory. Every write first checks
 * AvailableBytes, which each child derives from its parent's, so the service's maximum size limits
 * the whole tree. Each size change then travels up through SizeChanged until it reaches the root
 * header's content size. WriteTo emits the headers and content depth first, in the order the tags
 * were added.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Text;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.OnlineManager
{
	public abstract class NodeWriter : IServiceNodeWriter
	{
		private ComplexNodeWriter _parent;
		private TargetByteOrder _byteOrder;

		public abstract int AvailableBytes { get; }
		public abstract void WriteTo(BinaryWriter writer);
		public abstract int Size { get; }

		public IComplexNodeWriter Parent
		{
			get { return _parent; }
		}
		protected NodeWriter(ComplexNodeWriter parent, TargetByteOrder byteOrder)
		{
			_parent = parent;
			_byteOrder = byteOrder;
		}

		protected TargetByteOrder ByteOrder
		{
			get { return _byteOrder; }
		}

		/// <summary>
		/// Runs before any bytes are written, so a rejected write leaves the buffer and all
		/// recorded sizes unchanged.
		/// </summary>
		protected void CheckAvailableBytes(int nNumBytes)
		{
			if (AvailableBytes < nNumBytes) throw new EndOfBufferException(
				string.Format("Writing beyond the end of the buffer aborted. Available Bytes = {0}, Requested Bytes = {1}",
				AvailableBytes.ToString(),
				nNumBytes.ToString()));
		}

		/// <summary>
		/// Called when a node is removed from its parent; later size changes on the detached tag
		/// then throw in CheckParent.
		/// </summary>
		internal void UnsetParent()
		{
			_parent = null;
		}

		protected void ReinitParentAndByteOrder(ComplexNodeWriter parent, TargetByteOrder byteOrder)
		{
			_parent = parent;
			_byteOrder = byteOrder;
		}
	}

	public abstract class DataNodeWriter
		: NodeWriter
		, IReusableDataNodeWriter
	{
		ChunkedMemoryStream _contentBuffer;
		BinaryWriter _contentWriter;

		public abstract void AlignWithFillByte(byte b);
		protected abstract void SizeChanged(int nDiffBytes);

		/// <summary>
		/// Drops all buffered content and reports the shrink upward. On the first call from the
		/// constructor no writer exists yet, so the change is zero and SizeChanged is skipped. This
		/// matters because a subclass such as DataTagWriter has not yet assigned its header when
		/// the base constructor runs.
		/// </summary>
		public void Reset()
		{
			int nDiffBytes = 0;
			if (_contentWriter != null)
			{
				_contentWriter.Flush();
				nDiffBytes = -(int)_contentWriter.BaseStream.Length;
				_contentWriter.Close();
			}
			if (_contentBuffer != null)
				_contentBuffer.Close();

			_contentBuffer = new ChunkedMemoryStream();
			_contentWriter = new BinaryWriter(_contentBuffer);

			if (nDiffBytes != 0)
				SizeChanged(nDiffBytes);
		}
		public void Write(byte[] b)
		{
			Write(b, 0, b.Length);
		}
		public void Write(byte[] b, int nIndex, int nLength)
		{
			CheckAvailableBytes(nLength);
			_contentWriter.Write(b, nIndex, nLength);
			SizeChanged(nLength);
		}
		/// <summary>
		/// Appends the string followed by one encoded zero character, so the size counts both. With
		/// ASCII, "ls" takes 2 + 1 = 3 bytes.
		/// </summary>
		public void Write(string st, Encoding encoding)
		{
			char[] szero = new char[1];
			int nByteSize = encoding.GetByteCount(st) + encoding.GetByteCount(szero);
			CheckAvailableBytes(nByteSize);
			_contentWriter.Write(encoding.GetBytes(st));
			_contentWriter.Write(encoding.GetBytes(szero));
			SizeChanged(nByteSize);
		}

		/// <summary>
		/// The multi-byte overloads below swap the value only when the target is big-endian, then
		/// write it with BinaryWriter. Each one reports its fixed width as the size change.
		/// </summary>
		public void Write(uint un)
		{
			CheckAvailableBytes(4);
			if (ByteOrder == TargetByteOrder.BigEndian)
			{
				_contentWriter.Write(Util.Swap(un));
			}
			else
			{
				_contentWriter.Write(un);
			}
			SizeChanged(4);
		}

		public void Write(int n)
		{
			CheckAvailableBytes(4);
			if (ByteOrder == TargetByteOrder.BigEndian)
			{
				_contentWriter.Write(Util.Swap(n));
			}
			else
			{
				_contentWriter.Write(n);
			}
			SizeChanged(4);
		}

		public void Write(long l)
		{
			CheckAvailableBytes(8);
			if (ByteOrder == TargetByteOrder.BigEndian)
			{
				_contentWriter.Write(Util.Swap(l));
			}
			else
			{
				_contentWriter.Write(l);
			}
			SizeChanged(8);
		}

		public void Write(ulong ul)
		{
			CheckAvailableBytes(8);
			if (ByteOrder == TargetByteOrder.BigEndian)
			{
				_contentWriter.Write(Util.Swap(ul));
			}
			else
			{
				_contentWriter.Write(ul);
			}
			SizeChanged(8);
		}

		public void Write(ushort us)
		{
			CheckAvailableBytes(2);
			if (ByteOrder == TargetByteOrder.BigEndian)
			{
				_contentWriter.Write(Util.Swap(us));
			}
			else
			{
				_contentWriter.Write(us);
			}
			SizeChanged(2);
		}
		public void Write(short s)
		{
			CheckAvailableBytes(2);
			if (ByteOrder == TargetByteOrder.BigEndian)
			{
				_contentWriter.Write(Util.Swap(s));
			}
			else
			{
				_contentWriter.Write(s);
			}
			SizeChanged(2);
		}

		public void Write(byte b)
		{
			CheckAvailableBytes(1);
			_contentWriter.Write(b);
			SizeChanged(1);
		}

		/// <summary>
		/// Copies the whole stream in blocks of up to 10000 bytes and checks room for each block. A
		/// block that does not fit throws, but the blocks before it stay written.
		/// </summary>
		public void Write(Stream source)
		{
			byte[] aBlock = new byte[10000];
			int nRead = source.Read(aBlock, 0, aBlock.Length);

			while (nRead > 0)
			{
				CheckAvailableBytes(nRead);
				_contentWriter.Write(aBlock, 0, nRead);
				SizeChanged(nRead);

				nRead = source.Read(aBlock, 0, aBlock.Length);
			}
		}

		/// <summary>
		/// Reads at most the remaining length per block. A length of 25000 gives blocks of 10000,
		/// 10000 and 5000, after which a request for 0 bytes ends the loop. The loop also ends
		/// early if the source runs out, and a negative length reads nothing.
		/// </summary>
		public void Write(Stream source, long length)
		{
			byte[] aBlock = new byte[10000];
			long nRead = source.Read(aBlock, 0, (int)Math.Min(aBlock.Length, Math.Max(length, 0)));

			while (nRead > 0)
			{
				CheckAvailableBytes((int)nRead);
				_contentWriter.Write(aBlock, 0, (int)nRead);
				SizeChanged((int)nRead);
				length -= nRead;

				nRead = source.Read(aBlock, 0, (int)Math.Min(aBlock.Length, Math.Max(length, 0)));
			}
		}

		/// <summary>
		/// Flushes first so bytes still held by the BinaryWriter are included. The checked cast
		/// throws OverflowException if the buffer exceeds int.MaxValue.
		/// </summary>
		public void WriteContentTo(BinaryWriter writer)
		{
			_contentWriter.Flush();
			writer.Write(_contentBuffer.ToArray(), 0, checked((int)_contentBuffer.Length));
		}

		public int ContentSize
		{
			get { return checked((int)_contentWriter.BaseStream.Length); }
		}

		private protected DataNodeWriter(ComplexNodeWriter parent, TargetByteOrder byteOrder)
			: base(parent, byteOrder)
		{
			Reset();
		}

		/// <summary>
		/// Keeps the existing buffer and truncates it to zero length instead of allocating a new
		/// one. No SizeChanged is reported here; DataTagWriter.Reuse resets its header through
		/// Initialize right after this call.
		/// </summary>
		public void Reuse(IComplexNodeWriter parent, TargetByteOrder byteOrder)
		{
			ReinitParentAndByteOrder(parent as ComplexNodeWriter, byteOrder);
			if (_contentBuffer == null && _contentWriter == null)
			{
				_contentBuffer = new ChunkedMemoryStream();
				_contentWriter = new BinaryWriter(_contentBuffer);
			}
			else
			{
				_contentWriter.Flush();
				_contentWriter.Seek(0, SeekOrigin.Begin);
				_contentBuffer.SetLength(0);
			}
		}
	}

	public abstract class ComplexNodeWriter
		: NodeWriter
		, IComplexNodeWriter2
		, ISizeProvider
		, IComplexNodeWriterWithRecyclingSupport
	{
		/// <summary>
		/// Child tags in insertion order, which is also their serialization order in
		/// WriteContentTo.
		/// </summary>
		readonly LList<NodeWriter> _subTags = new LList<NodeWriter>();

		abstract internal void SizeChanged(NodeWriter child, int nDiffBytes);

		public IServiceNodeWriter this[int nIndex]
		{
			get { return GetAt(nIndex); }
		}

		/// <summary>
		/// The negative size is reported while the node is still in the list and still has its
		/// parent. Only after that is it removed and detached.
		/// </summary>
		public void RemoveAt(int nIndex)
		{
			NodeWriter nodeToRemove = GetAt(nIndex);
			SizeChanged(nodeToRemove, -nodeToRemove.Size);
			_subTags.RemoveAt(nIndex);
			nodeToRemove.UnsetParent();
		}

		public int Count
		{
			get { return _subTags.Count; }
		}

		public IDataNodeWriter AddDataTag(int nTagId, ContentAlignment align)
		{
			DataTagWriter tw = new DataTagWriter((uint)nTagId, this, ByteOrder, align);
			AddSubTag(tw);
			return tw;
		}

		public IComplexNodeWriter AddComplexTag(int nTagId)
		{
			ComplexTagWriter tw = new ComplexTagWriter((uint)nTagId, this, ByteOrder);
			AddSubTag(tw);
			return tw;
		}

		private protected ComplexNodeWriter(ComplexNodeWriter parent, TargetByteOrder byteOrder)
			: base(parent, byteOrder)
		{ }

		internal NodeWriter GetAt(int nIndex)
		{
			return _subTags[nIndex];
		}


		protected void WriteContentTo(BinaryWriter writer)
		{
			foreach (NodeWriter tw in _subTags)
				tw.WriteTo(writer);
		}

		/// <summary>
		/// Checks room for the new tag's current size, which for a fresh tag is only its header.
		/// The tag is added before its size is reported upward.
		/// </summary>
		protected void AddSubTag(NodeWriter tag)
		{
			CheckAvailableBytes(tag.Size);
			_subTags.Add(tag);
			SizeChanged(tag, tag.Size);
		}

		/// <summary>
		/// Recomputed from the children on every call. TaggedServiceWriter.WriteTo and
		/// ComplexTagWriter.WriteTo compare it with the size the header tracked incrementally.
		/// </summary>
		protected int ContentSize
		{
			get
			{
				int nContentSize = 0;

				foreach (NodeWriter nw in _subTags)
				{
					nContentSize += nw.Size;
				}

				return nContentSize;
			}
		}

		public TargetByteOrder ByteOrder
		{
			get { return base.ByteOrder; }
		}

		/// <summary>
		/// The header overhead is whatever part of Size the children do not account for.
		/// </summary>
		public int ActualHeaderSize
		{
			get { return Size - ContentSize; }
		}
		/// <summary>
		/// Reuses the given tag only if it is a DataTagWriter; any other object, including null,
		/// leads to a new tag. Either way the tag is appended as a new child.
		/// </summary>
		public IDataNodeWriter AddOrRecycleDataTag(IDataNodeWriter recycledTag, int nTagId, ContentAlignment align)
		{
			DataTagWriter tw = recycledTag as DataTagWriter;
			if (tw != null)
				tw.Reuse((uint)nTagId, this, ByteOrder, align);
			else
				tw = new DataTagWriter((uint)nTagId, this, ByteOrder, align);
			AddSubTag(tw);
			return tw;
		}
	}

	public class TaggedServiceWriter
		: ComplexNodeWriter
		, ITaggedServiceWriter
	{
		readonly ServiceHeaderWriter _header;

		public int MaxContentSize
		{
			get { return _header.MaxContentSize; }
		}
		public override int AvailableBytes
		{
			get { return _header.AvailableContentBytes; }
		}

		public override void WriteTo(BinaryWriter writer)
		{
			// Checks that the incrementally tracked content size matches the sum of the children
			// before serializing.
			Debug.Assert(_header.ContentSize == ContentSize);
			_header.WriteTo(writer);
			WriteContentTo(writer);
		}

		public override int Size
		{
			get { return _header.ServiceSize; }
		}

		internal TaggedServiceWriter(
			int nMaxServiceSize,
			ushort usProtocolId,
			TargetByteOrder byteOrder,
			long lCmdGroup,
			ushort usCmd,
			uint uiSessionId)
			: base(null, byteOrder)
		{
			// The low 16 bits of lCmdGroup become the command group and the next 16 bits the
			// customer id. For example, 0x00030011 gives group 0x11 and customer 3.
			ushort usCmdGroup = (ushort)(lCmdGroup & 0xFFFF);
			ushort usCustomerId= (ushort)((lCmdGroup >> 16) & 0xFFFF);
			_header = new ServiceHeaderWriter(
				nMaxServiceSize,
				usProtocolId,
				byteOrder,
				usCmdGroup,
				usCmd,
				uiSessionId,
				usCustomerId);
		}

		/// <summary>
		/// This is the root, so the change stops here in the header and is not forwarded to any
		/// parent.
		/// </summary>
		internal override void SizeChanged(NodeWriter child, int nDiffBytes)
		{
			_header.ChangeContentSize(nDiffBytes);
		}
	}

	/// <summary>
	/// A flat service without tags: the content is written directly, and the service header tracks
	/// its size.
	/// </summary>
	internal class CustomServiceWriter
		: DataNodeWriter
		, ICustomServiceWriter
	{
		readonly ServiceHeaderWriter _header;

		public CustomServiceWriter(
			int nMaxServiceSize,
			ushort usProtocolId,
			TargetByteOrder byteOrder,
			long lCmdGroup,
			ushort usCmd,
			uint uiSessionId)
			: base(null, byteOrder)
		{

			ushort usCmdGroup = (ushort)(lCmdGroup & 0xFFFF);
			ushort usCustomerId = (ushort)((lCmdGroup >> 16) & 0xFFFF);
			_header = new ServiceHeaderWriter(
				nMaxServiceSize,
				usProtocolId,
				byteOrder,
				usCmdGroup,
				usCmd,
				uiSessionId,
				usCustomerId);
		}
		public int MaxContentSize
		{
			get { return _header.MaxContentSize; }
		}

		public override int AvailableBytes
		{
			get { return _header.AvailableContentBytes; }
		}
		/// <summary>
		/// Size here is the content size only. For example, 5 content bytes get 3 fill bytes,
		/// bringing it to 8.
		/// </summary>
		public override void AlignWithFillByte(byte b)
		{
			while (Size % 4 != 0)
				Write(b);
		}

		protected override void SizeChanged(int nDiffBytes)
		{
			_header.ChangeContentSize(nDiffBytes);
		}

		public override void WriteTo(BinaryWriter writer)
		{
			_header.WriteTo(writer);
			WriteContentTo(writer);
		}

		/// <summary>
		/// Unlike TaggedServiceWriter, this returns the content size without the header.
		/// </summary>
		public override int Size
		{ get { return _header.ContentSize; } }
	}


	internal class ServiceHeaderWriter
	{
		readonly int _nMaxServiceSize;

		readonly ushort _usProtocolId;
		readonly ushort _usCmdGroup;
		readonly ushort _usCmd;
		readonly ushort _usCustomerId;
		readonly uint _uiSessionId;
		int _nContentSize = 0;
		readonly TargetByteOrder _byteOrder;

		internal ServiceHeaderWriter(
			int nMaxServiceSize,
			ushort usProtocolId,
			TargetByteOrder byteOrder,
			ushort usCmdGroup,
			ushort usCmd,
			uint uiSessionId,
			ushort usCustomerId)
		{
			_nMaxServiceSize = nMaxServiceSize;
			_usProtocolId = usProtocolId;
			_byteOrder = byteOrder;
			_usCmdGroup = usCmdGroup;
			_usCmd = usCmd;
			_uiSessionId = uiSessionId;
			_usCustomerId = usCustomerId;
		}

		/// <summary>
		/// The value written into the header's size field. WriteTo emits 20 bytes, which is why
		/// ServiceSize and MaxContentSize add 4 to it.
		/// </summary>
		internal int HeaderSize
		{ get { return 16; } }

		internal int ContentSize
		{ get { return _nContentSize; } }

		/// <summary>
		/// A service with 12 content bytes has a ServiceSize of 16 + 12 + 4 = 32.
		/// </summary>
		internal int ServiceSize
		{ get { return HeaderSize + ContentSize + 4; } }

		internal TargetByteOrder ByteOrder
		{ get { return _byteOrder; } }

		internal int MaxContentSize
		{
			get { return _nMaxServiceSize - HeaderSize - 4; }
		}
		/// <summary>
		/// What remains of the maximum after the header and the current content. Nodes use this to
		/// check room before each write.
		/// </summary>
		internal int AvailableContentBytes
		{
			get { return _nMaxServiceSize - ServiceSize; }
		}
		internal void ChangeContentSize(int nDiff)
		{
			_nContentSize += nDiff;
		}

		/// <summary>
		/// The field order is protocol id, header size, command group, command, session id, content
		/// size, customer id and a zero filler. Every field goes through the Swapper, so the byte
		/// order matches the target.
		/// </summary>
		internal void WriteTo(BinaryWriter writer)
		{

			Swapper swapper = new Swapper(_byteOrder == TargetByteOrder.BigEndian);
			writer.Write(swapper.Swap(_usProtocolId));
			writer.Write(swapper.Swap((ushort)HeaderSize));
			writer.Write(swapper.Swap(_usCmdGroup));
			writer.Write(swapper.Swap(_usCmd));
			writer.Write(swapper.Swap(_uiSessionId));
			writer.Write(swapper.Swap((uint)_nContentSize));
			writer.Write(swapper.Swap(_usCustomerId));
			writer.Write(swapper.Swap((ushort)0)); // FILLER0
		}
	}

	public class DataTagWriter : DataNodeWriter
	{
		readonly TagHeader _header;

		/// <summary>
		/// Room inside this tag depends on the parent's remaining room, which TagHeader reduces by
		/// its own needs.
		/// </summary>
		public override int AvailableBytes
		{
			get
			{ CheckParent(); return _header.AvailableContentBytes(Parent.AvailableBytes); }
		}
		public override void WriteTo(BinaryWriter writer)
		{
			Debug.Assert(_header.ContentSize == ContentSize);
			// Serialization requires the whole tag to end on a 4 byte boundary. Callers must pad
			// with AlignWithFillByte before WriteTo is called.
			if (Size % 4 != 0)
				throw new AlignmentException("The tag does not end on a 4 byte boundary");

			_header.WriteTo(writer);
			WriteContentTo(writer);
		}
		/// <summary>
		/// Appends fill bytes one at a time until TagHeader reports the content as aligned for the
		/// ContentAlignment chosen at creation.
		/// </summary>
		public override void AlignWithFillByte(byte b)
		{
			while (!_header.IsContentAligned)
				Write(b);
		}

		public override int Size
		{
			get { return _header.TagSize; }
		}

		internal DataTagWriter(uint nTagId, ComplexNodeWriter parent, TargetByteOrder byteOrder, ContentAlignment align)
			: base(parent, byteOrder)
		{
			_header = new TagHeader(nTagId, align);
		}

		/// <summary>
		/// Forwards the tag-size change that TagHeader returns, not the raw content change. A zero
		/// change is never propagated.
		/// </summary>
		protected override void SizeChanged(int nDiffBytes)
		{
			CheckParent();
			if (nDiffBytes != 0)
				((ComplexNodeWriter)Parent).SizeChanged(this, _header.ChangeContentSize(nDiffBytes));
		}

		private void CheckParent()
		{
			if (Parent == null)
				throw new InvalidOperationException("This child node has no parent");
		}

		/// <summary>
		/// Rebinds the buffer to the new parent first, then gives the header its new id and
		/// alignment.
		/// </summary>
		internal void Reuse(uint nTagId, ComplexNodeWriter parent, TargetByteOrder byteOrder, ContentAlignment align)
		{
			Reuse(parent, byteOrder);
			_header.Initialize(nTagId, align);
		}
	}

	public class ComplexTagWriter : ComplexNodeWriter
	{
		readonly TagHeader _header;
		public override int AvailableBytes
		{
			get { CheckParent(); return _header.AvailableContentBytes(Parent.AvailableBytes); }
		}
		public override void WriteTo(BinaryWriter writer)
		{
			Debug.Assert(_header.ContentSize == ContentSize);
			_header.WriteTo(writer);
			WriteContentTo(writer);
		}

		public override int Size
		{
			get { return _header.TagSize; }
		}

		internal ComplexTagWriter(uint uiTagId, ComplexNodeWriter parent, TargetByteOrder byteOrder)
			: base(parent, byteOrder)
		{
			// Complex tags always use Align40 for their header.
			_header = new TagHeader(uiTagId, ContentAlignment.Align40);
		}

		/// <summary>
		/// Called by a child tag. The change is applied to this tag's header, and the resulting
		/// size change is passed on to its own parent.
		/// </summary>
		internal override void SizeChanged(NodeWriter child, int nDiffBytes)
		{
			CheckParent();
			if (nDiffBytes != 0)
				((ComplexNodeWriter)Parent).SizeChanged(this, _header.ChangeContentSize(nDiffBytes));
		}

		protected void CheckParent()
		{
			if (Parent == null)
				throw new InvalidOperationException("This child node has no parent");
		}
	}
}
