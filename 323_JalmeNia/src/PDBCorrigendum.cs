/*
 * Holds a fixed table of text fragments and the replacements to substitute for them, and applies
 * it to strings read from a PDB. A PDB assigns itself and its scanner through AssignPDBAndScanner
 * before reading. Correct then logs each changed string through that PDB's logWriter, together
 * with the scanner's current line number.
 */
using System;
using System.Collections;

namespace JalmeNia
{
    public class PDBCorrigendum
    {
        #region Members

        #region Public
        #endregion Public

        #region Non-public

        /// <summary>
        /// Keys are the fragments to replace and values their replacements; Hashtable gives no key
        /// order, so the order in which fragments are tried is unspecified.
        /// </summary>
        Hashtable dataTable;

        #endregion Non-public

        #endregion  Members

        #region Constructor
        public PDBCorrigendum()
        {
            dataTable = new Hashtable();

            dataTable.Add("drahtbruch?berwacht", "drahtbruchüberwacht");
            dataTable.Add("nichtfl?chtig", "nichtflüchtig");
            dataTable.Add("Verkn?pfung", "Verknüpfung");
            dataTable.Add("Erdschlu?erk", "Erdschlußerk");
            dataTable.Add("Proze?sollwert", "Prozeßsollwert");
            dataTable.Add("l?uft", "läuft");
            dataTable.Add("g?ltig", "gültig");
            dataTable.Add("Motot", "Motor");
            dataTable.Add("Verst?rkung", "Verstärkung");
            dataTable.Add("k?rper", "körper");
            dataTable.Add(" ?berwachung", " Überwachung");
            dataTable.Add(" f?r ", " für ");
            dataTable.Add("unterst?tzt", "unterstützt");
            dataTable.Add(" ?berlagert", " überlagert");
            dataTable.Add("abh?ngig", "abhängig");
            dataTable.Add("zustäzlich", "zusätzlich");
            dataTable.Add("W\"rter", "Wörter");
            dataTable.Add("Grundger\"t", "Grundgerät");
            dataTable.Add("I?t", "I2t");
            dataTable.Add("U~fd?", "U~fd2");
            dataTable.Add(" ?ber ", " über ");
            dataTable.Add("Z?hler", "Zähler");
        }
        #endregion Constructor

        #region Functions

        PDB currentPDB;
        PDBLineScanner currentPDBLineScanner;

        public void AssignPDBAndScanner(PDB pdb, PDBLineScanner pdbLineScanner)
        {
            currentPDB = pdb;
            currentPDBLineScanner = pdbLineScanner;
        }

        /// <summary>
        /// Replaces the first occurrence of each table key found in the input and leaves later
        /// occurrences of the same key alone. A string with no match is returned unchanged and not
        /// logged. AssignPDBAndScanner must have been called first, because a changed string is
        /// logged at level 2 through the assigned PDB and scanner.
        /// </summary>
        public String Correct(String input)
        {
            String output = input;

            foreach (String mistake in dataTable.Keys)
            {
                int index = input.IndexOf(mistake);
                if (index > -1)
                {
                    String correction = (String)(dataTable[mistake]);
                    output = output.Substring(0, index) + correction + output.Substring(index + mistake.Length);
                }
            }

            if (!output.Equals(input))
            {
                String message = "The string '" + input + "' was replaced by '" + output + "'";
                currentPDB.logWriter.Log(2, currentPDBLineScanner.CurrentLineNumber, message);
            }

            return output;
        }

        #endregion Functions

        #region Properties

        #endregion Properties
    }
}
