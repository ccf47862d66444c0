/*
 * Orders ladder objects by the natural ordering of the paths the identification model reports for
 * them.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ELREVIA.LadderObject;
using PELTELOR.ELREVIA.LadderObject.Identification;

namespace PELTELOR.ELREVIA.LadderObjectAP.Refactoring
{
    internal sealed class InputsToRemoveComparer : IComparer<object>
    {
        private readonly IIdentificationModel IdentificationModel;

        public InputsToRemoveComparer(IIdentificationModel identificationModel)
        {
            this.IdentificationModel = identificationModel;
        }

        public int Compare(object x, object y)
        {
            ILadderPath pathX = this.IdentificationModel.GetPath(x);
            ILadderPath pathY = this.IdentificationModel.GetPath(y);

            // Every path must implement IComparable<ILadderPath>, or this cast throws
            // InvalidCastException.
            return ((IComparable<ILadderPath>)pathX).CompareTo(pathY);
        }
    }
}
