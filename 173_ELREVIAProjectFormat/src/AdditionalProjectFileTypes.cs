namespace ELREVIA.ProjectFormat
{
  using _3S.ElreVia.Core;
  using _3S.ElreVia.Core.Components;

  /// <summary>
  /// The two kinds of extra files kept with a project.
  /// </summary>
  public enum AdditionalProjectFileTypes
  {
    [ReleasedEnumMember]
    Auxiliary,
    [ReleasedEnumMember]
    SideCar,
  }
}
