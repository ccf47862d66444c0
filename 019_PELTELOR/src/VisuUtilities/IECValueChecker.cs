using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

// Public (not internal as the other shared visualization utilities): the alarm configuration editors (018) use this one, 019's, instead of compiling a second copy.
namespace VisuUtilities {
    public class IECValueChecker {
        #region Members

        private readonly IConverterFromIEC _converterFromIEC;

        #endregion

        public IECValueChecker(ILanguageModelManager21 lmm) {
            Debug.Assert(lmm != null, "lmm != null");
            _converterFromIEC = lmm.GetConverterFromIEC();
        }

        /// <summary>
        /// Only a FormatException counts as invalid; any other exception from the converter reaches
        /// the caller.
        /// </summary>
        public bool IsValidDuration(string value) {
            try {
                _converterFromIEC.GetDuration(value);
                return true;
            } catch (FormatException) {
                return false;
            }
        }
    }
}
