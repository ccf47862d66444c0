namespace PELTELOR.ElreVia.VisuGenerated.Online
{
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.ConvertedIECCode;

    /// <summary>
    /// Dummy Placeholder for an online variable. Returns default values on all calls
    /// </summary>
    public class DummyOnlineVar : IVisuOnlineVariable
    {
        #region IVisuOnlineVariable Members
        /// <summary>
        /// Dispose defaultvar
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Get the checksum of this variables value from the watch.
        /// </summary>
        /// <param name="globalContext">
        /// Parameter to override the default mechanism of the VisualElemtRepository to determin the application which is represented through this GlobalContext
        /// </param>
        /// <returns>
        /// The 32-bit checksum of the value.
        /// </returns>
        public long GetChecksum(IGlobalContext globalContext)
        {
            // A fixed checksum means a caller that compares checksums never sees a change from
            // this variable.
            return 0;
        }

        /// <summary>
        /// Current display state of this Variable
        /// </summary>
        /// <param name="globalContext">
        /// Parameter to override the default mechanism of the VisualElemtRepository to determin the application which is represented through this GlobalContext
        /// </param>
        /// <returns>
        /// The current display state of this variable.
        /// </returns>
        public VarRefState GetState(IGlobalContext globalContext)
        {
            // Undefined, together with IsGood returning false, marks that no live link exists.
            return VarRefState.Undefined;
        }

        /// <summary>
        /// Return 0 Value
        /// </summary>
        /// <param name="globalContext">
        /// Parameter to override the default mechanism of the VisualElemtRepository to determin the application which is represented through this GlobalContext
        /// </param>
        /// <returns>
        /// Current value of the variable.
        /// </returns>
        public object GetValue(IGlobalContext globalContext)
        {
            // This returns a boxed int 0, not a double, so a caller that casts the result must
            // expect int.
            return 0;
        }

        /// <summary>
        /// Return 0.0 value
        /// </summary>
        /// <param name="globalContext">
        /// Parameter to override the default mechanism of the VisualElemtRepository to determin the application which is represented through this GlobalContext
        /// </param>
        /// <returns>
        /// Current value of the variable as double.
        /// </returns>
        public double GetValueAsDouble(IGlobalContext globalContext)
        {
            return 0.0;
        }

        /// <summary>
        /// Return Empty string.
        /// </summary>
        /// <param name="globalContext">
        /// Parameter to override the default mechanism of the VisualElemtRepository to determin the application which is represented through this GlobalContext
        /// </param>
        /// <returns>
        /// Text representation of the variables current value.
        /// </returns>
        public string GetValueAsString(IGlobalContext globalContext)
        {
            return string.Empty;
        }

        /// <summary>
        /// Return false.
        /// </summary>
        /// <param name="globalContext">
        /// Parameter to override the default mechanism of the VisualElemtRepository to determin the application which is represented through this GlobalContext
        /// </param>
        /// <returns>
        /// False.
        /// </returns>
        public bool IsGood(IGlobalContext globalContext)
        {
            return false;
        }

        /// <summary>
        /// Release the VarRef
        /// </summary>
        /// <param name="globalContext">
        /// Parameter to override the default mechanism of the VisualElemtRepository to determin the application which is represented through this GlobalContext
        /// </param>
        public void Release(IGlobalContext globalContext)
        {
        }

        /// <summary>
        /// Return true. 
        /// </summary>
        /// <param name="globalContext">
        /// Parameter to override the default mechanism of the VisualElemtRepository to determin the application which is represented through this GlobalContext
        /// </param>
        /// <returns>
        /// True.
        /// </returns>
        public bool Resume(IGlobalContext globalContext)
        {
            // Resume reports true, like OnlineConstant, so callers treat the placeholder as
            // resumed.
            return true;
        }   

        /// <summary>
        /// Suspend Monitoring.
        /// </summary>
        /// <param name="globalContext">
        /// Parameter to override the default mechanism of the VisualElemtRepository to determin the application which is represented through this GlobalContext
        /// </param>
        public void Suspend(IGlobalContext globalContext)
        {
        }


        /// <summary>
        /// Write back a variable.
        /// </summary>
        /// <param name="obj">
        /// The value to be written.
        /// </param>
        /// <param name="globalContext">
        /// Parameter to override the default mechanism of the VisualElemtRepository to determin the application which is represented through this GlobalContext
        /// </param>
        public void WriteValue(object obj, IGlobalContext globalContext)
        {          
        }

        /// <summary>
        /// Write back a variable.
        /// </summary>
        /// <param name="obj">
        /// The value to be written.
        /// </param>
        /// <param name="globalContext">
        /// Parameter to override the default mechanism of the VisualElemtRepository to determin the application which is represented through this GlobalContext
        /// </param>
        public void WriteValueAsDouble(double obj, IGlobalContext globalContext)
        {
        }
                
        /// <summary>
        /// Write back a variable.
        /// </summary>
        /// <param name="obj">
        /// The value to be written.
        /// </param>
        /// <param name="globalContext">
        /// Parameter to override the default mechanism of the VisualElemtRepository to determin the application which is represented through this GlobalContext
        /// </param>
        public void WriteValueAsString(string obj, IGlobalContext globalContext)
        {
        }

        #endregion
    }
}
