using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.UndoManager;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// A global instance for retrieving localized translations of 
    /// predefined VisuObject values, like "Name" and "Description"
    /// </summary>
    [SystemInterfaceAttribute("PELTELOR.ElreVia.VisualElem")]
    [TypeGuid("{924203C6-FB0F-4fcd-90EE-E77673D2C2AA}")]
    public class LocalizedProperties : ISystemInstanceRequiresInitialization
    {
        #region Singleton

        /// <summary>
        /// Set by the first constructor call; Singleton stays null until an instance is created.
        /// </summary>
        private static LocalizedProperties s_Singleton;
        
        private readonly LocalizedPropertiesVisualRepository _localizedVisualRepo;
        private readonly LocalizedPropertiesTextList _localizedTextList;

        public LocalizedProperties() {
            // A second construction throws, so the system must create this type exactly once.
            if (s_Singleton != null)
                throw new InvalidOperationException("There must be only one instance of LocalizedProperties");

            s_Singleton = this;

            _localizedVisualRepo = new LocalizedPropertiesVisualRepository();
            _localizedTextList = new LocalizedPropertiesTextList();
        }

        #endregion

        #region OnBeforeProjectNode4InstanceCreated

        /// <summary>
        /// Forwards the late initialization so the repository can subscribe to culture, project and
        /// profile events.
        /// </summary>
        public void OnAllSystemInstancesAvailable() {
            _localizedVisualRepo.OnAllSystemInstancesAvailable();
        }

        #endregion // OnBeforeProjectNode4InstanceIsCreated

        #region ILocalizedProperties Members
        
        public static LocalizedProperties Singleton {
            get { return s_Singleton; }
        }
        
        /// <summary>
        /// The visual name for an OPM/IEC string.
        /// If no name found, the result is String.Empty.
        /// </summary>
        /// <param name="tn">a type node</param>
        /// <returns>the name</returns>
        public String GetName(ITypeNode tn) {
            if (tn == null) throw new ArgumentNullException("tn");

            // Nodes marked with UseTextListLocalization bypass the repository and its cache
            // entirely.
            if (tn.Attributes.HasAttribute("UseTextListLocalization")) {
                return _localizedTextList.GetName(tn);
            }
            return _localizedVisualRepo.GetName(tn);
        }

        /// <summary>
        /// The visual description for an OPM/IEC string.
        /// If no description found, the result is String.Empty.
        /// </summary>
        /// <param name="tn">a type--node</param>
        /// <returns>the description</returns>
        public String GetDescription(ITypeNode tn) {
            if (tn == null) throw new ArgumentNullException("tn");

            if (tn.Attributes.HasAttribute("UseTextListLocalization")) {
                return _localizedTextList.GetDescription(tn);
            }
            return _localizedVisualRepo.GetDescription(tn);
        }

        /// <summary>
        /// Retrieves the string with the given ids for the currently active language.
        /// </summary>
        public String GetLocalizedName(string stLibraryId, string stDisplayTextId) {
            // Unlike the repository methods, null ids give null here instead of an exception.
            if (stLibraryId == null || stDisplayTextId == null)
                return null;

            return _localizedVisualRepo.GetCachedLocalization(stLibraryId,  stDisplayTextId);
        }

        /// <summary>
        /// Retrieves the string with the given element and text ids for the currently active
        /// language; null ids give null.
        /// </summary>
        public string GetLocalizedNameByElementId(string stElementId, string stDisplayTextId) {
            if (stElementId == null || stDisplayTextId == null)
                return null;

            return _localizedVisualRepo.GetCachedLocalizationByElementId(stElementId, stDisplayTextId);
        }

        #endregion
    }
}
