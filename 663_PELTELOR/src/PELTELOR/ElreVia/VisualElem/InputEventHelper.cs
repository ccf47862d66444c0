/*
 * Builds the input part of a property-view tree for a visual element: one read-only node per
 * available input event, each with child nodes for the actions already configured for it.
 * CreateInstance returns the private InputEventHelperImpl, which loads the element type's
 * available events from the visual element repository and maps event names to method names.
 * AddPropertyViewNodes walks the events, threading a running index of configured events into each
 * action's InputActionData, and records each added node in the two caller-supplied hashtables.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElemRepository;
using System.Xml;
using System.Linq;
using PELTELOR.ElreVia.VisualPaintCommands;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Name, localized category and localized description of one available input event; category
	/// and description may be null.
	/// </summary>
	internal class InputEventInfo
	{
		private string _name;
		private string _categories;
		private string _desc;

		internal InputEventInfo(string name, string categories, string desc)
		{
			_name = name;
			_categories = categories;
			_desc = desc;
		}

		internal string Name
		{
			get { return _name; }
		}

		internal string Categories
		{
			get { return _categories; }
		}

		internal string Description
		{
			get { return _desc; }
		}
	}

	internal abstract class InputEventHelper
	{
		private GenericVisualElem _elem;

		public static InputEventHelper CreateInstance(GenericVisualElem usingElem)
		{
			return new InputEventHelperImpl(usingElem);
		}

		public abstract IEnumerable<InputEventInfo> AvailableEvents { get; }

		public void AddPropertyViewNodes(IPropertyViewNode nodeRoot, IEnumerable<InputEventInfo> events, Hashtable htObj2PropertyViewNode, Hashtable htPropertyViewItem2TypeNodeId, bool forDiff)
		{
			if (htObj2PropertyViewNode == null)
				throw new ArgumentNullException("htObj2PropertyViewNode");
			if (nodeRoot == null)
				throw new ArgumentNullException("nodeRoot");
			if (events == null)
				throw new ArgumentNullException("events");

			// Stays false unless the editor context has a project handle other than -1 and the
			// owning object exists in that project.
			bool isIntegratedVisuActive = false;
			var projectHandle = _elem.ProjectHandleFromEditorContext;
			if (projectHandle != -1 && APEnvironment.ObjectMgr.ExistsObject(projectHandle, _elem.OwningObjectGuid))
			{
				isIntegratedVisuActive = Utilities.IsIntegratedVisuActive(projectHandle, Utilities.GetApplicationGuid(projectHandle, _elem.OwningObjectGuid));
			}

			// nEvent counts only events with at least one configured action. Example: events A
			// with two actions, B with none and C with one give A's actions event index 0 (action
			// indexes 0 and 1), B nothing, and C's action event index 1.
			int nEvent = 0;
			foreach (InputEventInfo inputEventInfo in events)
			{
				nEvent = AddPropertyViewNodeInputEvent(nodeRoot, htObj2PropertyViewNode, htPropertyViewItem2TypeNodeId, inputEventInfo, isIntegratedVisuActive, nEvent, forDiff);
			}
		}

		/// <summary>
		/// Creates the event node, fills its item with an InputEditorData for the event, adds it
		/// under nodeRoot with one child per configured action, and returns nEvent, raised by one
		/// when the event has actions.
		/// </summary>
		private int AddPropertyViewNodeInputEvent(IPropertyViewNode nodeRoot, Hashtable htObj2PropertyViewNode, Hashtable htPropertyViewItem2TypeNodeId, InputEventInfo eventInfo, bool isIntegratedVisuActive, int nEvent, bool forDiff)
		{
			// node
			IPropertyViewNode node;
			IPropertyViewItem item;
			PropertyViewFactoryHelp.CreateNodeAndItem(out node, out item);

			System.Diagnostics.Debug.Assert(node != null);
			System.Diagnostics.Debug.Assert(item != null);

			// set Id if possible
			if (node is IPropertyViewNode3)
				((IPropertyViewNode3)node).SetId(eventInfo.Name);

			if (node is IPropertyViewNode4 pvnode4)
				pvnode4.AdditionalFlag |= (int)PropertyViewNodeAdditionalFlag.ShowFirstColumnBold;

			// item
			item.Name = eventInfo.Name;
			item.Access = PropertyViewAccess.ReadOnly;

			// Events without a localized category go to "Input|Standard"; an event that already
			// has actions is moved to the configured-actions category below, which its action
			// children then inherit.
			if (eventInfo.Categories != null)
				item.Category = eventInfo.Categories;
			else
				item.Category = "Input|Standard";

			item.Description = eventInfo.Description != null ? eventInfo.Description : string.Empty;
			item.EditorGuid = TreeTableViewInputConfigurationWrapper.Guid;
			item.EditorFactory = new GenericEditorFactory();

			InputEditorData inputEd = new InputEditorData();
			inputEd.elem = _elem;
			inputEd.configurationEvent = eventInfo.Name;
			// Looked up by event name or by its method name; an unknown event gives an empty
			// array, never null, so the Length check below holds.
			inputEd.selectedActions = GetActionsByEvent(eventInfo.Name);

			item.DataObject = inputEd;
			item.Tag = PropertyViewItemTag.InputData;

			if (inputEd.selectedActions.Length > 0)
				item.Category = CategoryUtils.ConfiguredInputActionsCategory;

			// add item to node
			node.Item = item; // must be set here

			// set name of node
			if ((node is IGenericInterfaceExtensionProvider) && ((IGenericInterfaceExtensionProvider)node).IsFunctionAvailable("SetId"))
			{
				// The identifier is sent as an Input element holding a Value element with the
				// event name.
				XmlDocument xmlConfig = new XmlDocument();
				xmlConfig.AppendChild(xmlConfig.CreateElement("Input"));

				xmlConfig.DocumentElement.AppendChild(xmlConfig.CreateElement("Value"));
				xmlConfig.DocumentElement["Value"].InnerText = item.Name;

				((IGenericInterfaceExtensionProvider)node).CallFunction("SetId", xmlConfig);
			}

			// CO-62407: hide if integrated visu is checked and there are no input actions configured for OnValueChanged
			if (!forDiff && eventInfo.Name == "OnValueChanged" && isIntegratedVisuActive && !inputEd.selectedActions.Any())
				return nEvent;

			// A node hidden by the check above has already returned, so it is in neither the tree
			// nor either hashtable; with forDiff every event reaches this point.
			nodeRoot.AppendChild(node); // first append to the tree, node must get parent node
			node.ParentNode = nodeRoot;

			// Event nodes are keyed by event name and action nodes by their IInputAction object;
			// both tables also map each item to its node.
			htObj2PropertyViewNode[eventInfo.Name] = node;
			htPropertyViewItem2TypeNodeId[node.Item] = node;
			int nIndex = 0;
			bool hasConfigs = false;
			foreach (IInputAction inputAction in inputEd.selectedActions)
			{
				InputActionData actionData = new InputActionData(inputAction, _elem, _elem.ProjectHandleFromEditorContext, nEvent, nIndex);
				AddPropertyViewNode(node, inputAction, htObj2PropertyViewNode, htPropertyViewItem2TypeNodeId, actionData);
				nIndex++;
				hasConfigs = true;
			}
			if (hasConfigs)
				nEvent++;
			return nEvent;
		}

		protected InputEventHelper(GenericVisualElem elem)
		{
			if (elem == null)
				throw new ArgumentNullException ("elem");
			_elem = elem;
		}

		public abstract string MethodFromEvent(string stEvent);

		/// <summary>
		/// Builds one read-only child node for a configured action with the action editor and
		/// renderer; its category is copied from the parent item, so the parent's Item must already
		/// be set.
		/// </summary>
		private void AddPropertyViewNode(IPropertyViewNode nodeRoot, IInputAction action, Hashtable htObj2PropertyViewNode, Hashtable htPropertyViewItem2TypeNodeId, InputActionData data)
		{
			if (htObj2PropertyViewNode == null)
				throw new ArgumentNullException("htObj2PropertyViewNode");
			if (nodeRoot == null)
				throw new ArgumentNullException("nodeRoot");
			if (action == null)
				throw new ArgumentNullException("action");
			if (data == null)
				throw new ArgumentNullException("data");

			// node
			IPropertyViewNode node;
			IPropertyViewItem item;
			PropertyViewFactoryHelp.CreateNodeAndItem(out node, out item);

			System.Diagnostics.Debug.Assert(node != null);
			System.Diagnostics.Debug.Assert(item != null);

			// set Id if possibe
			if (node is IPropertyViewNode3)
				((IPropertyViewNode3)node).SetId(GenericInputActionTreeTableViewEditor.GetActionName(action));

			// item
			item.Name = GenericInputActionTreeTableViewEditor.GetActionName(action);
			item.Description = GenericInputActionTreeTableViewEditor.GetActionDescription(action);
			item.Access = PropertyViewAccess.ReadOnly;
			item.Category = nodeRoot.Item.Category;
			item.EditorGuid = GenericInputActionTreeTableViewEditor.Guid;
			item.EditorFactory = new GenericInputActionEditorFactory();
			item.RendererGuid = GenericInputActionTreeTableViewRenderer.Guid;
			item.RendererFactory = new GenericInputActionRendererFactory();

			item.DataObject = data;
			item.Tag = PropertyViewItemTag.InputActionData;

			node.Item = item; // must be set here
			
			// set name of node
			if ((node is IGenericInterfaceExtensionProvider) && ((IGenericInterfaceExtensionProvider)node).IsFunctionAvailable("SetId"))
			{
				XmlDocument xmlConfig = new XmlDocument();
				xmlConfig.AppendChild(xmlConfig.CreateElement("Input"));

				xmlConfig.DocumentElement.AppendChild(xmlConfig.CreateElement("Value"));
				// Action nodes send their description, not their name, as the identifier value.
				xmlConfig.DocumentElement["Value"].InnerText = item.Description;

				((IGenericInterfaceExtensionProvider)node).CallFunction("SetId", xmlConfig);
			}

			nodeRoot.AppendChild(node); // first append, then restrict and derestrict, node must get parent node
			node.ParentNode = nodeRoot;

			htObj2PropertyViewNode[action] = node;
			htPropertyViewItem2TypeNodeId[node.Item] = node;
		}

		/// <summary>
		/// Returns the actions of the first configured input event whose event name equals stEvent,
		/// or whose method name equals the method mapped to stEvent, both ignoring case.
		/// </summary>
		private IInputAction[] GetActionsByEvent(string stEvent)
		{
			foreach (IInputEvent inputEvent in _elem.InputConfiguration.InputEvents)
			{
				if (string.Compare(stEvent, inputEvent.EventName, StringComparison.OrdinalIgnoreCase) == 0)
					return inputEvent.Actions;

				string method = MethodFromEvent(stEvent);
				if (string.Compare(inputEvent.MethodName, method, StringComparison.OrdinalIgnoreCase) == 0)
					return inputEvent.Actions;
			}
			return new IInputAction[0];
		}

		private class InputEventHelperImpl: InputEventHelper
		{
			/// <summary>
			/// Keys ignore case, so MethodFromEvent finds an event whatever its letter case; Add
			/// throws if two available events differ only by case.
			/// </summary>
			private Dictionary<string, IAvailableInputEvent> _events = new Dictionary<string, IAvailableInputEvent>(StringComparer.OrdinalIgnoreCase);

			internal InputEventHelperImpl(GenericVisualElem elem): base(elem)
			{
				// If no element is installed for the type name, no events are loaded and
				// AvailableEvents is empty.
				var vei = (IVisualElementIdentification2)APEnvironment.VisualElementRepository.FindInstalledElement(elem.TypeName);
				if (vei != null)
				{
					IAvailableInputEvent[] events = vei.AvailableInputEvents;
					if (events != null)
					{
						foreach (IAvailableInputEvent ie in events)
							_events.Add(ie.EventName, ie);
					}
				}
			}

			public override IEnumerable<InputEventInfo> AvailableEvents
			{
				get
				{
					// A new list is built on each read; events lacking the newer interfaces get a
					// null category and description, which AddPropertyViewNodeInputEvent replaces
					// with defaults.
					List<InputEventInfo> retList = new List<InputEventInfo>();
					foreach (IAvailableInputEvent ie in _events.Values)
					{
						// get locaized category
						var vei2 = ie as IAvailableInputEvent2;
						var cat = vei2 != null ? vei2.LocalizedCategory : null;

						// get localized description
						var ieLoc = ie as IAvailableInputEvent3;
						var desc = ieLoc != null ? ieLoc.LocalizedDescription : null;
						retList.Add(new InputEventInfo(ie.EventName, cat, desc));
					}

					// sort result by name of input event
					retList.Sort(delegate(InputEventInfo left, InputEventInfo right)
					{
						return left.Name.CompareTo(right.Name);
					});

					return retList;
				}
			}

			/// <summary>
			/// Returns null for names that are not among the available events.
			/// </summary>
			public override string MethodFromEvent(string stEvent)
			{
				IAvailableInputEvent ie;
				if (_events.TryGetValue(stEvent, out ie))
					return ie.MethodName;
				return null;
			}
		}
	}
}
