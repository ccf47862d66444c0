using System;
using System.IO;
using System.Collections.Generic;
using Moq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualEditor.Frameselection;
using Xunit;

namespace VisualEditor.Tests
{
   [Collection(AlarmTableWizardTests.LanguageModelHooks)]
   public class FrameArgumentTypeMatcherTests
   {
      static FrameArgumentTypeMatcherTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(FrameArgumentTypeMatcherTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
         // As the host at its start, the plug-ins folder is loaded (the object manager part, 596, serves).
         ComponentManager.Singleton.TryCreateInstance(Guid.NewGuid());
      }

      private static IType Type(string stPrinted, TypeClass typeClass, IType baseType = null)
      {
         var type = new Mock<ICompiledType>();
         type.SetupGet(t => t.Class).Returns(typeClass);
         type.As<IType>().SetupGet(t => t.Class).Returns(typeClass);
         type.Setup(t => t.ToString()).Returns(stPrinted);
         if (typeClass == TypeClass.Array)
            type.As<IArrayType>().SetupGet(t => t.Base).Returns(baseType);
         if (typeClass == TypeClass.Pointer)
            type.As<IPointerType>().SetupGet(t => t.Base).Returns(baseType);
         return type.Object;
      }

      private static IIdentifierInfo Identifier(IType type, IdFlags flags)
      {
         var info = new Mock<IIdentifierInfo>();
         info.SetupGet(i => i.Type).Returns(type);
         info.SetupGet(i => i.Flags).Returns(flags);
         return info.Object;
      }

      /// <summary>The frame selection finds the visualizations whose parameters match a searched type or instance
      /// path: an instance path (its first token no EXTERN) is looked up in the application's precompile context, the
      /// first entry with a type giving the type and telling a variable; a parameter's type string is parsed as a type
      /// declaration. Both compare by the name without the namespace of the innermost element type, in any case; a
      /// text that is neither gives no type.</summary>
      [Fact]
      public void AnInstancePathMatchesAParametersTypeWithoutNamespaceAndCase()
      {
         IType point = Type("Lib.Point", TypeClass.Userdef);
         IType declaredPoint = Type("point", TypeClass.Userdef);
         var texts = new Dictionary<IScanner, string>();
         var parsed = new Dictionary<string, IType>
         {
            ["ARRAY [0..2] OF POINTER TO point"] = Type("ARRAY [0..2] OF POINTER TO point", TypeClass.Array,
               Type("POINTER TO point", TypeClass.Pointer, declaredPoint)),
         };
         TestLanguageModelManager.Scanners = stText =>
         {
            var scanner = new Mock<IScanner>();
            IToken token = null;
            scanner.Setup(s => s.GetNext(out token)).Returns(stText.StartsWith("EXTERN") ? TokenType.EXTERN : TokenType.Ident);
            texts[scanner.Object] = stText;
            return scanner.Object;
         };
         TestLanguageModelManager.Parsers = scanner =>
         {
            var parser = new Mock<IParser>();
            parser.Setup(p => p.ParseTypeDeclaration()).Returns(() =>
               parsed.TryGetValue(texts[scanner], out IType type) ? (ICompiledType)type : null);
            return parser.Object;
         };
         var context = new Mock<IPreCompileContext>();
         context.Setup(c => c.GetIdentifierInfo(It.IsAny<Guid>(), "MAIN.aPoints")).Returns(new[]
         {
            Identifier(null, IdFlags.None),
            Identifier(Type("ARRAY [0..2] OF POINTER TO Lib.Point", TypeClass.Array, Type("POINTER TO Lib.Point", TypeClass.Pointer, point)), IdFlags.Variable),
         });
         context.Setup(c => c.GetIdentifierInfo(It.IsAny<Guid>(), "Lib.Point")).Returns(new[] { Identifier(point, IdFlags.None) });
         var matcher = new FrameArgumentTypeMatcher(context.Object);

         IType searched = matcher.GetTypeOfTypeStringOrInstancePath("MAIN.aPoints", out bool bVariable);
         Assert.True(bVariable);
         IType parameter = matcher.GetTypeOfTypeString("ARRAY [0..2] OF POINTER TO point");
         Assert.Equal("ARRAY [0..2] OF POINTER TO POINT", matcher.NormalizeType(searched));
         Assert.Equal(matcher.NormalizeType(searched), matcher.NormalizeType(parameter));

         Assert.Same(point, matcher.GetTypeOfTypeStringOrInstancePath("Lib.Point", out bVariable));
         Assert.False(bVariable);
         Assert.Equal("POINT", matcher.NormalizeType(point));
         Assert.Null(matcher.GetTypeOfTypeStringOrInstancePath("nothing", out bVariable));
      }
   }
}
