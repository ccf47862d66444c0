using System;
using System.Text;

namespace Lanrovel.Engineering
{
    /// <summary>
    /// Result object for generic functions.
    /// </summary>
    /// <typeparam name="TContextType">The type of the input type.</typeparam>
    /// <typeparam name="TResultType">The type of the result type.</typeparam>
    internal class ContextResult<TContextType, TResultType> : OperationResult<TResultType>, IContextResult<TContextType, TResultType>, IResult<TResultType>
    {
        #region Fields

        /// <summary>
        /// Extends OperationResult with the input that produced the result, so callers can tell
        /// which request a result belongs to.
        /// </summary>
        private readonly TContextType contextObject;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ContextResult{TContextType, TResultType}"/> class.
        /// </summary>
        /// <param name="contextObject">The input object.</param>
        /// <param name="resultObject">The output object - the result.</param>
        /// <param name="error">Error object - if that is not null, an error occured.</param>
        public ContextResult(TContextType contextObject, TResultType resultObject, object error)
            : base(resultObject, error)
        {
            this.contextObject = contextObject;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the context object that was input for creating the result.
        /// </summary>
        public TContextType ContextObject
        {
            get
            {
                TContextType result = this.contextObject;
                return result;
            }
        }
        #endregion
    }

    /// <summary>
    /// Result object for generic functions.
    /// </summary>
    /// <typeparam name="TResultType">The type of the result type.</typeparam>
    internal class OperationResult<TResultType> : IResult<TResultType>
    {
        #region Fields

        private readonly TResultType resultObject;

        /// <summary>
        /// Any non-null object here marks failure. The result object may still carry a value
        /// alongside an error.
        /// </summary>
        private readonly object error;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OperationResult{TResultType}"/> class.
        /// </summary>
        /// <param name="resultObject">The output object - the result.</param>
        /// <param name="error">Error object - if that is not null, an error occured.</param>
        public OperationResult(TResultType resultObject, object error)
        {
            this.resultObject = resultObject;
            this.error = error;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the result object - it contains the result description object.
        /// </summary>
        public TResultType ResultObject
        {
            get
            {
                TResultType result = this.resultObject;
                return result;
            }
        }

        /// <summary>
        /// Gets a value indicating whether an error occurred while calculating the result.
        /// </summary>
        public bool HasError
        {
            get
            {
                bool result = this.error != null;
                return result;
            }
        }

        /// <summary>
        /// Gets the error object - it contains error information depending on the implementation.
        /// </summary>
        public object ErrorObject
        {
            get
            {
                object result = this.error;
                return result;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Returns a representation of this result.
        /// </summary>
        /// <returns>String representation of this result.</returns>
        public override string ToString()
        {
            var stringBuilder = new StringBuilder("Result [");
            stringBuilder.Append("Result = ");
            // StringBuilder appends null as nothing, so an empty result prints as "Result = ,"
            // without throwing.
            stringBuilder.Append(this.ResultObject);
            stringBuilder.Append(", Error = ");
            stringBuilder.Append(this.ErrorObject);
            stringBuilder.Append("]");
            string result = stringBuilder.ToString();
            return result;
        }
        #endregion
    }
}
