namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration.LibraryIdentifiers
{
    /// <summary>
    /// Defines all AlarmManager Library identifiers
    /// </summary>
    internal sealed class PublishSymbolsLibraryIdentifiers : ILibraryIdentifiers
    {
        #region ILibraryIdentifiers Members
        /// <summary>
        /// AlarmManager: AlarmState
        /// </summary>
        public string AlarmState
        {
            get
            {
                return "AlarmState";
            }
        }

        /// <summary>
        /// AlarmManager: ExpressionObservationType
        /// </summary>
        public string ExpressionObservationType
        {
            get
            {
                return "ExpressionObservationType";
            }
        }

        /// <summary>
        /// AlarmManager: ChangeObservationType
        /// </summary>
        public string ChangeObservationType
        {
            get
            {
                return "ChangeObservationType";
            }
        }

        /// <summary>
        /// AlarmManager: AlarmAPIObservationType
        /// </summary>
        public string AlarmAPIObservationType
        {
            get
            {
                return "AlarmAPIObservationType";
            }
        }

        /// <summary>
        /// AlarmManager: ValueTypeBundle
        /// </summary>
        public string ValueTypeBundle
        {
            get
            {
                return "ValueTypeBundle";
            }
        }

        /// <summary>
        /// AlarmManager: AlarmStorageRow
        /// </summary>
        public string AlarmStorageRow
        {
            get
            {
                return "AlarmStorageRow";
            }
        }

        /// <summary>
        /// AlarmManager: LatchVariable
        /// </summary>
        public string LatchVariable
        {
            get
            {
                return "LatchVariable";
            }
        }

        /// <summary>
        /// AlarmManager: PlaceholderInfo
        /// </summary>
        public string PlaceholderInfo
        {
            get
            {
                return "PlaceholderInfo";
            }
        }

        /// <summary>
        /// AlarmManager Library: Namespace
        /// </summary>
        public string AlarmGlobals
        {
            get
            {
                return "AlarmGlobals";
            }
        }

        /// <summary>
        /// AlarmManager Library: Namespace
        /// </summary>
        public string AlarmSyncGlobals
        {
            get
            {
                return "AlarmSyncGlobals";
            }
        }

        /// <summary>
        /// AlarmManager Library: Namespace
        /// </summary>
        public string AlarmOnlineChangeGlobals
        {
            get
            {
                return "AlarmOnlineChangeGlobals";
            }
        }

        #endregion


    }
}
