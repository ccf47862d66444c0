/*
 * Adds named, typed members to a struct type under construction, giving each a description text
 * reference built from its own name by the shared factory.
 */
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;

namespace PELTELOR.ElreVia.ProfinetIO.Import
{
    internal class DevdescStructBuilder
    {
        private readonly IBuilderStructType structType;
        private readonly StringRefFactory textFactory;

        internal DevdescStructBuilder(IBuilderStructType structType, StringRefFactory textFactory)
        {
            this.structType = structType;
            this.textFactory = textFactory;
        }

        internal void AddComponent(string name, string type, IBuilderValueType defaultValue)
        {
            // The cast below throws InvalidCastException if the struct type does not implement
            // IBuilderAddComponent.
            var description = textFactory.GetStringRef(name, name);

            ((IBuilderAddComponent)structType).AddComponent(name, type, defaultValue, description);
        }
    }

}
