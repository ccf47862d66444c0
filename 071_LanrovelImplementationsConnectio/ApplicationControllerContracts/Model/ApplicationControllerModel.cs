namespace Lanrovel.Engineering.ApplicationController.Contracts.Model
{
    // The contracts' model namespace: the parts name it in using lines only.
    internal static class NamespaceMarker
    {
    }
}

namespace Lanrovel.Engineering.ApplicationController.Contracts
{
    // The contracts' root namespace: the parts name it in using lines only.
    internal static class NamespaceMarker
    {
    }
}
