using System;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// Zentrale Verwaltung der Guids im Alarm-Configuration-Plug-In.
    /// </summary>
    abstract class Guids
    {
        
        #region Namespaces

        // ***********************************
        //          Namespaces
        // ***********************************

        /// <summary>
        /// The namespace used by all class objects.
        /// </summary>
        internal static readonly Guid ALARM_CLASS_NAMESPACE = new Guid("{94A1CDAE-2696-4443-BFBA-F6ACACDE92C5}");
        /// <summary>
        /// Each object kind pairs a namespace with a separate template namespace, so the two must
        /// stay distinct.
        /// </summary>
        internal static readonly Guid ALARM_CLASS_TEMPLATE_NAMESPACE = new Guid("{5BB76618-5DA7-468C-8432-218C3C2DA1DB}");
         
        /// <summary>
        /// The namespace used by all group objects.
        /// </summary>
        internal static readonly Guid ALARM_GROUP_NAMESPACE = new Guid("{D7F75B36-A2B7-4730-9997-1B64BF5646C4}");
        /// <summary>
        /// Separate from the group namespace so templates are not taken for groups.
        /// </summary>
        internal static readonly Guid ALARM_GROUP_TEMPLATE_NAMESPACE = new Guid("{46171003-FBF0-449E-AB77-713A48A61552}");
         
        /// <summary>
        /// The namespace used by alarm storage objects.
        /// </summary>
        internal static readonly Guid ALARM_STORAGE_NAMESPACE = new Guid("{B3EA7B65-4401-4663-BA9E-5A5E87CF9FAB}");
        /// <summary>
        /// Changing any of these values breaks how existing stored objects are matched to their
        /// kind.
        /// </summary>
        internal static readonly Guid ALARM_STORAGE_TEMPLATE_NAMESPACE = new Guid("{3B5E9C6C-5718-453A-89B3-31BC7B689F66}");

        /// <summary>
        /// The namespace used by alarm configuration objects.
        /// </summary>
        internal static readonly Guid ALARM_CONFIGURATION_OBJECT_PLUGIN = new Guid("{3C90B672-65CE-4998-B4D1-9F5CA3ACF41E}");
        
        #endregion
    }
}
