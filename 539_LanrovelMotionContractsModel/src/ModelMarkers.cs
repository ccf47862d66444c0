namespace Lanrovel.Motion.Contracts.Model
{
  /// <summary>
  /// Marks a mathematical object that can be inverted.
  /// </summary>
  public interface IInvertible
  {
  }

  /// <summary>
  /// Marks a mathematical object whose direction can be reversed.
  /// </summary>
  public interface IReversible
  {
  }

  /// <summary>
  /// Marks a mathematical object that can repeat periodically.
  /// </summary>
  public interface IPeriodic
  {
  }

  /// <summary>
  /// Marks a mathematical object whose width can be changed.
  /// </summary>
  public interface IResizable
  {
  }

  /// <summary>
  /// A measure system applied to the model, made from a template.
  /// </summary>
  public interface IMeasureSystem : IMeasureSystemBase
  {
  }
}
