/*
 * Describes a font by name, size and an extra flags word, without validating any of them. The
 * parameterless constructor leaves the name null and both the size and the flags at zero. The
 * internal constructor sets the name and size but still leaves the flags at zero;
 * AxisSettings.CreateDefault uses it for Arial 12.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;


using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualElem.Trace.Objects
{
	[TypeGuid("{1CE6363D-1BE6-4E8C-BCB6-D71BE28DB94D}"), StorageVersion("3.5.1.0")]
	public sealed class FontDesc : GenericObject2, IFontDesc2
	{
		[DefaultDuplication(DuplicationMethod.CreateClone), DefaultSerialization("Name"), StorageVersion("3.5.1.0")]
		private string _stName;
		[DefaultDuplication(DuplicationMethod.CreateClone), DefaultSerialization("Size"), StorageVersion("3.5.1.0")]
		private float _fSize;
		/// <summary>
		/// Flags are stored and returned unchanged, and this class gives the individual bits no
		/// meaning.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.CreateClone), DefaultSerialization("Flags"), StorageVersion("3.5.2.0"), StorageIgnorable]
		private uint _uiFlags;

		public FontDesc()
		{
		}

		internal FontDesc(string stName, float fSize)
		{
			this._stName = stName;
			this._fSize = fSize;
		}

		#region IFontDesc Member

		public string Name
		{
			set { this._stName = value; }
			get { return this._stName; }
		}

		public float Size
		{
			set { this._fSize = value; }
			get { return this._fSize; }
		}

		#endregion
		#region IFontDesc2 Member

		public uint Flags
		{
			set { _uiFlags = value; }
			get { return _uiFlags; }
		}
		#endregion

	}
}
