using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.IECCodeConverter;
using PELTELOR.ElreVia.VisuGenerated;
using Xunit;

namespace VisuGenerated.Tests
{
   /// <summary>
   /// The generated visualization (170) is the set of interfaces that the IEC code converter implements for the
   /// visualization's IEC code: it registers each interface by its slot and writes the getters and setters its
   /// attributes ask for. These tests read the interfaces as the converter does.
   /// </summary>
   public class VisuGeneratedTests
   {
      private static readonly Type[] GeneratedInterfaces = typeof(IVisualisationIEC).Assembly.GetTypes()
         .Where(t => t.IsInterface && t.Namespace != null && t.Namespace.StartsWith("PELTELOR.ElreVia.VisuGenerated"))
         .ToArray();

      private static IEnumerable<MethodInfo> MethodsWithBases(Type itf) =>
         itf.GetMethods().Concat(itf.GetInterfaces().SelectMany(b => b.GetMethods()));

      /// <summary>Each registered interface has a slot of its own, whether it names the slot or gives its number.</summary>
      [Fact]
      public void EachRegisteredInterfaceHasASlotOfItsOwn()
      {
         var registered = GeneratedInterfaces
            .Select(t => new { Type = t, Attribute = t.GetCustomAttribute<RegisterIdentifiersAttribute>() })
            .Where(r => r.Attribute != null && r.Attribute.Ordinal != RegisterIdentifiersOrdinal.NotUsed)
            .ToList();

         Assert.True(registered.Count > 60);
         var shared = registered.GroupBy(r => r.Attribute.Ordinal).Where(g => g.Count() > 1)
            .Select(g => g.Key + ": " + string.Join(", ", g.Select(r => r.Type.Name))).ToList();
         Assert.Empty(shared);
      }

      /// <summary>Every component that an interface asks the converter to get or set has its Get_/Set_ method, in the
      /// interface or one it derives from (the system time's setters stand in its first version).</summary>
      [Fact]
      public void EachGeneratedGetterAndSetterHasItsMethod()
      {
         var missing = new List<string>();
         foreach (Type itf in GeneratedInterfaces)
         {
            var names = new HashSet<string>(MethodsWithBases(itf).Select(m => m.Name));
            var setter = itf.GetCustomAttribute<GenerateSetterAttribute>();
            var getter = itf.GetCustomAttribute<GenerateGetterAttribute>();
            foreach (string component in setter?.Components ?? new string[0])
               if (!names.Contains("Set_" + component.ToLowerInvariant())) missing.Add(itf.Name + ".Set_" + component);
            foreach (string component in getter?.Components ?? new string[0])
               if (!names.Contains("Get_" + component.ToLowerInvariant())) missing.Add(itf.Name + ".Get_" + component);
         }

         Assert.True(GeneratedInterfaces.Count(t => t.GetCustomAttribute<GenerateSetterAttribute>() != null) >= 3);
         Assert.Empty(missing);
      }

      /// <summary>A frame parameter assignment as the generated code creates it (671, by its type guid): a boolean value
      /// is kept upper case, as the IEC check of the frame's parameters compares it, and a new value replaces it.</summary>
      [Fact]
      public void FrameParameterAssignmentKeepsABooleanUpperCaseAndTakesANewValue()
      {
         var assignment = (IFrameParameterAssignment3)PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.CreateInstance(new Guid("{3E641C15-AD94-4728-B784-C6D02FB6A5ED}"));

         assignment.Initialize("xEnable", "True", PELTELOR.ElreVia.VisualElem.BasicTypeNodeFlags.InterfaceVarInput);
         Assert.Equal("xEnable", assignment.Parameter);
         Assert.Equal("TRUE", assignment.Value);
         Assert.Equal(PELTELOR.ElreVia.VisualElem.BasicTypeNodeFlags.InterfaceVarInput, assignment.Type);

         assignment.SetValue("PLC_PRG.xOther");
         Assert.Equal("PLC_PRG.xOther", assignment.Value);
      }
   }
}
