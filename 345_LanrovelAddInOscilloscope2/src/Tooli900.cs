using Lanrovel.Engineering.Oscilloscope.Contracts;

namespace Lanrovel.Oscilloscope2.Tool.i900
{
    /// <summary>
    /// The i900 tool, which the add-in registers for the i950 family: the i700 tool (same number sets, device facade
    /// and recorder file) under the platform name the views look for ("i900").
    /// </summary>
    public class ToolBase : Lanrovel.Oscilloscope2.Tool.i700.ToolBase
    {
        public ToolBase(object contextObject, IToolImplementationsContainer toolImplementationsContainer)
            : base(contextObject, toolImplementationsContainer)
        {
        }

        public override string TargetPlatformName => "i900";
    }
}

namespace Lanrovel.Oscilloscope2.Tool.i900.Model
{
    /// <summary>
    /// The i900 tool's model factory: the i700 tool's.
    /// </summary>
    internal class ModelFactory : Lanrovel.Oscilloscope2.Tool.i700.Model.ModelFactory
    {
    }
}

namespace Lanrovel.Oscilloscope2.Tool.i900.Presenter
{
    /// <summary>
    /// The i900 tool's presenter factory: the i700 tool's.
    /// </summary>
    internal class PresenterFactory : Lanrovel.Oscilloscope2.Tool.i700.Presenter.PresenterFactory
    {
    }
}
