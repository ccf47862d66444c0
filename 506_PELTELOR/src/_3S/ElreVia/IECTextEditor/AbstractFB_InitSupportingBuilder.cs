using System;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;

namespace _3S.ElreVia.IECTextEditor
{
    /// <summary>
    /// helper class with methods for FB_Init(Retain) generation and FB_Init quick tip
    /// </summary>
    internal abstract class AbstractFB_InitSupportingBuilder
    {
        /// <summary>
        /// Finds the FB_INIT method among the sub signatures of the given signature.
        /// </summary>
        /// <param name="sign"></param>
        /// <returns>the signature of the FB_INIT method or null if there is none</returns>
        protected ISignature FindFB_InitMethod(ISignature sign)
        {
            // Looks for the method by exact, case-sensitive name among the sub-signatures in the
            // signature's own precompile context; returns null when there are none.
            ISignature[] methodSigns = APEnvironment.LanguageModelMgr.GetPrecompileContextOfSignature(sign).GetSubSignatures(sign.ObjectGuid);

            ISignature retVal = null;
            bool bFound = false;
            int i = 0;
            
            if (methodSigns != null)
            {
                while (!bFound && i < methodSigns.Length)
                {
                    bFound = "FB_INIT" == methodSigns[i].Name;

                    if (bFound)
                    {
                        retVal = methodSigns[i];
                    }
                    else i++;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Detects whether a variable shall be considered as default VAR_INPUT of a Function Block's FB_INIT method
        /// </summary>
        /// <param name="var"></param>
        /// <returns></returns>
        protected bool IsDefaultFB_InitParameter(IVariable var)
        {
            // Names of the implicit FB_INIT inputs, compared case-insensitively.
            return String.Equals(var.Name, "bInitRetains", StringComparison.OrdinalIgnoreCase) ||
                   String.Equals(var.Name, "bInCopyCode", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Detects whether the specified variable is the default return variable (with respect to the default VAR_OUTPUT statement for this return variable
        /// generated in earlier compiler versions for Function Blocks)
        /// </summary>
        /// <param name="var"></param>
        /// <param name="sign"></param>
        /// <returns></returns>
        protected bool IsDefaultVarOutput(IVariable var, ISignature sign)
        {
            // A variable named like its signature is taken to be the return variable.
            return String.Equals(var.Name, sign.Name, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// identifies the signature the element with the given accessPath is declared / defined in; for variables the corresponding pou
        /// will be identified
        /// </summary>
        /// <param name="gdObject"></param>
        /// <param name="accessPath"></param>
        /// <param name="sign"></param>
        /// <param name="pcc"></param>
        /// <param name="iis"></param>
        protected void DetermineSignature(Guid gdObject, string accessPath, out ISignature sign, out IPreCompileContext11 pcc, out IIdentifierInfo[] iis)
        {
            // Lookup starts in the context for Guid.Empty; the cast yields null when that context
            // is not an IPreCompileContext11.
            pcc = APEnvironment.LanguageModelMgr.GetPrecompileContext(System.Guid.Empty) as IPreCompileContext11;

            FindSubelementsFlags flags = FindSubelementsFlags.CompareSubelements |
                FindSubelementsFlags.MatchFromBeginning |
                FindSubelementsFlags.IecCheckVisibility;
            bool bComplete;

            iis = pcc.FindSubelements(gdObject, accessPath, flags, out bComplete);

            sign = null;

            // if FindSubelements finds empty identifier IIdentifierInfo array has length 0 
            if (iis != null && iis.Length > 0)
            {
                // Only the first match is used, and sign stays null if it does not implement
                // IIdentifierInfo2.
                IIdentifierInfo2 ii = iis[0] as IIdentifierInfo2;
                if (ii != null)
                    sign = ii.ContainingSignature; 
            }
            else
            {
                // If nothing matches, the first context that knows gdObject is used and the access
                // path is resolved there against the primary project; sign stays null if no
                // context knows the object.
                IPreCompileContext11 pcc2 = null;
                foreach (IPreCompileContext11 pcc11 in APEnvironment.LanguageModelMgr.AllPreCompileContexts(true, false).OfType<IPreCompileContext11>())
                {
                    if (pcc11.GetSignature(gdObject) != null)
                    {
                        pcc2 = pcc11;
                        break;
                    }
                }
                if (pcc2 != null)
                {
                    IPrecompileScope scope;
                    IPrecompileScope scope2;
                    bool bAmbiguity;
                    ISignature s2;
                    IVariable v;
                    IType type;
                    pcc2.DeriveAccessPathInformation(gdObject, APEnvironment.Engine.Projects.PrimaryProject.Handle, accessPath, out bAmbiguity, out scope, out s2, out v, out type, out scope2);
                    sign = s2;  
                }
            }
        }

        /// <summary>
        /// Determines, resolves and returns the signature of generated reset constructor for Function Blocks (i.e. FB_Init), if one exists.
        /// </summary>
        /// <param name="gdObject"></param>
        /// <param name="accessPath"></param>
        /// <param name="pcc"></param>
        protected ISignature DetermineFBInitSignature(Guid gdObject, string accessPath, out IPreCompileContext pcc)
        {
            pcc = APEnvironment.LanguageModelMgr.GetPrecompileContext(System.Guid.Empty);

            FindSubelementsFlags flags = FindSubelementsFlags.CompareSubelements |
                FindSubelementsFlags.MatchFromBeginning | FindSubelementsFlags.IecCheckVisibility;
            bool bComplete;

            IIdentifierInfo[] iis = pcc.FindSubelements(gdObject, accessPath, flags, out bComplete);

            ISignature sign = null;

            // if FindSubelements finds empty identifier IIdentifierInfo array has length 0
            if (iis != null && iis.Length > 0)
            {
                IIdentifierInfo2 ii = iis[0] as IIdentifierInfo2;
                if (ii != null)
                    sign = ii.ContainingSignature;
                if (sign != null)
				{
					// The container signature is replaced by its FB_INIT method, which may be
					// null.
					sign = FindFB_InitMethod(sign);
				}
            }
            else
            {
                // If nothing matches, the access path is searched as scopes for an entry named
                // FB_Init, ignoring case, and the first match's signature is used.
                iis = (pcc.FindSubelements(gdObject, accessPath, FindSubelementsFlags.Scopes | FindSubelementsFlags.ReturnActualOnly, out bComplete) ?? new IIdentifierInfo[0]).Where(ii => ii.Name.Equals("FB_Init", StringComparison.InvariantCultureIgnoreCase)).ToArray();
                if (iis.Any())
                {
                    sign = iis.First().Signature;
                }
            }

            return sign;
        }
    }
}
