namespace Lanrovel.Motion.Contracts.EditorFacade {
    /// <summary>
    /// Order matters: View comes before Modify.
    /// </summary>
    public enum Permission {
        View,
        Modify
    }
}
