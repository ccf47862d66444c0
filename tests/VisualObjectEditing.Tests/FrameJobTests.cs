/*
 * Tests that a frame element added through the visual editor can reference a project
 * visualization, and that the frame resize command is enabled only while a frame is selected. It
 * also supplies the mocked language-model data for the frame's m_References input. FrameJobTests
 * works on the shared fixture's project: it adds a target visualization through the object
 * manager, opens an editor, adds the installed frame and sets its references.
 * FrameReferencesDescription builds Moq types, variables and signatures. PreCompileContexts serves
 * its lazily built signature table by name, and InterfaceParser turns the scanned VAR_INPUT and
 * VAR_IN_OUT declarations into mocked variables; JobTestLanguageModelManager forwards to both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using Xunit;
using TheVisualEditor = PELTELOR.ElreVia.VisualEditor.VisualEditor;

namespace VisualObject.Tests
{
   /// <summary>The visual editor's frame jobs (661) on the test profile's frame element.</summary>
   [Collection(VisualizationProjectFixture.Collection)]
   public class FrameJobTests
   {
      /// <summary>
      /// Collection fixture shared by every test in the collection; it supplies the project handle
      /// that all objects are added to.
      /// </summary>
      private readonly VisualizationProjectFixture _project;

      public FrameJobTests(VisualizationProjectFixture project)
      {
         _project = project;
         // The host creates its system instances at start: the visualization search's namespace mapping.
         ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.VisualObject.ProjectHandleToNamespaceMapping>();
      }

      private static readonly Guid VisualObjectTypeGuid = new Guid("{F18BEC89-9FEF-401d-9953-2F11739A6808}");
      /// <summary>
      /// Appends the 32 hex digits of a new guid ("N" format), so names never collide in the shared
      /// project, e.g. "Target" followed by 32 hex characters.
      /// </summary>
      private static string UniqueName(string stName) => stName + Guid.NewGuid().ToString("N");

      private static IVisualElem AddFrame(TheVisualEditor view)
      {
         // Single throws unless the repository holds exactly one element with the frame type name,
         // so the fixture must install it once.
         var frame = ComponentManager.Singleton.GetSystemInstance<IVisualElementRepository>().AllInstalledElements
            .Cast<IVisualElementIdentification>().Single(e => e.TypeName == VisualizationProjectFixture.FrameTypeName);
         Assert.True(view.AddVisualElement(new VisualElementCreatorByName(frame.TypeName, frame.Name), null, false, true));
         // Takes the last list entry as the new element, which assumes AddVisualElement appends.
         return view.CurrentVisualElemList.Cast<IVisualElem>().Last();
      }

      /// <summary>A visualization added to the project; its name.</summary>
      private string AddVisualization()
      {
         string stName = UniqueName("Target");
         // The visualization gets a fresh object guid; the test later refers to it only by its
         // returned name.
         ComponentManager.Singleton.GetSystemInstance<IObjectManager>().AddObject(_project.ProjectHandle, Guid.Empty, Guid.NewGuid(),
            (IObject)ComponentManager.Singleton.CreateInstance(VisualObjectTypeGuid), stName, -1);
         return stName;
      }

      /// <summary>The installed frame added through the editor is a frame whose references (its m_References input's
      /// dynamic array) take a visualization of the project; the frame resize command is enabled while a frame is
      /// selected, not while none is.</summary>
      [Fact]
      public void AFrameAddedThroughTheEditorReferencesAVisualizationAndEnablesTheResizeCommandWhenSelected()
      {
         string stTarget = AddVisualization();
         // OpenEditor adds its own visualization for the frame; only the view is kept.
         var (_, view, _) = VisualEditorJobTests.OpenEditor(_project.ProjectHandle, UniqueName("Frame"));
         IVisualElem frame = AddFrame(view);
         Assert.True(frame.IsFrame);

         ((IVisualFrameInfo4)frame.FrameInformation).SetReferencedVisualizations(
            new[] { PELTELOR.ElreVia.VisualEditor.Utilities.GetFrameReferenceObject(stTarget) }, _project.ProjectHandle, Guid.Empty);

         // References set through IVisualFrameInfo4 must come back as contained visualization
         // names, in the same order.
         Assert.Equal(new[] { stTarget }, frame.FrameInformation.ContainedVisualizations);
         // Everything is deselected first, so the next assertion depends only on the frame's own
         // selection.
         view.CurrentVisualElemList.SelectAll(false);
         Assert.False(view.IsFrameResizeCommandsEnabledState());
         frame.Selected = true;
         Assert.True(view.IsFrameResizeCommandsEnabledState());
      }
   }

   /// <summary>
   /// Test helper: the frame's references input as an installed frame library declares it: m_References of a structure
   /// type marked DynamicArray (a counter and a pointer to an array of IVISUALISATION, the frame's referenced
   /// visualizations), the structure's and IVISUALISATION's signatures served by the host's language model.
   /// </summary>
   public static class FrameReferencesDescription
   {
      public const string ReferencesTypeName = "VisuObjTestFrameReferences";

      private static IType TypeOf(TypeClass typeClass, string stText, Action<Mock> setup = null)
      {
         // Mocks the matching sub-interface so that later casts to IPointerType, IArrayType or
         // IUserdefType succeed; As<IType> exposes the IType side of the same mock.
         var type = typeClass == TypeClass.POINTER ? new Mock<IPointerType>().As<IType>()
            : typeClass == TypeClass.ARRAY ? new Mock<IArrayType>().As<IType>()
            : typeClass == TypeClass.USERDEF ? new Mock<IUserdefType>().As<IType>() : new Mock<IType>();
         type.SetupGet(t => t.Class).Returns(typeClass);
         // ToString gives the type's declared text, e.g. "INT".
         type.Setup(t => t.ToString()).Returns(stText);
         // The callback gets the Mock itself, so callers can add sub-interface setups through
         // As<>.
         setup?.Invoke(type);
         return type.Object;
      }

      private static IVariable Variable(string stName, IType type)
      {
         // With DefaultValue.Mock, members left unset return mocks instead of null.
         var variable = new Mock<IVariable> { DefaultValue = DefaultValue.Mock };
         // Name is upper-cased and OrgName kept as written: "m_References" becomes "M_REFERENCES".
         variable.SetupGet(v => v.Name).Returns(stName.ToUpperInvariant());
         variable.SetupGet(v => v.OrgName).Returns(stName);
         variable.SetupGet(v => v.Type).Returns(type);
         variable.SetupGet(v => v.Attributes).Returns(new string[0]);
         variable.Setup(v => v.HasAttribute(It.IsAny<string>())).Returns(false);
         return variable.Object;
      }

      private static ISignature Signature(string stName, Operator pouType, IVariable[] variables, params string[] attributes)
      {
         var sign = new Mock<ISignature> { DefaultValue = DefaultValue.Mock };
         sign.SetupGet(s => s.Name).Returns(stName);
         sign.SetupGet(s => s.OrgName).Returns(stName);
         sign.SetupGet(s => s.LibraryPath).Returns("TestLib");
         sign.SetupGet(s => s.POUType).Returns(pouType);
         sign.SetupGet(s => s.All).Returns(variables);
         sign.SetupGet(s => s.Attributes).Returns(attributes);
         // HasAttribute is true only for the listed attributes. GetAttributeValue returns an empty
         // string for a listed one and null otherwise.
         sign.Setup(s => s.HasAttribute(It.IsAny<string>())).Returns<string>(attributes.Contains);
         sign.Setup(s => s.GetAttributeValue(It.IsAny<string>())).Returns<string>(a => attributes.Contains(a) ? string.Empty : null);
         return sign.Object;
      }

      /// <summary>The frame's input m_References.</summary>
      public static IVariable ReferencesVariable() => Variable("m_References", TypeOf(TypeClass.USERDEF, ReferencesTypeName));

      /// <summary>
      /// Built once, on the first signature lookup, and shared by every context PreCompileContexts
      /// returns.
      /// </summary>
      private static readonly Lazy<Dictionary<string, ISignature>> s_signatures = new Lazy<Dictionary<string, ISignature>>(() =>
      {
         IType visu = TypeOf(TypeClass.USERDEF, "IVISUALISATION");
         IType array = TypeOf(TypeClass.ARRAY, "ARRAY [0..0] OF IVISUALISATION", t => t.As<IArrayType>().SetupGet(a => a.Base).Returns(visu));
         // The chain pointer → array → IVISUALISATION is the shape the DynamicArray structure's
         // pReferences field declares.
         IType pointer = TypeOf(TypeClass.POINTER, "POINTER TO ARRAY [0..0] OF IVISUALISATION", t => t.As<IPointerType>().SetupGet(p => p.Base).Returns(array));
         return new Dictionary<string, ISignature>
         {
            { "IVISUALISATION", Signature("IVISUALISATION", Operator.VISU_TYPE, new IVariable[0]) },
            { ReferencesTypeName, Signature(ReferencesTypeName, Operator.STRUCT,
               new[] { Variable("iNumberOfReferences", TypeOf(TypeClass.INT, "INT")), Variable("pReferences", pointer) }, "DynamicArray") },
         };
      });

      /// <summary>The compiler's parser of a visualization's interface (the compiler is not rebuilt): the declarations
      /// "name : TYPE;" of its VAR_INPUT and VAR_IN_OUT sections as the variables of the signature.</summary>
      public static IParser InterfaceParser(IScanner scanner)
      {
         var variables = new List<IVariable>();
         var tokens = new List<string>();
         // Null outside a VAR_INPUT or VAR_IN_OUT section; declarations seen while it is null are
         // dropped.
         VarFlag? section = null;
         while (scanner.GetNext(out IToken token) != TokenType.EOF)
         {
            if (token.Type == TokenType.Space || token.Type == TokenType.EndOfLine || token.Type == TokenType.Pragma || token.Type == TokenType.Comment)
               continue;
            string stText = scanner.GetTokenText(token);
            // END_VAR resets the section to null, so later declarations are ignored until the next
            // section keyword.
            if (stText == "VAR_INPUT" || stText == "VAR_IN_OUT" || stText == "END_VAR")
               section = stText == "VAR_INPUT" ? VarFlag.Input : stText == "VAR_IN_OUT" ? VarFlag.InOut : (VarFlag?)null;
            else if (stText != ";")
               tokens.Add(stText);
            else if (section != null && tokens.Count == 3 && tokens[1] == ":")
            {
               // Only "name : TYPE;" forms qualify, e.g. "x : INT ;" gives tokens [x, :, INT]. The
               // type class is parsed from the type text, so Enum.Parse throws for a name that is
               // not a TypeClass member.
               var variable = Mock.Get(Variable(tokens[0], TypeOf((TypeClass)Enum.Parse(typeof(TypeClass), tokens[2]), tokens[2])));
               VarFlag flag = section.Value;
               // HasFlag answers true only for the flag of the section the declaration appeared
               // in.
               variable.Setup(v => v.HasFlag(It.IsAny<VarFlag>())).Returns<VarFlag>(f => f == flag);
               variables.Add(variable.Object);
            }
            // Tokens are cleared at each terminator, so a malformed declaration never merges into
            // the next one.
            if (stText == ";" || stText == "END_VAR")
               tokens.Clear();
         }
         // ParseInterface returns a signature whose All holds the collected variables in
         // declaration order.
         var parser = new Mock<IParser3>();
         var sign = new Mock<ISignature2> { DefaultValue = DefaultValue.Mock };
         sign.SetupGet(s => s.All).Returns(variables.ToArray());
         parser.Setup(p => p.ParseInterface()).Returns(sign.Object);
         return parser.Object;
      }

      /// <summary>The precompile context of the test library: its data types by name.</summary>
      public static IPreCompileContext[] PreCompileContexts()
      {
         var context = new Mock<IPreCompileContext>();
         // Unknown type names yield null; only IVISUALISATION and the references structure are
         // known.
         context.Setup(c => c.GetSignature(It.IsAny<string>())).Returns<string>(stName => s_signatures.Value.TryGetValue(stName, out ISignature sign) ? sign : null);
         return new[] { context.Object };
      }
   }
}
