/*
 * Creates ladder bodies and services through the component manager, which is pointed at the test
 * assembly's folder before any component is created. These tests cover archiving, PLCopen XML
 * import, refactoring by cross references, find and replace, comparison and network diff. Bodies
 * are made by the host factory, given a mocked owner, and filled through SetModels. The second
 * class checks code generation: a mocked builder renders every expression as text and records each
 * assignment, so the generated power-flow logic can be compared as strings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Moq;
using PELTELOR.ELREVIA.LadderObject;
using PELTELOR.ELREVIA.LadderObjectAP;
using PELTELOR.ELREVIA.LadderObjectAP.Compare;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.PLCopenXML;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.VarDeclObject;
using Xunit;

namespace LadderObject.Tests
{
   public class LadderObjectTests
   {
      /// <summary>
      /// The component type ids for the factory, importer, comparer and diff that the component
      /// manager creates.
      /// </summary>
      private static readonly Guid FactoryTypeGuid = new Guid("{9CB75521-CC3E-44E6-A4F7-E66D155FADA2}");
      private static readonly Guid BodyImporterTypeGuid = new Guid("{073E57DA-C372-415F-8AE5-15CCF131EA0D}");
      private static readonly Guid ComparerTypeGuid = new Guid("{178268F2-D1B6-473F-AD83-5431D6B9B50B}");
      private static readonly Guid DiffTypeGuid = new Guid("{65B7BF63-7832-49A4-9007-3970EE3751F4}");

      /// <summary>
      /// Runs before the class is first used, so the component manager has its folders set before
      /// any Create call.
      /// </summary>
      static LadderObjectTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(LadderObjectTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>
      /// The cast throws InvalidCastException if the created component does not implement T.
      /// </summary>
      private static T Create<T>(Guid typeGuid) => (T)ComponentManager.Singleton.CreateInstance(typeGuid);

      /// <summary>A body of the host's factory holding the networks, owned by a POU of the test.</summary>
      private static LadderImplementationObject Body(params Network[] networks)
      {
         var body = (LadderImplementationObject)Create<IImplementationObjectFactory>(FactoryTypeGuid).Create();
         // Each body gets its own owner with project handle 0 and a new object id.
         body.OwnerObject = Mock.Of<IObject>(o => o.MetaObject.ProjectHandle == 0 && o.MetaObject.ObjectGuid == Guid.NewGuid());
         // With no networks given, the factory's own default model is kept, which the first test
         // shows to be one empty network.
         if (networks.Length > 0)
         {
            body.SetModels(new LadderDataModel(networks), null);
         }
         return body;
      }

      private static Network Net(params ILadderElement[] elements) => new Network("", "", "", "", false, new Sequence(elements));

      private static Operand Op(string expression, string comment = "") => new Operand(expression, comment, Modifier.None);

      [Fact]
      public void TheHostCreatesABodyWithOneEmptyNetworkThatItsArchiveReadsBack()
      {
         LadderImplementationObject body = Body();
         var copy = new LadderImplementationObject();

         // Only the ModelJson value is copied, and it is enough to rebuild the network with the
         // same Id.
         copy.SetSerializableValue("ModelJson", body.GetSerializableValue("ModelJson"));

         Network network = Assert.Single(body.DataModel.Networks);
         Assert.Empty(network.Sequence.Elements);
         Assert.Equal(network.Id, Assert.Single(copy.DataModel.Networks).Id);
      }

      [Fact]
      public void AnImportedNetworkReachesTheBodyWithItsBranchOfOneSequenceNormalized()
      {
         var document = new XmlDocument();
         // The closed branch holds a single sequence, so the import flattens it: its contact ends
         // up directly at index 0 of the network's sequence.
         document.LoadXml("<LD><network title='Start' label='L1'><sequence><parallelClosed><sequence><contact><operand expression='xStart'/></contact></sequence></parallelClosed>"
            + "<coil><operand expression='xMotor' modifier='Set'/></coil></sequence></network></LD>");

         var body = (ILadderImplementationObject)Create<IPLCopenXMLBodyImporter>(BodyImporterTypeGuid).ImportBody(document.DocumentElement, null, null);

         Network network = Assert.Single(body.DataModel.Networks);
         Assert.Equal(new[] { "Start", "L1" }, new[] { network.Title, network.Label });
         Assert.Equal("xStart", Assert.IsType<Contact>(network.Sequence.Elements[0]).Operand.Expression);
         // The modifier attribute "Set" is parsed into the enum value.
         Assert.Equal(Modifier.Set, Assert.IsType<Coil>(network.Sequence.Elements[1]).Operand.Modifier);
      }

      [Fact]
      public void AVariableAddedByRefactoringBecomesAnInputOfTheBlocksThatCallIt()
      {
         var block = new Block("FB_Motor", Op("fbMotor"), CallType.FB, new[] { new Input(new Pin("IN1", Modifier.None), Sequence.Single(new InVariable(Op("a")))) }, new Output[0]);
         LadderImplementationObject body = Body(Net(new Contact(Op("x")), block));
         // The block's position id is the position that the mocked cross-reference node reports.
         long nPosition = body.IdentificationModel.GetPositionId(block);
         // The new input variable is added densely to calls, with TRUE as its default parameter
         // value.
         var operation = Mock.Of<IRefactoringAddVariableOperation>(o => o.Name == "xNew" && o.DefaultParameterValue == "TRUE"
            && o.CallParameterMode == AddCallParameterMode.Dense && o.VariableDeclaration.Scope == VarDeclarationScope.Input);
         var node = Mock.Of<ICrossReferenceNode>(n => n.Position == nPosition);
         var references = new Mock<ICrossRefCollection>();
         // The lambda returns a fresh enumerator each time, so the collection can be enumerated
         // more than once.
         references.Setup(c => c.GetEnumerator()).Returns(() => new List<ICrossReferenceNode> { node }.GetEnumerator());
         references.Setup(c => c.GetOperationFor(node)).Returns(operation);
         references.Setup(c => c[node]).Returns(operation);
         // Splitting by position maps the block's position back to this same collection.
         references.Setup(c => c.SplitByPositionId()).Returns(() => new Dictionary<long, ICrossRefCollection> { { nPosition, references.Object } });

         Assert.True(body.Supports(typeof(IRefactoringAddVariableOperation)));
         Assert.True(body.Perform(null, references.Object));

         Block changed = Assert.IsType<Block>(body.DataModel.Networks[0].Sequence.Elements[1]);
         // The new input is appended after IN1, and its sequence holds an input variable with the
         // default TRUE.
         Assert.Equal(new[] { "IN1", "xNew" }, changed.Inputs.Select(i => i.Pin.Name));
         Assert.Equal("TRUE", ((InVariable)changed.Inputs[1].Sequence.Elements[0]).Operand.Expression);
      }

      [Fact]
      public void RenamingAVariableInABlocksInstanceExpressionRenamesOnlyItsReference()
      {
         var block = new Block("FB_Axis", Op("fbAxis[i]"), CallType.FB, new Input[0], new Output[0]);
         LadderImplementationObject body = Body(Net(new Contact(Op("x")), block));
         // The node points at offset 7 with length 1 in "fbAxis[i]", which is the index "i"; the
         // "i" inside "fbAxis" is outside that range and stays unchanged.
         long nPosition = body.IdentificationModel.GetPositionId(block.Instance);
         var operation = Mock.Of<IRefactoringRenameOperation>(o => o.OldName == "i" && o.NewName == "nAxis");
         var node = new Mock<ICrossReferenceNode>();
         node.Setup(n => n.Position).Returns(nPosition);
         node.Setup(n => n.PositionOffset).Returns((short)7);
         node.Setup(n => n.Length).Returns((short)1);
         var references = new Mock<ICrossRefCollection>();
         references.Setup(c => c.GetEnumerator()).Returns(() => new List<ICrossReferenceNode> { node.Object }.GetEnumerator());
         references.Setup(c => c.GetOperationFor(node.Object)).Returns(operation);
         references.Setup(c => c[node.Object]).Returns(operation);
         references.Setup(c => c.SplitByPositionId()).Returns(() => new Dictionary<long, ICrossRefCollection> { { nPosition, references.Object } });

         Assert.True(body.Perform(null, references.Object));

         Assert.Equal("fbAxis[nAxis]", Assert.IsType<Block>(body.DataModel.Networks[0].Sequence.Elements[1]).Instance.Expression);
      }

      [Fact]
      public void FindFindsAnOperandAndReplaceChangesItInTheBody()
      {
         LadderImplementationObject body = Body(Net(new Contact(Op("xStart", "go")), new Coil(Op("xMotor"))));

         SearchableTextBlock found = body.GetSearchableTextBlocks().Single(b => b.Text == "xStart");
         // Position ids address characters, so +1 skips the "x" and the 5 characters "Start"
         // become "Stop".
         body.Replace(found.PositionIds[0] + 1, 5, "Stop");

         long nPosition = found.PositionIds[0];
         int nLength = 0;
         // A length of 0 is passed in, and the call sets it to the length of the returned text, 5.
         Assert.Equal("xStop", body.GetContentString(ref nPosition, ref nLength, false));
         Assert.Equal(5, nLength);
         Assert.Equal("Network 1 / Contact 'xStop'", body.GetPositionText(found.PositionIds[0]));
         // Operand comments are searchable text blocks too.
         Assert.Contains(body.GetSearchableTextBlocks(), b => b.Text == "go");
      }

      [Fact]
      public void AReplacementBeyondTheTextIsRefusedAndTheBodyStays()
      {
         LadderImplementationObject body = Body(Net(new Contact(Op("xStart"))));
         LadderDataModel before = body.DataModel;
         long nPosition = body.GetSearchableTextBlocks().Single().PositionIds[0];

         // Offset 4 plus 5 characters runs past the 6 characters of "xStart", so the replacement
         // throws.
         Assert.Throws<ArgumentOutOfRangeException>(() => body.Replace(nPosition + 4, 5, "Stop"));
         // After the refused replacement, the body still holds the very same model instance.
         Assert.Same(before, body.DataModel);
      }

      [Fact]
      public void BodiesThatDifferOnlyInCommentsAreEqualWhenCommentsAreIgnored()
      {
         var comparer = Create<IEmbeddedObjectComparer>(ComparerTypeGuid);
         LadderImplementationObject left = Body(Net(new Contact(Op("x", "one"))));
         LadderImplementationObject right = Body(Net(new Contact(Op("x", "two"))));

         Assert.True(comparer.AcceptsObjectType(typeof(LadderImplementationObject)));
         // Only the fourth argument differs between the two calls; with it set to true, the
         // differing comments do not make the bodies unequal.
         Assert.True(comparer.CheckEquality(left, right, false, true, false));
         Assert.False(comparer.CheckEquality(left, right, false, false, false));
      }

      [Fact]
      public void TheDiffPairsEqualNetworksAndMarksTheOneOnlyTheRightHas()
      {
         var diff = Create<ILadderImplementationObjectDiff>(DiffTypeGuid);
         Network shared = Net(new Coil(Op("a")));
         // Both bodies share the first network, and only the right body has a second network.
         diff.Initialize(Body(shared), Body(shared, Net(new Coil(Op("b")))), new CompareOptions(false, false, false), false);

         diff.Calculate();

         Assert.Equal(2, diff.VirtualItemsCount);
         // The network that only the right body has is marked Deleted by this diff.
         Assert.Equal(new[] { LadderDiffState.Equal, LadderDiffState.Deleted }, new[] { diff.GetDiffState(0), diff.GetDiffState(1) });
         Assert.Equal(1, diff.Deletions);
         // That row has no item on the left side.
         Assert.Null(diff.GetVirtualLeftItem(1));
      }
   }

   public class LadderLanguageModelTests
   {
      static LadderLanguageModelTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(LadderLanguageModelTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>
      /// The mock's ToString returns the given text, so expressions built from it compose as
      /// strings.
      /// </summary>
      private static T Text<T>(string stText) where T : class, IExpression
      {
         var expression = new Mock<T>();
         expression.Setup(e => e.ToString()).Returns(stText);
         return expression.Object;
      }

      private static IExpression Text(string stText) => Text<IExpression>(stText);

      /// <summary>A builder that writes each expression as text, and each assignment as "target := value".</summary>
      private static ILanguageModelBuilder6 TextBuilder(List<string> assignments)
      {
         var builder = new Mock<ILanguageModelBuilder6>();
         // A variable expression renders as its bare name.
         builder.Setup(b => b.CreateVariableExpression(null, It.IsAny<string>())).Returns((ISourcePosition p, string name) => Text<IVariableExpression>(name));
         builder.Setup(b => b.CreateOperatorExpression(null, It.IsAny<Operator>(), It.IsAny<IExpression>(), It.IsAny<IExpression>()))
            .Returns((ISourcePosition p, Operator op, IExpression l, IExpression r) => Text("(" + l + (op == Operator.And ? " AND " : op == Operator.Or ? " OR " : " ? ") + r + ")"));
         // NOT has its own single-operand overload, so it needs a separate setup.
         builder.Setup(b => b.CreateOperatorExpression(null, Operator.Not, It.IsAny<IExpression>())).Returns((ISourcePosition p, Operator op, IExpression e) => Text("NOT " + e));
         // Each assignment is recorded as "target := value" at the moment it is created.
         builder.Setup(b => b.CreateAssignmentStatement(null, It.IsAny<IExpression>(), It.IsAny<IExpression>()))
            .Callback((ISourcePosition p, IExpression l, IExpression r) => assignments.Add(l + " := " + r)).Returns(Mock.Of<IExpressionStatement>());
         // The sequence statement returns a mock so that the snippet comes back non-null.
         builder.Setup(b => b.CreateSequenceStatement(null, It.IsAny<IEnumerable<IStatement>>())).Returns(Mock.Of<ISequenceStatement2>());
         return builder.Object;
      }

      [Fact]
      public void TheBodyAssignsThePowerFlowOfContactsInSeriesAndBranchesToEachCoil()
      {
         var body = new LadderImplementationObject();
         Operand Op(string stExpression, Modifier modifier = Modifier.None) => new Operand(stExpression, "", modifier);
         var branches = new ParallelClosed(new[] { Sequence.Single(new Contact(Op("b"))), Sequence.Single(new Contact(Op("c", Modifier.Negated))) });
         var outputs = new ParallelOpen(new[] { Sequence.Single(new Coil(Op("q"))), Sequence.Single(new Coil(Op("r", Modifier.Reset))) });
         body.SetModels(new LadderDataModel(new[] { new Network("", "", "", "", false, new Sequence(new ILadderElement[] { new Contact(Op("a")), branches, outputs })) }), null);
         var assignments = new List<string>();

         Assert.NotNull(((IStructuredLanguageModelSnippetProvider)body).GetStructuredImplementationSnippet(TextBuilder(assignments)));

         // The power flow is a, then b or negated c, which gives q := (a AND (b OR NOT c)).
         // Because r carries the Reset modifier, it keeps its value only while that flow is false:
         // r := (r AND NOT flow).
         Assert.Equal(new[] { "q := (a AND (b OR NOT c))", "r := (r AND NOT (a AND (b OR NOT c)))" }, assignments);
      }

      [Fact]
      public void ABuilderOfAnOlderVersionIsRefused()
      {
         var body = new LadderImplementationObject();

         // A builder that implements only the older builder interface, not ILanguageModelBuilder6,
         // makes the call throw ArgumentException.
         Assert.Throws<ArgumentException>(() => body.GetStructuredImplementationSnippet(Mock.Of<ILanguageModelBuilder3>()));
      }
   }
}
