/*
 * Records a named label of an instruction list: the index where it is defined, whether it is
 * defined yet, and the instruction indices that use it. Index and defined state can be changed
 * after construction, so a label can be created at a usage and be marked defined later.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Services;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.Codex86_64
{
    /////////////////////////////////////////////////////////////////////////////////////////////
    // this is the class that represents instruction labels within the instruclist
    public class Label
    {
        /////////////////////////////////////////////////////////////////////////////////////////
        // members
        private string m_stLabelString;			// the name
        /// <summary>
        /// Instruction indices of uses in the order added; AddUsage keeps duplicates.
        /// </summary>
        private List<int> m_alUsages = new List<int>();			// list of usages
        private bool m_bDefined;					// is the label defined
        private int m_iInstructionIndex;			// in which line is it defined

        /////////////////////////////////////////////////////////////////////////////////////////
        // constructor
        public Label(string stLabel, int iInstructionIndex, bool bDefined)
        {
            m_stLabelString = stLabel;
            m_iInstructionIndex = iInstructionIndex;
            m_bDefined = bDefined;
        }

        /////////////////////////////////////////////////////////////////////////////////////////
        // accessors
        public int InstructionIndex { get { return m_iInstructionIndex; } set { m_iInstructionIndex = value; } }
        public bool Defined { get { return m_bDefined; } set { m_bDefined = value; } }
        public string LabelString { get { return m_stLabelString; } }

        /////////////////////////////////////////////////////////////////////////////////////////
        // methods
        public void AddUsage(int iInstructionIndex) { m_alUsages.Add(iInstructionIndex); }
        /// <summary>
        /// Returns the internal list itself, so changes a caller makes to it change this label's
        /// usages.
        /// </summary>
        public List<int> Usages { get { return m_alUsages; } }
    }
}
