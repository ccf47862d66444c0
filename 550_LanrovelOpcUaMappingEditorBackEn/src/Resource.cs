// The back end's string resources (Resource.resx), in the form of a generated designer: the
// names its queries and message handler read.
using System.Globalization;
using System.Resources;

namespace Lanrovel.OpcUaMappingEditor.BackEndQueries.Implementation
{
    /// <summary>
    /// Every property reads its string anew on each access through the one shared ResourceManager,
    /// so only the manager itself is kept between calls.
    /// </summary>
    internal static class Resource
    {
        private static ResourceManager resourceMan;

        /// <summary>
        /// The manager is built on first use; its base name must match the embedded resource's full
        /// name (namespace plus "Resource"), or every lookup below fails.
        /// </summary>
        internal static ResourceManager ResourceManager => resourceMan ??= new ResourceManager("Lanrovel.OpcUaMappingEditor.BackEndQueries.Implementation.Resource", typeof(Resource).Assembly);

        /// <summary>
        /// Null unless set, in which case GetString uses the current UI culture; once set, every
        /// property below reads that culture instead.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// GetString returns null when a name has no entry in the chosen culture or any of its
        /// fallbacks, so callers can get null here.
        /// </summary>
        internal static string AttrStructVarName => ResourceManager.GetString("AttrStructVarName", Culture);
        internal static string AttrStructVarType => ResourceManager.GetString("AttrStructVarType", Culture);
        internal static string BaseModelNotAvaiable => ResourceManager.GetString("BaseModelNotAvaiable", Culture);
        internal static string BaseModelWrongVersion => ResourceManager.GetString("BaseModelWrongVersion", Culture);
        internal static string DialogButtonOk => ResourceManager.GetString("DialogButtonOk", Culture);
        internal static string ErrorEventIsAlreadyMapped => ResourceManager.GetString("ErrorEventIsAlreadyMapped", Culture);
        internal static string ErrorLoadingExtBaseModelUriExist => ResourceManager.GetString("ErrorLoadingExtBaseModelUriExist", Culture);
        internal static string ErrorLoadingExternalBaseModelTitle => ResourceManager.GetString("ErrorLoadingExternalBaseModelTitle", Culture);
        internal static string ErrorMapping => ResourceManager.GetString("ErrorMapping", Culture);
        internal static string ErrorMappingTitle => ResourceManager.GetString("ErrorMappingTitle", Culture);
        internal static string ErrorMethodIsAlreadyMapped => ResourceManager.GetString("ErrorMethodIsAlreadyMapped", Culture);
        internal static string ExceptionContent => ResourceManager.GetString("ExceptionContent", Culture);
        internal static string ExceptionTitle => ResourceManager.GetString("ExceptionTitle", Culture);
        internal static string ValueNo => ResourceManager.GetString("ValueNo", Culture);
        /// <summary>
        /// As with ValueNo, the text comes from the resource table, not from the property name.
        /// </summary>
        internal static string ValueYes => ResourceManager.GetString("ValueYes", Culture);
    }
}
