using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;

namespace AlleTro.Import_Export_MM
{
	public class ImportErrorMessage : IMessage
	{
		private string _stFileName;
		private Exception _exception;
		
		/// <summary>
		/// Without a file name, Text falls back to the resource variant that omits it.
		/// </summary>
		public ImportErrorMessage(Exception ex) : this(null, ex) {}
		public ImportErrorMessage(string stFileName, Exception exception)
		{
			// Text reads the exception's Message, so a null exception is refused here.
			if (exception == null)
				throw new ArgumentNullException("exception");
			_stFileName = stFileName;
			_exception = exception;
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
				return -1;
			}
		}
		public Severity Severity
		{
			get
			{
				return Severity.Error;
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
				// Only a null file name selects the no-file text; an empty string still uses the
				// file variant.
				if (_stFileName != null)
					return String.Format(AlleTro.Properties.Resources.ImportErrorMessage, _stFileName, _exception.Message);
				else
					return String.Format(AlleTro.Properties.Resources.ImportErrorMessageNoFile, _exception.Message);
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
