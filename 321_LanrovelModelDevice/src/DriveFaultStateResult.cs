/*
 * Holds per-axis drive fault states in a dictionary, with an optional error object. HasError is
 * set only when that object is non-null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Lanrovel.Model.Device
{
    public class DriveFaultStateResult : IDriveFaultResult
    {
        /// <summary>
        /// errorInstance defaults to null, so passing only the dictionary gives a result without
        /// error.
        /// </summary>
        public DriveFaultStateResult(Dictionary<AxisSpecifier, DriveFaultState> result, object errorInstance = null)
        {
            this.Result = result;
            this.HasError = errorInstance != null;
            this.ErrorInstance = errorInstance;
        }

        public Dictionary<AxisSpecifier, DriveFaultState> Result { get; private set; }

        public bool HasError { get; private set; }

        public object ErrorInstance { get; private set; }

        public override string ToString()
        {
            if (this.ErrorInstance == null)
            {
                // Dictionary keeps Object.ToString, so this returns its type name rather than the
                // axis entries.
                return this.Result.ToString();
            }
            else
            {
                return String.Format(
                    CultureInfo.InvariantCulture,
                    "{0} ({1})", this.Result, this.ErrorInstance);
            }
        }
    }
}
