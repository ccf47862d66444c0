using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Inputs;
using System.Windows.Forms;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Action factory to create an <see cref="InputOpenDialogAction"/>
	/// </summary>
	[TypeGuid("{35D45270-C5A5-44ff-9FD4-2D336919356A}")]
	public class InputOpenDialogActionFactory : IInputActionFactory2, IInputActionFactoryProvidingDiffGeneric, IOpenDialogInputActionCreator
	{
		#region Fields

		private string _stDialog;
		/// <summary>
		/// Stored as given and passed on unchanged to each created action; null is not replaced
		/// here.
		/// </summary>
		private IEnumerable<KeyValuePair<string, string>> _parameters;
		private IEnumerable<int> _results;
		private bool _bOpenModal;
		private bool _bOpenCentered;
		private string _stPositionX;
		private string _stPositionY;

		#endregion

		#region IInputActionFactory implementation

		/// <summary>
		/// Determines whether this factory is available for a visualization element
		/// </summary>
		/// <param name="elem">The visualization element</param>
		/// <param name="stEvent">The type of event</param>
		/// <returns>A value indicating whether the instantiation of actions is possible for the visualization element</returns>
		public bool IsAvailable(IVisualElem elem, string stEvent)
		{
			return true;
		}

		/// <summary>
		/// The icon (32x32 pixels) of this factory
		/// </summary>
		public Icon LargeIcon
		{
			// The large icon reuses the 16x16 resource, so both icon properties return the same
			// image.
			get { return this.SmallIcon; }
		}

		/// <summary>
		/// Description of this factory
		/// </summary>
		public string Description
		{
			get { return Strings.InputOpenDialog_Description; }
		}

		/// <summary>
		/// Name of this factory
		/// </summary>
		public string Name
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InputOpenDialog_Name"); }
		}

		/// <summary>
		/// Creates user interface controls to manage input events
		/// </summary>
		/// <returns>The control for managing <see cref="InputOpenDialogAction"/>.</returns>
		public Control CreateControl()
		{
			return new InputOpenDialogControl();
		}

		/// <summary>
		/// Creats a new InputOpenDialogAction
		/// </summary>
		/// <returns>
		/// A new InputOpenDialogAction, an empty one if no dialog is set
		/// </returns>
		public IInputAction CreateInputAction()
		{
			// A null or empty dialog name yields a default action, so the other stored settings
			// are dropped rather than attached to an action without a dialog.
			if (!string.IsNullOrEmpty(_stDialog))
				return new InputOpenDialogAction(_stDialog, _parameters, _results, _bOpenModal, _bOpenCentered, _stPositionX, _stPositionY);
			else
				return new InputOpenDialogAction();
		}

		/// <summary>
		/// The icon (16x16 pixels) of this factory
		/// </summary>
		public Icon SmallIcon
		{
			// The resource name must match the embedded manifest name exactly, including namespace
			// and folder; renaming the file or folder breaks the lookup.
			get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualElem.Resources.ExecuteSmall.ico"); }
		}
		#endregion

		#region IInputActionFactory2 implementation

		/// <summary>
		/// Provides category of this factory
		/// </summary>
		public string Category
		{
			get { return string.Empty; }
		}

		/// <summary>
		/// Determines whether an condition is available for a visualization element
		/// </summary>
		/// <param name="elem">The visualization element</param>
		/// <param name="condition">The input action item</param>
		/// <param name="stEvent">The type of event</param>
		/// <returns></returns>
		public bool IsAvailable(IVisualElem elem, InputActionCondition condition, string stEvent)
		{
			return true;
		}

		#endregion

		/// <summary>
		/// Returns the generic type residing in the assembly that is resolved by this factory.
		/// </summary>
		/// <returns>The generic type residing in the assembly that is resolved by this factory.</returns>
		public System.Type GetActionType()
		{
			return typeof(InputOpenDialogAction);
		}

		#region IInputActionFactoryProvidingDiffGeneric implementation

		/// <summary>
		/// Provides diff nodes for this factory.
		/// </summary>
		/// <param name="provider">The caller.</param>
		/// <param name="ctx">The context, all generated <see cref="IDiffGenericNode"/> instances need to be based on.</param>
		/// <param name="action">The action for which diff nodes should be provided. Must be of type <see cref="InputOpenDialogAction"/>.</param>
		/// <returns>An enumeration of <see cref="IDiffGenericNode"/> instances having a parent–child relationship. The implementatio nmust return the parent nodes. Implementations may also return child nodes.</returns>
		/// <exception cref="ArgumentNullException">If <paramref name="provider"/> is <c>null</c>.</exception>
		/// <exception cref="InvalidOperationException">If <paramref name="provider"/> is not of type <see cref="InputActionsDiffSnippetProviderBase"/>.</exception>
		/// <exception cref="ArgumentNullException">If <paramref name="action"/> is <c>null</c>.</exception>
		/// <exception cref="InvalidOperationException">If <paramref name="action"/> is not of type <see cref="InputOpenDialogAction"/>.</exception>
		public IEnumerable<IDiffGenericNode> ProvideDiffNodes(IDiffGenericContentProviderBase provider, IDiffGenericSnippetContext ctx, IInputAction action)
		{
			#region Boilerplate code available for all implementers
			if (provider == null)
				throw new System.ArgumentNullException("provider");
			InputActionsDiffSnippetProviderBase localProvider = provider as InputActionsDiffSnippetProviderBase;
			if (localProvider == null)
				throw new System.InvalidOperationException("Instance of InputActionsDiffSnippetProviderBase necessary");

			// The action must specificly be of type InputOpenDialogAction
			if (action == null)
				throw new System.ArgumentNullException("action");
			InputOpenDialogAction oda = action as InputOpenDialogAction;
			if (oda == null)
				throw new System.InvalidOperationException("Instance of InputOpenDialogAction expected");
			#endregion

			// Server and client should only have one behaviour for both sides, override behaviour on both sides
			InputOpenDialogDiffBehaviourOverride behaviourOverride = new InputOpenDialogDiffBehaviourOverride();

			#region Category node > Dialog Name
			// Nodes are yielded in this order: dialog, parameters, result values, modal, position;
			// the diff view shows them in the order they are enumerated.
			InputActionCategoryNode n0 = new InputActionCategoryNode(localProvider, Strings.Dialog);
			n0.AddChild(new InputOpenDialogDiffNodeDialogName(localProvider, ctx, behaviourOverride, oda.Dialog));
			yield return n0;
			#endregion

			#region Category node > Parameter List
			// The parameter list node is its own node type rather than a category node, and it is
			// yielded even when the action has no parameters.
			InputOpenDialogDiffNodeParameterList n1 = new InputOpenDialogDiffNodeParameterList(localProvider, ctx);
			// Sort by the key
			foreach(KeyValuePair<string, string> kvp in new SortedSet<KeyValuePair<string,string>>(oda.Parameters, new KVPByKeyComparer()))
			{
				n1.AddChild(new InputOpenDialogDiffNodeParameter(localProvider, ctx, behaviourOverride, kvp.Key, kvp.Value));
			}
			yield return n1;
			#endregion

			#region Category node > Result Values
			InputActionCategoryNode n2 = new InputActionCategoryNode(localProvider, Strings.ReturnValues);
			n2.AddChild(new InputOpenDialogDiffNodeResultValues(localProvider, ctx, oda.ResultValues));
			yield return n2;
			#endregion

			#region Category node > Open Modal
			InputActionCategoryNode n3 = new InputActionCategoryNode(localProvider, Strings.DiffOpenModal);
			n3.AddChild(new InputActionSimpleValueAssignmentNode(
				localProvider,
				ctx,
				oda.OpenModal,
				delegate(IInputAction actToModify, object value)
				{
					((InputOpenDialogAction)actToModify).OpenModal = (bool)value;
				}
			));
			yield return n3;
			#endregion

			#region Category node > Open At Position
			// Centered, X and Y are grouped under one category node, and only that parent is
			// yielded; the children are reached through it.
			InputActionCategoryNode n4 = new InputActionCategoryNode(localProvider, Strings.DiffOpenDialogAtPosition);

			#region Subnode > Open Centered
			// Enumeration is lazy, so no node is built until the caller iterates, and the argument
			// checks above also run only then.
			InputActionCategoryNode n4c3i0 = new InputActionCategoryNode(localProvider, Strings.DiffOpenDialogCentered);
			n4c3i0.AddChild(new InputActionSimpleValueAssignmentNode(
				localProvider,
				ctx,
				oda.OpenCentered,
				delegate(IInputAction actToModify, object value)
				{
					((InputOpenDialogAction)actToModify).OpenCentered = (bool)value;
				}
			));
			n4.AddChild(n4c3i0);
			#endregion

			#region Subnode > PositionX
			InputActionCategoryNode n4c2i0 = new InputActionCategoryNode(localProvider, Strings.DiffOpenDialogPositionX);
			n4c2i0.AddChild(new InputActionSimpleValueAssignmentNode(
				localProvider,
				ctx,
				oda.PositionX,
				delegate(IInputAction actToModify, object value)
				{
					((InputOpenDialogAction)actToModify).PositionX = (string)value;
				}
			));
			n4.AddChild(n4c2i0);
			#endregion

			#region Subnode > PositionY
			InputActionCategoryNode n4c0i0 = new InputActionCategoryNode(localProvider, Strings.DiffOpenDialogPositionY);
			n4c0i0.AddChild(new InputActionSimpleValueAssignmentNode(
				localProvider,
				ctx,
				oda.PositionY,
				delegate(IInputAction actToModify, object value)
				{
					((InputOpenDialogAction)actToModify).PositionY = (string)value;
				}
			));
			n4.AddChild(n4c0i0);
			#endregion

			yield return n4;

			#endregion
		}

		/// <summary>
		/// Only a comparer for the Parameter list
		/// </summary>
		private class KVPByKeyComparer : IComparer<KeyValuePair<string,string>>
		{
			/// <summary>
			/// string.Compare here is culture-sensitive and case-sensitive, and null keys sort
			/// before all other keys.
			/// </summary>
			public int Compare(KeyValuePair<string, string> x, KeyValuePair<string, string> y)
			{
				return string.Compare(x.Key, y.Key);
			}
		}

		#endregion

		#region IOpenDialogInputActionCreator

		/// <summary>
		/// Gets/sets the dialog of a new input action.
		/// </summary>
		public string Dialog
		{
			get { return _stDialog; }
			set { _stDialog = value; }
		}

		/// <summary>
		/// Gets/sets the parameters of a new input action.
		/// </summary>
		public IEnumerable<KeyValuePair<string, string>> Parameters
		{
			get { return _parameters; }
			set { _parameters = value; }
		}

		/// <summary>
		/// Gets/sets the result values of a new input action
		/// </summary>
		public IEnumerable<int> Results
		{
			get { return _results; }
			set { _results = value; }
		}

		/// <summary>
		/// Gets/sets the OpenModal flag of a new input action.
		/// </summary>
		public bool OpenModal
		{
			get { return _bOpenModal; }
			set { _bOpenModal = value; }
		}

		/// <summary>
		/// Gets/sets the OpenCentered flag of a new input action.
		/// </summary>
		public bool OpenCentered
		{
			get { return _bOpenCentered; }
			set { _bOpenCentered = value; }
		}

		/// <summary>
		/// Gets/sets the PositionX of a new input action.
		/// </summary>
		public string PositionX
		{
			get { return _stPositionX; }
			set { _stPositionX = value; }
		}
		
		/// <summary>
		/// Gets/sets the PositionY of a new input action.
		/// </summary>
		public string PositionY
		{
			get { return _stPositionY; }
			set { _stPositionY = value; }
		}

		#endregion

	}
}
