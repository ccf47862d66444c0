/*
 * Tests drive the unit conversion object the way the host does. The static constructor points the
 * component manager at the test folder, and CreateObject loads a small in-memory project and adds
 * an object made by the registered factory. The Add helpers then give that object conversions of
 * one type each. RecordingBuilder stands in for the language-model builder: every node it makes
 * prints as IEC text, so the tests read the generated Convert and Reverse bodies as strings and
 * evaluate them with Evaluate. The refactoring tests build their cross-reference collections with
 * CrossReferences, and the editor test hosts the real view in a form.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Moq;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.UnitConversionEditor.ConversionTypeControls;
using PELTELOR.ElreVia.UnitConversionObject;
using PELTELOR.ElreVia.Utilities;
using Xunit;

namespace UnitConversion.Tests
{
   public class UnitConversionTests
   {
      /// <summary>
      /// Type GUIDs handed to ComponentManager.CreateInstance; each selects which registered
      /// component type the helpers and tests create.
      /// </summary>
      private static readonly Guid UnitConversionObjectFactoryTypeGuid = new Guid("{3017336F-46C2-4D41-B1B6-6D15D5EC4C1E}");
      private static readonly Guid OffsetAndFactorTypeFactoryTypeGuid = new Guid("{5E5CCBE6-FCC9-45B8-A3B8-292606D1AB3D}");
      private static readonly Guid RefactoringSupportTypeGuid = new Guid("{B411F518-8F78-41ED-8066-7BF6732993FC}");
      private static readonly Guid UnitConversionEditorFactoryTypeGuid = new Guid("{110A6BEE-5BCB-4B25-822D-CD46A6EA0AB3}");
      private static readonly Guid OnlyOffsetTypeFactoryTypeGuid = new Guid("{C4291662-FEB7-4902-A3F5-48A55263FA6D}");
      private static readonly Guid BaseAndTargetRangeTypeFactoryTypeGuid = new Guid("{C9F51605-AB33-4B07-B9F4-544ECADCF991}");

      /// <summary>The plug-ins (the two parts, the parts they reference) sit beside the tests.</summary>
      static UnitConversionTests()
      {
         // Runs once before the first test and must come before any use of
         // ComponentManager.Singleton; the plug-ins are looked up in the folder of the test
         // assembly itself, since the relative plug-in folder is ".".
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(UnitConversionTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>The object as the host makes it: its factory created by the component manager, the object added to a project.</summary>
      private static IUnitConversionObject2 CreateObject(out int nProject, out Guid objectGuid)
      {
         // Order matters: the project is loaded first, then the factory makes the object,
         // AddObject registers it, and only then is the factory told via ObjectCreated with the
         // GUID AddObject returned.
         var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         // A minimal project XML with profile "p", read from memory; the temp folder serves as its
         // location.
         nProject = objectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "p", Path.GetTempPath());
         var factory = (IObjectFactory)ComponentManager.Singleton.CreateInstance(UnitConversionObjectFactoryTypeGuid);
         // Fails the test right here if the factory's object does not implement
         // IUnitConversionObject2.
         var obj = Assert.IsAssignableFrom<IUnitConversionObject2>(factory.Create());
         // Added at the project root (Guid.Empty parent) under the name "Units", which reappears
         // in the generated init program name "__Units_InitPrg".
         objectGuid = objectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), obj, "Units", -1);
         factory.ObjectCreated(nProject, objectGuid);
         return obj;
      }

      /// <summary>A conversion y = factor * x + offset, of the type the editor's type factory makes.</summary>
      private static IUnitConversionBase AddOffsetAndFactor(IUnitConversionObject obj, string stName, string stFactor, string stOffset)
      {
         // Factor and offset are set as strings, so they may be numbers, expressions or variable
         // names such as "Scale.Factor"; the tests compare against the instance AddConversion
         // returns.
         var typeFactory = (IConversionTypeFactory)ComponentManager.Singleton.CreateInstance(OffsetAndFactorTypeFactoryTypeGuid);
         var type = (TypeOffsetAndFactorObject)typeFactory.CreateConversionType();
         type.SetFactorValue(stFactor);
         type.SetOffsetValue(stOffset);
         return obj.AddConversion(obj.CreateConversion(stName, type, type.TypeSettingsInfo(), ConversionCondition.None, string.Empty));
      }

      /// <summary>
      /// The host's language-model builder as the object uses it: statements read as their IEC text, sequences hold
      /// their statements, and the POUs, global variable lists and pragma-if blocks built are recorded.
      /// </summary>
      private sealed class RecordingBuilder
      {
         /// <summary>
         /// A real list, so the statements the object adds can be read back in order; members that
         /// have nothing to do with text return null or false, and a visitor throws so that any
         /// visitor use fails the test.
         /// </summary>
         private sealed class Sequence : List<IStatement>, ISequenceStatement2
         {
            public IStatement[] Statements => ToArray();
            public void AddStatement(IStatement statement) => Add(statement);
            public void InsertStatement(int nIndex, IStatement statement) => Insert(nIndex, statement);
            public void AcceptVisitor(IExprVisitor visitor) => throw new NotSupportedException();
            public ILiteralValue Literal(IScope scope) => null;
            public ISourcePosition Position => null;
            public bool GetFlag(StatementFlag flag) => false;
         }

         public readonly List<ILMPOU> Pous = new List<ILMPOU>();
         public readonly List<ISequenceStatement2> PragmaIfBlocks = new List<ISequenceStatement2>();
         /// <summary>
         /// DefaultValue.Mock makes every call not set up below return a mock instead of null, so
         /// the object's code keeps running past builder calls the tests don't model.
         /// </summary>
         public readonly Mock<ILanguageModelBuilder3> Builder = new Mock<ILanguageModelBuilder3> { DefaultValue = DefaultValue.Mock };

         /// <summary>
         /// Makes a node whose ToString is the given text; the setups below build each node's text
         /// from their operands' ToString, so a built expression tree prints as IEC, e.g. a compo
         /// access of "Scale" and "Factor" prints "Scale.Factor".
         /// </summary>
         private static T Text<T>(string stText) where T : class
         {
            var node = new Mock<T> { DefaultValue = DefaultValue.Mock };
            node.Setup(n => n.ToString()).Returns(stText);
            return node.Object;
         }

         public RecordingBuilder()
         {
            var languageModel = new Mock<ILanguageModel> { DefaultValue = DefaultValue.Mock };
            // Records every POU the object adds to the model, in order.
            languageModel.Setup(m => m.AddPou(It.IsAny<ILMPOU>())).Callback((ILMPOU pou) => Pous.Add(pou));
            Builder.Setup(b => b.CreateLanguageModel(It.IsAny<Guid>(), It.IsAny<Guid>(), It.IsAny<Guid>(), It.IsAny<string>())).Returns(languageModel.Object);
            // SetupAllProperties lets Body, POUGuid and ParentObjectGuid, set by the object, be
            // read back; Name is fixed to the name passed in.
            Builder.Setup(b => b.CreatePou(It.IsAny<string>(), It.IsAny<Guid>())).Returns((string stName, Guid guid) =>
            {
               var pou = new Mock<ILMPOU>();
               pou.SetupAllProperties();
               pou.Setup(p => p.Name).Returns(stName);
               pou.Object.POUGuid = guid;
               return pou.Object;
            });
            // Two overloads: an empty sequence, or one that takes a copy of the given statements.
            Builder.Setup(b => b.CreateSequenceStatement(It.IsAny<IExprementPosition>())).Returns(() => new Sequence());
            Builder.Setup(b => b.CreateSequenceStatement(It.IsAny<IExprementPosition>(), It.IsAny<List<IStatement>>()))
               .Returns((IExprementPosition position, List<IStatement> statements) => { var sequence = new Sequence(); sequence.AddRange(statements); return sequence; });
            // A duplicate is a new node with the same text.
            Builder.Setup(b => b.DuplicateExprement(It.IsAny<IExprement>())).Returns((IExprement exprement) => Text<IExpression>(exprement.ToString()));
            Builder.Setup(b => b.ParseExpression(It.IsAny<string>())).Returns((string stText) => Text<IExpression>(stText));
            Builder.Setup(b => b.CreateVariableExpression(It.IsAny<IExprementPosition>(), It.IsAny<string>())).Returns((IExprementPosition position, string stName) => Text<IVariableExpression2>(stName));
            Builder.Setup(b => b.CreateCompoAccessExpression(It.IsAny<IExprementPosition>(), It.IsAny<IExpression>(), It.IsAny<IVariableExpression2>()))
               .Returns((IExprementPosition position, IExpression left, IVariableExpression2 member) => Text<ICompoAccessExpression2>(left + "." + member));
            Builder.Setup(b => b.CreateLiteralExpression(It.IsAny<ISourcePosition>(), It.IsAny<bool>())).Returns((ISourcePosition position, bool value) => Text<ILiteralExpression>(Convert.ToString(value)));
            Builder.Setup(b => b.CreateLiteralExpression(It.IsAny<ISourcePosition>(), It.IsAny<string>())).Returns((ISourcePosition position, string value) => Text<ILiteralExpression>(value));
            // Only the AddressOf operator is set up, printed "ADR(operand)", as in "ADR(rOffset)".
            Builder.Setup(b => b.CreateOperatorExpression(It.IsAny<IExprementPosition>(), Operator.AddressOf, It.IsAny<IExpression>()))
               .Returns((IExprementPosition position, Operator op, IExpression operand) => Text<IOperatorExpression>("ADR(" + operand + ")"));
            // Prints "lhs := rhs", the form Evaluate splits at ":=".
            Builder.Setup(b => b.CreateAssignmentStatement(It.IsAny<IExprementPosition>(), It.IsAny<IExpression>(), It.IsAny<IExpression>()))
               .Returns((IExprementPosition position, IExpression lhs, IExpression rhs) => Text<IExpressionStatement>(lhs + " := " + rhs));
            // Prints only callee and inputs, e.g. callee
            // "VisuElems.Visu_FctActivateDatasourcesVar", inputs "ADR(rOffset)" and the bool
            // literal False give "VisuElems.Visu_FctActivateDatasourcesVar(ADR(rOffset), False)";
            // instance, result and outputs are dropped.
            Builder.Setup(b => b.CreateNonFormalCallStatement(It.IsAny<IExprementPosition>(), It.IsAny<IExpression>(), It.IsAny<IExpression>(), It.IsAny<IExpression>(), It.IsAny<IList<IExpression>>(), It.IsAny<List<IAssignmentExpression>>()))
               .Returns((IExprementPosition position, IExpression callee, IExpression instance, IExpression result, IList<IExpression> inputs, List<IAssignmentExpression> outputs) => Text<IStatement>(callee + "(" + string.Join(", ", inputs) + ")"));
            // Records the then-block for the tests and returns a placeholder; the else block is
            // not recorded.
            Builder.Setup(b => b.CreatePragmaIfStatement(It.IsAny<IExprementPosition>(), It.IsAny<IExpression>(), It.IsAny<ISequenceStatement2>(), It.IsAny<ISequenceStatement2>()))
               .Returns((IExprementPosition position, IExpression condition, ISequenceStatement2 thenBlock, ISequenceStatement2 elseBlock) => { PragmaIfBlocks.Add(thenBlock); return Text<IStatement>("{IF}"); });
         }

         /// <summary>
         /// Throws if no POU, or more than one, has that name.
         /// </summary>
         public ILMPOU Pou(string stName) => Pous.Single(p => p.Name == stName);

         /// <summary>The body of a method as IEC lines, without the position markers ({p n}).</summary>
         public string[] Body(ILMPOU pou) => pou.Body.Statements.Select(st => Regex.Replace(st.ToString(), @"\{p -?\d+\}", "")).ToArray();
      }

      /// <summary>Evaluates a conversion method's assignment "Convert := expression" for the method's input rValue.</summary>
      private static double Evaluate(string stAssignment, double value)
      {
         // Takes the text after the first ":=" and replaces each "rValue" with the number in
         // invariant culture, so the decimal separator is "." on any machine. For factor 2 and
         // offset 5 at value 3 this gives 11.
         string stExpression = stAssignment.Substring(stAssignment.IndexOf(":=") + 2).Replace("rValue", value.ToString(System.Globalization.CultureInfo.InvariantCulture));
         // DataTable.Compute does the arithmetic; its result may be an integer or a decimal, so it
         // is converted to double.
         return Convert.ToDouble(new DataTable().Compute(stExpression, null));
      }

      /// <summary>
      /// The object makes, in order, the conversion's implementation, its Convert and Reverse
      /// methods and the object's init program. Convert maps 3 to 2 * 3 + 5 = 11, and Reverse maps
      /// 11 back to 3.
      /// </summary>
      [Fact]
      public void TheHostCreatesAUnitConversionWhoseConvertAndReverseMethodsMapAValueAndBack()
      {
         IUnitConversionObject2 obj = CreateObject(out int nProject, out Guid objectGuid);
         IUnitConversionBase speed = AddOffsetAndFactor(obj, "Speed", "2", "5");
         var builder = new RecordingBuilder();

         // The object itself provides the structured language model for the builder it is given.
         ILanguageModel model = ((IStructuredLanguageModelProvider)obj).GetStructuredLanguageModel(builder.Builder.Object);

         Assert.NotNull(model);
         Assert.Equal(new[] { "Speed_Impl", "Convert", "Reverse", "__Units_InitPrg" }, builder.Pous.Select(p => p.Name));
         // The Convert method belongs to the conversion's function block.
         Assert.Equal(speed.ConversionFBGuid, builder.Pou("Convert").ParentObjectGuid);
         string stConvert = Assert.Single(builder.Body(builder.Pou("Convert")));
         string stReverse = Assert.Single(builder.Body(builder.Pou("Reverse")));
         Assert.StartsWith("Convert := ", stConvert);
         Assert.StartsWith("Reverse := ", stReverse);
         Assert.Equal(11.0, Evaluate(stConvert, 3));
         Assert.Equal(3.0, Evaluate(stReverse, Evaluate(stConvert, 3)));
         // The stored setting text is rebuilt from factor and offset.
         Assert.Equal("* 2 + 5", speed.ConversionSetting);
      }

      /// <summary>
      /// Scale.Factor and rOffset are read, and rOffset is read twice (in Speed and in Torque), yet
      /// each is activated once; rValue, the methods' input, is not activated at all.
      /// </summary>
      [Fact]
      public void TheVariablesTheConversionsReadAreActivatedOnceInTheInitProgramWithoutTheMethodsInput()
      {
         IUnitConversionObject2 obj = CreateObject(out int nProject, out Guid objectGuid);
         AddOffsetAndFactor(obj, "Speed", "Scale.Factor", "rOffset");
         AddOffsetAndFactor(obj, "Torque", "rValue", "rOffset + 1");
         var builder = new RecordingBuilder();

         ((IStructuredLanguageModelProvider)obj).GetStructuredLanguageModel(builder.Builder.Object);

         // The init program's data-source block: begin, one activation per variable, end.
         string[] block = Assert.Single(builder.PragmaIfBlocks).Statements.Select(st => st.ToString())
            .Where(st => st.Contains("(")).ToArray();
         // The expected order puts Begin first and End last, with the activations sorted by the
         // default culture-sensitive string comparer, so the test does not depend on the order in
         // which the object emits them.
         Assert.Equal(new[]
         {
            "__GVL_Datasources.g_Dataserver.BeginDataConfiguration(True)",
            "VisuElems.Visu_FctActivateDatasourcesVar(ADR(rOffset), False)",
            "VisuElems.Visu_FctActivateDatasourcesVar(ADR(Scale.Factor), False)",
            "__GVL_Datasources.g_Dataserver.EndDataConfiguration()"
         }, block.OrderBy(st => st.Contains("End") ? 2 : st.Contains("Begin") ? 0 : 1).ThenBy(st => st).ToArray());
      }

      /// <summary>
      /// After Speed is removed, a second build activates only rOffset, the variable Torque still
      /// reads, so Scale.Factor from the first build is not carried over.
      /// </summary>
      [Fact]
      public void AVariableNoConversionReadsAnyMoreIsNotActivatedWhenTheModelIsBuiltAgain()
      {
         IUnitConversionObject2 obj = CreateObject(out int nProject, out Guid objectGuid);
         AddOffsetAndFactor(obj, "Speed", "Scale.Factor", "0");
         AddOffsetAndFactor(obj, "Torque", "2", "rOffset");
         ((IStructuredLanguageModelProvider)obj).GetStructuredLanguageModel(new RecordingBuilder().Builder.Object);
         obj.RemoveConversion("Speed");
         var builder = new RecordingBuilder();

         ((IStructuredLanguageModelProvider)obj).GetStructuredLanguageModel(builder.Builder.Object);

         Assert.Equal(new[] { "VisuElems.Visu_FctActivateDatasourcesVar(ADR(rOffset), False)" },
            Assert.Single(builder.PragmaIfBlocks).Statements.Select(st => st.ToString()).Where(st => st.Contains("Activate")));
      }

      /// <summary>
      /// A position that points into the removed conversion yields an empty string rather than old
      /// content.
      /// </summary>
      [Fact]
      public void ThePositionOfADeletedConversionHasNoContent()
      {
         IUnitConversionObject2 obj = CreateObject(out int nProject, out Guid objectGuid);
         IUnitConversionBase speed = AddOffsetAndFactor(obj, "Speed", "2", "rOffset");
         var position = new UnitConversionPosition();
         // Info 2 is the offset's position in an offset-and-factor conversion, as the rename test
         // below uses.
         position.SetConversionTypePos(speed.ConversionId, 2);
         long nPosition = PositionHelper.CombinePosition(position.Position, 0);
         int nLength = 0;
         obj.RemoveConversion("Speed");

         Assert.Equal(string.Empty, obj.GetContentString(ref nPosition, ref nLength, false));
      }

      /// <summary>
      /// The searchable blocks are name, factor and offset, in that order; the replace positions
      /// combine a block's position id with a character offset.
      /// </summary>
      [Fact]
      public void FindAndReplaceChangesTheNameAndTheFactorOfAConversionAndItsStoredSetting()
      {
         IUnitConversionObject2 obj = CreateObject(out int nProject, out Guid objectGuid);
         IUnitConversionBase speed = AddOffsetAndFactor(obj, "Speed", "2", "50");
         var findReplace = (IFindReplace2)obj;

         SearchableTextBlock[] blocks = findReplace.GetSearchableTextBlocks();

         Assert.Equal(new[] { "Speed", "2", "50" }, blocks.Select(b => b.Text));
         long nOffsetPosition = PositionHelper.CombinePosition(blocks[2].PositionIds[0], 0);
         int nLength = 0;
         Assert.Equal("50", obj.GetContentString(ref nOffsetPosition, ref nLength, false));
         // Replaces one character from index 1 of "50", i.e. "0", with "0.", so the offset becomes
         // "50.".
         findReplace.Replace(PositionHelper.CombinePosition(blocks[2].PositionIds[0], 1), 1, "0.");
         // Replaces all five characters of "Speed" with "Velocity".
         findReplace.Replace(PositionHelper.CombinePosition(blocks[0].PositionIds[0], 0), 5, "Velocity");

         // The rename is done in place: the same instance is found under the new name.
         Assert.Same(speed, obj.GetConversion("Velocity"));
         Assert.Equal("* 2 + 50.", speed.ConversionSetting);
         Assert.Equal("50.", ((TypeOffsetAndFactorObject)speed.ConversionType).Offset);
      }

      /// <summary>
      /// A switchable conversion with no entries yet still offers its name to the search.
      /// </summary>
      [Fact]
      public void FindListsASwitchableConversionThatHasNoEntriesYetByItsName()
      {
         IUnitConversionObject2 obj = CreateObject(out int nProject, out Guid objectGuid);
         var type = new TypeSwitchableObject();
         obj.AddConversion(obj.CreateConversion("Mode", type, type.TypeSettingsInfo(), ConversionCondition.Variable, string.Empty));

         SearchableTextBlock[] blocks = ((IFindReplace2)obj).GetSearchableTextBlocks();

         Assert.Equal(new[] { "Mode" }, blocks.Select(b => b.Text));
      }

      /// <summary>
      /// The offset "rOffset + 1" is found twice, in Convert and in Reverse, but the rename must be
      /// applied once, giving "rLevel + 1" and not a doubled edit.
      /// </summary>
      [Fact]
      public void ARenamedVariableIsRenamedOnceInTheConversionThatReadsIt()
      {
         IUnitConversionObject2 obj = CreateObject(out int nProject, out Guid objectGuid);
         IUnitConversionBase speed = AddOffsetAndFactor(obj, "Speed", "2", "rOffset + 1");
         var support = (ISupportExternalRefactoring)ComponentManager.Singleton.CreateInstance(RefactoringSupportTypeGuid);
         Assert.True(support.Supports(typeof(IRefactoringRenameVariableOperation), obj.GetType(), null));
         // The compiler finds the variable in the generated Convert (offset, position 2) and Reverse (position 4)
         // methods, one character into the bracketed value: "{p n}(rOffset + 1)".
         var rename = Mock.Of<IRefactoringRenameVariableOperation>(op => op.OldName == "rOffset" && op.NewName == "rLevel" && op.Signature == Mock.Of<ISignature>());
         // Per-position collections, one node each, returned by SplitByPositionId of the
         // collection of all nodes.
         var byPosition = new Dictionary<long, ICrossRefCollection>();
         var all = new List<ICrossReferenceNode>();
         foreach (int nInfo in new[] { 2, 4 })
         {
            var position = new UnitConversionPosition();
            position.SetConversionTypePos(speed.ConversionId, nInfo);
            // PositionOffset 1 steps over the opening bracket, onto the "r" of rOffset.
            ICrossReferenceNode node = Mock.Of<ICrossReferenceNode>(n => n.Position == position.Position && n.PositionOffset == 1 && n.MatchType == CrossReferenceMatchType.Primary);
            all.Add(node);
            byPosition[position.Position] = CrossReferences(new[] { node }, rename, null);
         }
         ICrossRefCollection crossReferences = CrossReferences(all, rename, byPosition);
         // The refactoring works on the object as returned for modification by the object manager.
         IMetaObject mo = ComponentManager.Singleton.GetSystemInstance<IObjectManager>().GetObjectToModify(nProject, objectGuid);

         // Perform returns whether it changed the object.
         bool bModified = support.Perform(new RefactoringExecutionPerformerEventArgs(nProject, nProject, null, crossReferences, true, null, null), mo, crossReferences);

         Assert.True(bModified);
         Assert.Equal("rLevel + 1", ((TypeOffsetAndFactorObject)speed.ConversionType).Offset);
         Assert.Equal("* 2 + rLevel + 1", speed.ConversionSetting);
      }

      /// <summary>A conversion y = x + offset, of the type the editor's type factory makes.</summary>
      private static IUnitConversionBase AddOnlyOffset(IUnitConversionObject obj, string stName, string stOffset)
      {
         // The offset is set as a string, so it may be an expression of several terms.
         var type = (TypeOnlyOffsetObject)((IConversionTypeFactory)ComponentManager.Singleton.CreateInstance(OnlyOffsetTypeFactoryTypeGuid)).CreateConversionType();
         type.Offset = stOffset;
         return obj.AddConversion(obj.CreateConversion(stName, type, type.TypeSettingsInfo(), ConversionCondition.None, string.Empty));
      }

      /// <summary>
      /// With offset "5 + 1", Convert maps 3 to 3 + 6 = 9; Reverse must take back the whole offset,
      /// since 9 - 5 + 1 would give 5, not 3.
      /// </summary>
      [Fact]
      public void TheReverseMethodOfAnOffsetOnlyConversionTakesBackAnOffsetOfSeveralTerms()
      {
         IUnitConversionObject2 obj = CreateObject(out int nProject, out Guid objectGuid);
         AddOnlyOffset(obj, "Level", "5 + 1");
         var builder = new RecordingBuilder();

         ((IStructuredLanguageModelProvider)obj).GetStructuredLanguageModel(builder.Builder.Object);

         string stConvert = Assert.Single(builder.Body(builder.Pou("Convert")));
         string stReverse = Assert.Single(builder.Body(builder.Pou("Reverse")));
         Assert.Equal(9.0, Evaluate(stConvert, 3));
         Assert.Equal(3.0, Evaluate(stReverse, 9));
      }

      [Fact]
      public void ARenamedVariableIsRenamedOnceInTheOffsetOfAnOffsetOnlyConversion()
      {
         IUnitConversionObject2 obj = CreateObject(out int nProject, out Guid objectGuid);
         IUnitConversionBase level = AddOnlyOffset(obj, "Level", "rOffset + 1");
         var support = (ISupportExternalRefactoring)ComponentManager.Singleton.CreateInstance(RefactoringSupportTypeGuid);
         // Found in Convert (position 1) and Reverse (position 2), one character into "{p n}(rOffset + 1)".
         var rename = Mock.Of<IRefactoringRenameVariableOperation>(op => op.OldName == "rOffset" && op.NewName == "rLevel" && op.Signature == Mock.Of<ISignature>());
         var byPosition = new Dictionary<long, ICrossRefCollection>();
         var all = new List<ICrossReferenceNode>();
         // Positions 1 and 2 are the offset in Convert and Reverse of an offset-only conversion.
         foreach (int nInfo in new[] { 1, 2 })
         {
            var position = new UnitConversionPosition();
            position.SetConversionTypePos(level.ConversionId, nInfo);
            ICrossReferenceNode node = Mock.Of<ICrossReferenceNode>(n => n.Position == position.Position && n.PositionOffset == 1 && n.MatchType == CrossReferenceMatchType.Primary);
            all.Add(node);
            byPosition[position.Position] = CrossReferences(new[] { node }, rename, null);
         }
         ICrossRefCollection crossReferences = CrossReferences(all, rename, byPosition);
         IMetaObject mo = ComponentManager.Singleton.GetSystemInstance<IObjectManager>().GetObjectToModify(nProject, objectGuid);

         Assert.True(support.Perform(new RefactoringExecutionPerformerEventArgs(nProject, nProject, null, crossReferences, true, null, null), mo, crossReferences));

         Assert.Equal("rLevel + 1", ((TypeOnlyOffsetObject)level.ConversionType).Offset);
      }

      /// <summary>
      /// The base range 0 to 100 maps onto the target range 4 ("2 + 2") to 20: 50 lies halfway, so
      /// it maps to 4 + 16 * 0.5 = 12, and Reverse maps 12 back to 50; a target start not taken as
      /// a whole would break this.
      /// </summary>
      [Fact]
      public void TheReverseMethodOfARangeConversionTakesBackBoundsOfSeveralTerms()
      {
         IUnitConversionObject2 obj = CreateObject(out int nProject, out Guid objectGuid);
         var type = (TypeBaseAndTargetRangeObject)((IConversionTypeFactory)ComponentManager.Singleton.CreateInstance(BaseAndTargetRangeTypeFactoryTypeGuid)).CreateConversionType();
         type.BaseStart = "0";
         type.BaseEnd = "100";
         type.TargetStart = "2 + 2";
         type.TargetEnd = "20";
         obj.AddConversion(obj.CreateConversion("Current", type, type.TypeSettingsInfo(), ConversionCondition.None, string.Empty));
         var builder = new RecordingBuilder();

         ((IStructuredLanguageModelProvider)obj).GetStructuredLanguageModel(builder.Builder.Object);

         // ANY_TO_REAL is removed because DataTable.Compute does not know that function.
         string stConvert = Assert.Single(builder.Body(builder.Pou("Convert"))).Replace("ANY_TO_REAL", "");
         string stReverse = Assert.Single(builder.Body(builder.Pou("Reverse"))).Replace("ANY_TO_REAL", "");
         Assert.Equal(12.0, Evaluate(stConvert, 50));
         Assert.Equal(50.0, Evaluate(stReverse, 12));
      }

      /// <summary>
      /// Each enumeration gets a new enumerator of the nodes, every node maps to the same
      /// operation, and SplitByPositionId returns the given dictionary, which is null for the
      /// per-position collections.
      /// </summary>
      private static ICrossRefCollection CrossReferences(IList<ICrossReferenceNode> nodes, IRefactoringOperation operation, IDictionary<long, ICrossRefCollection> byPosition)
      {
         var collection = new Mock<ICrossRefCollection>();
         collection.Setup(c => c.GetEnumerator()).Returns(() => nodes.GetEnumerator());
         collection.Setup(c => c.Count).Returns(nodes.Count);
         collection.Setup(c => c[It.IsAny<ICrossReferenceNode>()]).Returns(operation);
         collection.Setup(c => c.SplitByPositionId()).Returns(byPosition);
         return collection.Object;
      }

      /// <summary>
      /// InsertConversionAt stores and returns a copy of the conversion it is given, with an id of
      /// its own.
      /// </summary>
      [Fact]
      public void ConversionsAreStoredAsCopiesWithIdsThatStayUnique()
      {
         IUnitConversionObject2 obj = CreateObject(out int nProject, out Guid objectGuid);
         IUnitConversionBase speed = AddOffsetAndFactor(obj, "Speed", "2", "5");
         IUnitConversionBase created = obj.CreateConversion("Torque", speed.ConversionType, "", ConversionCondition.None, "");

         IUnitConversionBase stored = obj.InsertConversionAt(0, created);

         Assert.NotSame(created, stored);
         Assert.Equal(new[] { "Torque", "Speed" }, obj.ConversionList.Select(c => c.ConversionName));
         Assert.NotEqual(speed.ConversionId, stored.ConversionId);
         // With two conversions stored, the valid indices are 0 to 2, so 3 throws.
         Assert.Throws<IndexOutOfRangeException>(() => obj.InsertConversionAt(3, created));
         // An id already used by another conversion is refused.
         Assert.Throws<InvalidOperationException>(() => obj.SetConversionId(stored, speed.ConversionId));
         // Refused because created is not the instance the object stores.
         Assert.Throws<InvalidOperationException>(() => obj.SetConversionId(created, 42));
         // Removal by name takes out the copy and leaves Speed as the only conversion.
         obj.RemoveConversion("Torque");
         Assert.Same(speed, Assert.Single(obj.ConversionList));
      }

      /// <summary>
      /// The editor made by the registered view factory, loaded with the object, shows one row per
      /// conversion.
      /// </summary>
      [Fact]
      public void TheEditorTheHostCreatesForTheObjectShowsItsConversions()
      {
         IUnitConversionObject2 obj = CreateObject(out int nProject, out Guid objectGuid);
         AddOffsetAndFactor(obj, "Speed", "2", "5");
         AddOffsetAndFactor(obj, "Torque", "0.5", "0");
         var factory = (IModelessEditorViewFactory)ComponentManager.Singleton.CreateInstance(UnitConversionEditorFactoryTypeGuid);
         Assert.True(factory.AcceptsObjectType(obj.GetType(), new Type[0]));

         IEditorView view = factory.Create();
         using (var form = new Form())
         {
            var control = (Control)view;
            control.Dock = DockStyle.Fill;
            form.Controls.Add(control);
            // The editor is given the object and reloaded before the form is shown.
            view.Editor.SetObject(nProject, objectGuid);
            view.Editor.Reload();
            form.Show();
            // Handles pending window messages so the control is laid out before its table is read.
            Application.DoEvents();

            // Searches all child controls for the table by its control name.
            TreeTableView table = control.Controls.Find("_ttvConversions", true).OfType<TreeTableView>().Single();
            Assert.True(table.Visible);
            // One row per conversion (name, type, setting, condition, condition value), then the row for a new one.
            object[][] rows = table.Nodes.Select(n => n.CellValues.ToArray()).ToArray();
            Assert.Equal(3, rows.Length);
            // Combo-box cells are compared by their text; the condition column holds 0 for these
            // conversions.
            Assert.Equal(new object[] { "Speed", "Y=factor*x+offset", "* 2 + 5", 0, "" }, rows[0].Select(v => v is IconComboBoxItem item ? item.Text : v));
            Assert.Equal(new object[] { "Torque", "Y=factor*x+offset", "* 0.5 + 0", 0, "" }, rows[1].Select(v => v is IconComboBoxItem item ? item.Text : v));
            // The last row, for a new conversion, has an empty name.
            Assert.Equal("", rows[2][0]);
         }
      }
   }
}
