/*
 * Builds the list of searchable text blocks used by the cross reference from the network items
 * passed in during a traversal. Each Process call tests the item against four kinds in a fixed
 * order (operand, network, box, IL statement) and appends one or more SearchableTextBlock entries
 * for the first kind that matches. Snippets also reach Process, because the inherited
 * ProcessSnippet forwards to it, and the inherited Finished stays false, so the traversal is never
 * stopped early. Result hands out everything collected so far.
 */
#region USING


using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

using PELTELOR.ElreVia.SafetyEditor.Controls;
using PELTELOR.ElreVia.SafetyEditor.DialogFramework;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.LogicObject;
using PELTELOR.ElreVia.CompilerTargetUtilities;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.I18n;

using PELTELOR.ElreVia.Safety.LibraryObject;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.Safety.NWLImplementation;

#endregion

namespace PELTELOR.ElreVia.Safety.NWLImplementation
{
    /// <summary>
    /// An instance of IItemProcessor that can be passed to <see cref="M:GetItems(IList&lt;ILibObject&gt;,ISafetyLib,IItemProcessor)" />.
    /// 
    /// The class collectes data for the use in the cross reference.
    /// </summary>
    internal class NWLTextItemCollector : AbstractItemProcessor
    {
        /// <summary>
        /// Blocks accumulate across all Process calls in the order items are visited and are never
        /// cleared, so one instance serves exactly one traversal.
        /// </summary>
        private LList<SearchableTextBlock> _textBlocks = new LList<SearchableTextBlock>();

        public NWLTextItemCollector()
        {
        }

        [SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Parameters called be accepted also as null pointers" )]
        public override void Process(INWLItem inwlItem)
        {
            // Null items are skipped without adding a block.
            if (inwlItem == null)
            {
                return;
            }

            // The order of the type tests matters: each branch returns, so an item that is an
            // operand never reaches the network, box or IL checks, and an item matching none of
            // them adds nothing.
            IOperand operand = inwlItem as IOperand;
            if (operand != null)
            {
                // An operand without expression text yields no block.
                if( operand.OperandExpr != null )
                {
                    SearchableTextBlock txb = new SearchableTextBlock();
                    // Each block has a single position, built from the item id with 0 as the
                    // second value, and a text offset of 0, so search hits are located relative to
                    // the start of Text.
                    txb.PositionIds = new long[]{NWLElementPosition.Combine(inwlItem.Id, 0L)};
                    txb.PositionOffsets = new int[]{0};
                    txb.Text = operand.OperandExpr;
                    _textBlocks.Add(txb);
                }
                return;
            }

            INetwork network = inwlItem as INetwork;
            if (network != null)
            {
                // Create a text block from the title of the network.
                if( OptionsHelper.ShowNetworkTitle )
                {
                    // The title block is added only when the option to show network titles is on.
                    SearchableTextBlock txb;
                    txb = new SearchableTextBlock();
                    txb.PositionIds = new long[] {NWLElementPosition.Combine(inwlItem.Id, 17592186044416L)};
                    txb.PositionOffsets = new int[] {0};
                    txb.Text = network.Title;
                    _textBlocks.Add(txb);
                }

                // Create a text block from the comment of the network.
                if( OptionsHelper.ShowNetworkComment )
                {
                    // The comment block depends on its own option, independent of the title
                    // option.
                    SearchableTextBlock txb;
                    txb = new SearchableTextBlock();
                    txb.PositionIds = new long[] {NWLElementPosition.Combine(inwlItem.Id, 123145302310912L)};
                    txb.PositionOffsets = new int[] {0};
                    txb.Text = network.Comment;
                    _textBlocks.Add(txb);
                }

                // The label block is added unconditionally and uses a second value different from
                // those of the title and the comment blocks.
                SearchableTextBlock txb2;
                txb2 = new SearchableTextBlock();
                txb2.PositionIds = new long[] { NWLElementPosition.Combine(inwlItem.Id, 35184372088832L) };
                txb2.PositionOffsets = new int[] { 0 };
                txb2.Text = network.Label;
                _textBlocks.Add(txb2);

                return;
            }
            IBoxTreeBox ibtb = inwlItem as IBoxTreeBox;
            if (ibtb != null)
            {
                // Create a text block from the box type of the box.
                SearchableTextBlock txb;
                
                // A box contributes only its box type text.
                txb = new SearchableTextBlock();
                txb.PositionIds = new long[] {NWLElementPosition.Combine(inwlItem.Id, 0L)};
                txb.PositionOffsets = new int[] {0};
                txb.Text = ibtb.BoxType;
                _textBlocks.Add(txb);
                return;
            }
            IILStatement ilStatement = inwlItem as IILStatement;
            if(ilStatement != null)
            {
                SearchableTextBlock txb;
                txb = new SearchableTextBlock();
                txb.PositionIds = new long[] {NWLElementPosition.Combine(inwlItem.Id, 0L)};
                txb.PositionOffsets = new int[] {0};
                // An IL statement contributes only its operator text.
                txb.Text = ilStatement.Operator;
                _textBlocks.Add(txb);
            }
        }

        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public SearchableTextBlock[] Result
        {
            get 
            {
                // Can be read at any point and returns the blocks in the order they were added.
                return _textBlocks.ToArray();
            }
        }
    }
}
