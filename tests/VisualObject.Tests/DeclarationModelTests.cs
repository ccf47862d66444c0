using System;
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.VisualObject;
using Moq;
using Xunit;

namespace VisualObject.Tests
{
   /// <summary>The documentation's declaration header (DeclarationModel over the host's scanner).</summary>
   public class DeclarationModelTests
   {
      private static string HeaderOf(string stDeclaration)
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(DeclarationModelTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
         var text = new Mock<ITextDocument>();
         text.Setup(t => t.Text).Returns(stDeclaration);
         return new DeclarationModel().GetHeaderText(text.Object);
      }

      /// <summary>The header runs from the POU keyword to the first variable section; comments and line breaks in it
      /// become single blanks, the attribute before it is left out.</summary>
      [Fact]
      public void HeaderOfFunctionBlockEndsAtItsFirstSection()
      {
         Assert.Equal("FUNCTION_BLOCK FB_Motor EXTENDS FB_Base",
            HeaderOf("{attribute 'qualified_only'}\r\nFUNCTION_BLOCK FB_Motor (* the drive *)\r\n   EXTENDS FB_Base\r\nVAR_INPUT\r\n   xStart : BOOL := TRUE;\r\nEND_VAR\r\n"));
      }

      /// <summary>A type's header ends where its structure begins; a text without a declaration keyword has none.</summary>
      [Fact]
      public void HeaderOfTypeEndsAtItsStructureAndTextWithoutKeywordHasNone()
      {
         Assert.Equal("TYPE ST_Point :", HeaderOf("TYPE ST_Point :\r\nSTRUCT\r\n   x : INT;\r\nEND_STRUCT\r\nEND_TYPE\r\n"));
         Assert.Equal(string.Empty, HeaderOf("x : INT;"));
      }
   }
}
