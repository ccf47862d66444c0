/*
 * Walks a CFC object tree depth-first, letting subclasses act on each node through overridable
 * DoAction hooks. For the implementation object, elements and pages, DoAction returning false
 * prunes that node's children. DoActionFinal runs after the children and also runs when the node
 * was pruned. Texts, pins, connections and parameters are leaves whose hook returns nothing.
 */
using System;
using PELTELOR.ElreVia.CFCObject;

namespace AlleTro.ACD
{
	internal abstract class AbstractCFCItemVisitor : ICFCItemVisitor2, ICFCItemVisitor
	{
		protected AbstractCFCItemVisitor()
		{
		}

		public void Visit(ICFCImplementationObject impl)
		{
			if (impl == null)
				throw new ArgumentNullException("impl");
			if (DoAction(impl))
			{
				AcceptChildren(impl.Items);
			}
			DoActionFinal(impl);
		}

		/// <summary>
		/// Children are visited in this fixed order: inputs, outputs, texts, parameters, items,
		/// then prepared parameters when the element also implements ICFCElement4.
		/// </summary>
		public void Visit(ICFCElement item)
		{
			if (item == null)
				throw new ArgumentNullException("item");
			if (DoAction(item))
			{
				AcceptChildren(item.Inputs);
				AcceptChildren(item.Outputs);
				AcceptChildren(item.Texts);
				AcceptChildren(item.Parameters);
				AcceptChildren(item.Items);
				ICFCElement4 element4 = item as ICFCElement4;
				if (element4 != null)
				{
					AcceptChildren(element4.PreparedParameters);
				}
			}
			DoActionFinal(item);
		}

		public void Visit(ICFCText item)
		{
			if (item == null)
				throw new ArgumentNullException("item");
			DoAction(item);
		}

		public void Visit(ICFCPin item)
		{
			if (item == null)
				throw new ArgumentNullException("item");
			DoAction(item);
		}

		public void Visit(ICFCConnection item)
		{
			if (item == null)
				throw new ArgumentNullException("item");
			DoAction(item);
		}

		public void Visit(ICFCParameter item)
		{
			if (item == null)
				throw new ArgumentNullException("item");
			DoAction(item);
		}

		/// <summary>
		/// A page descends only into its name and description items.
		/// </summary>
		public void Visit(ICFCPage item)
		{
			if (item == null)
				throw new ArgumentNullException("item");
			if (DoAction(item))
			{
				((ICFCItem)item.Name).Accept(this);
				((ICFCItem)item.Description).Accept(this);
			}
			DoActionFinal(item);
		}

		/// <summary>
		/// The default hooks return true, so a subclass that overrides nothing visits the whole
		/// tree.
		/// </summary>
		protected virtual bool DoAction(ICFCImplementationObject item)
		{
			return true;
		}

		protected virtual void DoActionFinal(ICFCImplementationObject item)
		{
		}

		protected virtual bool DoAction(ICFCElement item)
		{
			return true;
		}

		protected virtual void DoActionFinal(ICFCElement item)
		{
		}

		protected virtual void DoAction(ICFCText item)
		{
		}

		protected virtual void DoAction(ICFCPin item)
		{
		}

		protected virtual void DoAction(ICFCConnection item)
		{
		}

		protected virtual void DoAction(ICFCParameter item)
		{
		}

		protected virtual bool DoAction(ICFCPage item)
		{
			return true;
		}

		protected virtual void DoActionFinal(ICFCPage item)
		{
		}

		/// <summary>
		/// Null child lists are skipped, so nodes without a given list need no special handling.
		/// </summary>
		private void AcceptChildren(ICFCItemList list)
		{
			if (list != null)
			{
				foreach (ICFCItem child in list)
				{
					child.Accept(this);
				}
			}
		}
	}
}
