/*
 * Base for values read from a PDB, keeping their text in asStringVar. The string constructor runs
 * the line through the shared PDB.Corrigendum, so a PDB must have been constructed first, and a
 * PDB must be reading for any change to be logged.
 */
using System;

namespace JalmeNia
{
    public class PDBEntry
    {
        #region Members

        #region Public
        #endregion Public

        #region Non-public

        protected String asStringVar;

        #endregion Non-public

        #endregion  Members

        #region Constructor

        public PDBEntry()
        {
            asStringVar = "";
        }

        public PDBEntry(String readLine)
        {
            asStringVar = PDB.Corrigendum.Correct(readLine);
        }

        #endregion Constructor

        #region Functions

        
        /// <summary>
        /// Exact, case-sensitive comparison of the stored text; PDBEKZ overrides it with a
        /// field-by-field comparison.
        /// </summary>
        public virtual bool IsIdenticalWith(PDBEntry toCompare)
        {
            return asStringVar.Equals(toCompare.AsString);
        }

        #endregion Functions

        #region Properties

        public virtual String AsString
        {
            get
            {
                return asStringVar;
            }
        }
        public virtual String DisplayText
        {
            get
            {
                return asStringVar;
            }
        }


        #endregion Properties
    }
}
