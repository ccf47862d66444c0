using System;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Refactoring;


namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// Occurs when something failed during conversion of Language Model for Visualization
	/// </summary>
	class ConversionFailedException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the ConversionFailedException class.
		/// </summary>
		public ConversionFailedException()
		{
		}

		/// <summary>
		/// Initializes a new instance of the ConversionFailedException class.
		/// </summary>
		/// <param name="stMsg">The error message that explains the exception</param>
		public ConversionFailedException(string stMsg): base(stMsg)
		{
		}

		/// <summary>
		/// Initializes a new instance of the ConversionFailedException class with the specified error message and the inner exception that is the cause of this exception.
		/// </summary>
		/// <param name="stMsg">The error message that explains the exception</param>
		/// <param name="exInner">The exception that is the cause of the current exception. If the innerException parameter is not null, the current exception is raised in a catch block that handles the inner exception.</param>
		public ConversionFailedException(string stMsg, Exception exInner): base(stMsg, exInner)
		{
		}


        /// <summary>
        /// Gets a message that describes the current exception.
        /// </summary>
        public override string Message
        {
            get
            {
                // The localized headline always comes first; reason and causing exception are
                // appended only when present.
                string stMsg = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "VisualizationConversionFailed");

                string stExMsgBase = base.Message;
                if (stExMsgBase != null && stExMsgBase.Length > 0)
                    stMsg += String.Format("\n{0}\n{1}",APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Reason"), stExMsgBase);

                if (InnerException != null)
                    stMsg += String.Format("\n{0}\n{1}",APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CausingException"), InnerException.ToString());

                return stMsg;
            }
        }        
	}


    [TypeGuid("{1DDF30C9-06B1-4153-81CE-200F692474A1}")]
    class AddSetVisuFlagsInternalConverter : ILanguageModelConverter
    {
        private const string METHODPROTOTYPE = "METHOD SetVisuFlagsInternal : BOOL\r\nVAR_INPUT\r\n\tdwFlags : DWORD;\r\n\tdwParam : DWORD;\r\nEND_VAR\r\n";
        private const string METHODNAME = "SetVisuFlagsInternal";


        #region ILanguageModelConverter Members

        public void ConvertLanguageModel(ConversionUtility ut)
        {
            // The method is added only when it is missing, so running the converter again does not
            // create a duplicate.
            if (!ut.HasMethod(ut.VisuFb, METHODNAME))
                ut.AddEmptyMethod(ut.VisuFb, METHODNAME, METHODPROTOTYPE);
        }

        public int VersionAfterConversion
        {
            get { return 2; }
        }

        public bool HaveToConvert(int iLmmVersionLoaded)
        {
            // Runs for any loaded model version below 2; each converter raises the version by one
            // step.
            return (iLmmVersionLoaded < VersionAfterConversion);
        }


        #endregion
    }

    [TypeGuid("{A9D05641-B515-4f89-B4C2-14DFB4558149}")]
    class AddGetNamespaceConverter : ILanguageModelConverter
    {
        private const string METHODPROTOTYPE = "METHOD GetNamespace : POINTER TO STRING\r\nVAR_INPUT\r\nEND_VAR\r\n";
        private const string METHODNAME = "GetNamespace";

        #region ILanguageModelConverter Members

        public void ConvertLanguageModel(ConversionUtility ut)
        {
            if (!ut.HasMethod(ut.VisuFb, METHODNAME))
                ut.AddMethod(ut.VisuFb, METHODNAME, METHODPROTOTYPE, String.Format("{0} := VISU_P_EMPTYSTRING;", METHODNAME));
        }

        public int VersionAfterConversion
        {
            get { return 3; }
        }

        public bool HaveToConvert(int iLmmVersionLoaded)
        {
            return (iLmmVersionLoaded < VersionAfterConversion);
        }

        #endregion
    }

    [TypeGuid("{0362d473-812d-4000-9b32-e7ed83945eab}")]
    class AddElementInfoRemoveGetClientEntriesDataConverter : ILanguageModelConverter
    {
        private const string METHODPROTOTYPE = "METHOD ElementInfo : INT\r\nVAR_INPUT\r\n\tpData : POINTER TO Visu_StructElementInfo;\r\nEND_VAR\r\n";
        private const string METHODNAME = "ElementInfo";
        private const string METHODNAMETOREMOVE = "GetClientEntriesCount";
        #region ILanguageModelConverter Members

        public int VersionAfterConversion
        {
            get { return 4; }
        }

        public bool HaveToConvert(int iLmmVersionLoaded)
        {
            return (iLmmVersionLoaded < VersionAfterConversion);
        }

        public void ConvertLanguageModel(ConversionUtility ut)
        {
            // Unlike the other converters, this one neither checks for the method to remove nor
            // checks whether the new one already exists.
            ut.RemoveMethod(ut.VisuFb, METHODNAMETOREMOVE);
            ut.AddEmptyMethod(ut.VisuFb, METHODNAME, METHODPROTOTYPE);
        }

        #endregion
    }

    [TypeGuid("{A74EBEBC-EBF3-49D8-864C-C97273806D99}")]
    class AddGetNameConverter : ILanguageModelConverter
    {
        private const string METHODPROTOTYPE = "METHOD GetName : STRING\r\nVAR_INPUT\r\n\tbFullName : BOOL;\r\nEND_VAR\r\n";
        private const string METHODBODY_PATTERN = "GetName := '{0}';\t// we do not know it better during the conversion";
        private const string METHODNAME = "GetName";


        #region ILanguageModelConverter Members


        public bool HaveToConvert(int iLmmVersionLoaded)
        {
            return iLmmVersionLoaded < VersionAfterConversion;
        }

        public void ConvertLanguageModel(ConversionUtility ut)
        {
            // The body returns the function block's text form as the name, because the real name
            // is unknown during conversion.
            ut.AddMethod(ut.VisuFb, METHODNAME, METHODPROTOTYPE, String.Format(METHODBODY_PATTERN, ut.VisuFb));
        }

        public int VersionAfterConversion
        {
            get { return 5; }
        }
        #endregion
    }
}
