namespace Lanrovel.Engineering.Action.Contracts.Services
{
    /// <summary>
    /// Defines the option to manage the action by group mode.
    /// </summary>
    public enum ActionGroupMembersType
    {
        /// <summary>
        /// Members type an action group is created with; see IActionManager.CreateGroup.
        /// </summary>
        GeneralActions,
        ViewSettingActions
    }
}
