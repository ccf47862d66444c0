/*
 * Wraps expressions and source positions so copies are made only when they are read.
 * LazyDuplicateExpression returns a fresh duplicate through the helper on every access.
 * LazySourcePosition keeps a base position and a type node id, and builds a position carrying that
 * id each time it is queried.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
  internal class LazyDuplicateExpression
  {
    IExpression _expr;
    LanguageModelHelper _lmHelp;

    internal LazyDuplicateExpression(IExpression expr, LanguageModelHelper lmHelp)
    {
      Debug.Assert(expr != null, "expr != null");
      Debug.Assert(lmHelp != null, "lmHelp != null");
      _expr = expr;
      _lmHelp = lmHelp;
    }

    internal IExpression DuplicatedExpression
    {
      get
      {
        return _lmHelp.Duplicate(_expr);
      }
    }

    internal IExpression DuplicatedExpressionWithSourcePos(ISourcePosition pos)
    {
      IExpression newExpr = DuplicatedExpression;
      
      // A position is attached only when Builder6 exists and pos is not null; otherwise the
      // duplicate is returned without one.
      if (_lmHelp.Builder6 != null && pos != null)
        _lmHelp.Builder6.SetExprementPosition(_lmHelp.Builder.CreateExprementPosition(pos.Position), newExpr);

      return newExpr;
    }
  }

	internal class LazySourcePosition
	{
    VisualSourcePosition _basePos;
    short _nodeId;


    internal LazySourcePosition(VisualSourcePosition pos, ITypeNode node)
    {
      Debug.Assert(pos != null, "pos != null");
      Debug.Assert(node != null, "node != null");

      _basePos = pos; 
      _nodeId = node.IdNumber;
    }

    LazySourcePosition(VisualSourcePosition pos, short nodeId)
    {
      Debug.Assert(pos != null, "pos != null");

      _basePos = pos;
      _nodeId = nodeId;
    }

    /// <summary>
    /// Creates a new instance on each read, with node id 0.
    /// </summary>
    internal static LazySourcePosition EmptyPosition
    {
      get
      {
        return new LazySourcePosition(new VisualSourcePosition(), 0);
      }
    }

    internal long Position
    {
      get
      {
        return ThePosition.Position;
      }
    }

    internal string PositionPragma
    {
      get
      {
        return ThePosition.PositionPragma;
      }
    }

    private VisualSourcePosition ThePosition
    {
      get
      {
        // Cloning leaves the shared base position untouched, so each result carries this node's id
        // without affecting other users of _basePos.
        VisualSourcePosition pos = (VisualSourcePosition)_basePos.Clone();
        pos.TypeNodeId = _nodeId;

        return pos;
      }
    }
  }
}
