/*
 * Tree table model for the OPC UA information model view. AssignTableModel creates it, attaches it
 * to a view and sizes the four columns. Fill groups the top-level types of one model into category
 * root nodes, each holding name-sorted AdressSpaceNode children. FindNode searches those two
 * levels, and Clear removes every root. Sorting uses InformationModelComparer for the chosen
 * column and direction.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using Opc.Ua;
using ELREVIA.OpcUaDataModel.UI.Presenter;
using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;
using ELREVIA.OpcUaDataModel.Infrastructure;

namespace ELREVIA.OpcUaDataModel.UI.Model.UaInformationModel
{
	/// <summary>
	/// This class specializes the SortableTreeTableModel, providing the behivour that sets the model for
	/// the plc opc information model tree view.
	/// </summary>
	internal class InformationModelTreeTableModel : SortableTreeTableModel
	{
		/// <summary>
		/// One slot per SortedViewCategoryRoots value, rebuilt on every Fill. A slot whose Nodes is
		/// null is skipped.
		/// </summary>
		private ViewCategoryDescriptor[] _rootCategories;
		private ColumnWidthAdjuster _columnWidthAdjuster;
		
		/// <summary>
		/// The model is assigned to the view before SetTreeTableView runs, which then sizes the
		/// columns of that view.
		/// </summary>
		internal static void AssignTableModel(TreeTableView ttv)
		{
			var model = new InformationModelTreeTableModel();
			ttv.Model = model;
			model.SetTreeTableView(ttv);
		}

		internal InformationModelTreeTableModel()
		{
			// The four columns are Name, Type, Reference type and Modelling rule. Only the Type
			// column passes true as the last argument, and it uses the display-name editor instead
			// of a text box.
			UnderlyingModel.AddColumn(Strings.TreeTableObjectType_NameCol, HorizontalAlignment.Left, AddressSpaceNodeDisplayNameRenderer.RendererInstance, TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(Strings.TreeTableObjectType_TypeCol, HorizontalAlignment.Left, MultiLinkLabelTreeTableViewRenderer.Renderer, AddressSpaceNodeDisplayNameRenderer.EditorInstance, true);
			UnderlyingModel.AddColumn(Strings.TreeTableObjectType_ReferenceTypeCol, HorizontalAlignment.Left, MultiLinkLabelTreeTableViewRenderer.Renderer, TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(Strings.TreeTableObjectType_ModellingRuleCol, HorizontalAlignment.Left, MultiLinkLabelTreeTableViewRenderer.Renderer, TextBoxTreeTableViewEditor.TextBox, false);
		}

		internal override void SetTreeTableView(TreeTableView ttv)
		{
			base.SetTreeTableView(ttv);
			// Percent widths per column in column order; together they cover 90 of 100.
			int[] ColumnPct = {35, 25, 15, 15};
			_columnWidthAdjuster = new ColumnWidthAdjuster(ttv, ColumnPct);
			_columnWidthAdjuster.SetColumnsWidths();
		}

		private void SetupRootCategories(InformationModel model, OpcUaInformationModelRepository.IOpcUaInformationModelIdentification modelId)
		{
			// The array length comes from CategoryCount, which is 4.
			_rootCategories = new ViewCategoryDescriptor[(int)SortedViewCategoryRoots.CategoryCount];

			_rootCategories[(int)SortedViewCategoryRoots.DataTypes] = new ViewCategoryDescriptor
			{
				CategoryName = Strings.TypeData,
				Nodes = model.AllTopLevelTypes(modelId, NodeClass.DataType)
			};
			_rootCategories[(int)SortedViewCategoryRoots.VariableTypes] = new ViewCategoryDescriptor
			{

				CategoryName = Strings.TypeVariableType,
				Nodes = model.AllTopLevelTypes(modelId, NodeClass.VariableType)
			};
			
			IEnumerable<AddressSpaceNode> objectTypes = model.AllTopLevelTypes(modelId, NodeClass.ObjectType);
			// With alarms and events supported, object types are split: types that NodeTypeService
			// reports as events go to Events, and the rest go to ObjectTypes. Otherwise the Events
			// slot keeps its default with null Nodes.
			if(SupportedFeatures.Instance.AlarmsAndEvents)
			{
				_rootCategories[(int)SortedViewCategoryRoots.Events] = new ViewCategoryDescriptor
				{

					CategoryName = Strings.TypeEvent,
					Nodes = from asn in objectTypes where NodeTypeService.Instance.IsEvent(model, asn) select asn
				};
				// The event query is deferred, so Except enumerates it again when ObjectTypes is
				// read.
				_rootCategories[(int)SortedViewCategoryRoots.ObjectTypes] = new ViewCategoryDescriptor
				{

					CategoryName = Strings.TypeObject,
					Nodes = objectTypes.Except(_rootCategories[(int)SortedViewCategoryRoots.Events].Nodes)
				};
			}
			else
			{
				_rootCategories[(int)SortedViewCategoryRoots.ObjectTypes] = new ViewCategoryDescriptor
				{

					CategoryName = Strings.TypeObject,
					Nodes = objectTypes
				};
			}

		}


		/// <summary>
		/// Adds root nodes without clearing earlier ones, so Clear is needed first to avoid
		/// duplicate categories. Roots appear in enum order: objects, data types, variable types,
		/// events.
		/// </summary>
		internal void Fill(InformationModel model, OpcUaInformationModelRepository.IOpcUaInformationModelIdentification modelId, OpcUADataModelPresenter presenter)
		{
			SetupRootCategories(model, modelId);

			foreach(var category in _rootCategories)
			{
				var nodes = category.Nodes;
				// Skips unused slots, such as Events when alarms and events are not supported.
				if(nodes != null)
				{
					var childNodes = new List<AdressSpaceNode>();
					var typeNode = new TypeNode(category.CategoryName);

					foreach(AddressSpaceNode diagramNode in nodes)
					{

						var node = new AdressSpaceNode(presenter, typeNode)
						{
							Name = diagramNode.DisplayName,
							Type = NodeTypeService.Instance.TypeTextForToplevelNode(model, diagramNode),
							InformationModel = model,
							Node = diagramNode,
							NodeForExpansion = NodeExpansionService.Instance.NodeForExpansion(model, diagramNode),
							IsPlaceholder = diagramNode.IsPlaceholder,
						};
						childNodes.Add(node);
					}
					// A category without any types gets no root node. Children are added after
					// sorting, so they appear in AdressSpaceNodeComparer order.
					if (0 < childNodes.Count)
					{
						childNodes.Sort(AdressSpaceNodeComparer.Instance);
						foreach(var childNode in childNodes)
						{
							typeNode.AddChild(childNode);
						}
						UnderlyingModel.AddRootNode(typeNode);
					}
				}
			}
		}

		internal void Clear()
		{
			UnderlyingModel.ClearRootNodes();
		}
		
		/// <summary>
		/// Looks only at direct children of each category root, not deeper descendants. Returns the
		/// first node whose wrapped NodeId equals nodeId, or null when none matches.
		/// </summary>
		internal AdressSpaceNode FindNode(NodeId nodeId)
		{
			int types = Sentinel.ChildCount;
			var found = false;
			AdressSpaceNode match = null;
			
			for(int typex = 0; !found && typex < types; ++typex)
			{
				var typeNode = Sentinel.GetChild(typex);
				var count = typeNode.ChildCount;
				// The index advances only on a miss, so a hit ends both loops with match still
				// set.
				for(int index = 0; !found && index < count;)
				{
					match = typeNode.GetChild(index) as AdressSpaceNode;
					if(match != null)
					{
						found = match.Node.NodeId.Equals(nodeId);
					}
					if(!found)
					{
						match = null;
						++index;
					}
				}
			}
			return match;
		}

		/// <summary>
		/// Builds a fresh comparer for each sort request, using the requested column and direction.
		/// </summary>
		protected override IComparer CreateComparer(int nColumn, bool bAscending)
		{
			return new InformationModelComparer(nColumn, bAscending);
		}


		/// <summary>
		/// Pairs a category caption with the top-level types listed under it. Nodes may be a
		/// deferred query.
		/// </summary>
		internal struct ViewCategoryDescriptor
		{
			internal string CategoryName;
			internal IEnumerable<AddressSpaceNode> Nodes;
		}

		/// <summary>
		/// The member order sets each category's array slot and therefore the order of roots in the
		/// tree. CategoryCount must stay last, because it sizes the array.
		/// </summary>
		internal enum SortedViewCategoryRoots
		{
			ObjectTypes,
			DataTypes,
			VariableTypes,
			Events,
			CategoryCount
		}
	}
}
