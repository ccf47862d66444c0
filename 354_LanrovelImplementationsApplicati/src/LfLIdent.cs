using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationData.Contracts.Model;
using System.Collections.Generic;

namespace Lanrovel.Implementations.ApplicationData
{
    /// <summary>
    /// Identification read from a package; a property left unset stays null, apart from the credit
    /// below.
    /// </summary>
    internal class LfLIdent
    {
        #region Constructors
        internal LfLIdent()
        {
            // -1 marks that no 'applicationcredit' entry was found, so 0 remains a real credit
            // value.
            this.ApplicationCredit = -1;
        }
        #endregion

        #region Public properties
        /// <summary>
        /// This property represents the firmware's version as stored in the lpk. 
        /// </summary>
        public string FirmwareVersion
        {
            get;
            internal set;
        }

        /// <summary>
        /// This property represents the module's version as stored in the lpk. 
        /// </summary>
        public string ModuleSlot1Version
        {
            get;
            internal set;
        }

        /// <summary>
        /// If there is any entry in the LfLIdent File for the 'firmware' property this value will be set to it .
        /// </summary>
        public string IdentFirmware
        {
            get;
            internal set;
        }

        /// <summary>
        /// The Ident values for the 'compatible' property which specify a set of combinations of other properties that
        /// must be the case for the corresponding application to be applicable.
        /// </summary>
        public List<CompatibleDataPair> CompatibleIdent
        {
            // Stays null until a parser assigns it; check for null before enumerating.
            get;
            internal set;
        }

        /// <summary>
        /// If there is any entry in the LfLIdent File for the 'moduleslot1' property this value will be set to it .
        /// </summary>
        public string IdentModuleSlot1
        {
            get;
            internal set;
        }

        /// <summary>
        /// If there is any entry in the LfLIdent File for the 'moduleslot2' property this value will be set to it .
        /// </summary>
        public string IdentModuleSlot2
        {
            get;
            internal set;
        }

        /// <summary>
        /// If there is any entry in the LfLIdent File for the 'memorymodule' property this value will be set to it .
        /// </summary>
        public string IdentMemoryModule
        {
            get;
            internal set;
        }

        /// <summary>
        /// If there is any entry in the LfLIdent File for the 'safetymodule' property this value will be set to it .
        /// </summary>
        public string IdentSafetyModule
        {
            get;
            internal set;
        }

        /// <summary>
        /// If there is any entry in the LfLIdent File for the 'license' property this value will be set to it .
        /// </summary>
        public string IdentLicense
        {
            get;
            internal set;
        }

        /// <summary>
        /// If there is any entry in the LfLIdent File for the 'applicationcredit' property this value will be set to it .
        /// Otherwise the value is -1.
        /// </summary>
        public int ApplicationCredit
        {
            // -1 means absent; any other value came from the ident file.
            get;
            internal set;
        }
        #endregion
    }
}
