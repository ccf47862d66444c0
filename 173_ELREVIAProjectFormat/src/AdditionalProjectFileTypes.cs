/*
 * Names two kinds of extra project files, auxiliary and side-car, as enum members.
 */
namespace ELREVIA.ProjectFormat
{
  using PELTELOR.ElreVia.Core;
  using PELTELOR.ElreVia.Core.Components;

  public enum AdditionalProjectFileTypes
  {
    [ReleasedEnumMember]
    Auxiliary,
    [ReleasedEnumMember]
    SideCar,
  }
}
