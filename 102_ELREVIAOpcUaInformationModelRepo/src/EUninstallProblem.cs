/*
 * Lists the kinds of problem an uninstall check can classify; None is zero, the default.
 */
namespace ELREVIA.OpcUaInformationModelRepository
{
    internal enum EUninstallProblem
    {
        None,
        MissingReference,
        WellKnownInformationModelMissing
    }
}
