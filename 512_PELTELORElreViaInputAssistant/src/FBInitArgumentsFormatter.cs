/*
 * Builds the named-argument text for a function block's FB_Init call, or an empty string when
 * there is nothing to show. GetFbInitArguments checks the POU type and looks up the FB_Init
 * signature, then passes it to FormatString. FormatString writes each remaining input, in-out or
 * output name after an opening parenthesis, followed by its assignment operator. It skips two
 * internal names and the variable named like the signature itself.
 */
using System;
using System.Security.Policy;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Help;
using PELTELOR.ElreVia.Core.IdentifierList;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.TargetSettings.IEC61131;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.InputAssistant
{
    public static class FBInitArgumentsFormatter
    {
        public static String GetFbInitArguments(IPreCompileContext precompileContext, ISignature signType)
        {
            //only fb
            if ((signType != null) && (signType.POUType == Operator.FunctionBlock))
            {
                var fb_init = LmmUtils.FindFBInitSignature(signType, precompileContext);
                // A signature that is not a function block, a missing FB_Init, or one with fewer
                // than three inputs all yield an empty string.
                if ((fb_init != null) && (fb_init.Inputs.Length > 2))
                {
                    return FormatString(fb_init);
                }
            }

            return "";
        }

        /// <summary>
        /// Creates a string representing the arguments for the given FB_Init signature.
        /// </summary>
        /// <param name="signature">have to be a FB_init signature</param>
        ///  <returns>The arguments of the FB_Init</returns>
        public static string FormatString(ISignature signature)
        {
            // Only the FB_INIT signature is accepted, and a null or differently named signature
            // throws. Name is compared as exact uppercase text.
            if (signature == null || signature.Name != "FB_INIT")
            {
                throw new ArgumentNullException("signature");
            }

            LStringBuilder retVal = new LStringBuilder();

            // The count includes variables that are skipped later. For example, 5 inputs and 2
            // in-outs give 7 > 6, so every argument goes on its own tab-indented line.
            bool bMultiLine = ((signature.Inputs.Length + signature.InOuts.Length) > 6);

            bool bFirst = true;

            retVal.Append("(");

            foreach (IVariable variable in signature.All)
            {
                // Matching uses the uppercase Name while the written text uses OrgName. The output
                // variable named like the signature itself is skipped as well.
                if ((variable.Name == "BINITRETAINS") || (variable.Name == "BINCOPYCODE"))
                    continue; //internal variable - Nobody should handle this parameter beside the compiler
                
                else if (variable.GetFlag(VarFlag.OUTPUT_VAR) && variable.Name == signature.Name)
                    continue;
                if (variable.GetFlag(VarFlag.INPUT_VAR) || variable.GetFlag(VarFlag.IN_OUT_VAR) || variable.GetFlag(VarFlag.OUTPUT_VAR))
                {
                    if (bFirst == true)
                    {
                        bFirst = false;
                    }
                    else
                    {
                        retVal.Append(", ");
                    }

                    // The line break follows the comma, so the first argument also starts on a new
                    // line.
                    if (bMultiLine)
                    {
                        retVal.Append("\r\n\t");
                    }

                    retVal.Append(variable.OrgName);

                    // Outputs get => and the rest get :=, with values left blank. For example,
                    // inputs A and B give "(A:= , B:= )".
                    if (variable.GetFlag(VarFlag.OUTPUT_VAR))
                    {
                        retVal.Append("=> ");
                    }
                    else
                    {
                        retVal.Append(":= ");
                    }
                }
            }

            retVal.Append(")");

            return retVal.ToString();
        }
    }
}
