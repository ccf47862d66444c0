using System;
using System.Text;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.OnlineWin;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Errors and Warning Categories of VisualObject
    /// </summary>
    [TypeGuid("{43B2A435-15ED-43d5-9569-9D75337E96EE}")]
    public class VisualObjectConversionMessageCategory : IMessageCategory
    {
        /// <summary>
        /// Singleton
        /// </summary>
        public static VisualObjectConversionMessageCategory Singleton = new VisualObjectConversionMessageCategory();

        #region IMessageCategory Members

        /// <summary>
        /// Specifies the localized text of the message category
        /// </summary>
        /// <value>
        /// The localized text of the message category
        /// </value>
        public string Text
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "VisualObjectConversionMessageCategory_Text");
            }
        }

		/// <summary>
		/// Specifies the icon of the message category
		/// </summary>
		/// <value>
		/// The icon of the message category or null if not used
		/// </value>
		public System.Drawing.Icon Icon
		{
			get { return null; }
		}
        #endregion
    }

    /// <summary>
    /// Implements IMessage for Conversion Messages
    /// </summary>
    public abstract class VisualObjectConversionMessageBase
    {
        private string _stMsg;
        private Int32 _iProjectHandle;
        private System.Guid _objGuid;
        /// <summary>
        /// Messages created without a severity report Information.
        /// </summary>
        private Severity _severity = Severity.Information;
        

        /// <summary>
        /// Initialize message object
        /// </summary>
        /// <param name="stMsg"></param>
        /// <param name="iProj"></param>
        /// <param name="objGuid"></param>
        protected VisualObjectConversionMessageBase(String stMsg, Int32 iProj, System.Guid objGuid)
        {
            // A null message is rejected at construction, so Text never returns null.
            if (stMsg == null) throw new System.ArgumentNullException("stMsg");

            _stMsg = stMsg; _iProjectHandle = iProj; _objGuid = objGuid;
        }

        /// <summary>
        /// Initialize message object
        /// </summary>
        /// <param name="stMsg"></param>
        /// <param name="iProj"></param>
        /// <param name="objGuid"></param>
        /// <param name="severity"></param>
        protected VisualObjectConversionMessageBase(String stMsg, Int32 iProj, System.Guid objGuid, Severity severity)
        {
            if (stMsg == null) throw new System.ArgumentNullException("stMsg");

            _stMsg = stMsg; _iProjectHandle = iProj; _objGuid = objGuid;
            _severity = severity;
        }

        #region IMessage Members

        /// <summary>
        /// Gets the handle of the project in which failure occurred
        /// </summary>
        public int ProjectHandle
        {
            get { return _iProjectHandle; }
        }

        /// <summary>
        /// Gets the GUID of the object in which failure occurred
        /// </summary>
        public Guid ObjectGuid
        {
            get { return _objGuid; }
        }

        /// <summary>
        /// Gets the position of the object source code at which the failure was detected
        /// </summary>
        public long Position
        {
            // Conversion messages have no source position; position, offset and length are always
            // zero.
            get { return 0L; }
        }

        /// <summary>
        /// Gets the position offset of the object source code at which the failure was detected
        /// </summary>
        /// <value>Offset of the position</value>
        public short PositionOffset
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Gets the length of the object source code at which the failure was detected
        /// </summary>
        public short Length
        {
            get { return 0; }
        }

        /// <summary>
        /// Get the localized message text
        /// </summary>
        public string Text
        {
            get { return _stMsg; }
        }

        /// <summary>
        /// Gets the severity of the message
        /// </summary>
        public Severity Severity
        {
            get
            {
                return _severity;
            }
        }

        #endregion
    }

    /// <summary>
    /// Implements IMessage for Conversion Failures
    /// </summary>
    public class VisualObjectConversionFailedMessage : VisualObjectConversionMessageBase, IMessage
    {
        /// <summary>
        /// Initialize conversion message object
        /// </summary>
        /// <param name="stMsg"></param>
        /// <param name="iProjHandle"></param>
        /// <param name="objGuid"></param>

        public VisualObjectConversionFailedMessage(String stMsg, Int32 iProjHandle, System.Guid objGuid): base(stMsg, iProjHandle, objGuid)
        {
        }
    }

    /// <summary>
    /// Implements IMessage for Conversion Done Messages
    /// </summary>
    public class VisualObjectConversionDoneMessage : VisualObjectConversionMessageBase, IMessage
    {
        /// <summary>
        /// Initialize conversion message object
        /// </summary>
        /// <param name="stMsg"></param>
        /// <param name="iProjHandle"></param>
        /// <param name="objGuid"></param>
        public VisualObjectConversionDoneMessage(String stMsg, Int32 iProjHandle, System.Guid objGuid) : base(stMsg, iProjHandle, objGuid)
        {
        }
    }

    /// <summary>
    /// Implements IMessage for visualization clients errors.
    /// </summary>
    public class VisualObjectClientErrorMessage : VisualObjectConversionMessageBase, IMessage
    {
        /// <summary>
        /// Initialize message object
        /// </summary>
        /// <param name="stMsg"></param>
        /// <param name="iProjHandle"></param>
        /// <param name="objGuid"></param>
        /// <param name="severity">Define Severity</param>
        public VisualObjectClientErrorMessage(String stMsg, Int32 iProjHandle, System.Guid objGuid, Severity severity)
            : base(stMsg, iProjHandle, objGuid, severity)
        {
        }
    }
}
