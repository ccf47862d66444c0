/*
 * Builds fresh ladder elements for an item type dropped from the toolbox, with "???" as the
 * placeholder name of every new operand, jump, and block. GetNewLadderElementForTBItem returns a
 * one-element array for each handled type and an empty array otherwise.
 * GetNewNetworkElementFromToolbox builds networks separately.
 */
using PELTELOR.ELREVIA.LadderObject;
using PELTELOR.ELREVIA.LadderObjectAP;
using System.Linq;

namespace PELTELOR.ELREVIA.LadderEditor.Editing.Toolbox
{
  // Holds the default  toolbox items that can be dropped.
  internal static class DefaultToolboxElements
  {
    /// <summary>
    /// ItemType.Network has no case here and falls through to the empty-array default, as does
    /// ItemType.None.
    /// </summary>
    internal static LadderObject.ILadderElement[] GetNewLadderElementForTBItem(ItemType tbi)
    {
      switch (tbi)
      {
        case ItemType.Contact:
          Contact contact = new Contact(new Operand("???", null, Modifier.None));
          return new LadderObject.ILadderElement[] { contact };

        case ItemType.Coil:
          Coil col = new Coil(new Operand("???", null, Modifier.None));
          return new LadderObject.ILadderElement[] { col };

        case ItemType.Block:
          // language extension setting
          if (OptionsHelper.InsertBlocksWithEnEno)
          {
            // With EN/ENO the block gets three inputs: an EN pin with an empty sequence and two
            // unnamed pins each holding a placeholder operand. It gets two outputs: ENO with no
            // variable and an unnamed output holding Operand.Void. Both trailing flags are true.
            Block block = new Block("???", null, CallType.Function, new Input[]     // default call type: Function
              {
                new Input(new Pin("EN", Modifier.None), Sequence.Void),
                new Input(new Pin("", Modifier.None), Sequence.Single(new InVariable(new Operand("???", null, Modifier.None)))),
                new Input(new Pin("", Modifier.None), Sequence.Single(new InVariable(new Operand("???", null, Modifier.None))))
              },
              new Output[]
              {
                new Output(new Pin("ENO", Modifier.None), null),
                new Output(new Pin("", Modifier.None), new OutVariable(Operand.Void))
              }, true, true);
            return new LadderObject.ILadderElement[] { block };
          }
          else
          {
            // Without EN/ENO the block gets an unnamed first input with an empty sequence and one
            // input with a placeholder operand. It gets a single unnamed output with no variable,
            // and both trailing flags are false.
            Block block = new Block("???", null, CallType.Function, new Input[]     // default call type: Function
              {
                new Input(new Pin("", Modifier.None), Sequence.Void),
                new Input(new Pin("", Modifier.None), Sequence.Single(new InVariable(new Operand("???", null, Modifier.None)))),
              },
              new Output[]
              {
                new Output(new Pin("", Modifier.None), null)
              }, false, false);
            return new LadderObject.ILadderElement[] { block };
          }
        case ItemType.Jump:
          Jump jump = new Jump("???", false);
          return new LadderObject.ILadderElement[] { jump };

        case ItemType.Return:
          Return ret = new Return(false);
          return new LadderObject.ILadderElement[] { ret };

        case ItemType.InVariable:
          InVariable invariable = new InVariable(new Operand("???", null, Modifier.None));
          return new LadderObject.ILadderElement[] { invariable };

        case ItemType.OutVariable:
          OutVariable outvariable = new OutVariable(new Operand("???", null, Modifier.None));
          return new LadderObject.ILadderElement[] { outvariable };

        case ItemType.StructuredTextBlock:
          // The structured text block starts with empty text and has only EN and ENO pins.
          StructuredTextBlock block2 = new StructuredTextBlock(string.Empty,
            new Input(new Pin("EN", Modifier.None), Sequence.Void),
            new Output(new Pin("ENO", Modifier.None), null));
          return new LadderObject.ILadderElement[] { block2 };

        default:
          return System.Array.Empty<LadderObject.ILadderElement>();
      }
    }

    internal static Network[] GetNewNetworkElementFromToolbox()
    {
      // A network created with all-null arguments, the false flag, and an empty sequence.
      Network nw = new Network(null, null, null, null, false, Sequence.Void);
      return new Network[] { nw };
    }
  }
}
