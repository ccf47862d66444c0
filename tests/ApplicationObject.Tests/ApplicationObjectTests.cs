using System;
using System.IO;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;
using Xunit;

namespace ApplicationObject.Tests
{
   public class ApplicationObjectTests
   {
      /// <summary>
      /// The component manager creates the application object by its type guid; renaming it checks the new
      /// name against the 50 character limit and the language's identifier rule.
      /// </summary>
      [Fact]
      public void CheckNameAcceptsIdentifiersUpToFiftyCharacters()
      {
         // The plug-ins (this part and the parts it references) sit beside the tests.
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(ApplicationObjectTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
         var application = (PELTELOR.ElreVia.ApplicationObject.ApplicationObject)ComponentManager.Singleton.CreateInstance(PELTELOR.ElreVia.ApplicationObject.ApplicationObject.TypeGuid);

         Assert.True(application.CheckName("Application_1"));
         Assert.True(application.CheckName(new string('a', 50)));
         Assert.False(application.CheckName(new string('a', 51)));
         Assert.False(application.CheckName("1Application"));
      }
   }
}
