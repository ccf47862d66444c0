namespace Lanrovel.Engineering.PackageManagement.Contracts.Model
{
    /// <summary>
    /// Outcome of importing a module into a package. The import strategies were written with
    /// several names for the same three outcomes; each name stands for one of them.
    /// </summary>
    public enum ImportResult
    {
        /// <summary>The module was imported.</summary>
        Success,

        /// <summary>The module could not be imported.</summary>
        Failed,

        /// <summary>Nothing was imported: the package already holds the module or a newer one.</summary>
        Skipped,

        Successful = Success,
        Succeeded = Success,
        Ok = Success,
        Forced = Success,
        Failure = Failed,
        Fail = Failed,
        Error = Failed,
        Invalid = Failed,
        NothingToDo = Skipped,
        NotRequired = Skipped,
        Unchanged = Skipped,
        HasAlreadyNewerOrSameVersion = Skipped
    }
}
