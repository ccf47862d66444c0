/*
 * Runs the ladder object library's layout, editing and editor services on one small network built
 * by Model: a contact, a closed branch of two contacts, and a coil. An IdentificationModel is
 * built from each data model first, and every path used in the checks comes from it. LayoutService
 * turns the model into a tree of layout elements whose children are enumerated; the tests check
 * that tree's geometry, hit testing and lookup by path. ModificationService returns each edit as a
 * function to call, or null when the edit is refused. Navigation, ordering of a compound selection
 * and monitored expressions are also checked.
 */
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ELREVIA.LadderObject;
using PELTELOR.ELREVIA.LadderObject.Identification;
using PELTELOR.ELREVIA.LadderObject.Layout;
using PELTELOR.ELREVIA.LadderObject.Layout.Elements;
using PELTELOR.ELREVIA.LadderObject.Layout.Options;
using PELTELOR.ELREVIA.LadderObject.Layout.Parameter;
using PELTELOR.ELREVIA.LadderObject.Layout.RenderingAttributes;
using PELTELOR.ELREVIA.LadderObject.LanguageModel;
using PELTELOR.ELREVIA.LadderObject.Modification;
using Xunit;

namespace LadderObject.Tests
{
   /// <summary>The ladder object library's layout, editing and editor services, as the ladder editor (587) calls them.</summary>
   public class LadderLayoutTests
   {
      /// <summary>
      /// Builds an operand with an empty comment and no modifier.
      /// </summary>
      private static Operand Op(string expression) => new Operand(expression, string.Empty, Modifier.None);

      private static Contact C(string expression) => new Contact(Op(expression));

      /// <summary>bStart, then bA or bB in a closed branch, then the coil bMotor.</summary>
      private static LadderDataModel Model(out Contact start, out ParallelClosed branch, out Coil motor)
      {
         start = C("bStart");
         branch = new ParallelClosed(new[] { Sequence.Single(C("bA")), Sequence.Single(C("bB")) });
         motor = new Coil(Op("bMotor"));
         return new LadderDataModel(new[] { new Network("Drive", string.Empty, string.Empty, string.Empty, false, new Sequence(new ILadderElement[] { start, branch, motor })) });
      }

      /// <summary>
      /// A layout element enumerates its own children, and the cast makes that enumeration
      /// available as an array.
      /// </summary>
      private static ILayoutElementBase[] Children(ILayoutElementBase element) => ((IEnumerable<ILayoutElementBase>)element).ToArray();

      [Fact]
      public void ANetworkIsLaidOutBetweenItsRailsWithItsElementsOnOneLineAndItsBranchesOneBelowTheOther()
      {
         LadderDataModel model = Model(out Contact start, out ParallelClosed branch, out Coil motor);
         var identification = new IdentificationModel(model);
         var service = new LayoutService();
         // This is the first layout, so no previous model or previous layout root is passed.
         ILayoutElementBase root = service.GetLayout(model, identification, null, null, new LayoutOptions(), null, "e1", null);

         ILayoutElementBase network = Assert.Single(Children(root));
         Assert.Equal(identification.GetPath(model.Networks[0]), network.Path);
         // The network's top-level sequence is the child whose element path has exactly one step;
         // the null check skips children that carry no path.
         ILayoutElementBase sequence = Children(network).Single(e => e.Path != null && e.Path.ElementPath.Length == 1);
         // The power rails are identified only by their Glyph rendering attribute.
         ILayoutElementBase[] rails = Children(network).Where(e => e.RenderingAttributes.ContainsKey(GraphicalElement.Glyph) && (Glyph)e.RenderingAttributes[GraphicalElement.Glyph] == Glyph.PowerRail).ToArray();
         Assert.Equal(2, rails.Length);
         // The left rail ends exactly where the sequence begins, and the right rail starts exactly
         // where the sequence ends.
         Assert.Equal(sequence.X, rails[0].X + rails[0].Width);
         Assert.Equal(rails[1].X, sequence.X + sequence.Width);

         // Side by side, each element where the one before ends, their connection lines on one height.
         ILayoutElementBase[] elements = Children(sequence);
         Assert.Equal(new[] { start, (object)branch, motor }.Select(o => identification.GetPath(o)), elements.Select(e => e.Path));
         Assert.Equal(elements[0].X + elements[0].Width, elements[1].X);
         Assert.Equal(elements[1].X + elements[1].Width, elements[2].X);
         // Y + LeftAxis is the height of an element's connection line, and all three elements must
         // share a single value.
         Assert.Single(elements.Select(e => e.Y + e.LeftAxis).Distinct());

         var connection = Assert.IsAssignableFrom<IConnectionElement>(elements[1]);
         Assert.Equal(2, connection.Leaves.Length);
         // The second branch starts at or below the bottom edge of the first, so the two branches
         // never overlap.
         Assert.True(connection.Leaves[1].Y >= connection.Leaves[0].Y + connection.Leaves[0].Height);
         // The joining part has one left socket for each branch.
         Assert.Equal(2, connection.Root.LeftSocketOffsets.Length);
         // The joining part lies to the right of both branches' right edges.
         Assert.True(connection.Root.X >= connection.Leaves.Max(l => l.X + l.Width));

         // A network the next model keeps unchanged keeps its layout.
         Assert.Same(network, Children(service.GetLayout(model, identification, null, new LayoutOptions(), model, root, null, "e1")).Single());
      }

      [Fact]
      public void APointFindsTheInnermostElementFirstAndAPathFindsItsElementAtItsAbsolutePosition()
      {
         LadderDataModel model = Model(out Contact start, out _, out _);
         var identification = new IdentificationModel(model);
         var service = new LayoutService();
         ILayoutElementBase root = service.GetLayout(model, identification, null, null, new LayoutOptions(), null, "e1", null);
         // The Self part addresses the contact's glyph, not the whole element or its Operand part.
         ILadderPath glyphPath = identification.GetPath(start).WithPart(LadderPathPart.Self);

         // With descendants off, the lookup returns only the elements of the contact itself;
         // positions receives each found element's absolute origin.
         ILayoutElementBase[] ofContact = service.Find(root, new[] { glyphPath }, false, out IDictionary<ILayoutElementBase, FloatPair> positions).ToArray();
         ILayoutElementBase glyph = Assert.Single(ofContact, e => e.Path.Equals(glyphPath));
         // Every element found belongs to the contact: its path without a part is the contact's
         // path.
         Assert.All(ofContact, e => Assert.Equal(identification.GetPath(start), e.Path.WithoutPart()));
         FloatPair at = positions[glyph];
         // The hit test aims at the glyph's centre; results run from the innermost element
         // outward, ending at the root, and absX and absY give the first element's absolute
         // origin.
         ILayoutElementBase[] found = service.FindAbsolute(root, at.X + glyph.Width / 2, at.Y + glyph.Height / 2, out float absX, out float absY).ToArray();
         Assert.Same(glyph, found[0]);
         Assert.Equal(identification.GetPath(start), found[1].Path);
         Assert.Same(root, found.Last());
         Assert.Equal(at.X, absX);
         Assert.Equal(at.Y, absY);
         // A point 10 units to the right of the whole layout hits nothing.
         Assert.Empty(service.Find(root, root.Width + 10, 0));

         // With its descendants, the network's path finds the contact's glyph too.
         Assert.Contains(glyph, service.Find(root, new[] { identification.GetPath(model.Networks[0]) }, true, out _));
      }

      [Fact]
      public void EditsChangeTheModelWhereTheyApplyAndAreRefusedWhereNot()
      {
         LadderDataModel model = Model(out Contact start, out ParallelClosed branch, out Coil motor);
         var identification = new IdentificationModel(model);
         var service = new ModificationService();
         // Builds an editor state whose selection is the path of one element of the unchanged
         // model.
         EditorState At(object selected) => new EditorState(model, identification, null, new[] { identification.GetPath(selected) }, null);

         // The returned function performs the edit; the new contact is placed directly after the
         // selected one.
         ModificationResult inserted = service.Insert(new ILadderElement[] { C("bNew") }, At(start))();
         Assert.Equal(new[] { "bStart", "bNew" }, inserted.DataModel.Networks[0].Sequence.Elements.Take(2).Select(e => ((Contact)e).Operand.Expression));

         ModificationResult deleted = service.Delete(At(motor))();
         Assert.Equal(2, deleted.DataModel.Networks[0].Sequence.Elements.Length);
         // With no selection there is nothing to delete, so the service returns null instead of a
         // function.
         Assert.Null(service.Delete(new EditorState(model, identification, null, null, null)));

         ModificationResult negated = service.ExecuteCommand(ModificationCommand.Negator, At(start))();
         Assert.Equal(Modifier.Negated, ((Contact)negated.DataModel.Networks[0].Sequence.Elements[0]).Operand.Modifier);
         // Storage set applies to coils only, so it is refused on a contact and applied to the
         // coil.
         Assert.Null(service.ExecuteCommand(ModificationCommand.StorageSet, At(start)));
         ModificationResult set = service.ExecuteCommand(ModificationCommand.StorageSet, At(motor))();
         Assert.Equal(Modifier.Set, ((Coil)set.DataModel.Networks[0].Sequence.Elements[2]).Operand.Modifier);

         ILadderPath operand = identification.GetPath(start).WithPart(LadderPathPart.Operand);
         // On the operand "bStart", this replaces 5 characters from index 1 ("Start") with "Run",
         // giving "bRun".
         ModificationResult renamed = service.ChangeText(1, 5, "Run", new EditorState(model, identification, null, null, operand))();
         Assert.Equal("bRun", ((Contact)renamed.DataModel.Networks[0].Sequence.Elements[0]).Operand.Expression);
         // Index 4 plus length 9 reaches past the 6 characters of "bStart", so the change is
         // refused.
         Assert.Null(service.ChangeText(4, 9, "x", new EditorState(model, identification, null, null, operand)));
         // All edits return new models; the original model and its contact are left as they were.
         Assert.Same(model, At(start).DataModel);
         Assert.Equal("bStart", start.Operand.Expression);
      }

      [Fact]
      public void TheEditorsServicesNavigateOrderTheSelectionAndNameTheMonitoredExpressions()
      {
         LadderDataModel model = Model(out Contact start, out ParallelClosed branch, out Coil motor);
         var identification = new IdentificationModel(model);
         var layout = new LayoutService();

         // Moving forward from the first contact reaches the branch, and changed reports that the
         // position moved.
         ILadderPath next = layout.GetPathOfNextNavigationElement(identification, new NavigationParams { CurrentPath = identification.GetPath(start), NavDirection = NavigationDirection.Forward }, out _, out bool changed, out bool end);
         Assert.Equal(identification.GetPath(branch), next);
         Assert.True(changed);
         // Moving forward from the last element returns null and sets end.
         Assert.Null(layout.GetPathOfNextNavigationElement(identification, new NavigationParams { CurrentPath = identification.GetPath(motor), NavDirection = NavigationDirection.Forward }, out _, out _, out end));
         Assert.True(end);

         Contact inner = (Contact)branch.Branches[1].Elements[0];
         // The input is shuffled and includes a contact inside the selected branch; the result is
         // in sequence order and leaves that inner contact out.
         ILadderElement[] ordered = new CompoundSelectionDataService().CreateOrderedCompoundElements(new ILadderElement[] { motor, inner, start, branch }, identification, model.Networks[0].Id);
         Assert.Equal(new ILadderElement[] { start, branch, motor }, ordered);

         IDictionary<ILadderPath, string> expressions = new MonitoringExpressionService().GetExpressions(model.Networks[0], identification, null);
         Assert.Equal("bB", expressions[identification.GetPath(inner)]);
         // One expression for each of the four operands: bStart, bA, bB and bMotor.
         Assert.Equal(4, expressions.Count);
      }
   }
}
