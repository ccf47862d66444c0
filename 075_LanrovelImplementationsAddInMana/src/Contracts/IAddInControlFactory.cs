namespace Lanrovel.Engineering.AddInManagement.Contracts.Model
{
    /// <summary>
    /// An add-in that also creates controls by their type, without a description.
    /// </summary>
    public interface IAddInControlFactory
    {
        TAddInControlType CreateControl<TAddInControlType>() where TAddInControlType : IAddInControl;
    }
}
