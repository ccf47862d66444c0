using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace VisuUtilities {
    class IECValueChecker {
        #region Members

        private readonly IConverterFromIEC _converterFromIEC;

        #endregion

        internal IECValueChecker(ILanguageModelManager21 lmm) {
            Debug.Assert(lmm != null, "lmm != null");
            _converterFromIEC = lmm.GetConverterFromIEC();
        }

        /// <summary>
        /// Only a FormatException counts as invalid; any other exception from the converter reaches
        /// the caller.
        /// </summary>
        internal bool IsValidDuration(string value) {
            try {
                _converterFromIEC.GetDuration(value);
                return true;
            } catch (FormatException) {
                return false;
            }
        }
    }
}
