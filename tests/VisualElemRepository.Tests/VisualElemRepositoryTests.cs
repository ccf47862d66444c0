using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using Xunit;

namespace VisualElemRepository.Tests
{
   public class VisualElemRepositoryTests
   {
      /// <summary>The plug-ins (the repository and the parts it references) sit beside the tests.</summary>
      static VisualElemRepositoryTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(VisualElemRepositoryTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>The compiler's attribute provider of the visualization code conversion: the element interface
      /// attributes, the converter's attributes and pragmas, and the conversion's own attribute names.</summary>
      [Fact]
      public void TheCodeConversionAttributeProviderListsTheAttributesTheConverterKnows()
      {
         var provider = (IAttributeProvider)ComponentManager.Singleton.CreateInstance(new Guid("{C0708C3E-34E4-4C5B-B371-914D77360831}"));

         string[] names = provider.ProvidedAttributes.Select(a => a.Name).ToArray();

         Assert.Contains("visualelementinterface_explicitely", names);
         Assert.Contains("visualelementinterface_omit", names);
         Assert.Contains("visucodeconversion_typenodecrcid", names);
         Assert.Contains("ieccodeconversion_publish", names);
         Assert.Equal(names.Length, names.Distinct().Count());
      }
   }
}
