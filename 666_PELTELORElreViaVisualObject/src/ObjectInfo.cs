/*
 * Identifies a stored object by its guid and name, with one subclass adding an image size and
 * scale type and another adding an item id. Equality is defined per concrete type: the base check
 * needs the same runtime type and guid, and each subclass also compares its own fields. Hash codes
 * start from the guid hash and XOR in the extra fields, so equal instances always hash alike.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// An object the constraint check records results for, by its guid (a key of the checker cache's stored lists).
	/// Written from its callers (the constraint checkers).
	/// </summary>
	[TypeGuid("{3F8A1D27-6C45-4B9E-A2D0-7E1B5C9F4A63}")]
	[StorageVersion("3.4.0.0")]
	public class ObjectInfo : GenericObject2, IObjectInfo
	{
		[DefaultSerialization("ObjectGuid")]
		[StorageVersion("3.4.0.0")]
		Guid _gdObject;

		[DefaultSerialization("Name")]
		[StorageVersion("3.4.0.0")]
		string _stName;

		/// <summary>
		/// Leaves the guid empty and the name null.
		/// </summary>
		public ObjectInfo()
		{
		}

		public ObjectInfo(IMetaObject metaObject)
			: this(metaObject.ObjectGuid, metaObject.Name)
		{
		}

		public ObjectInfo(IMetaObjectStub metaObjectStub)
			: this(metaObjectStub.ObjectGuid, metaObjectStub.Name)
		{
		}

		protected ObjectInfo(Guid gdObject, string stName)
		{
			_gdObject = gdObject;
			_stName = stName;
		}

		public Guid ObjectGuid { get { return _gdObject; } }

		public string Name { get { return _stName; } }

		public override bool Equals(object obj)
		{
			ObjectInfo other = obj as ObjectInfo;
			// Because the runtime types must match, a plain ObjectInfo never equals a subclass
			// instance with the same guid. The name is not compared, so a renamed object still
			// matches.
			return other != null && other.GetType() == GetType() && other._gdObject == _gdObject;
		}

		public override int GetHashCode()
		{
			return _gdObject.GetHashCode();
		}
	}

	/// <summary>An object that references an image, with the size and scale type it shows the image in.</summary>
	[TypeGuid("{B71E4C93-2A58-4F06-9D3C-18E6A4F2B057}")]
	[StorageVersion("3.4.0.0")]
	public class ObjectInfoWithImageSize : ObjectInfo
	{
		[DefaultSerialization("Width")]
		[StorageVersion("3.4.0.0")]
		int _iWidth;

		[DefaultSerialization("Height")]
		[StorageVersion("3.4.0.0")]
		int _iHeight;

		[DefaultSerialization("ScaleType")]
		[StorageVersion("3.4.0.0")]
		ScaleType _scaleType;

		public ObjectInfoWithImageSize()
		{
		}

		public ObjectInfoWithImageSize(IMetaObject metaObject, Size size, ScaleType scaleType)
			: base(metaObject)
		{
			_iWidth = size.Width;
			_iHeight = size.Height;
			_scaleType = scaleType;
		}

		public Size ImageSize { get { return new Size(_iWidth, _iHeight); } }

		public ScaleType ScaleType { get { return _scaleType; } }

		public override bool Equals(object obj)
		{
			ObjectInfoWithImageSize other = obj as ObjectInfoWithImageSize;
			// base.Equals has already checked that both have the same type, so other is not null
			// when its fields are read.
			return base.Equals(obj) && other._iWidth == _iWidth && other._iHeight == _iHeight && other._scaleType == _scaleType;
		}

		public override int GetHashCode()
		{
			// Width is shifted 16 bits and scale type 8 bits, so the fields rarely cancel out. For
			// example, width 2, height 3 and scale type 1 give 0x20000 ^ 3 ^ 0x100 = 0x20103,
			// which is XORed with the guid hash.
			return base.GetHashCode() ^ (_iWidth << 16) ^ _iHeight ^ ((int)_scaleType << 8);
		}
	}

	/// <summary>An item of an object (an image of an image pool, by its lower-case id).</summary>
	[TypeGuid("{6D2F8B15-9E37-4C4A-8B61-C5A09E3D7F28}")]
	[StorageVersion("3.4.0.0")]
	public class ItemObjectInfo : ObjectInfo
	{
		[DefaultSerialization("ItemId")]
		[StorageVersion("3.4.0.0")]
		string _stItemId;

		public ItemObjectInfo()
		{
		}

		public ItemObjectInfo(IMetaObject metaObject, string stItemId)
			: base(metaObject)
		{
			_stItemId = stItemId;
		}

		public string ItemId { get { return _stItemId; } }

		public override bool Equals(object obj)
		{
			ItemObjectInfo other = obj as ItemObjectInfo;
			// The comparison is ordinal and case-sensitive, and two null ids count as equal.
			return base.Equals(obj) && string.Equals(other._stItemId, _stItemId, StringComparison.Ordinal);
		}

		public override int GetHashCode()
		{
			// A null id hashes like an empty one, which keeps equal null ids on the same hash.
			return base.GetHashCode() ^ (_stItemId ?? string.Empty).GetHashCode();
		}
	}
}
