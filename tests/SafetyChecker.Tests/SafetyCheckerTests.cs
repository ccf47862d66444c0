using System;
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.SafetyChecker;
using Xunit;

namespace SafetyChecker.Tests
{
   public class SafetyCheckerTests
   {
      private static readonly Guid CheckerServiceTypeGuid = new Guid("{360129DD-EB39-4aca-BFF4-EF13014A2909}");

      static SafetyCheckerTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(SafetyCheckerTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      private static ICheckerService Checker() => (ICheckerService)ComponentManager.Singleton.CreateInstance(CheckerServiceTypeGuid);

      /// <summary>The host creates the safety checker service; the safety editors ask it whether a name may be a
      /// safety identifier.</summary>
      [Fact]
      public void TheHostsCheckerServiceAcceptsAnIdentifierAndRejectsANameStartingWithADigit()
      {
         ICheckerService checker = Checker();

         Assert.True(checker.IsSafetyIdentifier("bStart", false));
         Assert.False(checker.IsSafetyIdentifier("1abc", false));
      }

      /// <summary>A number is typed by the smallest safety integer type that holds it.</summary>
      [Fact]
      public void ANumberGetsTheSmallestSafetyIntegerTypeThatHoldsIt()
      {
         ICheckerService checker = Checker();

         Assert.Equal("SAFEINT", checker.TypeOfNumber(-32768));
         Assert.Equal("SAFEDINT", checker.TypeOfNumber(32768));
      }
   }
}
