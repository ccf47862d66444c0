/*
 * Checks the XML that LanguageModelGenerator writes for a function block built through FbHelper.
 * VisuFb assembles a block with one variable and one method, and Generate runs it through a
 * generator into a string and parses it. The test reads the pou and method elements back, once
 * without and once with a code list table.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete;
using Xunit;

namespace VisualObject.Tests
{
   /// <summary>The textual generator's language model of a generated function block (LanguageModelGenerator over FbHelper).</summary>
   public class TextualLanguageModelTests
   {
      private static FbHelper VisuFb()
      {
         // The extends text starts with its own space, which is why the expected header has two
         // spaces before EXTENDS.
         var fb = new FbHelper("MyVisu", " EXTENDS VisuElems.VisuElemBase") { DoRuntimeChecks = true };
         fb.Declaration.AddVariable("INT", "iCount");
         var paint = new MethodHelper("Paint", "BOOL") { DoRuntimeChecks = true };
         paint.Declaration.AddVariable(Operator.Var_Input, "DWORD", "dwFlags");
         paint.Statements = new Statement("Paint := TRUE;");
         fb.AddMethod(paint);
         return fb;
      }

      /// <summary>
      /// The generator writes sibling elements, a pou and its methods, with no common root, so the
      /// text is wrapped in &lt;lm&gt; before XmlDocument can load it. The writer is closed first
      /// so that all its output is in the StringWriter.
      /// </summary>
      private static XmlElement Generate(FbHelper fb, List<List<string>> codeListTable)
      {
         var sw = new StringWriter();
         var writer = new XmlTextWriter(sw);
         var generator = codeListTable != null ? new LanguageModelGenerator(writer, codeListTable) : new LanguageModelGenerator(writer);
         fb.Generate(generator);
         writer.Close();
         var doc = new XmlDocument();
         doc.LoadXml("<lm>" + sw + "</lm>");
         return doc.DocumentElement;
      }

      /// <summary>The block is a pou with its header and declarations; each method a method element of that pou, its
      /// parameters in VAR_INPUT and its statements as body; with a code list table the body goes to the table and the
      /// element refers to its index.</summary>
      [Fact]
      public void FunctionBlockIsWrittenAsPouWithItsMethodsAndBodiesGoToTheCodeTable()
      {
         FbHelper fb = VisuFb();
         XmlElement lm = Generate(fb, null);

         var pou = (XmlElement)lm.SelectSingleNode("pou");
         Assert.Equal("MyVisu", pou.GetAttribute("name"));
         Assert.Equal(fb.Guid.ToString(), pou.GetAttribute("id"));
         string pouInterface = pou["interface"].InnerText;
         Assert.StartsWith("FUNCTION_BLOCK MyVisu  EXTENDS VisuElems.VisuElemBase", pouInterface);
         Assert.Contains("VAR\r\n", pouInterface);
         Assert.Contains("iCount", pouInterface);

         var method = (XmlElement)lm.SelectSingleNode("method");
         Assert.Equal("Paint", method.GetAttribute("name"));
         // The method points back at its block through pou-id, which holds the block's own Guid.
         Assert.Equal(fb.Guid.ToString(), method.GetAttribute("pou-id"));
         string methodInterface = method["interface"].InnerText;
         Assert.StartsWith("METHOD Paint : BOOL", methodInterface);
         Assert.Contains("VAR_INPUT\r\n", methodInterface);
         Assert.Contains("dwFlags", methodInterface);
         Assert.Equal("Paint := TRUE;", method["body"].InnerText);

         // The table already holds one entry, so the generated body becomes entry 1. The body
         // element therefore names index 1 and keeps no text, and the table grows to two entries,
         // whose second entry, joined, is the statement.
         var table = new List<List<string>> { new List<string> { "earlier body" } };
         XmlElement withTable = Generate(VisuFb(), table);
         var body = (XmlElement)withTable.SelectSingleNode("method/body");
         Assert.Equal("1", body.GetAttribute("string-table-reference"));
         Assert.Equal(string.Empty, body.InnerText);
         Assert.Equal(2, table.Count);
         Assert.Equal("Paint := TRUE;", string.Concat(table[1]));
      }
   }
}
