/*
 * Adds an enum type to a description builder that mirrors a .NET enum. It creates one entry per
 * member, each with a text reference and a base-type value whose default is the member's integer
 * value.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using System;

namespace _3S.ElreVia.ProfinetIO
{
    static internal class EnumBuilderHelper
    {
        static internal IBuilderEnumType CreateEnum<T>(IBuilder2 builder, string enumName, string baseType)
        {
            // A T that is not an enum type yields null and adds nothing to the builder.
            if (typeof(Enum).IsAssignableFrom(typeof(T)))
            {
                IBuilderEnumType enumType = builder.AddEnumType(enumName, baseType);
                foreach (T value in Enum.GetValues(typeof(T)))
                {
                    string name = Enum.GetName(typeof(T), value);
                    // Convert.ToInt32 throws OverflowException for a member above int.MaxValue, as
                    // in a uint-based enum. For a member Fast = 3 of an enum added as "Speed", the
                    // entry gets text key "Speed.Fast" and default value "3".
                    int num = Convert.ToInt32(value as Enum);
                    string number = num.ToString();
                    IBuilderStringRef textKey = builder.AddStringRef("", enumName + "." + name, name);
                    IBuilderValueType valueType = builder.CreateValueType(baseType);
                    valueType.SetDefaultValue(number);
                    enumType.AddEnum(name, valueType, textKey);
                }
                return enumType;
            }
            else
            {
                return null;
            }
        }
    } // end class EnumBuilderHelper
} // end namespace _3S.ElreVia.ProfinetIO
