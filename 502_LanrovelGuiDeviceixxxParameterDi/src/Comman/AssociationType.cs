/*
 * Two association enums, each with ENone as its zero default value.
 */
namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.Comman
{
    public enum AssociationType
    {
        ENone,
        EPanel,
        EBitmap
    }

    public enum AssociationKind
    {
        ENone,
        EFixedValue,
        EBitmask
    }
}
