using PELTELOR.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.Safety
{
    /// <summary>
    /// This calls is used for temporary language model files. Whereas ordinary projects
    /// get their language model from the OptionStorage, this class gets it from a text file 
    /// saved in the project. This is needed to for checking the plc configuration at the time
    /// the project is opened, at which point the OptionStorage is not yet set to that project.
    /// </summary>
    internal class TempLanguageModelProvider : ILanguageModelProvider
    {
        /// <summary>
        /// The language model text is kept as given and returned unchanged on every call.
        /// </summary>
        string _lm;
        internal TempLanguageModelProvider(string lm)
        {
            _lm = lm;
        }

        #region ILanguageModelProvider Members

        public string GetLanguageModel()
        {
            return _lm;
        }

        #endregion
    }
}
