// Stand-in for the IDE platform's injection of single type information (InjectSingleTypeInformation), which the
// task editor (part 407) reads to tell whether the profiling option's type exists. The platform takes the type from
// the profile; the stand-in's profile names none, so the injected information has no type.
using System;
using System.Reflection;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
   public sealed partial class ComponentModel
   {
      private sealed class NoTypeInformation : ISpecificTypeInformation
      {
         public Type Type => null;
      }

      /// <summary>A property marked InjectSingleTypeInformation gets type information that names no type.</summary>
      private static void InjectSingleTypeInformation(object target, PropertyInfo property)
      {
         if (Attribute.IsDefined(property, typeof(InjectSingleTypeInformationAttribute)))
         {
            property.GetSetMethod(true).Invoke(target, new object[] { new NoTypeInformation() });
         }
      }
   }
}
