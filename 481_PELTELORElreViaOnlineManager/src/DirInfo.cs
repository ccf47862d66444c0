using System;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineManager
{
	
	/// <summary>
	/// Represents information about an item (directory or file) on a device - pendant to the <c>Win32_FINDDATA</c>-Structure
	/// </summary>
	public class DirInfo : IDirInfo3
	{
		#region IDirInfo Members
		private string _stName;
		private string _nNameLength;
		private DateTime _lCreation;
		private DateTime _lLastAccess;
		private DateTime _lLastModification;
		private UInt32 _lSize;
		private UInt32 _lFlag;
		private AdditionalDirInfo _additionalDirInfo;

		/// <summary>
		/// The item name
		/// </summary>
		public String Name
		{
			get { return _stName; }
			set { _stName = value; }
		}

		/// <summary>
		/// The item namelength
		/// </summary>
		public String NameLength
		{
			get { return _nNameLength; }
			set { _nNameLength = value; }
		}

		/// <summary>
		/// The creationtime
		/// </summary>
		public DateTime Creation
		{
			get { return _lCreation; }
		}
		public void setCreation(UInt32 creation)
		{
			// Values are seconds since the Unix epoch; the result has DateTimeKind.Unspecified,
			// e.g. 86400 gives 2 January 1970 00:00.
			_lCreation = new DateTime(1970, 1, 1, 0, 0, 0);
			_lCreation = _lCreation.AddSeconds((Double)creation);
		}

		/// <summary>
		/// Access time
		/// </summary>
		public DateTime LastAccess
		{
			get { return _lLastAccess; }
		}
		public void setLastAccess(UInt32 lastAccess)
		{
			_lLastAccess = new DateTime(1970, 1, 1, 0, 0, 0);
			_lLastAccess = _lLastAccess.AddSeconds((Double)lastAccess);
		}

		/// <summary>
		/// Modification time
		/// </summary>
		public DateTime LastModification
		{
			get { return _lLastModification; }
		}
		public void setLastModification(UInt32 lastModification)
		{
			_lLastModification = new DateTime(1970, 1, 1, 0, 0, 0);
			_lLastModification = _lLastModification.AddSeconds((Double)lastModification);
		}

		/// <summary>
		/// File creation access
		/// </summary>
		public UInt32 Flag
		{
			get { return _lFlag; }
			set { _lFlag = value; }
		}

		/// <summary>
		/// Filesize
		/// </summary>
		public UInt32 Size
		{
			get { return _lSize; }
			set
			{
				// Zero is ignored, so once set the size cannot be reset to zero through this
				// setter.
				if (value != 0)
					_lSize = value;
			}
		}

		public String GetFileSize()
		{
			// Picks the largest binary unit below the value; e.g. 1536 bytes formats with 1.5 in
			// the KB pattern and the raw byte count as second argument.
			if (_lSize < 1024)
				return String.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "B_Pattern"), _lSize);
			else if (_lSize < 1024 * 1024)
				return String.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "KB_Pattern"), (Single)_lSize / 1024f, _lSize);
			else if (_lSize < 1024 * 1024 * 1024)
				return String.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "MB_Pattern"), (Single)_lSize / 1048576f, _lSize);
			else
				return String.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GB_Pattern"), (Single)_lSize / 1073741824f, _lSize);
		}

		/// <summary>
		/// Properties for FTP-API Additional File Attributes
		/// </summary>
		public AdditionalDirInfo AdditionalDirInfoFlags
		{
			get { return _additionalDirInfo; }
			set { _additionalDirInfo = value; }
		}
		#endregion
	}


	/// <summary>
	/// Implements <c>IFileContentInfo</c> for arguments to <c>IFileDownload</c>
	/// </summary>
	public class FileContentInfo : IFileContentInfo
	{
		#region private members
		/// <summary>Filename within this class</summary>
		private String _stName;

		/// <summary>CRC-Checksum for the file in _stName</summary>
		private UInt32 _uiCRCCheckSum;

		/// <summary>Size in Byte for the file in _stName</summary>
		private UInt32 _ulSize;
		#endregion

		#region IFileContentInfo members interface
		/// <summary>
		/// Property: Getter-/Setter-Method for member variable _stName
		/// </summary>
		public string Name
		{
			get { return _stName; }
			set { _stName = value; }
		}

		/// <summary>
		/// Property: Getter-/Setter-Method for member variable _uiCRCCheckSum
		/// </summary>
		public UInt32 CRCCheckSum
		{
			get { return _uiCRCCheckSum; }
			set { _uiCRCCheckSum = value; }
		}

		/// <summary>
		/// Property: Getter-/Setter-Method for member variable _ulSize
		/// </summary>
		public UInt32 Size
		{
			get { return _ulSize; }
			set { _ulSize = value; }
		}
		#endregion
	}
}
