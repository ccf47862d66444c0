namespace PELTELOR.ElreVia.VisualObject.CodeGenerationTableDefinition
{
    // The structures of the visualization library on the controller whose member names the table's generated code
    // writes (TypeNodeTreeUtilities takes them by nameof): the element base, the table element and the tooltip data
    // cell. The structures live in the IEC library; here only the names of the members the code names are held.

    /// <summary>The visual element base of the library: its pointers to the element's dynamic variables.</summary>
    internal abstract class Visu_3
    {
        internal object m_pColorVariables;
        internal object m_pTextPropChanges;
        internal object m_pLookVariables;
        internal object m_pStateVariables;
        internal object m_pDynamicText;
        internal object m_pTextChanges;
        internal object m_pInputHandler;
    }

    /// <summary>The table element of the library: its row header texts and the empty string it assigns empty cells.</summary>
    internal abstract class VisuTable
    {
        internal object mTempElemsTextRowHeaderText;
        internal object msEmptyStringVar;
    }

    /// <summary>The tooltip data cell of the library: its cells.</summary>
    internal abstract class ToolTipDataCell
    {
        internal object m_arrCells;
    }
}
