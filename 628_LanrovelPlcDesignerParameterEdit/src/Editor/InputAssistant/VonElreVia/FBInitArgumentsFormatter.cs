/*
 * Turns an FB_INIT signature into an argument template such as "(A:= , B:= , Q=> )", with the
 * parameters in the order of signature.All. Inputs and in-outs get ":= " and outputs get "=> ". A
 * null signature, or a signature with any other name, ends in ArgumentNullException.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VonElreVia
{
    public static class FBInitArgumentsFormatter
    {
        #region FB_INIT method

        public static string FormatString(ISignature signature)
        {
            if (signature != null && signature.Name == "FB_INIT")
            {
                LStringBuilder lsb = new LStringBuilder();

                // Only inputs and in-outs are counted. More than six of them, for example 4 + 3 =
                // 7, puts each argument on its own tab-indented line.
                bool bMultiline = ((signature.Inputs.Length + signature.InOuts.Length) > 6) ? true : false;
                bool bFirst = true;

                lsb.Append("(");

                // first print what is important
                foreach (var varDeclaration in signature.All)
                {
                    // These two names are matched exactly as written and are never part of the
                    // template.
                    if (varDeclaration.Name == "BINITRETAINS" || varDeclaration.Name == "BINCOPYCODE")
                    {
                        continue;
                    }

                    // An output that has the signature's own name is left out.
                    if (varDeclaration.GetFlag(VarFlag.OutputVar) && varDeclaration.Name == signature.Name)
                    {
                        continue;
                    }

                    if (varDeclaration.GetFlag(VarFlag.InputVar) || varDeclaration.GetFlag(VarFlag.InOutVar) || varDeclaration.GetFlag(VarFlag.OutputVar))
                    {
                        // The ", " separator goes before every argument except the first, and the
                        // line break follows it. The comma therefore ends the previous line and
                        // the break starts the next one.
                        if (bFirst)
                        {
                            bFirst = false;
                        }
                        else
                        {
                            lsb.Append(", ");
                        }

                        if (bMultiline)
                        {
                            lsb.Append(Environment.NewLine + "\t");
                        }

                        lsb.Append(varDeclaration.OrgName);

                        if (varDeclaration.GetFlag(VarFlag.OutputVar))
                        {
                            lsb.Append("=> ");
                        }
                        else
                        {
                            lsb.Append(":= ");
                        }
                    }
                }
                lsb.Append(")");

                return lsb.ToString();
            }

            throw new ArgumentNullException("signature");
        }

        #endregion
    }
}
