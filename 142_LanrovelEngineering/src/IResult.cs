using System;
using System.Diagnostics.CodeAnalysis;


namespace Lanrovel.Engineering
{
  /// <summary>
  /// Output of an action (functions, methods, workers etc.)
  /// This is no object for buisness logic (Domain Driven Design), but should be handle like an message between layers.
  /// Implement <see cref="IResult"/> similar to "CustomExceptions" inherting from <see cref="Exception"/> and used by the framework.
  /// -> Therfore we don't use "context.ErrorSeverity" to describe the error, but only define it for every object.
  /// </summary>
  /// <remarks>
  /// - Better performance than exceptions -> use in buisness logic.
  /// - Reverence free and therefore independently from each other much better than classes -> use in distributed services.
  /// - Developer must catch / handle result and decide what to do, ... for very critical error exceptions should be used, too.
  /// </remarks>
  public interface IResult
  {
    /// <summary>
    /// Idicates if an error has occurred (HasError == False means no error - the operation went without errors) - like pre processed exception handling.
    /// </summary>
    bool HasError { get; }

    /// <summary>
    /// Gets the occurred error (is null if <see cref="HasError"/> is false) - like exception handling.
    /// </summary>
    object ErrorObject { get; }
  }

  /// <summary>
  /// Covariant in the result type, so a result of a derived type can be used where a result of its
  /// base type is expected.
  /// </summary>
  public interface IResult<out TResultType> : IResult
  {
    /// <summary>
    /// The result (output) object of the action.
    /// </summary>
    TResultType ResultObject { get; }
  }

  /// <summary>
  /// Adds the input context alongside the output. Both type parameters are covariant because they
  /// only appear as outputs.
  /// </summary>
  public interface IResult<out TContextType, out TResultType> : IResult<TResultType>, IResult
  {
    /// <summary>
    /// The context (input) of the action.
    /// </summary>
    TContextType ContextObject { get; }
  }
}
