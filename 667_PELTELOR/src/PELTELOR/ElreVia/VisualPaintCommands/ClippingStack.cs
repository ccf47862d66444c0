/*
 * Keeps a last-in-first-out stack of clipping regions: Push saves a clone, so later changes to the
 * caller's region leave the saved one intact, and Pop on an empty stack returns a new infinite
 * region, which means no clipping.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
    class ClippingStack
    {
        #region Methods

        public void Push( Region reg )
        {
            if( reg == null )
                throw new ArgumentNullException( "reg" );

            _innerStack.Push( (Region) reg.Clone() );
        }

        public Region Pop()
        {
            if( _innerStack.Count == 0 )
            {
                Region result = new Region();
                result.MakeInfinite();
                return result;
            }

            return _innerStack.Pop();
        }

        #endregion

        #region Fields

        private Stack<Region> _innerStack = new Stack<Region>();

        #endregion
    }
}
