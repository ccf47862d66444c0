/*
 * Adds one-bit members to a bitfield type under construction, each typed std:BOOL and described by
 * a text reference built from its name.
 */
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;

namespace PELTELOR.ElreVia.ProfinetIO.Import
{
    internal class DevdescBitfieldBuilder
    {
        private readonly IBuilderBitfieldType bitType;
        private readonly StringRefFactory textFactory;

        internal DevdescBitfieldBuilder(IBuilderBitfieldType structType, StringRefFactory textFactory)
        {
            this.bitType = structType;
            this.textFactory = textFactory;
        }

        internal void AddBit(string name, IBuilderValueType defaultValue)
        {
            var description = textFactory.GetStringRef(name, name);

            // A bitfield type that does not implement IBuilderAddComponent makes this cast throw
            // InvalidCastException.
            IBuilderAddComponent builder = (IBuilderAddComponent)bitType;

            builder.AddComponent(name, "std:BOOL", defaultValue, description);
        }
    }

}
