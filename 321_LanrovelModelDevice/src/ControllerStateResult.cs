/*
 * Holds a controller state together with an optional error object. HasError is derived from
 * whether that object is non-null, and ToString adds the error in parentheses when there is one.
 */
using System;
using System.Globalization;

namespace Lanrovel.Model.Device
{
    public class ControllerStateResult : IControllerStateResult
    {
        /// <summary>
        /// A result without an error.
        /// </summary>
        public ControllerStateResult(ControllerState result)
            : this(result, null)
        {
        }

        public ControllerStateResult(ControllerState result, object errorInstance)
        {
            Result = result;
            // HasError is true exactly when an error object is given, so the one-argument
            // constructor always yields false.
            HasError = errorInstance != null;
            ErrorInstance = errorInstance;
        }

        public ControllerState Result { get; private set; }

        public bool HasError { get; private set; }

        public object ErrorInstance { get; private set; }

        public override string ToString()
        {
            if (this.ErrorInstance == null)
            {
                return this.Result.ToString();
            }
            else
            {
                // For example, Result Enabled with an error whose text is E1 gives "Enabled (E1)"
                // in invariant culture.
                return String.Format(
                    CultureInfo.InvariantCulture,
                    "{0} ({1})", this.Result, this.ErrorInstance);
            }
        }
    }
}
