/*
 * Gives the core's localized texts by key. Each property asks one shared ResourceManager for the
 * string whose key is the property's literal, in the culture held in Culture. The manager is built
 * on first use from the resource set named after this class in the assembly that holds it. Only
 * the manager is kept, so every read looks its text up afresh, and a change of Culture applies
 * from the next read on. A key that the found resource set lacks yields null rather than an
 * exception.
 */
namespace Lanrovel.Datalogger.Core
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The datalogger core's texts, read from Strings.resx.
    /// </summary>
    internal static class Strings
    {
        /// <summary>
        /// Null only until ResourceManager is first read; after that it holds the one manager all
        /// lookups share.
        /// </summary>
        private static ResourceManager resourceManager;

        /// <summary>
        /// Every text property calls this getter, so the first text read anywhere builds the
        /// manager.
        /// </summary>
        internal static ResourceManager ResourceManager
        {
            get
            {
                // The null check makes construction lazy: nothing is loaded until a text is
                // needed, and later reads reuse the same manager.
                if (resourceManager == null)
                {
                    // The base name must match the manifest name of the Strings resources embedded
                    // in this class's assembly. If no resource set is found under it, GetString
                    // throws MissingManifestResourceException instead of returning null.
                    resourceManager = new ResourceManager("Lanrovel.Datalogger.Core.Strings", typeof(Strings).Assembly);
                }

                return resourceManager;
            }
        }

        /// <summary>
        /// When left null, GetString uses the calling thread's CurrentUICulture. A specific culture
        /// falls back to its neutral culture and then to the invariant resources when a key is not
        /// translated.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// The string literal, not the property name, is the key. Renaming a resx entry means
        /// changing the literal too, or the lookup returns null. Keys are matched case-sensitively,
        /// because IgnoreCase is false unless set on the manager.
        /// </summary>
        internal static string AddOnlineChannel => ResourceManager.GetString("AddOnlineChannel", Culture);
        internal static string AllChannelsOfServiceType => ResourceManager.GetString("AllChannelsOfServiceType", Culture);
        internal static string ButtonTextCancel => ResourceManager.GetString("ButtonTextCancel", Culture);
        internal static string ClipboardCurveData => ResourceManager.GetString("ClipboardCurveData", Culture);
        internal static string ClipboardGraphic => ResourceManager.GetString("ClipboardGraphic", Culture);
        internal static string ClipboardText => ResourceManager.GetString("ClipboardText", Culture);
        internal static string Comment => ResourceManager.GetString("Comment", Culture);
        internal static string CouldNotShowVariableSelection => ResourceManager.GetString("CouldNotShowVariableSelection", Culture);
        internal static string Date => ResourceManager.GetString("Date", Culture);
        internal static string DevNotExists => ResourceManager.GetString("DevNotExists", Culture);
        internal static string ErrorSavingDataset => ResourceManager.GetString("ErrorSavingDataset", Culture);
        internal static string ErrorShowingDatalogger => ResourceManager.GetString("ErrorShowingDatalogger", Culture);
        internal static string ErrorUpdatingGUI => ResourceManager.GetString("ErrorUpdatingGUI", Culture);
        internal static string Failure => ResourceManager.GetString("Failure", Culture);
        internal static string GlobalTrendDisabled => ResourceManager.GetString("GlobalTrendDisabled", Culture);
        internal static string GoOnline => ResourceManager.GetString("GoOnline", Culture);
        /// <summary>
        /// GoOnline and GoOnline2 are two separate keys, each resolved on its own, so their texts
        /// can differ.
        /// </summary>
        internal static string GoOnline2 => ResourceManager.GetString("GoOnline2", Culture);
        internal static string MergeChannel => ResourceManager.GetString("MergeChannel", Culture);
        internal static string MissingChannel => ResourceManager.GetString("MissingChannel", Culture);
        internal static string NoChannelAvailable => ResourceManager.GetString("NoChannelAvailable", Culture);
        internal static string None => ResourceManager.GetString("None", Culture);
        internal static string OsciInitError => ResourceManager.GetString("OsciInitError", Culture);
        internal static string PrintTimeConfiguration => ResourceManager.GetString("PrintTimeConfiguration", Culture);
        internal static string PrintTriggerConfiguration => ResourceManager.GetString("PrintTriggerConfiguration", Culture);
        internal static string SetPrintSlot => ResourceManager.GetString("SetPrintSlot", Culture);
        internal static string XScaleTextTime => ResourceManager.GetString("XScaleTextTime", Culture);
        internal static string Zoom => ResourceManager.GetString("Zoom", Culture);
        /// <summary>
        /// Keys with a lowercase start or an underscore, such as tsAuto_Tooltip, are looked up
        /// exactly as written.
        /// </summary>
        internal static string tsAuto_Tooltip => ResourceManager.GetString("tsAuto_Tooltip", Culture);
        internal static string tsManual_Tooltip => ResourceManager.GetString("tsManual_Tooltip", Culture);
        /// <summary>
        /// The order of these properties has no effect on lookup. Each property is independent and
        /// reads only its own key.
        /// </summary>
        internal static string ActiveDataSetError => ResourceManager.GetString("ActiveDataSetError", Culture);
        internal static string Address => ResourceManager.GetString("Address", Culture);
        internal static string AllFiles => ResourceManager.GetString("AllFiles", Culture);
        internal static string ButtonTextInsert => ResourceManager.GetString("ButtonTextInsert", Culture);
        internal static string ButtonTextOk => ResourceManager.GetString("ButtonTextOk", Culture);
        internal static string ChColumn => ResourceManager.GetString("ChColumn", Culture);
        internal static string ChangeEdge => ResourceManager.GetString("ChangeEdge", Culture);
        /// <summary>
        /// This key resolves only against the core's resources. The strategies' Strings class has
        /// its own Channel entry, read from its own assembly, and the two need not match.
        /// </summary>
        internal static string Channel => ResourceManager.GetString("Channel", Culture);
        internal static string ChannelVarNotAvl => ResourceManager.GetString("ChannelVarNotAvl", Culture);
        internal static string CouldNotLoadConfiguration => ResourceManager.GetString("CouldNotLoadConfiguration", Culture);
        internal static string CouldNotOpenSetCauseMeasuringActive => ResourceManager.GetString("CouldNotOpenSetCauseMeasuringActive", Culture);
        internal static string DataSetDeleteConfirm => ResourceManager.GetString("DataSetDeleteConfirm", Culture);
        internal static string DataSetLoad => ResourceManager.GetString("DataSetLoad", Culture);
        internal static string DefaultUnit => ResourceManager.GetString("DefaultUnit", Culture);
        internal static string DeviceConnectionLost => ResourceManager.GetString("DeviceConnectionLost", Culture);
        internal static string DeviceDeleted => ResourceManager.GetString("DeviceDeleted", Culture);
        internal static string DisplayLimit => ResourceManager.GetString("DisplayLimit", Culture);
        internal static string EngineerDatalogger => ResourceManager.GetString("EngineerDatalogger", Culture);
        internal static string Error => ResourceManager.GetString("Error", Culture);
        internal static string ErrorInReading => ResourceManager.GetString("ErrorInReading", Culture);
        internal static string ErrorInSettingActiveDataSet => ResourceManager.GetString("ErrorInSettingActiveDataSet", Culture);
        internal static string ErrorTimeControlUpdate => ResourceManager.GetString("ErrorTimeControlUpdate", Culture);
        internal static string ForcedTrigger => ResourceManager.GetString("ForcedTrigger", Culture);
        internal static string InputError => ResourceManager.GetString("InputError", Culture);
        internal static string InsertChannel => ResourceManager.GetString("InsertChannel", Culture);
        internal static string InsertNewChannelWhileRunning => ResourceManager.GetString("InsertNewChannelWhileRunning", Culture);
        internal static string InvalidChannel => ResourceManager.GetString("InvalidChannel", Culture);
        internal static string InvalidDataSet => ResourceManager.GetString("InvalidDataSet", Culture);
        internal static string InvalidEntry => ResourceManager.GetString("InvalidEntry", Culture);
        /// <summary>
        /// The strategies' Strings class has its own InvalidTriggerSource as well.
        /// TriggerSpecifications throws with that one when a null source is added, not with this
        /// text.
        /// </summary>
        internal static string InvalidTriggerSource => ResourceManager.GetString("InvalidTriggerSource", Culture);
        internal static string Loading => ResourceManager.GetString("Loading", Culture);
        internal static string Max => ResourceManager.GetString("Max", Culture);
        internal static string Name => ResourceManager.GetString("Name", Culture);
        internal static string NegEdge => ResourceManager.GetString("NegEdge", Culture);
        internal static string NoComment => ResourceManager.GetString("NoComment", Culture);
        internal static string NoData => ResourceManager.GetString("NoData", Culture);
        internal static string PosEdge => ResourceManager.GetString("PosEdge", Culture);
        internal static string PositionLimit => ResourceManager.GetString("PositionLimit", Culture);
        internal static string SaveDialogSectionName => ResourceManager.GetString("SaveDialogSectionName", Culture);
        internal static string SaveDialogSectionNameProject => ResourceManager.GetString("SaveDialogSectionNameProject", Culture);
        internal static string SelectParameter => ResourceManager.GetString("SelectParameter", Culture);
        internal static string SessionInvalid => ResourceManager.GetString("SessionInvalid", Culture);
        internal static string Trend => ResourceManager.GetString("Trend", Culture);
        internal static string TrendConfiguration => ResourceManager.GetString("TrendConfiguration", Culture);
        internal static string TrigChanNotAvailable => ResourceManager.GetString("TrigChanNotAvailable", Culture);
        internal static string TrigDelayFaulty => ResourceManager.GetString("TrigDelayFaulty", Culture);
        /// <summary>
        /// TrigDelayLimits also has a twin in the strategies' resources. That twin, not this one,
        /// is the message TriggerSpecifications.TriggerDelay throws for a delay outside -100..400.
        /// </summary>
        internal static string TrigDelayLimits => ResourceManager.GetString("TrigDelayLimits", Culture);
        internal static string TrigLevel => ResourceManager.GetString("TrigLevel", Culture);
        internal static string TrigLimit => ResourceManager.GetString("TrigLimit", Culture);
        internal static string TriggerInitError => ResourceManager.GetString("TriggerInitError", Culture);
        internal static string TriggerVariableNotAvailable => ResourceManager.GetString("TriggerVariableNotAvailable", Culture);
        internal static string UnableToSaveDataSet => ResourceManager.GetString("UnableToSaveDataSet", Culture);
        internal static string UnableToSelectFile => ResourceManager.GetString("UnableToSelectFile", Culture);
        internal static string Variable => ResourceManager.GetString("Variable", Culture);
        internal static string VariableNull => ResourceManager.GetString("VariableNull", Culture);
        internal static string WarningDeleteCaption => ResourceManager.GetString("WarningDeleteCaption", Culture);
        internal static string WarningDeleteText => ResourceManager.GetString("WarningDeleteText", Culture);
        internal static string WarningMissingCodeParameters => ResourceManager.GetString("WarningMissingCodeParameters", Culture);
        internal static string Warnung => ResourceManager.GetString("Warnung", Culture);
        internal static string XScaleTextDifference => ResourceManager.GetString("XScaleTextDifference", Culture);
        /// <summary>
        /// _410 is a valid identifier and is used as the resource key exactly as spelled, leading
        /// underscore included.
        /// </summary>
        internal static string _410 => ResourceManager.GetString("_410", Culture);
        /// <summary>
        /// A new text needs both an entry in Strings.resx and a property here whose literal is that
        /// entry's key.
        /// </summary>
        internal static string labelSelectDevice => ResourceManager.GetString("labelSelectDevice", Culture);
    }
}
