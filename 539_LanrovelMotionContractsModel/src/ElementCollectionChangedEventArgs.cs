/*
 * Carries a change to a collection of measure systems. The action and element go to the base
 * CollectionChangeEventArgs, and this class also keeps the element typed as IMeasureSystem along
 * with its MeasureSystemKind.
 */
using System.ComponentModel;

namespace Lanrovel.Motion.Contracts.Model
{
	public class ElementCollectionChangedEventArgs : CollectionChangeEventArgs
	{
		public ElementCollectionChangedEventArgs(System.ComponentModel.CollectionChangeAction action, MeasureSystemKind kind, IMeasureSystem changedElement) : base(action, changedElement)
		{
			this.Kind = kind;
			// This holds the same object as the base Element, kept here so callers get
			// IMeasureSystem without a cast.
			this.ChangedElement = changedElement;
		}

		private IMeasureSystem changedElement;
		public IMeasureSystem ChangedElement
		{
			get { return changedElement; }
			private set { changedElement = value; }
		}

		private MeasureSystemKind kind;
		public MeasureSystemKind Kind
		{
			get { return kind; }
			private set { kind = value; }
		}
	}
}
