using PELTELOR.ElreVia.Core.Compiler;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// This class organizes all definitions needed for code generation of things related to visualization, 
    /// specifically anything unrelated to the code snippets for the IVisualElement and IVisualisation implementations. 
    /// The general purpose of this class is to create a layer that describes commonly used names of elements.
    /// This enables the code generator to create code with some modularity. The other classes
    /// break this down into more specific uses.
    /// </summary>
    static class Constants
    {
        /// <summary>
        /// This constant describes which value of the EXPLICIT_INIT_EXIT_KEY compiler switch is used for VISU to mark code as generated
        /// VISU code.
        /// </summary> 
        internal const string VisuExplicitInitExitKey = "visu";
        /// <summary>
        /// <see cref="Constants.VisuGeneratedExplicitInitExitKey" />
        /// </summary> 
        internal const string VisuGeneratedExplicitInitExitKey = "visu_generated";
        internal const string VisuExplicitInitExitKeyLate = "visu_late";
        /// <summary>
        /// Slot values are kept as strings and inserted into generated code; their relative order
        /// sets startup order, e.g. init slot 25000 runs before generated 25100 and late 70000.
        /// </summary>
        internal const string OnlineChangeSlot = "500";
        internal const string OnlineChangeSlotLate = "100000";
        internal const string InitSlot = "25000";
        internal const string InitSlotGenerated = "25100";
        internal const string InitSlotLate = "70000";
        /// <summary>
        /// The global init slots ascend 50000, 50500, 51000, setting the order between manager GVL,
        /// instantiation and common init.
        /// </summary>
        internal const string GlobalInitSlot_VisuMgrGVL_0 = "50000";
        internal const string GlobalInitSlot_VisuInitInstantiation = "50500";
        internal const string GlobalInitSlot_VisuMgrCommon = "51000";
        internal const string NATIVE_ELEMENT_ARRAY_NAME = "nativeelements";
        internal const string FRAME_TABCONTROL_SWIPE_PREVIEW = "m_bSwipingPreview";

        internal const string FRAME_TABCONTROL_SWIPING_TYPE = "m_nContentSwipingType";
        internal const string FRAME_ISOTROPIC_TYPE = "m_nIsotropicType";
        /// <summary>
        /// Value written into generated code for the swiping type, not an identifier.
        /// </summary>
        internal const string FRAME_TABCONTROL_SWIPING_TYPE_NO_SWIPE = "NO_SWIPE";
        internal const string CALLER_NAMESPACE_VISU_VARIABLE = "_psFrameInterfaceCallerNamespace";

        /// <summary>
        /// This is cmp ver dependent, as older compiler versions do not recognise the explicit_init_exit 'visu_generated' key.
        /// </summary>
        internal static string VisuGeneratedExplicitInitExitKeyCmpVerDependent
        {
            get
            {
                // Compilers below V3.5.10 get the plain "visu" key because they do not recognise
                // "visu_generated".
                if (CompilerVersions.GE_V35_10)
                    return VisuGeneratedExplicitInitExitKey;
                return VisuExplicitInitExitKey;
            }
        }
    }
}
