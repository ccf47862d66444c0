// Written from its callers in this part: the motion GUI's contract, declared by no part.
namespace Lanrovel.Motion.Gui.PropertyControl
{
    /// <summary>
    /// Creates the property control of a name.
    /// </summary>
    public interface IPropertyControlFactory
    {
        IPropertyControl CreatePropertyControl(string propertyName);
    }
}
