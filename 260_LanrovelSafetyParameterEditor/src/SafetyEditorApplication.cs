using System.Windows;

namespace Lanrovel.SafetyParameterEditor
{
    /// <summary>
    /// Provides the default <see cref="Application"/> class if the SE is not created through a WPF (e.g. UnitTest of ElreVia)
    /// </summary>
    public class SafetyEditorApplication : Application
    {
    }
}
