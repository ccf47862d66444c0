using System.CodeDom.Compiler;
using System.Reflection;
using System.Resources;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.ComponentModel;

namespace ELREVIA.OpcUaDataModel
{
	/// <summary>
	/// Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	internal class Icons
	{
		private static global::System.Resources.ResourceManager resourceMan;
		private static global::System.Globalization.CultureInfo resourceCulture;

		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal Icons()
		{
		}

		/// <summary>
		/// Initialisiert die für diese stark typisierte Ressourcenklasse verwendete zwischengespeicherte ResourceManager-Instanz.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager => global::ELREVIA.OpcUaDataModel.Icons.resourceMan ?? (global::ELREVIA.OpcUaDataModel.Icons.resourceMan = new global::System.Resources.ResourceManager("ELREVIA.OpcUaDataModel.Icons", typeof(Icons).Assembly));

		/// <summary>
		/// The CultureInfo instance for the current culture (thread).
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}

		/// <summary>
		/// Sucht eine lokalisierte Ressource vom Typ System.Drawing.Icon.
		/// </summary>
		internal static global::System.Drawing.Icon CreateNewVariable
		{
			get
			{
				object obj = ResourceManager.GetObject("CreateNewVariable", resourceCulture);
				return ((global::System.Drawing.Icon)(obj));
			}
		}

		/// <summary>
		/// Sucht eine lokalisierte Ressource vom Typ System.Drawing.Icon.
		/// </summary>
		internal static global::System.Drawing.Icon SymbolConfiguration
		{
			get
			{
				object obj = ResourceManager.GetObject("SymbolConfiguration", resourceCulture);
				return ((global::System.Drawing.Icon)(obj));
			}
		}
	}
}
