/*
 * Sorts inputs and outputs ahead of every other object. Inputs and outputs are ordered among
 * themselves by their identification-model paths, and all other objects compare as equal.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ELREVIA.LadderObject;
using PELTELOR.ELREVIA.LadderObject.Identification;

namespace PELTELOR.ELREVIA.LadderObjectAP.Refactoring
{
    internal sealed class LadderObjectsToRenameRefactorComparer : IComparer<object>
    {
        private readonly IIdentificationModel IdentificationModel;

        public LadderObjectsToRenameRefactorComparer(IIdentificationModel identificationModel)
        {
            this.IdentificationModel = identificationModel;
        }

        public int Compare(object x, object y)
        {
            ILadderPath pathX = this.IdentificationModel.GetPath(x);
            ILadderPath pathY = this.IdentificationModel.GetPath(y);

            // For example, an Input compared with a Block gives -1, so the Input sorts first.
            if (x is Output || x is Input)
            {
                if (y is Output || y is Input)
                    return ((IComparable<ILadderPath>)pathX).CompareTo(pathY);
                else
                    return -1;
            }
            else
            {
                // Two non-input, non-output objects return 0, so sorting leaves their relative
                // order undefined.
                if (y is Output || y is Input)
                    return 1;
                else
                    return 0;
            }
        }
    }
}
