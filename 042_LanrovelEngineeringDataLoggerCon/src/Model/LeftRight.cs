/*
 * Direction for MovePositionX: SetLeft is 0, SetRight 1, with Left and Right as aliases.
 */
namespace Lanrovel.Engineering.DataLogger.Contracts.Model
{
    public enum LeftRight
    {
        SetLeft,
        SetRight,
        Left = SetLeft,
        Right = SetRight
    }
}
