/*
 * Records a plugin GUID together with the lowest plugin version a profile needs. The version is
 * persisted as a four-integer array through VerisionSerialization, which also converts it back.
 * Both the constructor and deserialization turn negative build or revision parts into 0.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
	[TypeGuid("{43D52BCE-942C-44d7-9E94-1BFDF310E63C}")]
	[StorageVersion("3.3.0.0")]
	public class PluginVersionConstraint :  GenericObject2
	{
		[DefaultSerializationAttribute("PluginGuid")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplicationAttribute(DuplicationMethod.UseFirstMethodFound)]
		private Guid _gdPlugin;

		private Version _atLeastNecessaryVersion;

		/// <summary>
		/// The getter requires a version to be set, because VersionAsIntArray rejects null; an
		/// instance from the parameterless constructor has none.
		/// </summary>
		[DefaultSerializationAttribute("AtLeastVersion")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplicationAttribute(DuplicationMethod.UseFirstMethodFound)]
		private int[] AtLeastVersionForSerialize
		{
			get
			{
				return VerisionSerialization.VersionAsIntArray(_atLeastNecessaryVersion);
			}
			set
			{
				_atLeastNecessaryVersion = VerisionSerialization.VersionFromIntArray(value);
			}
		}


		public PluginVersionConstraint()
		{
		}

		public PluginVersionConstraint(Guid gd, Version minimumVersion)
		{
          if (gd == Guid.Empty)
			{
                throw new ArgumentException("gd");
			}
			if (minimumVersion == null)
			{
				throw new ArgumentNullException("minimumVersion");
			}

			this._gdPlugin = gd;
			int iBuild = minimumVersion.Build < 0 ? 0 : minimumVersion.Build;
			int iRev = minimumVersion.Revision < 0 ? 0 : minimumVersion.Revision;
			this._atLeastNecessaryVersion = new Version(minimumVersion.Major, minimumVersion.Minor, iBuild, iRev);
		}

	    public Guid PluginGuid
	    {
	        get
	        {
	            return _gdPlugin;
	        }
	    }

	    public Version MinimumVersion
		{
			get
			{
				return _atLeastNecessaryVersion;
			}
		}
	}



	internal static class VerisionSerialization
	{
		/// <summary>
		/// Version 3.5 yields {3, 5, -1, -1}; VersionFromIntArray later turns this back into
		/// 3.5.0.0.
		/// </summary>
		public static int[] VersionAsIntArray(Version v)
		{
			if (v == null)
			{
				throw new ArgumentNullException("v");
			}
			return new int[] { v.Major, v.Minor, v.Build, v.Revision };
		}

		public static Version VersionFromIntArray(int[] values)
		{
			if (values == null)
			{
				throw new ArgumentNullException("values");
			}
			// Only the first four entries are read; any extra values are ignored.
			if (values.Length < 4)
			{
				throw new ArgumentException("values");
			}
			return new Version(values[0], values[1], values[2] < 0 ? 0 : values[2], values[3] < 0 ? 0 : values[3]);
		}
	}
}
