/*
 * Builds an instance path expression step by step, so the top of the stack always holds the full
 * path so far. Each push wraps the current top in a member, dereference or index access. Two
 * stacks move in lockstep through Push and Pop: one holds the expressions and the other a flag
 * saying whether the next variable push should repeat the top instead of appending a member
 * access. Pop and Peek return LazyDuplicateExpression wrappers, so callers copy an expression only
 * when they read it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Core.Parser;
using PELTELOR.ElreVia.Core.Reference;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ObjectStorage;
using System.Collections;


using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DocExport;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
	#region internal helpers
  [DebuggerDisplay("InstancePathStack: {Empty ? \"Empty!\" : Peek().ToString()}")]
	internal class InstancePathStack
	{
    private Stack<IExpression> _exprStack = new Stack<IExpression>();

    /// <summary>
    /// Kept at the same depth as _exprStack; only PushIndexAccess can push true, through
    /// PushArrayAccessIgnoreInner or by carrying a flag over in PushIndexAccessForceOverWriteLast.
    /// </summary>
    private Stack<bool> _ignoreVarStack = new Stack<bool>();


    private LanguageModelHelper _lmHelp;



    internal InstancePathStack(IExpression expr, LanguageModelHelper lmHelp)
    {
      Debug.Assert(expr != null, "expr != null");
      Debug.Assert(lmHelp != null, "lmHelp != null");

      Push(expr, false);
      _lmHelp = lmHelp;
    }

    internal void PushVariable(string varName)
    {
      Debug.Assert(!String.IsNullOrEmpty(varName), "!String.IsNullOrEmpty(varName)");

      // With an empty stack the path restarts from the bare variable; this check must come first
      // because IgnoreVar peeks and Stack.Peek throws when empty.
      if (_exprStack.Count == 0)
      {
        Push(_lmHelp.CreateVarExpr(varName), false);
      }
      else if (IgnoreVar)
      {
        Push(PeekExpression(), false);
      }
      else
      {
        Push(_lmHelp.Builder.CreateCompoAccessExpression(null, PeekExpression(), _lmHelp.CreateVarExpr(varName)), false);
      }
    }

    /// <summary>
    /// Ignores the stack top and its flag, appending the member to the given path instead.
    /// </summary>
    internal void PushVariable(string varName, IExpression instancePath)
    {
      Push(_lmHelp.Builder.CreateCompoAccessExpression(null, instancePath, _lmHelp.CreateVarExpr(varName)), false);
    }

    internal void PushDeref()
    {
      Debug.Assert(_exprStack.Count > 0, "_exprStack.Count > 0");

      Push(_lmHelp.Builder.CreateDeRefAccessExpression(null, PeekExpression()), false);
    }

    /// <summary>
    /// Needs at least two entries. Replaces the top with an index access on the entry beneath it,
    /// keeps the replaced entry's flag, then pushes that result again unflagged; for example, [a,
    /// a.b] with index i becomes [a, a[i], a[i]].
    /// </summary>
    internal void PushIndexAccessForceOverWriteLast(IExpression index)
    {
      bool ignoreVarOfLast = IgnoreVar;
      Pop();
      PushIndexAccess(index, ignoreVarOfLast);
      Push(PeekExpression(), false);
    }
    
    internal void PushArrayAccessIgnoreInner(IExpression index)
    {
      PushIndexAccess(index, true);
    }

    private void PushIndexAccess(IExpression index, bool ignoreNext)
    {
      Debug.Assert(index != null, "index != null");
      Debug.Assert(_exprStack.Count > 0, "_exprStack.Count > 0");

      Push(_lmHelp.Builder.CreateIndexAccessExpression(null, PeekExpression(), index), ignoreNext);
    }

    internal LazyDuplicateExpression Pop()
    {
      Debug.Assert(_exprStack.Count > 0, "_exprStack.Count > 0");

      _ignoreVarStack.Pop();
      return new LazyDuplicateExpression(_exprStack.Pop(), _lmHelp);
    }

    internal LazyDuplicateExpression Peek()
    {
      return new LazyDuplicateExpression(PeekExpression(), _lmHelp);
    }

    /// <summary>
    /// Builds the member access on the current top without pushing it.
    /// </summary>
    internal IExpression CombinedVariableAccess(string var)
    {
      Debug.Assert(_exprStack.Count > 0, "_exprStack.Count > 0");
      Debug.Assert(var != null, "var != null");

      return (_lmHelp.Builder.CreateCompoAccessExpression(null, PeekExpression(), _lmHelp.CreateVarExpr(var)));
    }

    private IExpression PeekExpression()
    {
      Debug.Assert(_exprStack.Count > 0, "_exprStack.Count > 0");

      return (_exprStack.Peek());
    }

    internal bool Empty
    {
      get
      {
        return _exprStack.Count == 0;
      }
    }

    internal int Count
    {
      get
      {
        return _exprStack.Count;
      }
    }

    private bool IgnoreVar
    {
      get
      {
        return _ignoreVarStack.Peek();
      }
    }

    private void Push(IExpression expr, bool ignoreNext)
    {
      _exprStack.Push(expr);
      _ignoreVarStack.Push(ignoreNext);
    }
	}

	#endregion

}
