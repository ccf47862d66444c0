/*
 * Supplies the toolbox items for the safety network editor. A fixed list of network elements,
 * operators and safety function blocks is built once by the static constructor. Each request
 * copies that list and appends any extra items that OEM customization provides under the safety
 * editor category key "FBDToolBoxItems". GetToolBoxItems returns the combined list as an array,
 * and ToolBoxItemFromDataObject maps dropped data back to one of those same instances.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.ToolBox;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Safety.NWLObject;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    /// <summary>
    /// Provides the safety NWL editor tools accessible from the toolbox.
    /// </summary>
    class Tools : IAdapterToolBox
    {
        #region Static Fields
        /// <summary>
        /// Created on the first read of Singleton and then returned on every later read.
        /// </summary>
        private volatile static Tools s_instance = null;
        #endregion

        #region Static Methods
        /// <summary>
        /// Gets the Singleton.
        /// </summary>
        /// <value>The Singleton.</value>
        public static Tools Singleton
        {
            get
            {
                if (s_instance == null)
                    s_instance = new Tools();
                return s_instance;
            }
        }
        #endregion

        /// <summary>
        /// Shared fixed item list. It is filled once, and GetFixedToolBoxItems returns the same
        /// instance on every call after that.
        /// </summary>
        private static Utilities.LList<IToolBoxItem> s_safetyToolBoxItems = null;
        #region Construction
        /// <summary>
        /// Private because this is a singleton class.
        /// </summary>
        private Tools()
        {
        }

        /// <summary>
        /// Static Constructor.
        /// </summary>
        static Tools()
        {
            // The runtime runs the static constructor once, before any static member is used, so
            // the fixed list already exists by the time callers need it.
            GetFixedToolBoxItems();
        }

        /// <summary>This method is not thread safe and should only be used under locks.</summary>
        private static Utilities.LList<IToolBoxItem> GetFixedToolBoxItems()
        {
            // The null check makes this a build-once method; later calls return the existing list
            // unchanged.
            if (s_safetyToolBoxItems == null)
            {
                s_safetyToolBoxItems = new Utilities.LList<IToolBoxItem>();
                s_safetyToolBoxItems.Add(NWLToolBoxItem.Network);
                s_safetyToolBoxItems.Add(NWLToolBoxItem.Assignment);
                s_safetyToolBoxItems.Add(NWLToolBoxItem.Input);
                s_safetyToolBoxItems.Add(NWLToolBoxItem.Jump);
                s_safetyToolBoxItems.Add(NWLToolBoxItem.Return);
                s_safetyToolBoxItems.Add(NWLToolBoxItem.And2);
                s_safetyToolBoxItems.Add(NWLToolBoxItem.And3);
                s_safetyToolBoxItems.Add(NWLToolBoxItem.Or2);
                s_safetyToolBoxItems.Add(NWLToolBoxItem.Or3);
                s_safetyToolBoxItems.Add(NWLToolBoxItem.Xor2);
                s_safetyToolBoxItems.Add(NWLToolBoxItem.Not);
                s_safetyToolBoxItems.Add(NWLToolBoxItem.Add2);
                s_safetyToolBoxItems.Add(NWLToolBoxItem.Add3);
                s_safetyToolBoxItems.Add(NWLToolBoxItem.Sub);
                s_safetyToolBoxItems.Add(NWLToolBoxItem.Mul);
                s_safetyToolBoxItems.Add(NWLToolBoxItem.Div);
                s_safetyToolBoxItems.Add(NWLToolBoxItem.Eq);
                s_safetyToolBoxItems.Add(NWLToolBoxItem.Ne);
                s_safetyToolBoxItems.Add(NWLToolBoxItem.Lt);
                s_safetyToolBoxItems.Add(NWLToolBoxItem.Le);
                s_safetyToolBoxItems.Add(NWLToolBoxItem.Gt);
                s_safetyToolBoxItems.Add(NWLToolBoxItem.Ge);
                s_safetyToolBoxItems.Add(NWLToolBoxItem.Sel);
                s_safetyToolBoxItems.Add(NWLToolBoxItem.Mux);

                // Function blocks
                s_safetyToolBoxItems.Add(NWLToolBoxItem.SF_Antivalent);
                s_safetyToolBoxItems.Add(NWLToolBoxItem.SF_EDM);
                s_safetyToolBoxItems.Add(NWLToolBoxItem.SF_EmergencyStop);
                s_safetyToolBoxItems.Add(NWLToolBoxItem.SF_EnableSwitch);
                s_safetyToolBoxItems.Add(NWLToolBoxItem.SF_Equivalent);
                s_safetyToolBoxItems.Add(NWLToolBoxItem.SF_ESPE);
                s_safetyToolBoxItems.Add(NWLToolBoxItem.SF_GuardLocking);
                s_safetyToolBoxItems.Add(NWLToolBoxItem.SF_GuardMonitoring);
                s_safetyToolBoxItems.Add(NWLToolBoxItem.SF_ModeSelector);
                s_safetyToolBoxItems.Add(NWLToolBoxItem.SF_MutingPar);
                s_safetyToolBoxItems.Add(NWLToolBoxItem.SF_MutingPar_2Sensor);
                s_safetyToolBoxItems.Add(NWLToolBoxItem.SF_MutingSeq);
                s_safetyToolBoxItems.Add(NWLToolBoxItem.SF_OutControl);
                s_safetyToolBoxItems.Add(NWLToolBoxItem.SF_SafetyRequest);
                s_safetyToolBoxItems.Add(NWLToolBoxItem.SF_TestableSafetySensor);
                s_safetyToolBoxItems.Add(NWLToolBoxItem.SF_TwoHandControlTypeII);
                s_safetyToolBoxItems.Add(NWLToolBoxItem.SF_TwoHandControlTypeIII);
                s_safetyToolBoxItems.Add(NWLToolBoxItem.SF_RS);
                s_safetyToolBoxItems.Add(NWLToolBoxItem.SF_SR);
                s_safetyToolBoxItems.Add(NWLToolBoxItem.SF_CTD);
                s_safetyToolBoxItems.Add(NWLToolBoxItem.SF_CTUD);
                s_safetyToolBoxItems.Add(NWLToolBoxItem.SF_CTU);
                s_safetyToolBoxItems.Add(NWLToolBoxItem.SF_TOF);
                s_safetyToolBoxItems.Add(NWLToolBoxItem.SF_TON);
                s_safetyToolBoxItems.Add(NWLToolBoxItem.SF_TP);
                s_safetyToolBoxItems.Add(NWLToolBoxItem.SF_F_TRIG);
                s_safetyToolBoxItems.Add(NWLToolBoxItem.SF_R_TRIG);
            }
            return s_safetyToolBoxItems;
        }

        private static Utilities.LList<IToolBoxItem> GetEditorTools()
        {
            // A new list is built on each call, so the fixed list is never extended and
            // customization changes show up on the next request.
            Utilities.LList<IToolBoxItem> result = new Utilities.LList<IToolBoxItem>();

            // The fixed items always come first and customized items follow them, which also sets
            // the search order in ToolBoxItemFromDataObject.
            result.AddRange(GetFixedToolBoxItems());

            if (APEnvironment.Engine.OEMCustomization.HasValue(NWLEditor.CSTCATEGORY_SAFETYEDITOR, "FBDToolBoxItems"))
            {
                IList<IToolBoxItem> toolBoxItems = APEnvironment.Engine.OEMCustomization.GetValue(NWLEditor.CSTCATEGORY_SAFETYEDITOR, "FBDToolBoxItems") as IList<IToolBoxItem>;

                // A customization value that is not an IList of IToolBoxItem is ignored without
                // error.
                if (toolBoxItems != null)
                    result.AddRange(toolBoxItems);
            }

            return result;
        }
        #endregion

        #region IAdapterToolBox Members

        /// <summary>
        /// Provides the tools for the safety NWL editor.
        /// </summary>
        /// <returns>the safety NWL editor tools</returns>
        public IToolBoxItem[] GetToolBoxItems(NWLEditor editor)
        {
            // The editor's view is read, but the returned items do not depend on it; every display
            // mode gets the same list.
            NWLDisplayMode displayMode = editor.View;

            return GetEditorTools().ToArray();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Creates a toolbox item from a data object.
        /// </summary>
        /// <param name="dataObject">the data object</param>
        /// <returns>a toolbox item</returns>
        internal static IToolBoxItem ToolBoxItemFromDataObject(IDataObject dataObject)
        {
            // Returns null for a null data object or when no known item matches.
            if (dataObject != null)
            {
                foreach (IToolBoxItem toolBoxItem in GetEditorTools())
                {
                    // Asks the data object for data stored under the runtime type of each known
                    // item, so only data of that exact type format can match that item.
                    IToolBoxItem dataItem = dataObject.GetData(toolBoxItem.GetType()) as IToolBoxItem;
                    // A match is either the same instance or an item with equal Name and
                    // Description; the editor's own instance is returned, and the first match in
                    // list order wins.
                    if ((dataItem != null) && ((toolBoxItem == dataItem) || ((toolBoxItem.Name == dataItem.Name) && (toolBoxItem.Description == dataItem.Description))))
                        return toolBoxItem;
                }
            }
            return null;
        }


        #endregion

        #region IAdapterToolBox Members

        public bool MaybeExecuteStandardSpecificCommand(NWLEditor editor, object oToolboxItem, string stPos)
        {
            // Always returns false; no tool command is handled here.
            bool rc = false;
            return rc;
        }

        #endregion
    }
}
