/*
 * Textual variant of the input action code generation data. It passes every constructor argument
 * unchanged to the base class and supplies the shared special-variables singleton from
 * InputsFbUtil.
 */
using System;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
    internal class InputActionCodeGenerationData_Textual : InputActionCodeGenerationData
    {
        internal InputActionCodeGenerationData_Textual(int projectHandle, Guid objectGuid, long basePos, IVisualElem elem, IVariableToDeclare[] vars, IVariableToDeclare[] varsFb, int lmVersion)
            : base(projectHandle, objectGuid, basePos, elem, vars, varsFb, lmVersion)
        {
        }
        #region IInputActionCodeGeneration members

        public override IInputSpecialVariables SpecialVariables
        {
            get { return InputsFbUtil.SpecialVariablesSingleton; }
        }

        #endregion
    }

}
