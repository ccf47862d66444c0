/*
 * Serializable description of a navigator drag: the source process, the project handle, the
 * structured view GUID, the GUIDs of the dragged objects and a raw byte payload. Each property
 * only passes through to its backing field. Each member is archived under the name given in its
 * DefaultSerialization attribute.
 */
using System;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.NavigatorControl
{
	[TypeGuid("{52B8E466-AE11-4231-8252-B63958C1337C}")]
	[StorageVersion("3.3.0.0")]
	public class DragData : GenericObject2, INavigatorDragData, IArchivable
	{
		private int _sourceProcessHandle;
		private int _sourceProjectHandle;
		private Guid _sourceStructuredViewGuid;
		private Guid[] _objectGuids;

		[DefaultSerialization("SourceProcessHandle")]
		[StorageVersion("3.3.0.0")]
		public int SourceProcessHandle
		{
			get { return _sourceProcessHandle; }
			set { _sourceProcessHandle = value; }
		}

		[DefaultSerialization("SourceProjectHandle")]
		[StorageVersion("3.3.0.0")]
		public int SourceProjectHandle
		{
			get { return _sourceProjectHandle; }
			set { _sourceProjectHandle = value; }
		}

		[DefaultSerialization("SourceStructuredViewGuid")]
		[StorageVersion("3.3.0.0")]
		public Guid SourceStructuredViewGuid
		{
			get { return _sourceStructuredViewGuid; }
			set { _sourceStructuredViewGuid = value; }
		}

		[DefaultSerialization("ObjectGuids")]
		[StorageVersion("3.3.0.0")]
		public Guid[] ObjectGuids
		{
			get { return _objectGuids; }
			set { _objectGuids = value; }
		}

		/// <summary>
		/// This is a public field with no backing property, yet it is still archived under the key
		/// ObjectData like the properties.
		/// </summary>
		[DefaultSerialization("ObjectData")]
		[StorageVersion("3.3.0.0")]
		public byte[] ObjectData;
	}
}
