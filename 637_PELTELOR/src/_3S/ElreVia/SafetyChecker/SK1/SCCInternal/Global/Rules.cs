/*
 * Maps each safety object type, and a few object properties, to decisions used across the checker
 * phases. These cover whether a name must be an identifier, whether the type may sit in a library
 * or appear more than once, and which warnings apply. Most methods are switches over
 * SafetyObjectType that also hand back a message key or code; the out value is set before the
 * switch, so it holds a value even when the result is false. A type not listed raises
 * InternalLogicErrorException with the object-types code class.
 */
using System;

using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Lexical;
using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Declarations;

namespace _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Global
{
    /// <summary>
    /// This class collects some rules that are used within different phases of the checker. 
    /// </summary>
    [ConditionalActivateMessages("AP.Safety")]
    internal static class Rules
    {
        #region First phase
        internal static bool ObjectNameMustBeIdentifier(IObjectMetaInfo omi, out Encode encErr)
        {
            // The code is the same for every type; Task and Config return false.
            encErr = Encode.InputFilterObjectNameL01bc;
            switch (omi.Type)
            {
                case SafetyObjectType.GVL: 
                case SafetyObjectType.Program: 
                case SafetyObjectType.FunctionBlock: 
                case SafetyObjectType.App: 
                case SafetyObjectType.Mapping: 
                    return true;
                case SafetyObjectType.Task:
                case SafetyObjectType.Config: 
                    return false;
            }
            throw new InternalLogicErrorException(CodesClass.ObjectTypes);
        }
        #endregion First phase
        #region application structure
        // A00 - A05x
        internal static bool LibraryObtypeOk(SafetyObjectType otype, out ProjStruct psErr)
        {
            // Only FunctionBlock returns true; the six other listed types return false, and psErr
            // is NonFBInLibA03 either way.
            psErr = ProjStruct.NonFBInLibA03;
            switch (otype)
            {
                case SafetyObjectType.FunctionBlock: 
                    return true;
                case SafetyObjectType.Task: 
                case SafetyObjectType.GVL: 
                case SafetyObjectType.Program: 
                case SafetyObjectType.App: 
                case SafetyObjectType.Mapping: 
                case SafetyObjectType.Config: 
                    return false;
            }
            throw new InternalLogicErrorException(CodesClass.ObjectTypes);
        }

        // A00 - A05x
        internal static bool ObtypeUniquenessOk(
            SafetyObjectType otype, SafetyObjectType otype2, out ProjStruct psErr)
        {
            // App and Task may appear only once: comparing with another object of the same type
            // fails. For example, App with App gives false and TwoAppObjInBuildA00b, while App
            // with GVL gives true though psErr still holds that key. The other types always pass,
            // leaving NoAppObjA00a in psErr.
            psErr = ProjStruct.NoAppObjA00a;
            switch (otype)
            {
                case SafetyObjectType.GVL: 
                case SafetyObjectType.Program: 
                case SafetyObjectType.FunctionBlock: 
                case SafetyObjectType.Mapping: 
                case SafetyObjectType.Config: 
                    return true;
                case SafetyObjectType.App: 
                    psErr = ProjStruct.TwoAppObjInBuildA00b;
                    return otype2 != otype;
                case SafetyObjectType.Task: 
                    psErr = ProjStruct.TwoTaskInBuildA02b;
                    return otype2 != otype;
            }
            throw new InternalLogicErrorException(CodesClass.ObjectTypes);
        }
        #endregion application structure
        #region conceptual design
        // A07 - A13
        internal static bool WarnIfObjectUnused(AbstractObjectProvider opro, out string stWhat)
        {
            stWhat = null;
            // Config, GVL, FunctionBlock and Program always warn when unused. A Mapping warns only
            // if it has an I/O image. App and Task never warn and leave stWhat null.
            switch (opro.PObject.ObjectMetaInfo.Type)
            {
                case SafetyObjectType.Config: 
                    stWhat = Phrases._protocolConfig_;
                    return true;
                case SafetyObjectType.Mapping: 
                    stWhat = Phrases._logicalDevice_;
                    return MyHasIOImage(opro);
                case SafetyObjectType.GVL: 
                    stWhat = Phrases._GVL_;
                    return true;
                case SafetyObjectType.FunctionBlock: 
                    stWhat = Phrases._functionblock_;
                    return true;
                case SafetyObjectType.Program: 
                    stWhat = Phrases._program_;
                    return true;
                case SafetyObjectType.App: 
                case SafetyObjectType.Task: 
                    return false;
            }
            throw new InternalLogicErrorException(CodesClass.ObjectTypes);
        }

        // A07 - A13
        internal static bool WarnMissingObjectCommentOrVersion(SafetyObjectType otype, out string errkey)
        {
            errkey = null;
            // A comment is required only for Program, FunctionBlock and App.
            switch (otype)
            {
                case SafetyObjectType.Program: 
                case SafetyObjectType.FunctionBlock: 
                case SafetyObjectType.App: 
                    errkey = "A06wC_ThisObjRequiresComment";
                    return true;
                case SafetyObjectType.Task: 
                case SafetyObjectType.GVL: 
                case SafetyObjectType.Mapping: 
                case SafetyObjectType.Config: 
                    return false;
            }
            throw new InternalLogicErrorException(CodesClass.ObjectTypes);        
        }

        // A15, A23, A27, A42
        internal static bool WarnNoUserDeclarationsAtAll(AbstractObjectProvider opro, out string errkeyNone)
        {
            errkeyNone = null;
            // An empty Task or GVL always warns; an empty Mapping warns only when it has an I/O
            // image.
            switch (opro.PObject.ObjectMetaInfo.Type)
            {
                case SafetyObjectType.Task: 
                    errkeyNone = "A42wE_TaskNoEntry";
                    return true;
                case SafetyObjectType.GVL: 
                    errkeyNone = "A05wEa_GvlNoDeclarations";
                    return true;
                case SafetyObjectType.Mapping: 
                    errkeyNone = "A05wEb_LogicalDeviceNoMappings";
                    return MyHasIOImage(opro);
                case SafetyObjectType.Program: 
                case SafetyObjectType.FunctionBlock: 
                case SafetyObjectType.App: 
                case SafetyObjectType.Config: 
                    return false;
            }
            throw new InternalLogicErrorException(CodesClass.ObjectTypes);        
        }

        // For ST and LMM objects; A19, A30
        internal static bool WarnOutcommentedDeclarations(SafetyObjectType otype, out string errkeyNDecl)
        {
			errkeyNDecl = null;
			// Tasks get their own key for outcommented entries. GVL, Program, FunctionBlock and
			// Mapping share the declaration key, and App and Config never warn.
			switch (otype)
			{
				case SafetyObjectType.Task: 
					errkeyNDecl = "A42wO_TaskNOutcommentedEntries";
					return true;
				case SafetyObjectType.GVL: 
				case SafetyObjectType.Program: 
				case SafetyObjectType.FunctionBlock: 
				case SafetyObjectType.Mapping: 
					errkeyNDecl = "V01wO_NOutcommentedDeclarations";
					return true;
				case SafetyObjectType.App: 
				case SafetyObjectType.Config: 
					return false;
			}
			throw new InternalLogicErrorException(CodesClass.ObjectTypes);
        }
        #endregion conceptual design
        #region project config - object limits
        // V02
        internal static bool WarnObjectLimits(SafetyCodeLevel olevel, bool bIsLibraryElement)
        {
            // Limits are checked only for code that is neither implicit nor a library element; an
            // implicit object or any library element gives false.
            return olevel != SafetyCodeLevel.Implicit && !bIsLibraryElement;
        }
        #region Helper
        /// <summary>
        /// Decides whether a mapping has an I/O image by walking its declarations in order. The
        /// first IOAPI declaration names the pair to look for, e.g. key io gives io.insize and
        /// io.outsize, and declarations with those keys are then tested for an initial value of 0.
        /// The result is false only when both are found and both are 0. No IOAPI declaration, a
        /// missing size or a nonzero size gives true.
        /// </summary>
        private static bool MyHasIOImage(AbstractObjectProvider oproMapping)
        {
            string stKeyInsize = null;
            string stKeyOutsize = null;
            bool bOk0Insize = false;
            bool bOk0Outsize = false;
            DeclarationCursor dcur = new DeclarationCursor(oproMapping);
            dcur.MoveNext(false);
            while (dcur.Valid)
            {
                // Later IOAPI declarations are not used as keys. A size declared before the first
                // IOAPI entry is not matched, because the keys are still null at that point.
                if (dcur.PDecl.Modifier == ScopeModifier.IOAPI && stKeyInsize == null)
                {
                    string stKeyIoapi = dcur.PVarnameKey;
                    stKeyInsize = stKeyIoapi + ".insize";
                    stKeyOutsize = stKeyIoapi + ".outsize";
                }
                else if (stKeyInsize != null && dcur.PVarnameKey == stKeyInsize)
                    bOk0Insize = IsInitialValue0(oproMapping, dcur);
                else if (stKeyOutsize != null && dcur.PVarnameKey == stKeyOutsize)
                    bOk0Outsize = IsInitialValue0(oproMapping, dcur);
                dcur.MoveNext(false);
            }
            return !bOk0Insize || !bOk0Outsize;
        }

        /// <summary>
        /// True only when the entry has an initial value reference and the value table stores 0 for
        /// it; an entry without a value reference counts as not 0.
        /// </summary>
        internal static bool IsInitialValue0(AbstractObjectProvider opro, AbstractDeclarationProvider dpro)
        {
            return dpro.PEntry.HasValueRef && opro.PObject.ValueTable.GetValueBinary(dpro.PEntry.TypenameOrInitvalID) == 0;
        }
        #endregion Helper
        #endregion project config - object limits
    }
}
