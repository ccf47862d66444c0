/*
 * Carries the lookup state used while browse results are turned into data types and mappings, and
 * the dialog form that hosts the browse control. TypeGenerationInfo is a plain holder that callers
 * fill and read. BrowseEditor passes initialization, variable updates and access to the control on
 * to its embedded browse control.
 */
#region USING


using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.DataSourcesObject.Provider;
using PELTELOR.ElreVia.DataSourcesEditor;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core;


#endregion

namespace PELTELOR.ElreVia.DataSourcesEditor.Browse
{
    internal class TypeGenerationInfo
    {
        /// <summary>
        /// The structured-fill flag is fixed at construction; nothing in this class changes it
        /// afterwards.
        /// </summary>
        public TypeGenerationInfo(bool bFillObjectStructured)
        {
            FillObjectStructured = bFillObjectStructured;
        }
        public bool FillObjectStructured { get; private set; }

        /// <summary>
        /// These three tables ignore letter case in their keys, so names that differ only in case
        /// share one entry; type2MappingBefore uses the default case-sensitive comparer.
        /// </summary>
        internal Dictionary<string, IMappingTypeBase> type2Mapping =
            new Dictionary<string, IMappingTypeBase>(StringComparer.OrdinalIgnoreCase);
        internal Dictionary<string, IMappingTypeBase> type2MappingOtherDataSource =
            new Dictionary<string, IMappingTypeBase>(StringComparer.OrdinalIgnoreCase);
        internal Dictionary<string, string> dutPouGvlNamesOfProject =
            new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        internal Dictionary<string, IMappingTypeBase> type2MappingBefore = new Dictionary<string, IMappingTypeBase>();

        internal IDataSourceObject DsoCopy { get; set; }


        /// <summary>
        /// Both hashtables ignore case in their keys, whereas htBrowsePouNodes and
        /// renamedMappingTypes use default key equality.
        /// </summary>
        internal Hashtable htMappingTypesToGenerate = new Hashtable(StringComparer.OrdinalIgnoreCase);
        internal Hashtable htMappingTypesToGenerateByRemoteName = new Hashtable(StringComparer.OrdinalIgnoreCase);
        internal Hashtable htBrowsePouNodes = new Hashtable();
        internal Dictionary<string, string> renamedMappingTypes = new Dictionary<string, string>();
    }


    [AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_fenvavel_obj_data_source.htm")]
    public partial class BrowseEditor : Form
    {
        public BrowseEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Passes every argument unchanged to the embedded browse control; the form keeps no copy
        /// of them.
        /// </summary>
        internal void Initialize(DataSourceEditor dse, IDataSourceObject dso,
            IDataModelInformation dataModelInfo, IEnumerable<IAdditionalBrowseInfo> additionalBrowseInfo,
            IUndoManager undoMgr, bool bInsertStructured)
        {
            _browseControl.Initialize(dse, dso, dataModelInfo, additionalBrowseInfo, undoMgr, bInsertStructured);
        }

        /// <summary>
        /// Forwards both path lists to the browse control as given.
        /// </summary>
        public void UpdateVariables(IEnumerable<string> pathListToCheck, IEnumerable<string> pathListToUncheck)
        {
            _browseControl.UpdateVariables(pathListToCheck, pathListToUncheck);
        }

        internal IBrowseControl BrowseControl
        {
            get { return _browseControl; }
        }
    }
}
