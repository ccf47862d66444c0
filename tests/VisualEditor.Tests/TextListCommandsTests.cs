using System;
using System.IO;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualEditor;
using Xunit;

namespace VisualEditor.Tests
{
   public class TextListCommandsTests
   {
      private static readonly Guid CheckTextIdsTypeGuid = new Guid("{297B936C-BA12-438c-AE3F-D65E24B1E369}");
      private static readonly Guid UpdateTextIdsTypeGuid = new Guid("{808087AD-CAFF-4c87-9D7A-EC417B14F904}");

      static TextListCommandsTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(TextListCommandsTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>The host creates the text list commands by their type guids; with no text list editor in front the
      /// check is disabled and its batch form without arguments does nothing; too many batch arguments and a project
      /// handle that is no number are refused.</summary>
      [Fact]
      public void TheHostsTextListCommandsCheckTheirBatchArguments()
      {
         var check = Assert.IsType<CheckTextIdsCommand>(ComponentManager.Singleton.CreateInstance(CheckTextIdsTypeGuid));
         var update = Assert.IsType<UpdateTextIdsCommand>(ComponentManager.Singleton.CreateInstance(UpdateTextIdsTypeGuid));

         Assert.False(check.Enabled);
         check.ExecuteBatch(new string[0]);
         Assert.Throws<BatchTooManyArgumentsException>(() => check.ExecuteBatch(new[] { Guid.NewGuid().ToString(), "x" }));

         Assert.Throws<BatchTooManyArgumentsException>(() => update.ExecuteBatch(new[] { "1", Guid.NewGuid().ToString(), "x" }));
         Assert.Throws<ArgumentException>(() => update.ExecuteBatch(new[] { "project" }));
      }
   }
}
