using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.ParameterDialogs.Devicei900.Common
{
    /// <summary/>
    public enum AssociationKind { ENone, EFixedValue, EBitmask }

    /// <summary/>
    public enum AssociationType { ENone, EPanel, EBitmap }
}
