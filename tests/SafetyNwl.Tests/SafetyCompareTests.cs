/*
 * Checks how the diff engine, made by the component manager from its type guid, pairs two arrays
 * of safety declaration entries when it is given SafetyDeclEntryComparer. Entry builds VAR lines
 * from an id, name, type and comment, and Compare runs the engine on a left and a right array and
 * returns its diff items in order.
 */
using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Safety.VarDecl;
using _3S.ElreVia.ProjectCompare;
using Xunit;

namespace SafetyNwl.Tests
{
   /// <summary>Project compare of a safety declaration table: the host's diff engine pairs the lines with the safety
   /// declaration comparer.</summary>
   public class SafetyCompareTests
   {
      private static readonly Guid DiffEngineTypeGuid = new Guid("{7C7CB79F-1A93-490b-A445-0323F024BFD1}");

      /// <summary>
      /// Runs once before the first test, so the component manager looks for its root and plug-ins
      /// in the test assembly's own folder before any test uses ComponentManager.Singleton.
      /// </summary>
      static SafetyCompareTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(SafetyCompareTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>
      /// Every entry is a VAR line; only id, name, type and comment vary between the tests'
      /// entries.
      /// </summary>
      private static SafetyDeclarationTableEntry Entry(long lId, string stName, string stType, string stComment = "")
      {
         return new SafetyDeclarationTableEntry("VAR", stName, stType, "", stComment, false) { Id = lId };
      }

      /// <summary>
      /// The first array becomes each diff item's left side and the second its right side.
      /// </summary>
      private static IDiffItem[] Compare(SafetyDeclarationTableEntry[] left, SafetyDeclarationTableEntry[] right)
      {
         var engine = (IDiffEngine)ComponentManager.Singleton.CreateInstance(DiffEngineTypeGuid);
         return engine.Compare(left, right, new SafetyDeclEntryComparer(), false, false, false, true);
      }

      [Fact]
      public void ARetypedLinePairsWithItsOriginalAndANewLineIsAdded()
      {
         var original = new[] { Entry(1, "bStart", "SAFEBOOL"), Entry(2, "nCount", "SAFEINT") };
         var changed = new[] { Entry(1, "bStart", "SAFEBOOL"), Entry(2, "nCount", "SAFEDINT"), Entry(3, "bStop", "SAFEBOOL") };

         // changed is the left side and original the right, so the retyped line shows SAFEDINT on
         // the left and SAFEINT on the right, and the added bStop has no right item.
         IDiffItem[] diff = Compare(changed, original);

         Assert.Equal(DiffState.Equal, diff[0].DiffState);
         IDiffItem retyped = diff[1];
         Assert.Equal(DiffState.ContentDifferent, retyped.DiffState);
         Assert.Equal("SAFEDINT", ((SafetyDeclarationTableEntry)retyped.LeftItem).Type);
         Assert.Equal("SAFEINT", ((SafetyDeclarationTableEntry)retyped.RightItem).Type);
         Assert.Equal("bStop", ((SafetyDeclarationTableEntry)diff[2].LeftItem).Name);
         Assert.Null(diff[2].RightItem);
         Assert.Equal(3, diff.Length);
      }

      [Fact]
      public void TheCaseOfANameIsNoChangeButTheCaseOfACommentIs()
      {
         var original = new[] { Entry(1, "bStart", "SAFEBOOL", "start button") };

         // The names bStart and BSTART differ only in case and compare Equal, while the comments
         // start button and Start button, differing only in one letter's case, give
         // ContentDifferent.
         Assert.All(Compare(new[] { Entry(1, "BSTART", "SAFEBOOL", "start button") }, original),
                    item => Assert.Equal(DiffState.Equal, item.DiffState));
         Assert.Equal(DiffState.ContentDifferent,
                      Compare(new[] { Entry(1, "bStart", "SAFEBOOL", "Start button") }, original).Single().DiffState);
      }
   }
}
