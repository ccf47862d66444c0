/*
 * Checks the find and replace plug-in in two ways: through the host's command manager, and
 * directly through its two matchers. NextMatch takes a block of text and a start offset by
 * reference. On a hit it moves the offset to the start of the match and reports the match length
 * and the replacement text. The asserts trace whole-word, case, backward and regex searches on a
 * short line, on a very long text and on small edge cases.
 */
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.FindReplace;
using Xunit;

namespace FindReplace.Tests
{
   public class FindReplaceTests
   {
      [Fact]
      public void TheHostFindsTheFindCommandsUnderTheirCategory()
      {
         // Referencing FindCommand loads its assembly before the command manager is queried; the
         // string from ToString is unused.
         typeof(FindCommand).ToString();
         ICommandManager commands = ComponentManager.Singleton.GetSystemInstance<ICommandManager>();

         // The batch path "edit" then "find" must resolve to a FindCommand instance.
         Assert.IsType<FindCommand>(commands.GetBatchCommand(new[] { "edit", "find" }));
         Assert.IsType<FindReplaceCommandCategory>(commands.GetCategory(FindReplaceCommandCategory.TypeGuid));
         Assert.Contains(commands.GetCommands(FindReplaceCommandCategory.TypeGuid), c => c is ReplaceCommand);
      }

      [Fact]
      public void AFindOverBlockTextHonoursWholeWordCaseDirectionAndRegexReplacement()
      {
         const string stBlock = "tmpVar := TMP + tmp;";
         int nOffset = 0;
         int nLength;
         string stReplacement;

         // Whole word skips "tmpVar"; ignoring case finds "TMP" first.
         Assert.True(new SimpleSearchMatcher("tmp", "x", false, true, false).NextMatch(stBlock, ref nOffset, out nLength, out stReplacement));
         // In "tmpVar := TMP + tmp;" (length 20), tmpVar starts at 0, TMP at 10 and tmp at 16.
         // With the third argument false, case is ignored, so TMP is the first whole word found.
         Assert.Equal(10, nOffset);
         Assert.Equal("x", stReplacement);

         nOffset = 0;
         // Turning case matching on skips TMP and leaves tmp at 16.
         Assert.True(new SimpleSearchMatcher("tmp", "x", true, true, false).NextMatch(stBlock, ref nOffset, out nLength, out stReplacement));
         Assert.Equal(16, nOffset);

         // The fifth argument searches backward from index 19. Because case is ignored, the
         // lower-case tmp at 16 matches "TMP" before the TMP at 10 is reached.
         nOffset = stBlock.Length - 1;
         Assert.True(new SimpleSearchMatcher("TMP", "x", false, false, true).NextMatch(stBlock, ref nOffset, out nLength, out stReplacement));
         Assert.Equal(16, nOffset);

         nOffset = 11;
         // From offset 11, the only "Var" lies at 3, before the start, and is part of tmpVar, so
         // there is no match.
         Assert.False(new SimpleSearchMatcher("Var", "x", true, true, false).NextMatch(stBlock, ref nOffset, out nLength, out stReplacement));

         nOffset = 0;
         // The pattern matches tmpVar at 0 with length 6, and "$1Value" expands group 1, "tmp", to
         // "tmpValue".
         Assert.True(new RegexSearchMatcher(@"(\w+)Var", "$1Value", true, false).NextMatch(stBlock, ref nOffset, out nLength, out stReplacement));
         Assert.Equal(0, nOffset);
         Assert.Equal(6, nLength);
         Assert.Equal("tmpValue", stReplacement);
      }

      [Fact]
      public void WholeWordAndRegexSearchesFindTheRightTextAndReplacement()
      {
         int nLength;
         string stReplacement;

         // Many partial-word hits before the whole word are skipped without using up the stack.
         string stBlock = string.Concat(Enumerable.Repeat("xtmp ", 200000)) + "tmp";
         int nOffset = 0;
         Assert.True(new SimpleSearchMatcher("tmp", "x", true, true, false).NextMatch(stBlock, ref nOffset, out nLength, out stReplacement));
         Assert.Equal(stBlock.Length - 3, nOffset);

         // Every branch of an alternation must be a whole word.
         nOffset = 0;
         // In "xcd cd", the "cd" at 1 is inside xcd, so the whole-word match is the one at 4.
         Assert.True(new RegexSearchMatcher("ab|cd", "x", true, true).NextMatch("xcd cd", ref nOffset, out nLength, out stReplacement));
         Assert.Equal(4, nOffset);

         // The replacement is built from the match in its block: lookarounds and patterns that
         // can match empty.
         nOffset = 0;
         Assert.True(new RegexSearchMatcher("foo(?=bar)", "baz", true, false).NextMatch("foobar", ref nOffset, out nLength, out stReplacement));
         Assert.Equal("baz", stReplacement);
         nOffset = 0;
         // a* matches all three characters from offset 0, so the length is 3 and the whole run is
         // replaced by one "X".
         Assert.True(new RegexSearchMatcher("a*", "X", true, false).NextMatch("aaa", ref nOffset, out nLength, out stReplacement));
         Assert.Equal(3, nLength);
         Assert.Equal("X", stReplacement);
      }
   }
}
