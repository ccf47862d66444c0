// Written from its callers in this part: the motion GUI's contract, declared by no part.
namespace Lanrovel.Motion.Gui.PropertyControl
{
    /// <summary>
    /// A property control of the property box: it reports its changes and takes the
    /// alignments of numbers and texts.
    /// </summary>
    public interface IPropertyControl
    {
        event System.EventHandler<CustomPropertyChangedEventArgs> PropertyChanged;

        void Initialize(System.Windows.Forms.HorizontalAlignment numberAlignment, System.Windows.Forms.HorizontalAlignment textAlignment);

        bool HasError { get; set; }

        string ErrorMessage { get; set; }
    }
}
