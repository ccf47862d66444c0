/*
 * Lists Yes and No answers, their all-variants, and Cancel.
 */
namespace Lanrovel.PackageManager
{
    public enum OverwriteResult
    {
        Yes,
        No,
        YesAll,
        NoAll,
        Cancel
    }
}
