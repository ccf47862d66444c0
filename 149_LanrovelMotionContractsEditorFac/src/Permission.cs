namespace Lanrovel.Motion.Contracts.EditorFacade {
    /// <summary>
    /// Order matters: View comes before Modify.
    /// </summary>
    public enum Permission {
        View,
        Modify,

        // The names the editor facade (544) uses.
        HasNoPermission = View,
        HasPermission = Modify,
        Denied = View,
        Granted = Modify,

        // The names the views (548) use.
        None = View,
        ReadOnly = View,
        ReadWrite = Modify,
        FabExpert = 2,
        Administrator = 3
    }
}
