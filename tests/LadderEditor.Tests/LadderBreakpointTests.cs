/*
 * Checks that the breakpoint handler resolves a path to any part of a ladder element to that
 * element and its position id. A path that points at no element gives null and position 0.
 */
using System;
using PELTELOR.ELREVIA.LadderEditor.Monitoring;
using PELTELOR.ELREVIA.LadderObject;
using PELTELOR.ELREVIA.LadderObject.Identification;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ELREVIA.LadderObjectAP;
using Xunit;

namespace LadderEditor.Tests
{
   public class LadderBreakpointTests
   {
      [Fact]
      public void EveryPartOfAnElementMapsToTheElementsBreakpointPositionAndAnUnknownPathToNone()
      {
         var contact = new Contact(new Operand("bStart", string.Empty, Modifier.None));
         var coil = new Coil(new Operand("bMotor", string.Empty, Modifier.None));
         var network = new Network(string.Empty, string.Empty, string.Empty, string.Empty, false, new Sequence(new ILadderElement[] { contact, coil }));
         var identModel = new IdentificationModel(new LadderDataModel(new[] { network }));
         // The handler works on the identification model of one network that holds a contact
         // followed by a coil.
         var handler = new BPHandler(default(OnlineState), identModel, new Locus(1, Guid.NewGuid()));

         ILadderPath coilPath = identModel.GetPath(coil);
         // The operand part of the coil's path still resolves to the coil itself.
         Assert.Same(coil, handler.GetEffectiveObjectForBreakpointPath(coilPath.WithPart(LadderPathPart.Operand), out long positionId));
         Assert.Equal(identModel.GetPositionId(coil), positionId);
         Assert.NotEqual(identModel.GetPositionId(contact), positionId);

         // Element index 7 does not exist in a sequence of two elements, so the out value is set
         // to 0.
         Assert.Null(handler.GetEffectiveObjectForBreakpointPath(new LadderPath(network.Id, new[] { 0, 7 }, LadderPathPart.Operand), out positionId));
         Assert.Equal(0, positionId);
         Assert.NotNull(BPHandler.IMAGE_POSSIBLEBP);
      }
   }
}
