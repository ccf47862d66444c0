/*
 * Describes an import progress step as a text-severity message, built from a required object name
 * and an optional file name. The positional, identity and project members return fixed values, so
 * only the text varies.
 */
using System;
using PELTELOR.ElreVia.Core.Messages;

namespace AlleTro.Import_Export_MM
{
	public class ImportProgressMessage : IMessage
	{
		private string _stObjectName;
		private string _stFileName;
				
		/// <summary>
		/// Passes a null file name, which makes Text use the format without a file.
		/// </summary>
		public ImportProgressMessage(string stObjectName) 
			: this(stObjectName, null)
		{
		}
		public ImportProgressMessage(string stObjectName, string stFileName)
		{
			// Only the object name is required, since the file name may stay null.
			if (stObjectName == null)
			{
				throw new ArgumentNullException("stObjectName");
			}
			_stObjectName = stObjectName;
			_stFileName = stFileName;
		}
		public short Length
		{
			get
			{
				return 0;
			}
		}
		public long Position
		{
			get
			{
				return (long)-1;
			}
		}
		public Severity Severity
		{
			get
			{
				return Severity.Text;
			}
		}
		public Guid ObjectGuid
		{
			get
			{
				return Guid.Empty;
			}
		}
		public short PositionOffset
		{
			get
			{
				return 0;
			}
		}
		public string Text
		{
			get
			{
                // With a file name the object name fills format slot 0 and the file name slot 1;
                // otherwise only slot 0 is filled.
                if (_stFileName != null)
                {
                    return String.Format(Properties.Resources.ImportProgressMessage, _stObjectName, _stFileName);
                }
                else
                {
                    return String.Format(Properties.Resources.ImportProgressMessageNoFile, _stObjectName);
                }
			}
		}
        public int ProjectHandle
        {
            get
            {
                return -1;
            }
        }
    }
}
