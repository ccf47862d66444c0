/*
 * Base for adapter builders: it creates an element whose tag the caller passes, such as Fixed or
 * Var.
 */
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    internal class AdapterBuilder : LockAbleBuilderBase
    {
        public AdapterBuilder(BuilderContext context, string stTagName)
            : base(context)
        {
            _xmlElement = new NodeBuilder(stTagName);
        }

    }
}
