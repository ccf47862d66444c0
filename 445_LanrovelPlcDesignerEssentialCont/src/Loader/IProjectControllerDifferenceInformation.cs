namespace Lanrovel.PlcDesigner.Essential.Contracts.Loader
{
  /// <summary>
  /// What a file handler remembers about one difference row; each handler keeps its own class for it
  /// and casts it back (IProjectControllerDifference.ProjectControllerDifferenceInformation).
  /// </summary>
  public interface IProjectControllerDifferenceInformation
  {
  }
}
