/*
 * Finds an element of a visualization's element list by its instance name, for the wizard
 * commands.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.Common
{
	public abstract partial class AbstractWizardCommand
	{
        #region Wizard

        /// <summary>
        /// Walks the list from index 0 and stops at the first exact, case-sensitive name match,
        /// with i at its index. If nothing matches, it returns null and i equals the list's Count.
        /// </summary>
        public static IVisualElem FindVisualElem(IVisualElemList allVisualElemsOfVisu, string stElementInstanceName, out int i)
        {
            IVisualElem visualElem = null;
            bool bFound = false;
            i = 0;
            int iVisuElemCount = allVisualElemsOfVisu.Count;
            while (!bFound && i < iVisuElemCount)
            {
                if (allVisualElemsOfVisu[i].InstanceName.Equals(stElementInstanceName))
                {
                    bFound = true;
                    visualElem = allVisualElemsOfVisu[i];
                }
                else
                {
                    i++;
                }
            }
            return visualElem;
        }
        
        #endregion
	}
}
