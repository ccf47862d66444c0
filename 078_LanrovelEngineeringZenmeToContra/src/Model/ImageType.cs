/*
 * Names five visual states of an image, from normal to inactive-selected.
 */
namespace Lanrovel.Engineering.ZenmeTo.Contracts.Model
{
  public enum ImageType
  {
    Normal,

    Selected,

    Pressed,

    Inactive,

    InactiveSelected
  }
}
