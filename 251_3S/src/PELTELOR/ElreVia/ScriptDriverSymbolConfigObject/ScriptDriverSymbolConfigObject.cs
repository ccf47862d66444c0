/*
 * When a script driver loads, registers the enum and exception types used by the symbol
 * configuration script API under fixed names. Scripts can then use those names to compare access
 * levels, feature flags and filter types, and to catch the invalid-object exception.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.SymbolConfigObject;

namespace PELTELOR.ElreVia.ScriptDriverSymbolConfigObject {
    [TypeGuid("{27FA95AA-BCCB-4E68-AEE7-A9A5C1D7CD72}")]
    public class ScriptDriverSymbolConfigObject : IScriptDriver {
        /// <summary>
        /// Each type goes through the engine's PrepareType before registration, and the string
        /// given is the name scripts use to refer to it.
        /// </summary>
        public void OnDriverLoad(IScriptExecutor executor) {
            executor.ProvideObjectForScript("SymbolAccess", executor.Engine.PrepareType(typeof(SymbolAccess)));
            executor.ProvideObjectForScript("DirectIoAccessObstacles", executor.Engine.PrepareType(typeof(DirectIoAccessObstacles)));
            executor.ProvideObjectForScript("SymbolConfigContentFeatureFlags", executor.Engine.PrepareType(typeof(SymbolConfigContentFeatureFlags)));
            executor.ProvideObjectForScript("SymbolAttributeFilterTypes", executor.Engine.PrepareType(typeof(SymbolAttributeFilterTypes)));
            executor.ProvideObjectForScript("SymbolCommentFilterType", executor.Engine.PrepareType(typeof(SymbolCommentFilterType)));
            executor.ProvideObjectForScript("ScriptSymbolConfigInvalidObjectException", executor.Engine.PrepareType(typeof(ScriptSymbolConfigInvalidObjectException)));
        }
    }
}
