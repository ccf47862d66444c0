using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using _3S.ElreVia.Safety.Application;
using PELTELOR.ElreVia.Safety.POU;
using PELTELOR.ElreVia.SafetyChecker.CodeChecker;
using _3S.ElreVia.SafetyEditor;

namespace _3S.ElreVia.Safety
{
    /// <summary>
    /// A specialisation of an AbstractSafetyCodeObject
    /// meant for user-written objects such as POUs and Global Variable Lists.
    /// It holds the methods required for creation a UDT out of the object.
    /// </summary>
    public abstract class AbstractSafetyUserCodeObject : AbstractSafetyCodeObject, ISafetyUserCodeObject
    {
        #region Abstract Members

        /// <summary>
        /// The code class of this object, used to query the allowed language elements.
        /// </summary>
        internal abstract CodeClass CodeClass
        {
            get;
        }

        /// <summary>
        /// Determines the data referenced by this object.
        /// </summary>
        internal abstract void DetermineReferenceData();

        /// <summary>
        /// The references of this object to objects in other projects.
        /// </summary>
        internal abstract LMObjectIDs ExternalObjectReferences
        {
            get;
        }

        /// <summary>
        /// Searches a variable by name.
        /// </summary>
        /// <param name="stVarName">Name of the variable.</param>
        /// <param name="nIndex">Receives the index of the variable.</param>
        /// <param name="stType">Receives the type of the variable.</param>
        /// <returns>True if the variable was found.</returns>
        internal abstract bool FindVariable(string stVarName, out int nIndex, out string stType);

        /// <summary>
        /// The variable declarations of this object.
        /// </summary>
        [SuppressMessage("AP.Naming", "AvoidReservedWords")]
        public abstract ISafetyVarDeclObject Interface
        {
            get;
            set;
        }

        #endregion // Abstract Members

        #region Properties

        /// <summary>
        /// Specifies the list of variable sections allowed in this code object.
        /// The information is given as list of strings, each containing the defining
        /// keyword. [&lt;/br&gt;
        /// VAR&lt;/br&gt;
        /// VAR_INPUT&lt;/br&gt;
        /// VAR_OUTPUT&lt;/br&gt;
        /// VAR_IN_OUT&lt;/br&gt;
        /// VAR_GLOBAL&lt;/br&gt;
        /// VAR CONSTANT&lt;/br&gt;
        /// VAR_IPC&lt;/br&gt;
        /// VAR_RETAIN&lt;/br&gt;
        /// VAR_STAT&lt;/br&gt;
        /// VAR_OUTPUT_RET&lt;/br&gt;]<!><i><font size=-1>All possible values</font></i><!><br/>
        /// </summary>
        public virtual List<string> AllowedScopes
        {
            get
            {
                // A fresh list is returned each time, so callers may change it without touching
                // the checker data.
                var rc = new List<string>(SafetyInstances.CheckerService.GetUserVarScopes(CodeClass));
                return rc;
            }
        }


        /// <summary>
        /// Specifies the list of type names allowed in this code object as list of strings.<br/>
        /// <i>NOTE: This as an incomplete list! External libraries
        /// might declare further data types such as function blocks.</i>
        /// </summary>
        public virtual List<string> AllowedTypes
        {
            get
            {
                // The list comes from the checker for this code class and lacks function block
                // types declared in libraries.
                var rc = new List<string>(SafetyInstances.CheckerService.GetUserVarTypes(CodeClass));
                return rc;
            }
        }

        /// <summary>
        /// Specifies the list of type conversion functions allowed in this
        /// code object as list of strings.
        /// </summary>
        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public string[] AllowedConversions
        {
            get
            {
                // The array comes straight from the checker for this code class.
                string[] conversions = SafetyInstances.CheckerService.GetUserConversions(CodeClass);
                return conversions;
            }
        }

        /// <summary>
        /// Specifies the list of operators allowed in this code object as list of strings.
        /// </summary>
        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public string[] AllowedOperators
        {
            get
            {
                // The operators depend on the code class, as reported by the checker.
                string[] conversions = SafetyInstances.CheckerService.GetUserOperators(CodeClass);
                return conversions;
            }
        }


        #endregion // Properties


        /// <summary>
        /// Default constructor. Declared as protected to provide a base class.
        /// </summary>
        protected AbstractSafetyUserCodeObject()
        {
        }

    }
}
