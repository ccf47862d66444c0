/*
 * Renders a builder's results as readable text. Error messages come first, and only when there are
 * any. Then each top-level variable is listed with its type name. Last come the structured types
 * reachable from those variables, each with its components. Those types are gathered by a
 * StructuredTypesFinder walk over the top-level variables, so each is listed once and the list is
 * sorted by name, ignoring case.
 */
using System;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.DataSourcesObject.Provider;

namespace PELTELOR.ElreVia.DataSourcesProviderSymbolic.DataModel
{
        internal class PlcHandlerDataModelDumper
    {
        private PlcHandlerDataModelBuilder _builder;

        internal PlcHandlerDataModelDumper(PlcHandlerDataModelBuilder builder)
        {
            _builder = builder;
        }

        internal string Dump()
        {
            var sb = new StringBuilder();

                        if (_builder.Errors.Any())
            {
                sb.AppendLine("======== Error messages ========");
                foreach (PlcHandlerDataModelBuildError err in _builder.Errors)
                {
                    sb.AppendLine(string.Format(" {0}: {1}", err.Symbol.Name, err.Message));
                }
            }

                        sb.AppendLine("======== Datamodel ========");
            sb.AppendLine("   ===== Variables =====");
            foreach (PlcHandlerVariable var in _builder.ToplevelVariables)
            {
                sb.AppendLine(string.Format("    {0}: {1}", var.Name, DumpType(var.Type)));
            }

                        // Only structures reached through a top-level variable, its components or
                        // its array element types are listed here.
                        var typesFinder = new StructuredTypesFinder();
            typesFinder.Search(_builder.ToplevelVariables);
            if (typesFinder.Types.Any())
            {
                sb.AppendLine("   ===== Types =====");
                foreach (PlcHandlerStructureType structType in typesFinder.Types)
                {
                    sb.AppendLine(string.Format("    {0}", structType.Name));
                    foreach (PlcHandlerVariable membr in structType.Components)
                    {
                        sb.AppendLine(string.Format("      {0}: {1}", membr.Name, DumpType(membr.Type)));
                    }
                }
            }

            return sb.ToString();
        }

        private string DumpType(IDataType plcHandlerType)
        {
            // A null type prints a marker instead of throwing, so a variable whose type was left
            // unset still shows up in the dump.
            if (plcHandlerType == null)
            {
                return "!!! NULL !!!";
            }
            return plcHandlerType.Name;
        }
    }
}
