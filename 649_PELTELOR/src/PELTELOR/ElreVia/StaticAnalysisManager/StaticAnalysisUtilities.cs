using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProjectInfoObject;

namespace PELTELOR.ElreVia.StaticAnalysisManager
{
    //------------------------------------------------------------------------
    internal class StaticAnalysisUtilities : IStaticAnalysisUtilities
    {
        /// <summary>
        /// Attribute key read by both public GetNamingAttribute overloads; the attribute provider
        /// also registers an attribute under this name.
        /// </summary>
        public static readonly string ATTRIBUTE_NAMING = "naming";
        /// <summary>
        /// Identifies the object that GetProjectInfo looks up in the primary project.
        /// </summary>
        private static readonly Guid guidProjectInfoObject = new Guid("{11C0FC3A-9BCF-4dd8-AC38-EFB93363E521}");

        //-------------------------------------------------------------------------
        private IScanner _scanner = APEnvironment.LanguageModelMgr.CreateScanner(String.Empty, false, false, false, false);

        //-------------------------------------------------------------------------
        public StaticAnalysisUtilities()
        {
            // The handler swaps in a new scanner on each compiler version change, so later parses
            // use a scanner created after that change.
            APEnvironment.CompilerVersionMgr.CompilerVersionChanged += OnCompilerVersionChanged;
        }

        //-------------------------------------------------------------------------
        private void OnCompilerVersionChanged(object sender, CompilerVersionChangedEventArgs args)
        {                
            _scanner = APEnvironment.LanguageModelMgr.CreateScanner(String.Empty, false, false, false, false);
        }

        //------------------------------------------------------------------------
        public bool IsRuleDisabled(IVariable var, uint uiRuleId)
        {
            // Without an "analysis" attribute no rule counts as disabled for the variable;
            // otherwise the attribute text is scanned for the id.
            if (var.HasAttribute("analysis"))
            {
                string stPragmaText = var.GetAttributeValue("analysis");
                return IsRuleDisabled(stPragmaText, uiRuleId);
            }
            return false;
        }

        //------------------------------------------------------------------------
        public bool IsRuleDisabled(ISignature sign, uint uiRuleId)
        {
            // Same rule as the variable overload, applied to the signature's own attribute only;
            // the property variable is not consulted here, unlike in GetDisabledRuleIds.
            if (sign.HasAttribute("analysis"))
            {
                string stPragmaText = sign.GetAttributeValue("analysis");
                return IsRuleDisabled(stPragmaText, uiRuleId);
            }
            return false;
        }
        /// <summary>
        /// The last entry for the rule in the text decides the result: "{-5 +7}" gives true for rule
        /// 5 and false for rule 7.
        /// </summary>
        private bool IsRuleDisabled(string stPragmaText, uint uiRuleId)
        {
            // Null or empty text disables nothing.
            if (string.IsNullOrEmpty(stPragmaText))
            {
                return false;
            }

            _scanner.Initialize(stPragmaText);
            
            bool bDisabled = false;
            IToken refToken;
            _scanner.GetNext(out refToken);
            while (refToken.Type != TokenType.Eof)
            {
                if (refToken.Type == TokenType.Operator)
                {
                    Operator op = _scanner.GetOperator(refToken);
                    // A left brace only opens the list and is skipped without reading an id.
                    if (op == Operator.BraceLeft)
                    {
                        _scanner.GetNext(out refToken);
                        continue;
                    }
                    
                    // Any other operator, not only plus or minus, makes ScanRuleId consume the
                    // next token as its id, so that token is never examined as an operator itself.
                    uint uiCurrentRuleId = ScanRuleId(_scanner);

                    // A '*' reads as id 0, so "{-*}" disables only rule 0 here, not every rule;
                    // ids that could not be read come back as UInt32.MaxValue.
                    if (op == Operator.Minus && uiCurrentRuleId == uiRuleId)
                    {
                        bDisabled = true;
                    }
                    else if (op == Operator.Plus && uiCurrentRuleId == uiRuleId)
                    {
                        bDisabled = false;
                    }
                    // Moves past the id token to the next sign.
                    _scanner.GetNext(out refToken);
                }
                else
                {
                    _scanner.GetNext(out refToken);
                }
            }  
            return bDisabled;
        }

        //------------------------------------------------------------------------
        public ICollection<uint> GetDisabledRuleIds(ISignature sign, ISignature signParent)
        {
            ICollection<uint> alDisabledRuleIds = null;
            if (sign.HasAttribute("analysis"))
            {
                alDisabledRuleIds = new List<uint>();
                // The "analysis " prefix is added because ParseAnalysisPragma ignores text that
                // does not start with that word.
                ParseAnalysisPragma("analysis" + " " + sign.GetAttributeValue("analysis"), alDisabledRuleIds);
            }
            
            if (Common.IsProperty(sign) && signParent != null)
            {
                IVariable varPropertyVariable = Common.GetPropertyVariable(sign);
                if (varPropertyVariable != null)
                {
                    if (alDisabledRuleIds == null)
                    {
                        alDisabledRuleIds = new List<uint>();
                    }
                    ParseAnalysisPragma("analysis" + " " + varPropertyVariable.GetAttributeValue("analysis"), alDisabledRuleIds);
                }
            }
            return alDisabledRuleIds;
        }

        //------------------------------------------------------------------------
        public ICollection<uint> GetDisabledIds(IVariable var)
        {
            if (var.HasAttribute("analysis"))
            {
                ICollection<uint> alDisabledRuleIds = new List<uint>();
                ParseAnalysisPragma("analysis" + " " + var.GetAttributeValue("analysis"), alDisabledRuleIds);
                return alDisabledRuleIds;
            }
            else 
            {
                return null;
            }
        }

        //------------------------------------------------------------------------
        public void ParseAnalysisPragma(string stPragma, ICollection<uint> alDisabledRuleIds)
        {
            // Text without the leading keyword leaves the list unchanged.
            if (stPragma.StartsWith("analysis"))
            {
                // The keyword is cut off so that scanning starts at the signs and ids.
                _scanner.Initialize(stPragma.Remove(0, "analysis".Length));

                IToken token;
                _scanner.GetNext(out token);
                while (token.Type != TokenType.Eof)
                {
                    if (token.Type == TokenType.Operator)
                    {
                        Operator op = _scanner.GetOperator(token);
                        if (op == Operator.BraceLeft)
                        {
                            _scanner.GetNext(out token);
                            continue;
                        }

                        uint uiRuleId = ScanRuleId(_scanner);

                        // Entries apply in order, and minus adds an id only when it is absent:
                        // "analysis -3 -5 -3 +3" on an empty list leaves just 5.
                        if (op == Operator.Plus)
                        {
                            if (alDisabledRuleIds.Contains(uiRuleId))
                            {
                                alDisabledRuleIds.Remove(uiRuleId);
                            }
                        }
                        else if (op == Operator.Minus)
                        {
                            if (!alDisabledRuleIds.Contains(uiRuleId))
                            {
                                alDisabledRuleIds.Add(uiRuleId);
                            }
                        }
                        else 
                        {
                            // Any operator other than left brace, plus or minus ends parsing once
                            // its following token has been read as an id, keeping the ids gathered
                            // so far; IsRuleDisabled keeps going in that case.
                            return;
                        }
                    }
                    // Tokens that are not operators are skipped.
                    _scanner.GetNext(out token);
                }
            }
        }

        //------------------------------------------------------------------------
        private uint ScanRuleId(IScanner scanner)
        {
            // Reads exactly one token from the scanner and turns it into a rule id.
            IToken refToken;
            TokenType tokentype = scanner.GetNext(out refToken);
            if (tokentype == TokenType.Number)
            {
                bool bNegative, bOverflow;
                Operator opUnusedSign;
                ulong uiLitValue;
                scanner.GetInteger(refToken, out uiLitValue, out bNegative, out opUnusedSign, out bOverflow);

                // UInt32.MaxValue marks a token with no usable id: a negative or overflowing
                // number, a value above the uint range such as 4294967296, or a token that is
                // neither a number nor '*'.
                if (bOverflow || bNegative)
                {
                    return UInt32.MaxValue;
                }
                else
                {
                    if (uiLitValue > UInt32.MaxValue)
                    {
                        return UInt32.MaxValue;
                    }
                    else
                    {
                        return (uint)uiLitValue;
                    }
                }
            }
            else if (tokentype == TokenType.Operator)
            {
                Operator op = scanner.GetOperator(refToken);
                if (op == Operator.Asterisk)
                {
                    // '*' maps to 0, and callers compare it like any other id.
                    return 0;
                }
            }
            return UInt32.MaxValue;
        }

        //------------------------------------------------------------------------
        public bool AnalyseVariable(IVariable variable, ISignature sign)
        {
            // Compiler generated variables
            if (variable.Name.Contains("__"))
            {
                return false;
            }

            // internally generated variables
            if (variable.GetFlag(VarFlag.PartialRef) ||
                variable.GetFlag(VarFlag.ImplicitInit)||
                variable.GetFlag(VarFlag.HideVariable))
            {
                return false;
            }

            // Hidden variables (variables with the pragma ATTRIBUTE_HIDE)
            if (variable.HasAttribute(CompileAttributes.ATTRIBUTE_HIDE) ||
                variable.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY) ||
                string.IsNullOrEmpty(variable.Name))
            {
                return false;
            }

            // Special FB Methods
            if (sign.Name == "FB_INIT")
            {
                if (variable.Name == "FB_INIT" ||
                    variable.Name == "BINITRETAINS" ||
                    variable.Name == "BINCOPYCODE")
                {
                    return false;
                }
            }
            else if (sign.Name == "FB_EXIT")
            {
                if (variable.Name == "FB_EXIT" ||
                    variable.Name == "BINCOPYCODE")
                {
                    return false;
                }
            }
            else if(sign.Name == "FB_REINIT")
            {
                if (variable.Name == "FB_REINIT")
                {
                    return false;
                }
            }
            
            // A variable that passes every filter above is analysed.
            return true;   
        }

        //------------------------------------------------------------------------
        public bool AnalyseSignature(ISignature sign,IScope scope, Guid guidApplication, bool bIncludeLibrarySignatures)
        {
            // Delegates with the no-analysis attribute checked; that check applies to this
            // signature only, not to its precompile parents.
            return IsToAnalyseSignature(sign, guidApplication, bIncludeLibrarySignatures, true);
        }

        private bool IsToAnalyseSignature(ISignature sign, Guid guidApplication, bool bIncludeLibrarySignatures, bool bConsiderNoAnalysisAttribute)
        {
            // A missing signature, or one with no object guid, is never analysed.
            if (sign == null || sign.ObjectGuid == Guid.Empty)             
            {
                return false;
            }

            if (bConsiderNoAnalysisAttribute && sign.HasAttribute("no-analysis"))
            {
                return false;
            }

            // Library signatures are skipped unless the caller asks for them, and the flag is
            // reused below for the do-analysis test.
            bool bIsLibSign = Common.IsLibrarySignature(sign);
            if (!bIncludeLibrarySignatures && bIsLibSign)
            {
                return false;
            }

			// no analysis of dummy functions
			if( sign.GetFlag(SignatureFlag.IsDummy) )
			{
				return false;
            }

			if( IsImplicit(sign, guidApplication) )
			{
				return false;
            }

            ISVNode objNode = Common.GetSVNode(sign);
            // A non-library signature with no SV node is analysed only if it carries
            // "do-analysis".
            if (!bIsLibSign && objNode == null && !sign.HasAttribute("do-analysis"))
            {
                return false;
            }

            if (objNode != null)
            {
                var stub = objNode.GetMetaObjectStub();
                if (stub != null)
                {
                    // Signatures whose node holds a device object are excluded, judged by the type
                    // recorded in the meta object stub.
                    if (typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
                    {
                        return false;
                    }
                }
            }

            // Last, the precompile parent must also qualify; the calls walk up through the parents
            // until one has no parent id, cannot be found, or fails a check.
            if(!IsParentSignatureToAnalyseIngoringDoAnalysisAttribute(sign, guidApplication, bIncludeLibrarySignatures))
            {
                return false;
            }

           return true;
        }

        private bool IsParentSignatureToAnalyseIngoringDoAnalysisAttribute(ISignature sign, Guid guidApplication, bool bIncludeLibrarySignatures)
        {
            // A signature that is not an ISignature6, has PrecompileParentId -1, or whose parent
            // cannot be found passes this test.
            var sign6 = sign as ISignature6;
            if(sign6 == null)
            {
                return true;
            }
                        
            if (-1 == sign6.PrecompileParentId)
            {
                return true;
            }

            // Determines the signature that represents the given precompile variant.
            var parentSignature = APEnvironment.LanguageModelMgr.GetSignatureForPrecompileID(sign6.PrecompileParentId);
            if (parentSignature == null)
            {
                return true;
            }

            // Passing false keeps a no-analysis attribute on the parent from excluding the child,
            // while the parent's other checks, including the do-analysis requirement, still apply.
            return IsToAnalyseSignature(parentSignature, guidApplication, bIncludeLibrarySignatures, false);
        }

        //-------------------------------------------------------------------------
        public bool IsImplicit(ISignature signature, Guid guidApplication)
        {
            // Being part of a property exempts a signature from the "__" name test and from the
            // hide test below.
            bool bIsPartOfProperty = signature.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY);

        	// HasInstancePath counts only together with a non-empty LibraryPath, and the hide
        	// attribute counts only when an application guid is given; IsPropertyAccessor reads
        	// the project info object again on each call.
        	if( signature.GetFlag(SignatureFlag.Implicit) ||
                signature.GetFlag(SignatureFlag.ImplicitFB) ||
                signature.GetFlag(SignatureFlag.AlreadyInSVN) ||
        		(signature.GetFlag(SignatureFlag.HasInstancePath) && !string.IsNullOrEmpty(signature.LibraryPath)) ||
                (signature.Name.Contains("__") && !bIsPartOfProperty) ||
                signature.HasAttribute(CompileAttributes.ATTRIBUTE_IMPLICIT_CODE) ||
                signature.HasAttribute(CompileAttributes.ATTRIBUTE_GLOBAL_INIT_SLOT) ||
                StaticAnalysisUtilities.IsPropertyAccessor(signature.ObjectGuid) ||
                StaticAnalysisUtilities.IsCheckFunction(signature) ||
                signature.Name == "GLOBALTEXTLIST" ||
                signature.Name == "IMAGEPOOL" ||
                (signature.HasAttribute(CompileAttributes.ATTRIBUTE_HIDE) &&
                 guidApplication != Guid.Empty &&
                 !bIsPartOfProperty))
			{
				return true;
			}

			return false;
        }

        //---------------------------------------------------------------------
        public static bool IsCheckFunction(ISignature sign)
        {
            // A signature that carries any one of these eight check attributes counts as a check
            // function.
            if (sign.HasAttribute(CompileAttributes.ATTRIBUTE_CHECK_BOUNDS) ||
                sign.HasAttribute(CompileAttributes.ATTRIBUTE_CHECK_POINTER) ||
                sign.HasAttribute(CompileAttributes.ATTRIBUTE_CHECK_RANGE_UNSIGNED) ||
                sign.HasAttribute(CompileAttributes.ATTRIBUTE_CHECK_RANGE_SIGNED) ||
                sign.HasAttribute(CompileAttributes.ATTRIBUTE_CHECK_DIV_REAL64) ||
                sign.HasAttribute(CompileAttributes.ATTRIBUTE_CHECK_DIV_REAL32) ||
                sign.HasAttribute(CompileAttributes.ATTRIBUTE_CHECK_DIV_INT64) ||
                sign.HasAttribute(CompileAttributes.ATTRIBUTE_CHECK_DIV_INT32))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        //------------------------------------------------------------------------
        public static bool IsPropertyAccessor(Guid guid)
        {
            // False when there is no primary project, no project info object, or that object is
            // not an IProjectInfoObject2.
            IProjectInfoObject2 projectInfo = GetProjectInfo() as IProjectInfoObject2;
            if (projectInfo != null)
            {
                return projectInfo.IsPropertyAccessor(guid);
            }
            return false;
        }

        //------------------------------------------------------------------------
        private static IProjectInfoObject GetProjectInfo()
        {
            IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project != null)
            {
                // The object is confirmed to exist before it is opened for reading.
                if (APEnvironment.ObjectMgr.ExistsObject(project.Handle, guidProjectInfoObject))
                {
                    IMetaObject metaObj = APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, guidProjectInfoObject);
                    if (metaObj != null)
                    {
                        return metaObj.Object as IProjectInfoObject;
                    }
                }
            }
            return null;
        }

        //------------------------------------------------------------------------
		public NamingAttribute GetNamingAttribute(ISignature sign, ISignature signParent)
        {
            // The signature's own naming value wins; a property falls back to its property
            // variable's value, and anything else gives None.
            string stAttributeValue = sign.GetAttributeValue(ATTRIBUTE_NAMING);
            if (!string.IsNullOrEmpty(stAttributeValue))
            {
                return GetNamingAttribute(stAttributeValue);
            }

            if (Common.IsProperty(sign) && signParent != null)
            {
                IVariable varPropertyVariable = Common.GetPropertyVariable(sign);
                if (varPropertyVariable != null)
                {
                    return GetNamingAttribute(varPropertyVariable);
                }
            }

            return NamingAttribute.None;
        }

        //------------------------------------------------------------------------
        public NamingAttribute GetNamingAttribute(IVariable var)
        {
            string stAttributeValue = var.GetAttributeValue(ATTRIBUTE_NAMING);
            if (string.IsNullOrEmpty(stAttributeValue))
            {
                return NamingAttribute.None;
            }
            return GetNamingAttribute(stAttributeValue);
        }

        private NamingAttribute GetNamingAttribute(string stAttributeValue)
        {

            // Matching is exact and case-sensitive, so "On" or any unknown value gives None, the
            // same as having no attribute.
            switch (stAttributeValue)
            {
                case "on":
                    return NamingAttribute.On;
                case "off":
                    return NamingAttribute.Off;
                case "omit":
                    return NamingAttribute.Omit;
                default:
                    return NamingAttribute.None;
            }
        }
    }
}
