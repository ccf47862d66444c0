/*
 * Item processor that gathers the searchable text of visited items as blocks. Each block pairs its
 * text with position ids and offsets that map a match back to an item field or to a line.
 * Operands, networks, boxes, IL statements and ST snippets contribute blocks, and option switches
 * decide whether operand comments and network titles and comments are included. Result holds the
 * blocks in the order the items were processed.
 */
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.NWLObject
{
  //==============================================================

  internal class NWLTextItemCollector : AbstractItemProcessor
  {
    //------------------------------------------------------------

    #region Private Variables

    private LList<SearchableTextBlock> _textBlocks = new LList<SearchableTextBlock>();

    #endregion

    //------------------------------------------------------------

    #region NWLItemVisitor

    public override void Process(INWLItem inwlItem)
    {
      if (inwlItem == null) return;

      // operand
      var op = inwlItem as IOperand;

      if (op != null)
      {
        if (OptionsHelper.ShowOperandComment)
        {
          var textBlock = new SearchableTextBlock();
          // Each block of this kind has one position id, built from the item id and a field
          // selector, at offset 0, so a match anywhere in the text maps to that field.
          textBlock.PositionIds = new[] { NWLElementPosition.Combine(inwlItem.Id, 123145302310912L) };  // Operand.Comment
          textBlock.PositionOffsets = new[] { 0 };
          // The block is added even when the comment text is null or empty.
          textBlock.Text = op.Comment;
          _textBlocks.Add(textBlock);
        }

        if (op.OperandExpr != null)
        {
          var textBlock = new SearchableTextBlock();
          textBlock.PositionIds = new[] { NWLElementPosition.Combine(inwlItem.Id, 0L) };    // Operand.OperandExpr
          textBlock.PositionOffsets = new[] { 0 };
          textBlock.Text = op.OperandExpr;
          _textBlocks.Add(textBlock);
        }

        // Operands return here, so an operand never reaches the box, IL statement or snippet
        // checks below.
        return;
      }

      // network
      var nw = inwlItem as INetwork;

      if (nw != null)
      {
        if (OptionsHelper.ShowNetworkTitle)
        {
          var textBlock = new SearchableTextBlock();
          textBlock.PositionIds = new[] { NWLElementPosition.Combine(inwlItem.Id, 17592186044416L) };        // Network.Title
          textBlock.PositionOffsets = new[] { 0 };
          textBlock.Text = nw.Title;
          _textBlocks.Add(textBlock);
        }

        if (OptionsHelper.ShowNetworkComment)
        {
          var textBlock = new SearchableTextBlock();
          textBlock.PositionIds = new[] { NWLElementPosition.Combine(inwlItem.Id, 123145302310912L) };       // Network.Comment
          textBlock.PositionOffsets = new[] { 0 };
          textBlock.Text = nw.Comment;
          _textBlocks.Add(textBlock);
        }

        // always show network label
        var label = new SearchableTextBlock();
        label.PositionIds = new[] { NWLElementPosition.Combine(inwlItem.Id, 35184372088832L) };           // Network.Label
        label.PositionOffsets = new[] { 0 };
        label.Text = nw.Label;
        _textBlocks.Add(label);

        return;
      }

      // box
      var box = inwlItem as IBoxTreeBox;

      if (box != null)
      {
        // Boxes and IL statements exclude each other, but neither branch returns, so an item that
        // is also an ST snippet gets a second block.
        var textBlock = new SearchableTextBlock();
        textBlock.PositionIds = new[] { NWLElementPosition.Combine(inwlItem.Id, 0L) };        // IBoxTreeBox.BoxType
        textBlock.PositionOffsets = new[] { 0 };
        textBlock.Text = box.BoxType;
        _textBlocks.Add(textBlock);
      }
      else
      {
        // il-operator
        var ilStatement = inwlItem as IILStatement;

        if (ilStatement != null)
        {
          var textBlock = new SearchableTextBlock();
          textBlock.PositionIds = new[] { NWLElementPosition.Combine(inwlItem.Id, 0L) };        // IILStatement.Operator
          textBlock.PositionOffsets = new[] { 0 };
          textBlock.Text = ilStatement.Operator;
          _textBlocks.Add(textBlock);
        }
      }

      // st expression
      if (inwlItem is ISTSnippet snippet)
      {
        var textDocument = snippet.Snippet.TextDocument;
        var nCount = textDocument.LineCount;
        // A snippet becomes a single block holding the whole document text and one position per
        // line. A three-line document gives three line ids and three line start offsets, so a
        // match can be traced back to its line.
        var searchableTextBlock = new SearchableTextBlock
        {
          Text = textDocument.Text,
          PositionIds = new long[nCount],
          PositionOffsets = new int[nCount]
        };

        for (var i = 0; i < nCount; i++)
        {
          searchableTextBlock.PositionIds[i] = textDocument.GetLineId(i);
          searchableTextBlock.PositionOffsets[i] = textDocument.GetLineStartOffset(i);
        }

        _textBlocks.Add(searchableTextBlock);
      }
    }

    #endregion

    //------------------------------------------------------------

    #region Public Properties

    [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays", Justification = "Required by interface")]
    public SearchableTextBlock[] Result => _textBlocks.ToArray();

    #endregion
  }
}
