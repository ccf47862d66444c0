namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration.LibraryIdentifiers
{
    /// <summary>
    /// Defines all AlarmManager Library identifiers where each item is prefixed with the 'AlarmManager' namespace.
    /// </summary>
    internal sealed class NamespacePrefixedLibraryIdentifiers : ILibraryIdentifiers
    {
        #region private members
        /// <summary>
        /// Bare names come from the unprefixed set, so both sets always agree on the identifier
        /// text.
        /// </summary>
        private ILibraryIdentifiers _base = new PublishSymbolsLibraryIdentifiers();
        private string _stPrefix;
        #endregion

        #region constructors
        /// <summary>
        /// Converst all identifieres of an ALLIBuilderSymbols implementation to ALLIBuilderSymbols items
        /// where additionaly tagged by the namespace: AlarmManager.
        /// The conversion depends on the version of the compiler: For V3.5.6 and newer we insert the namespace prefix.
        /// For older versions we take over the bare naming schema.
        /// </summary>
        internal NamespacePrefixedLibraryIdentifiers()
        {
            // The prefix is fixed at construction, so a compiler version change only takes effect
            // in new instances.
            _stPrefix = CompilerVersions.GE_V35_6 ? "AlarmManager." : string.Empty;
        }
        #endregion

        #region ILibraryIdentifiers Members
        /// <summary>
        /// AlarmManager: AlarmState
        /// </summary>
        public string AlarmState
        {
            get
            {
                // With the prefix set this yields "AlarmManager.AlarmState"; without it, the bare
                // "AlarmState".
                return _stPrefix + _base.AlarmState;
            }
        }

        /// <summary>
        /// AlarmManager: ExpressionObservationType
        /// </summary>
        public string ExpressionObservationType
        {
            get
            {
                return _stPrefix + _base.ExpressionObservationType;
            }
        }

        /// <summary>
        /// AlarmManager: ChangeObservationType
        /// </summary>
        public string ChangeObservationType
        {
            get
            {
                return _stPrefix + _base.ChangeObservationType;
            }
        }

        /// <summary>
        /// AlarmManager: AlarmAPIObservationType
        /// </summary>
        public string AlarmAPIObservationType
        {
            get
            {
                return _stPrefix + _base.AlarmAPIObservationType;
            }
        }

        /// <summary>
        /// AlarmManager: ValueTypeBundle
        /// </summary>
        public string ValueTypeBundle
        {
            get
            {
                return _stPrefix + _base.ValueTypeBundle;
            }
        }

        /// <summary>
        /// AlarmManager: AlarmStorageRow
        /// </summary>
        public string AlarmStorageRow
        {
            get
            {
                return _stPrefix + _base.AlarmStorageRow;
            }
        }

        /// <summary>
        /// AlarmManager: LatchVariable
        /// </summary>
        public string LatchVariable
        {
            get
            {
                return _stPrefix + _base.LatchVariable;
            }
        }

        /// <summary>
        /// AlarmManager: PlaceholderInfo
        /// </summary>
        public string PlaceholderInfo
        {
            get
            {
                return _stPrefix + _base.PlaceholderInfo;
            }
        }

        /// <summary>
        /// AlarmManager: AlarmGlobals
        /// </summary>
        public string AlarmGlobals
        {
            get
            {
                return _stPrefix + _base.AlarmGlobals;
            }
        }

        /// <summary>
        /// AlarmManager: AlarmSyncGlobals
        /// </summary>
        public string AlarmSyncGlobals
        {
            get
            {
                return _stPrefix + _base.AlarmSyncGlobals;
            }
        }

        /// <summary>
        /// AlarmManager: AlarmOnlineChangeGlobals
        /// </summary>
        public string AlarmOnlineChangeGlobals
        {
            get
            {
                return _stPrefix + _base.AlarmOnlineChangeGlobals;
            }
        }

        #endregion
    }
}
