/*
 * Internal feature identifiers for the Tar namespace, stored as int values.
 */
namespace Xceed.Tar
{
    internal enum FeatureID : int
    {
        QuickTar = 0,
    }
}
