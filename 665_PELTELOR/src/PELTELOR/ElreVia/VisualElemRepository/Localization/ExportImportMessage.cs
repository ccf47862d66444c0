using System;

using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.VisualElemRepository.Localization
{
    /// <summary>
	/// A vanilla message object for text list texts. We do hand those objects pater to the app
	/// to deliver localized error messages after importing text list items.
	/// </summary>
	internal sealed class ExportImportMessage : IMessage
	{
		#region internal/external methods, properties etc.

		internal ExportImportMessage(string stMessage, Severity eSeverity)
		{
			_stMessage = stMessage;
			_eSeverity = eSeverity;
		}
		#endregion


		#region IMessage implementation
        #region IMessage Member

        public int ProjectHandle
        {
            get { return -1; }
        }

        public Guid ObjectGuid
        {
            get { return Guid.Empty; }
        }

        public long Position
        {
            get { return 0; }
        }

        public short PositionOffset
        {
            get { return 0; }
        }

        public short Length
        {
            get { return 0; }
        }

        public string Text
        {
            get { return _stMessage; }
        }

        public Severity Severity
        {
            get { return _eSeverity; }
        }

        #endregion

        #endregion


        #region member variables

        private string _stMessage;
		private Severity _eSeverity;

		#endregion
	}
}
