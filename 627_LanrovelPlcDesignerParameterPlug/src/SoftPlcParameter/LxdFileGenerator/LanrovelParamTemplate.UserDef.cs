using PELTELOR.ElreVia.Core.LanguageModel;

namespace Lanrovel.PlcDesigner.Parameter.Plugin.SoftPlcParameter.LxdFileGenerator
{
    internal partial class LanrovelParamTemplate
    {
        /// <summary>
        /// The member that the rest of the name after the dot (indexDot) gives in the structure or
        /// function block of the variable; null when the variable is of no such type or the member
        /// is not found. The variable joins the hierarchy of the data location.
        /// </summary>
        private IVariable GetUserDefVariableInfo(string variableName, IVariable variable, int indexDot)
        {
            IUserdefType typeDef = (variable.OriginalType.DeRefType ?? variable.OriginalType) as IUserdefType;
            if (typeDef == null)
            {
                return null;
            }

            ISignature signatureDef = this.compileContext.GetSignatureById(typeDef.SignatureId);
            if (signatureDef == null)
            {
                return null;
            }

            this.variableHierarchy.Add(new DataLocationHierachyInfo(variable));

            string newVariableName = variableName.Substring(indexDot + 1).ToUpper();
            VarTypeAndIndex varTypeAndIndexSub = this.GetVariableType(newVariableName);
            return this.FindVariableInSignature(signatureDef, newVariableName, varTypeAndIndexSub);
        }
    }
}
