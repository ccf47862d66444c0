/*
 * Collects every visited CFC item that satisfies a predicate into a result list, in traversal
 * order. The implementation object itself is never tested, because its hook is not overridden.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Utilities;

namespace AlleTro.ACD
{
	internal class CollectItemsVisitor : AbstractCFCItemVisitor
	{
		private Predicate<ICFCItem> _predicate;
		/// <summary>
		/// Grows across Accept calls on the same visitor, so a fresh visitor is needed for each
		/// separate search.
		/// </summary>
		private LList<ICFCItem> _result = new LList<ICFCItem>();

		internal CollectItemsVisitor(Predicate<ICFCItem> predicate)
		{
			if (predicate == null)
				throw new ArgumentNullException("predicate");
			_predicate = predicate;
		}

		internal IEnumerable<ICFCItem> Result
		{
			get { return _result; }
		}

		protected override void DoAction(ICFCConnection item)
		{
			DoAction((ICFCItem)item);
		}

		/// <summary>
		/// Returning true keeps descending, so items nested below a matching element are still
		/// tested.
		/// </summary>
		protected override bool DoAction(ICFCElement item)
		{
			DoAction((ICFCItem)item);
			return true;
		}

		protected override void DoAction(ICFCParameter item)
		{
			DoAction((ICFCItem)item);
		}

		protected override void DoAction(ICFCPin item)
		{
			DoAction((ICFCItem)item);
		}

		protected override void DoAction(ICFCText item)
		{
			DoAction((ICFCItem)item);
		}

		protected override bool DoAction(ICFCPage item)
		{
			DoAction((ICFCItem)item);
			return true;
		}

		/// <summary>
		/// Every overridden hook funnels into this single predicate test.
		/// </summary>
		private void DoAction(ICFCItem item)
		{
			if (_predicate(item))
			{
				_result.Add(item);
			}
		}
	}
}
