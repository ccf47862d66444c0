/*
 * Defines a storable object property that ties a GVL object to an external file by holding the
 * file name, whether the link imports or exports, and a timestamp. The Guid read from the class
 * attribute is the key under which the properties control finds, adds and removes this link on a
 * meta object. GetAbsolutePath resolves relative file names against the project location.
 */
using System;
using System.IO;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.GVLObject
{
	[TypeGuid("{0E9188E9-4F07-4676-AFB5-399BCDDBC44B}")]
	[StorageVersionAttribute( "3.4.0.0" )]
	public class FileLink : GenericObject2, IObjectProperty, IFileLink, ICloneable, IComparable
	{
		string _stFileName;
		LinkType _linkType;
		long _lTimestamp;

		/// <summary>
		/// A new link starts with an empty file name, Export linkage and DateTime.MinValue.Ticks
		/// (0) as its timestamp; the properties control sets TimeStamp back to 0 whenever the name
		/// or the linkage changes.
		/// </summary>
		public FileLink()
			: base()
		{
			_stFileName = string.Empty;
			_linkType = LinkType.Export;
			_lTimestamp = System.DateTime.MinValue.Ticks;
		}

		#region IObjectProperty Members

		static public Guid Guid
		{
			get
			{
				// Reads the TypeGuid attribute by reflection on every access; the [0] index relies
				// on the attribute that sits on this class.
				return ((TypeGuidAttribute)typeof( FileLink ).GetCustomAttributes( typeof( TypeGuidAttribute ), false )[0] ).Guid;
			}
		}

		[DefaultSerialization("FileName")]
		[StorageVersionAttribute( "3.4.0.0" )]
		[DefaultDuplication(DuplicationMethod.Deep)]
		public string FileName
		{
			get
			{
				return _stFileName;
			}
			set
			{
				_stFileName = value;
			}
		}

		[DefaultSerialization("LinkType")]
		[StorageVersionAttribute( "3.4.0.0" )]
		[DefaultDuplication(DuplicationMethod.Deep)]
		public LinkType Linkage
		{
			get
			{
				return _linkType;
			}
			set
			{
				_linkType = value;
			}
		}

		[DefaultSerialization("lTimeStamp")]
		[StorageVersionAttribute( "3.4.0.0" )]
		[DefaultDuplication(DuplicationMethod.Deep)]
		public long TimeStamp
		{
			get
			{
				return _lTimestamp;
			}
			set
			{
				_lTimestamp = value;
			}
		}

		#endregion

		static public string FileExtension
		{
			get
			{
				return "gvl";
			}
		}

		static public string Filter
		{
			get
			{
				return ((IEngine)APEnvironment.Engine ).ResourceManager.GetString( typeof( Strings ), "FileLinkFilter" );
			}
		}

		/// <summary>
		/// Rooted names are used as given, and relative ones are joined to the directory of
		/// stFullPath; bWithFileName picks the full path or only its directory. Example: "vars.gvl"
		/// with "C:\Proj\main.project" gives "C:\Proj\vars.gvl", or "C:\Proj" when bWithFileName is
		/// false.
		/// </summary>
		static public string GetAbsolutePath( string stFileName, string stFullPath, bool bWithFileName ) 
		{
			if ( Path.IsPathRooted( stFileName ) == false )
			{
				string path = Path.Combine( Path.GetDirectoryName( stFullPath ), stFileName );
                if (bWithFileName)
                    return path;
                else
                    return Path.GetDirectoryName(path);
            }
            if (bWithFileName)
                return stFileName;
            else
                return Path.GetDirectoryName(stFileName);
        }
    }
}
