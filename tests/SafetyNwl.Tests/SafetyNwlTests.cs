using System;
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Safety.NWLObject;
using Xunit;

namespace SafetyNwl.Tests
{
   public class SafetyNwlTests
   {
      private static readonly Guid GeneralNWLCheckerTypeGuid = new Guid("{7B37A43D-95E4-4B29-B708-1D6F7C9FD4AB}");
      private static readonly Guid NetworkTypeGuid = new Guid("{1049FE60-A863-49e9-BDB7-E395AF8B21EB}");
      private static readonly Guid BoxTreeOperandTypeGuid = new Guid("{C40C8C53-D061-4611-B830-313A150F6368}");

      /// <summary>The plug-ins (the safety implementation, the parts it references) sit beside the tests.</summary>
      static SafetyNwlTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(SafetyNwlTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      private static T Create<T>(Guid typeGuid) => (T)ComponentManager.Singleton.CreateInstance(typeGuid);

      /// <summary>A safety network of the host's making with two operand trees; the items get the ids given.</summary>
      private static INetwork4 Network(long idNetwork, long idTree1, long idOperand1, long idTree2, long idOperand2)
      {
         var network = Create<INetwork4>(NetworkTypeGuid);
         network.Id = idNetwork;
         foreach (var ids in new[] { (idTree1, idOperand1), (idTree2, idOperand2) })
         {
            var tree = Create<IBoxTreeOperand>(BoxTreeOperandTypeGuid);
            tree.Id = ids.Item1;
            tree.Operand.Id = ids.Item2;
            network.AppendTree(tree);
         }
         return network;
      }

      private static bool Check(INetwork network, CheckingOptions options)
      {
         var checker = Create<INWLChecker>(GeneralNWLCheckerTypeGuid);
         checker.Initialize(options);
         return checker.Check(network);
      }

      [Fact]
      public void TheHostsCheckerPassesANetworkWhoseItemsHaveTheirOwnIds()
      {
         Assert.True(Check(Network(1, 2, 3, 4, 5), CheckingOptions.None));
      }

      [Fact]
      public void ANetworkWithTwoItemsOfOneIdFailsTheCheck()
      {
         Assert.False(Check(Network(1, 2, 3, 4, 2), CheckingOptions.None));
      }

      [Fact]
      public void ItemsWithoutIdCountAsDuplicatesUnlessDummyIdsAreSkipped()
      {
         INetwork4 network = Network(1, 2, -1, 4, -1);
         Assert.False(Check(network, CheckingOptions.None));
         Assert.True(Check(network, CheckingOptions.CheckDummyIds));
      }
   }
}
