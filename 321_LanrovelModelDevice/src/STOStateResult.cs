/*
 * Holds per-axis STO states in a dictionary, with an optional error object. HasError follows from
 * whether that object is non-null, and ToString appends the error in parentheses.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Lanrovel.Model.Device
{
    public class STOStateResult : ISTOStateResult
    {
        /// <summary>
        /// A result without an error.
        /// </summary>
        public STOStateResult(Dictionary<AxisSpecifier, STOState> result)
            : this(result, null)
        {
        }

        public STOStateResult(Dictionary<AxisSpecifier, STOState> result, object errorInstance)
        {
            this.Result = result;
            // HasError is true exactly when an error object is given, so the one-argument
            // constructor always yields false.
            this.HasError = errorInstance != null;
            this.ErrorInstance = errorInstance;
        }

        public Dictionary<AxisSpecifier, STOState> Result { get; private set; }

        public bool HasError { get; private set; }

        public object ErrorInstance { get; private set; }

        public override string ToString()
        {
            if (this.ErrorInstance == null)
            {
                // Dictionary keeps Object.ToString, so this prints the dictionary's type name
                // rather than each axis and its state.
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
