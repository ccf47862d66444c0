/*
 * Static helpers the hierarchical properties editor uses to fill dropdowns and palettes and to
 * check values. They localize enum names through resource keys built from a category and a name,
 * and read enum members from a language-model precompile context. They also list a project's text
 * list objects, parse a visual object's interface declaration and test whether a text id loads
 * from a text list. Finally, they turn the active visual style's color and font entries into named
 * colors and fonts.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualStyles;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
	[SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "Utility class is allowed to have several dependencies.")]
	internal static class HierarchicalPropertiesEditorUtilities
	{
		/// <summary>
		/// Builds the resource key as HierarchicalProperties_ followed by the category, an
		/// underscore and the key, for example HierarchicalProperties_EditorType_Combobox, and
		/// looks it up against the Strings type.
		/// </summary>
		private static string GetHierarchicalString(string category, string key)
		{
			var localizedString = APEnvironment.Engine.ResourceManager.GetString(typeof (Strings), "HierarchicalProperties_" + category + "_" + key);
			return localizedString;
		}

		/// <summary>
		/// Returns the names of the members of the qualified enum type that either have no Visible
		/// attribute or have it set to "True". A null object entry or an unresolved type gives an
		/// empty list.
		/// </summary>
		internal static List<string> GetEnumValues(ObjectEntry objectEntry, string qualifiedType)
		{
			if (objectEntry != null)
			{
				var result = VisuUtilities.LanguageModelUtils.GetEnumSignatureFromPrecompileContext(APEnvironment.LanguageModelMgr.GetPrecompileContext(objectEntry.AppGuid), qualifiedType);
				if (result != null)
				{
					return result.All.Where(var => !var.HasAttribute("Visible") || var.GetAttributeValue("Visible") == "True").Select(var => var.Name).ToList();
				}
			}
			return new List<string>();
		}

		/// <summary>
		/// Only the property type and editor type columns get values; any other column gets an
		/// empty string array. Basic mode drops ArrayRange from the editor types. Other modes drop
		/// Combobox, Text and Textlist, the same three types HierarchicalEditorTypeMappingsProvider
		/// skips when converting dropdown indexes.
		/// </summary>
		internal static ICollection GetDropdownValuesForTTV(EditorColumns column, HierarchicalPropertiesEditorMode editorMode)
		{
			ICollection dropDownValues = new string[0];
            switch (column)
            {
                case EditorColumns.PropertyType:
                    dropDownValues = Enum.GetNames(typeof(PropertyNodeUpdateType)).Select((n) =>
                        {
                            return GetHierarchicalString("UpdateType", n);
                        }).ToList();
                    break;
                case EditorColumns.EditorType:
					var list = Enum.GetNames(typeof(EditorType)).ToList();
					if (editorMode == HierarchicalPropertiesEditorMode.Basic)
					{
						list.Remove(EditorType.ArrayRange.ToString());
					}
					else
					{
						list.Remove(EditorType.Combobox.ToString());
						list.Remove(EditorType.Text.ToString());
						list.Remove(EditorType.Textlist.ToString());
					}
                    dropDownValues = list.Select((n) =>
                    {
                        return GetHierarchicalString("EditorType", n);
                    }).ToList();
                    break;
            }
            return dropDownValues;
        }

		internal static List<string> GetTextListsForEditor(int nProjectHandle)
		{
			var textListsForEditor = new List<string>();
			var textListObjects = Utilities.FindObjectsByType(nProjectHandle, typeof(ITextListObject));
			foreach (var textListObject in textListObjects)
			{
				textListsForEditor.Add(textListObject.Name);
			}
			return textListsForEditor;
		}

		/// <summary>
		/// Converts the current cursor position to the node's view client coordinates, so the area
		/// must be given in those coordinates.
		/// </summary>
		internal static bool MouseInTTVCell(TreeTableViewNode node, Rectangle area)
		{
			var screenPoint = Cursor.Position;
			var localPoint = node.View.PointToClient(screenPoint);

			return area.Contains(localPoint);
		}

		internal static IVisualInterfaceVariable[] ParseDeclaration(IVisualObject vo)
        {
            var visualInterfaceService = APEnvironment.CreateVisualInterfaceService();
			visualInterfaceService.Initialize(vo);
			var variables = visualInterfaceService.GetVariables(GetVariablesRequest.AsDeclaredInVisuFb);
			return variables;
        }

		/// <summary>
		/// A negative project handle is rejected at once. Otherwise the text counts as loadable
		/// only if it is non-empty and no warning came back.
		/// </summary>
		internal static bool CanLoadTextFromTextList(int projHandle, string textId)
		{
			if (projHandle < 0)
			{
				return false;
			}
			var helper = APEnvironment.CreateTextListHelper();
			string warning;
			var text = helper.LoadTextFromTextList(projHandle, textId, out warning);
			return !string.IsNullOrEmpty(text) && string.IsNullOrEmpty(warning);
		}

		/// <summary>
		/// Each color entry of the active style without the hide attribute becomes one named-color
		/// array. With no active style the result is an empty array.
		/// </summary>
		internal static object[][] DeriveNamedColors(IHierarchicalPropertiesEditorHost editorHost)
		{
			var resourceColors = new List<object[]>();
			var style = editorHost.CurrentlyActiveStyle;

			if (style == null)
			{
				return resourceColors.ToArray();
			}

			var styleUtilities = APEnvironment.CreateStyleUtilities();
			var colorEntries = styleUtilities.FilterStyleEntries(style, VisualizationStyleEntryType.Color);
			foreach (var color in colorEntries)
			{
				System.Diagnostics.Debug.Assert(color.Type == VisualizationStyleEntryType.Color, "color.Type == VisualizationStyleEntryType.Color");
				if (!color.HasAttribute("hide"))
				{
					var c = (Color) color.Value;
					object[] resourceColor = NamedColorHelper.CreateNamedColor(c, color.Key, color.LocalizedKey);
					resourceColors.Add(resourceColor);
				}
			}

			return resourceColors.ToArray();
		}

		/// <summary>
		/// Unlike DeriveNamedColors, this returns null rather than an empty collection when no
		/// style is active, so callers must check for null.
		/// </summary>
		internal static IEnumerable<INamedFontDescription> DeriveNamedFonts(IHierarchicalPropertiesEditorHost editorHost)
		{
			var style = editorHost.CurrentlyActiveStyle;
			if (style == null)
			{
				return null;
			}

			ICollection<INamedFontDescription> resourceFonts = new List<INamedFontDescription>();
			var styleUtilities = APEnvironment.CreateStyleUtilities();
			var fontEntries = styleUtilities.FilterStyleEntries(style, VisualizationStyleEntryType.Font);
			foreach (var font in fontEntries)
			{
				if (font.HasAttribute("hide"))
				{
					continue;
				}
				var fontDescription = APEnvironment.CreateNamedFontDescription();
				fontDescription.Initialize(font, null);
				resourceFonts.Add(fontDescription);
			}
			return resourceFonts;
		}
	}
}
