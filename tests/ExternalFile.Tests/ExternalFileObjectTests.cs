using System;
using System.IO;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ExternalFileObject;
using Xunit;

namespace ExternalFile.Tests
{
   public class ExternalFileObjectTests
   {
      /// <summary>
      /// The component manager creates the object factory by its type guid; the factory's batch
      /// arguments (path, reference mode, update mode, download, target path) give a new external
      /// file object whose pending settings answer before it has a file reference.
      /// </summary>
      [Fact]
      public void FactoryCreatesObjectFromBatchArguments()
      {
         // The plug-ins (this part and the parts it references) sit beside the tests.
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(ExternalFileObjectTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
         var factory = (IObjectFactory)ComponentManager.Singleton.CreateInstance(new Guid("{0A6DAFF5-1070-41c6-BD4E-BC13961A190B}"));

         var efo = (IExternalFileObject5)factory.Create(new[] { "recipes/recipe.csv", "Local", "Prompt", "False", "/recipes" });

         Assert.Equal("recipes/recipe.csv", efo.Path);
         Assert.Equal(ReferenceMode.Local, efo.ReferenceMode);
         Assert.Equal(AutoUpdateMode.Prompt, efo.AutoUpdateMode);
         Assert.False(efo.ExternalFileConfiguration.Download);
         Assert.Equal("/recipes", efo.ExternalFileConfiguration.DefinedTargetPath);
         // A linked file has no data in the project.
         Assert.Null(efo.GetPhysicalData());
         Assert.Throws<BatchTooFewArgumentsException>(() => factory.Create(new[] { "recipes/recipe.csv", "Local" }));
         // The target path may be left out.
         Assert.True(((IExternalFileObject5)factory.Create(new[] { "recipes/recipe.csv", "Local", "Prompt", "True" })).ExternalFileConfiguration.Download);
      }
   }
}
