/*
 * Exercises the text list that its factory, created by the component manager from a type guid,
 * hands out. The tests cover lookups by id and language with fallback to the default text, id
 * reuse and id suffixing in AddText, and a Dump/Import round trip through CSV. They also cover
 * three-way merges by a merger created from its guid, and an import without the id header. The
 * static constructor points the component manager at the test folder before any component is
 * created. Each test then builds fresh lists.
 */
using System;
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.TextList;
using Xunit;

namespace TextList.Tests
{
   public class TextListTests
   {
      /// <summary>
      /// The component manager resolves this guid to an IObjectFactory whose Create returns the
      /// text list.
      /// </summary>
      private static readonly Guid TextListObjectFactoryTypeGuid = new Guid("{7A60005B-E690-45b3-8ACA-CD15950A3E73}");

      /// <summary>The plug-ins (this part, the parts it references) sit beside the tests.</summary>
      static TextListTests()
      {
         // Has to happen before the first CreateInstance call. The plug-ins are searched in the
         // test assembly's own folder, "." relative to that root.
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(TextListTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>The text list as the host makes it: its factory created by the component manager.</summary>
      private static TextListObject CreateTextList()
      {
         var factory = (IObjectFactory)ComponentManager.Singleton.CreateInstance(TextListObjectFactoryTypeGuid);
         return Assert.IsType<TextListObject>(factory.Create());
      }

      /// <summary>
      /// Overwrites one language column of the row that has the given id. The asserted ContainsText
      /// fails the test if the id is missing, instead of writing into some other row. nLanguage
      /// indexes LanguageTexts in the order the languages were added, so 0 is the first one.
      /// </summary>
      private static void SetText(TextListObject textList, string stId, int nLanguage, string stText)
      {
         int nRow;
         Assert.True(textList.ContainsText(stId, 0, out nRow));
         textList.GetTextListRowAt(nRow).LanguageTexts[nLanguage] = stText;
      }

      [Fact]
      public void TextIsLookedUpByItsIdInTheLanguageOrItsDefault()
      {
         TextListObject textList = CreateTextList();
         textList.AddLanguage("de");
         bool bAdded;
         // AddText takes the default text and then the id wished for, and returns the id actually
         // used. bAdded tells whether a new row was made.
         string stId = textList.AddText("Motor stopped", "MotorStop", out bAdded);
         SetText(textList, "MotorStop", 0, "Motor angehalten");

         Assert.True(bAdded);
         Assert.Equal("MotorStop", stId);
         // The language is matched regardless of case: "DE" finds the column that was added as
         // "de".
         Assert.Equal("Motor angehalten", textList.GetTextFromID("MotorStop", "DE"));
         // A language the list does not have gives the default, an unknown id nothing.
         Assert.Equal("Motor stopped", textList.GetTextFromID("MotorStop", "fr"));
         Assert.Equal(string.Empty, textList.GetTextFromID("MotorStart", "de"));
      }

      [Fact]
      public void AddTextReusesAKnownTextAndMakesANewIdUnique()
      {
         TextListObject textList = CreateTextList();
         bool bAdded;
         textList.AddText("Overload", "Msg", out bAdded);

         // "Overload" already exists under "Msg", so the wished id "Other" is dropped and the
         // existing id comes back without a new row.
         Assert.Equal("Msg", textList.AddText("Overload", "Other", out bAdded));
         Assert.False(bAdded);
         // A new text with an id that is already taken gets a suffix: "Msg" becomes "Msg_1".
         Assert.Equal("Msg_1", textList.AddText("Overheat", "Msg", out bAdded));
         Assert.True(bAdded);
         // "en" was never added, so this lookup returns the default text the row was created with.
         Assert.Equal("Overheat", textList.GetTextFromID("Msg_1", "en"));
      }

      [Fact]
      public void ExportedEntriesAreImportedAgainWithSeparatorsAndLineBreaksInTheirTexts()
      {
         TextListObject source = CreateTextList();
         source.AddLanguage("de");
         bool bAdded;
         // The default text holds the separator ';', a CR LF and "$1", and the German text gets
         // double quotes. The round trip passes only if Dump and Import carry these through
         // intact.
         source.AddText("Speed; limit $1\r\nreached", "Limit", out bAdded);
         source.AddText("Ready", "Ready", out bAdded);
         SetText(source, "Limit", 0, "Grenze \"erreicht\"");
         StringWriter writer = new StringWriter();
         // Dump writes the list as text with ';' between fields. Import below reads that text as
         // CSV.
         source.Dump(writer, ';');

         TextListObject imported = CreateTextList();
         imported.Import(writer.ToString(), TextListFileType.CSV);

         // The imported list takes its languages from the dump: only "de", as added to the source.
         Assert.Equal(new[] { "de" }, imported.Languages.ToArray());
         Assert.Equal("Speed; limit $1\r\nreached", imported.GetTextFromID("Limit", "en"));
         Assert.Equal("Grenze \"erreicht\"", imported.GetTextFromID("Limit", "de"));
         Assert.Equal("Ready", imported.GetTextFromID("Ready", "en"));
         // The row has a "de" column but no German text, so the lookup returns empty and not the
         // default. Contrast the unknown "fr" in the first test.
         Assert.Equal(string.Empty, imported.GetTextFromID("Ready", "de"));
      }

      // A three-way merge (its merger created by the host by type guid) takes the text the incoming
      // list changed and keeps the one the destination changed itself.
      [Fact]
      public void AThreeWayMergeKeepsTheDestinationsOwnChange()
      {
         // Three equal lists, each with "de", "fr" and the row "Limit". Index 0 becomes the
         // destination, 1 the unchanged base and 2 the incoming list.
         var lists = new TextListObject[3];
         for (int i = 0; i < lists.Length; i++)
         {
            lists[i] = CreateTextList();
            lists[i].AddLanguage("de");
            lists[i].AddLanguage("fr");
            bool bAdded;
            lists[i].AddText("Limit reached", "Limit", out bAdded);
         }
         TextListObject destination = lists[0], baseList = lists[1], incoming = lists[2];
         // The destination changes the German cell and the incoming list the French one, so each
         // side differs from the base in a different cell.
         SetText(destination, "Limit", 0, "Grenze erreicht");
         SetText(incoming, "Limit", 1, "Limite atteinte");
         var merger = (IObject3WayMerger)ComponentManager.Singleton.CreateInstance(new Guid("{8CCACBF1-009D-427D-8564-90202C3F05B6}"));

         Assert.Equal(MergeResult.Merged, merger.Merge(MergeFlags.None, destination, baseList, incoming));
         Assert.Equal("Grenze erreicht", destination.GetTextFromID("Limit", "de"));
         Assert.Equal("Limite atteinte", destination.GetTextFromID("Limit", "fr"));
      }

      // The incoming list changed its one remaining row and deleted the other (a new list's empty
      // row taken out first, so no row is unchanged): the merge takes both.
      [Fact]
      public void AThreeWayMergeTakesADeletionWhenNoRowIsUnchanged()
      {
         var lists = new TextListObject[3];
         for (int i = 0; i < lists.Length; i++)
         {
            lists[i] = CreateTextList();
            // Row 0 is removed before any text is added, so each list holds only the two rows
            // added below.
            lists[i].RemoveRow(0);
            lists[i].AddLanguage("de");
            bool bAdded;
            lists[i].AddText("Limit reached", "Limit", out bAdded);
            lists[i].AddText("Ready", "Ready", out bAdded);
         }
         TextListObject destination = lists[0], baseList = lists[1], incoming = lists[2];
         SetText(incoming, "Limit", 0, "Grenze erreicht");
         int nRow;
         // The row of "Ready" in the incoming list. Removing it is the deletion the merge has to
         // carry over, while "Limit" is the changed row.
         Assert.True(incoming.ContainsText("Ready", 0, out nRow));
         incoming.RemoveRow(nRow);
         var merger = (IObject3WayMerger)ComponentManager.Singleton.CreateInstance(new Guid("{8CCACBF1-009D-427D-8564-90202C3F05B6}"));

         Assert.Equal(MergeResult.Merged, merger.Merge(MergeFlags.None, destination, baseList, incoming));
         Assert.Equal("Grenze erreicht", destination.GetTextFromID("Limit", "de"));
         Assert.False(destination.ContainsText("Ready", 0, out nRow));
      }

      [Fact]
      public void TextWithoutTheIdHeaderIsNotImported()
      {
         TextListObject textList = CreateTextList();
         bool bAdded;
         textList.AddText("Ready", "Ready", out bAdded);

         // The header names its first column "Key" rather than the id header. The import therefore
         // changes nothing: the existing row stays and "Limit" is not added.
         textList.Import("Key;Default\r\nLimit;Limit reached\r\n", TextListFileType.CSV);

         Assert.Equal("Ready", textList.GetTextFromID("Ready", "en"));
         Assert.Equal(string.Empty, textList.GetTextFromID("Limit", "en"));
      }
   }
}
