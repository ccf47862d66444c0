using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.IECTextEditor
{
	/// <summary>
	/// Exportable option for text editor syntax highlighting and text editor settings
	/// </summary>
	[TypeGuid("{A6897FE2-3E14-41BC-BC63-5931B79C5C92}")]
	public class SyntaxHighlightingAndTextEditorExportableOption : IExportableOption
	{
		/// <summary>
		/// <see cref="IExportableOption.Name"/>
		/// </summary>
		public string Name
		{
			// This is the display name shown in the export selection.
			get { return Strings.ExportableOption_SyntaxHighlightingAndTextEditor; }
		}

		/// <summary>
		/// <see cref="IExportableOption.Path"/>
		/// </summary>
		public IEnumerable<string> Path
		{
			get { return PATH; }
		}

		/// <summary>
		/// <see cref="IExportableOption.Root"/>
		/// </summary>
		public OptionRoot Root
		{
			// The root must match the root OptionsHelper writes to, or the export would read a
			// different tree.
			get { return OptionRoot.COMMON; }
		}

		/// <summary>
		/// Key in option storage where the syntax highlighting and text editor settings are stored
		/// </summary>
		static readonly string[] PATH = { OptionsHelper.SUB_KEY };
	}
}
