namespace Lanrovel.Engineering.Action.Contracts.Model
{
    /// <summary>
    /// Generic composite action: a composite action that may also define one execution
    /// implementation of its own (see <see cref="IGenericAction.ExecuteImplementation"/>).
    /// </summary>
    public interface IGenericCompositeAction : ICompositeAction, IGenericAction
    {
    }
}
