using System;
using System.Diagnostics;

namespace PELTELOR.ElreVia.Utilities
{
   /// <summary>
   /// A simple debug view for the LStack<T> collection type.
   /// </summary>
   internal sealed class LStackDebugView<T>
   {
      /// <summary>
      /// The debugger shows this view in place of the stack; the stack is held by reference, so
      /// each expansion reflects its current contents.
      /// </summary>
      private LStack<T> _stack;

      /// <summary>
      /// Initializes a new instance of the LStackDebugView class.
      /// </summary>
      /// <exception cref="ArgumentNullException">
      /// The <paramref name="stack" /> parameter is null (Nothing in Visual Basic).
      /// </exception>
      public LStackDebugView(LStack<T> stack)
      {
         if (stack == null)
         {
            throw new ArgumentNullException("stack");
         }

         _stack = stack;
      }

      /// <summary>
      /// Returns a snapshot of the underlying LStack's elements.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
      public T[] Items
      {
         // RootHidden lists the array elements directly under the stack node; a fresh array is
         // built on every evaluation.
         get { return _stack.ToArray(); }
      }
   }
}
