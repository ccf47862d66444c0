using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Gui.Contracts.Model;
using Lanrovel.Lec;
using Lanrovel.Lec.Extension.Parameter.Contract.Model;
using Lanrovel.Lec.Extension.Parameter.Contract.Model.Views;
using Lanrovel.Lec.Extension.Parameter;
using Lanrovel.Lec.Extension.Parameter.Contract.Operations;
using Lanrovel.Lec.Extension.Parameter.Contract;
using Lanrovel.Lec.Extension.Parameter.Implementation.Model;

namespace Lanrovel.ParameterDialogs.Devicei900.Common
{
    /// <summary/>
    public enum AssociationKind { ENone, EFixedValue, EBitmask }

    /// <summary/>
    public enum AssociationType { ENone, EPanel, EBitmap }
}
