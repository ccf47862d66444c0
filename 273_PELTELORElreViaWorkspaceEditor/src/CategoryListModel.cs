/*
 * Builds the one-column list of option categories shown in the workspace dialog. Editors from
 * option storage are sorted by name. Editors that report themselves invisible, or that the OEM
 * customization turns off under "Frame", are skipped. Each remaining editor becomes a root node.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;
using System;

namespace PELTELOR.ElreVia.WorkspaceEditor
{
	internal class CategoryListModel : AbstractTreeTableModel
	{
		public CategoryListModel()
		{
			UnderlyingModel.AddColumn(string.Empty, System.Windows.Forms.HorizontalAlignment.Left,
 				IconLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);

			IOptionEditor[] editors = APEnvironment.OptionStorage.GetEditors(0);
			Array.Sort(editors, new OptionEditorComparer());
			foreach(IOptionEditor editor in editors)
			{
				try
				{
					if ((editor is IOptionEditor2) && !((IOptionEditor2)editor).IsVisible())
						continue;

					// The key is keyed by editor type GUID, so a customization turns off one
					// editor type wherever it appears.
					string key = string.Format("DisplayOptionEditor_{0}", TypeGuidAttribute.FromObject(editor).Guid);

					// An editor is hidden only when the value exists and is false. A missing value
					// leaves the editor shown.
					if (APEnvironment.Engine.OEMCustomization.HasValue("Frame", key) && !APEnvironment.Engine.OEMCustomization.GetBoolValue("Frame", key))
						continue;

					CategoryListItem item = new CategoryListItem(editor);
					UnderlyingModel.AddRootNode(item);
				}
				catch
				{
				}
			}
		}
	}
}
