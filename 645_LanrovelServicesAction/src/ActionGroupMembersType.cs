namespace Lanrovel.Services.Action
{
    /// <summary>
    /// Provides the types of an <see cref="IActionGroup"/> members.
    /// </summary>
    /// <seealso cref="IActionManager.CreateGroup(ActionGroupMembersType)"/>
    public enum ActionGroupMembersType
    {
        /// <summary>
        /// <see cref="IActionGroup"/> includes <see cref="Lanrovel.Model.Action.IAction"/> executed independent from application view states.
        /// </summary>
        GeneralActions = 0,
        
        /// <summary>
        /// <see cref="IActionGroup"/> includes <see cref="Lanrovel.Model.Action.IAction"/> executed by user changing application view states.
        /// </summary>
        ViewSettingActions = 1,
    }
}
