/*
 * Exercises the diff engine and the line-based three-way merger, both created by type GUID from
 * plug-ins in the test folder. Original and Changed are eight lines each and differ only where
 * nSpeed turns from INT into DINT. Each test splits them on '\n' and compares with the changed
 * text as the left side and Original as the right. The tests apply that diff to its own right
 * side, to a destination shifted down by one line, and to one whose line no longer matches, which
 * goes to a reject formatter. They also merge changes from two sides, with a conflict both without
 * and with textual markers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectCompare;
using _3S.ElreVia.ProjectCompare;
using Xunit;

namespace ProjectCompare.Tests
{
   public class DiffEngineTests
   {
      private static readonly Guid DiffEngineTypeGuid = new Guid("{7C7CB79F-1A93-490b-A445-0323F024BFD1}");
      private static readonly Guid LineBasedMergerTypeGuid = new Guid("{076dd918-c68e-42d0-be2e-cc0ed628583c}");

      /// <summary>
      /// The two texts differ only in their fourth line, so every diff below has exactly one hunk.
      /// </summary>
      private const string Original = "FUNCTION_BLOCK FB_Axis\nVAR_INPUT\n  bEnable : BOOL;\n  nSpeed : INT;\nEND_VAR\nVAR\n  nState : INT;\nEND_VAR";
      private const string Changed = "FUNCTION_BLOCK FB_Axis\nVAR_INPUT\n  bEnable : BOOL;\n  nSpeed : DINT;\nEND_VAR\nVAR\n  nState : INT;\nEND_VAR";

      /// <summary>The plug-ins (this part, the parts it references) sit beside the tests.</summary>
      static DiffEngineTests()
      {
         // A static constructor runs once before the class is first used, so the component manager
         // knows its folders before any CreateInstance call.
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(DiffEngineTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      private static IDiffEngine2 CreateEngine() => (IDiffEngine2)ComponentManager.Singleton.CreateInstance(DiffEngineTypeGuid);

      /// <summary>
      /// Splits on '\n' only, so a text with "\r\n" endings would keep '\r' on each line; with no
      /// final newline there is no trailing empty line.
      /// </summary>
      private static string[] Lines(string stText) => stText.Split('\n');

      [Fact]
      public void TheHostsDiffEngineFindsTheChangedLineAndAppliesIt()
      {
         IDiffEngine2 engine = CreateEngine();

         // The diff turns its right side (the original) into its left side (the changed text); a replaced line is paired.
         IDiffItem[] diff = engine.Compare(Lines(Changed), Lines(Original), new SimpleEqualityComparer(), false, false, false, true);

         IDiffItem changedLine = Assert.Single(diff, item => item.DiffState != DiffState.Equal);
         Assert.Equal(DiffState.ContentDifferent, changedLine.DiffState);
         Assert.Equal("  nSpeed : DINT;", changedLine.LeftItem);
         Assert.Equal("  nSpeed : INT;", changedLine.RightItem);

         // Applied to the same right side it was built from, the diff must give back Changed line
         // for line; the result is a non-generic sequence, hence the Cast.
         var applied = engine.Apply(diff, Lines(Original), new SimpleEqualityComparer(), DiffFlags.None, null, null);
         Assert.Equal(Lines(Changed), applied.Cast<string>());
      }

      [Fact]
      public void ApplyFindsTheHunkWhereItsContextStandsInTheDestination()
      {
         IDiffEngine2 engine = CreateEngine();
         IDiffItem[] diff = engine.Compare(Lines(Changed), Lines(Original), new SimpleEqualityComparer(), false, false, false, true);
         // The destination has a comment line more at the top and another last variable: the hunk lies one line further down.
         string stDestination = "// axis\n" + Original.Replace("nState : INT;", "nState : UINT;");

         // The destination's nState line lies outside the hunk, so it is kept as UINT while the
         // nSpeed line changes to DINT.
         var applied = engine.Apply(diff, Lines(stDestination), new SimpleEqualityComparer(), DiffFlags.None, null, null, 1);

         Assert.Equal(Lines("// axis\n" + Changed.Replace("nState : INT;", "nState : UINT;")), applied.Cast<string>());
      }

      [Fact]
      public void ApplyHandsAHunkWhoseLinesAreMissingToTheRejectFormatter()
      {
         IDiffEngine2 engine = CreateEngine();
         IDiffItem[] diff = engine.Compare(Lines(Changed), Lines(Original), new SimpleEqualityComparer(), false, false, false, true);
         // The destination's nSpeed line matches neither side, so the hunk's line to delete cannot
         // be found and the hunk is rejected.
         string stDestination = Original.Replace("nSpeed : INT;", "nSpeed : LINT;");
         // Five marker strings; the test relies only on "!!!" coming first in the output and on
         // "***" coming before the destination's lines.
         var rejectFormatter = engine.CreateSimpleRejectedHunkFormatter("!!!", "===", "---", "+++", "***");

         var result = engine.Apply(diff, Lines(stDestination), new SimpleEqualityComparer(), DiffFlags.None, null, rejectFormatter).Cast<object>().ToList();

         Assert.Equal("!!!", result[0]);
         // The rejected hunk lists its deletion and its insertion; the destination follows unchanged.
         Assert.Contains(result, o => o is IDiffItem item && item.DiffState == DiffState.Deleted && (string)item.RightItem == "  nSpeed : INT;");
         Assert.Contains(result, o => o is IDiffItem item && item.DiffState == DiffState.Added && (string)item.LeftItem == "  nSpeed : DINT;");
         // Everything after the "***" marker is expected to be diff items whose left side holds
         // the destination's lines in order.
         int iMerged = result.IndexOf("***");
         Assert.Equal(Lines(stDestination), result.Skip(iMerged + 1).Select(o => (string)((IDiffItem)o).LeftItem));
      }

      [Fact]
      public void TheLineMergerTakesChangesOfBothSidesAndReportsAConflict()
      {
         var merger = (IString3WayMerger)ComponentManager.Singleton.CreateInstance(LineBasedMergerTypeGuid);
         string stMine = Original.Replace("nState : INT;", "nState : UINT;");

         string stDestination = stMine;
         // Mine (the destination) changes nState and theirs (Changed) changes nSpeed, which are
         // different lines, so both changes are kept and the merge succeeds.
         Assert.Equal(MergeResult.Success, merger.Merge(MergeFlags.None, ref stDestination, Original, Changed));
         Assert.Equal(Changed.Replace("nState : INT;", "nState : UINT;"), stDestination);

         // Both sides changed the same line: without conflict markers the destination stays as it was.
         string stTheirs = Original.Replace("nSpeed : INT;", "nSpeed : LREAL;");
         // Now mine has DINT and theirs has LREAL on the same nSpeed line, both against INT in the
         // base.
         stDestination = Changed;
         Assert.Equal(MergeResult.HadConflict, merger.Merge(MergeFlags.None, ref stDestination, Original, stTheirs));
         Assert.Equal(Changed, stDestination);

         // With MakeTextual the same conflict counts as success, and the line is written as mine,
         // base and theirs sections between conflict markers.
         Assert.Equal(MergeResult.Success, merger.Merge(MergeFlags.MakeTextual, ref stDestination, Original, stTheirs));
         Assert.Contains("<<<<<<< mine\n  nSpeed : DINT;\n||||||| base\n  nSpeed : INT;\n=======\n  nSpeed : LREAL;\n>>>>>>> theirs", stDestination);
      }
   }
}
