/*
 * Pairs a parameter list signature with its edited variables. ChangeLibraryParameterAction reads
 * EditedParameters to refill the parameter tables.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LibManEditor.LibraryParameters
{
    class EditedParameterList
    {
        internal EditedParameterList(ISignature sign, IEnumerable<VariableInfo> editedParameters)
        {
            Signature = sign;
            EditedParameters = editedParameters;
        }

        internal ISignature Signature
        {
            get;
            private set;
        }

        internal IEnumerable<VariableInfo> EditedParameters
        {
            get;
            private set;
        }
    }
}
