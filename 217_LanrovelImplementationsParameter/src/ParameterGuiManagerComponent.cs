/*
 * Chooses an editor control for a parameter: a new BitListForm when the parameter's Option is a
 * bit field, otherwise null. Each call is traced on entry and on a normal return.
 */
using System;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.ParameterGuiManager.Contracts.Model;
using Lanrovel.Engineering.ParameterGuiManager.Contracts.Services;
using Lanrovel.Gui.EditControls;

namespace Lanrovel.Implementations.ParameterGuiManager
{
    [Component]
    public class ParameterGuiManagerComponent : IParameterGuiManager
    {
        readonly ITracing tracing;

        public ParameterGuiManagerComponent()
        {
            this.tracing = SystemManager.GetTracing(this);
        }

        public IParameterEditor GetParameterEditor(IParameter parameter)
        {
            this.tracing.EnterService(parameter);
            // The null argument is traced before this throws, and LeaveMethod is skipped.
            if(parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }
            IParameterEditor pe = null;
            // The "as" cast gives null for a null Option or any non-bit-field option, so those
            // parameters get no editor.
            IBitField bit = parameter.Option as IBitField;
            if(bit != null)
            {
                pe = new BitListForm();
            }
            this.tracing.LeaveMethod(pe);
            return pe;
        }
    }
}
