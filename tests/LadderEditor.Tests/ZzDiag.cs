using System;
using System.IO;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.Core.Components;
using Xunit;
using Xunit.Abstractions;

namespace LadderEditor.Tests
{
   public class ZzDiag
   {
      private readonly ITestOutputHelper _out;
      public ZzDiag(ITestOutputHelper o) { _out = o; }
      [Fact]
      public void Diag()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(ZzDiag).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
         ComponentManager.Singleton.CreateInstance(new Guid("{825A00D6-28ED-4791-81B0-F5F655B5C51F}"));
         var bag = typeof(PELTELOR.ELREVIA.LadderEditor.APEnvironment).Assembly.GetType("PELTELOR.ELREVIA.LadderEditor.DependencyBag");
         var missing = bag.GetProperties(BindingFlags.Instance|BindingFlags.Public|BindingFlags.NonPublic)
            .Where(p => p.PropertyType.IsGenericType)
            .Select(p => p.PropertyType.GetGenericArguments()[0])
            .Where(t => !ComponentManager.Singleton.HasImplementation(t)).Select(t => t.FullName).ToArray();
         File.WriteAllLines("/tmp/lad2_missing.txt", missing);
      }
   }
}
