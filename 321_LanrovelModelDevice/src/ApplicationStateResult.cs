/*
 * Holds an application state together with an optional error object. HasError is derived from
 * whether that object is non-null, and ToString adds the error in parentheses when there is one.
 */
using System;
using System.Globalization;

namespace Lanrovel.Model.Device
{
    public class ApplicationStateResult : IApplicationStateResult
    {
        /// <summary>
        /// A result without an error.
        /// </summary>
        public ApplicationStateResult(ApplicationState result)
            : this(result, null)
        {
        }

        public ApplicationStateResult(ApplicationState result, object errorInstance)
        {
            this.Result = result;
            // HasError is true exactly when an error object is passed, so the one-argument
            // constructor always gives false.
            this.HasError = errorInstance != null;
            this.ErrorInstance = errorInstance;
        }

        public ApplicationState Result { get; private set; }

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
                // For example, Result Stopped with an error whose text is E1 gives "Stopped (E1)",
                // using invariant culture formatting.
                return String.Format(
                    CultureInfo.InvariantCulture,
                    "{0} ({1})", this.Result, this.ErrorInstance);
            }
        }
    }
}
