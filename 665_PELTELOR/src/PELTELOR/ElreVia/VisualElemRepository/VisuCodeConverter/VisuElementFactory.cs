/*
 * Generates source text for a factory class that maps a type name string to a new instance of a
 * generated element class. Callers register generated structures with AddFactoryMethod, and
 * GetCode then emits the class. It writes one branch per entry, comparing the lower-cased argument
 * with the lower-cased type name, and returns null when nothing matches. Target-language syntax
 * comes from the context's TargetLanguageSpecials and Utilities. An IConverterContext2 in
 * extension mode appends the extension name to the class name; outside extension mode the class
 * implements the numbered interface and consults an extension instance before returning null.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.IECCodeConverter;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Core.Attributes;
using PELTELOR.ElreVia.Core.LanguageModel;
using ElreViaStrings = PELTELOR.ElreVia.VisualElemRepository.Strings;

namespace PELTELOR.ElreVia.VisualElemRepository.VisuCodeConverter
{
	/// <summary>
	/// Supports multiple lookups for generated objects classes (elements, visobjects, or any third type) dependent on the TypeName.
	/// It relies on the TargetLanguageSpecials.NativeStringType.Declaration for the parameter and TargetLanguageSpecials.StringToLow and TargetLanguageSpecials.StringEquals.
	/// The target for the method is to supports different lookups of generated classes for different typenames dependent on the ClassData type.
	/// If you have several types for the same TypeName you see the 'last' generated class. This is important for the record element, because
	/// it adds localized text to it, but re-resolves the original TypeName.
	/// </summary>
	/// 
	internal sealed class VisuElementFactory : IAdditionalClass
	{
		/// <summary>
		/// Base name of the generated class; ClassName and GetCode append the extension name to it
		/// in extension mode.
		/// </summary>
		public const string CLASS_NAME = "__VisuElementFactory";
		public const string INTERFACE_NAME = "IGeneratedElementObjectFactory";
		private const string FACTORY_METHOD_NAME = "CreateElement";
		private const string FACTORY_METHOD_PARAMETER = "stTypeName";

		private IConverterContext _converterContext;
		/// <summary>
		/// Entries in registration order; several entries for the same type name are all kept and
		/// resolved when code is emitted.
		/// </summary>
		private List<VisuElementFactoryEntry> _lstEntries = new List<VisuElementFactoryEntry>();

		internal VisuElementFactory(IConverterContext converterContext)
		{
			_converterContext = converterContext;
		}

		/// <summary>
		/// Emits with the context passed here, while ClassName and Namespace read the constructor's
		/// context; both must agree on extension mode or the emitted class name will differ from
		/// ClassName.
		/// </summary>
		public string GetCode(IConverterContext converterContext)
		{
			IndentedStringBuilder isb = new IndentedStringBuilder(converterContext.Indent);

			string stClassName = CLASS_NAME;
			if (converterContext is IConverterContext2 && ((IConverterContext2)converterContext).GenerateExtension)
			{
				stClassName += ((IConverterContext2)converterContext).ExtensionName;
			}

			// This Indent is balanced by the last DeIndent, so the shared indentation returns to
			// its starting level once the class is written.
			isb.Indent();
			string stFactoryInterface = INTERFACE_NAME;
			if (converterContext is IConverterContext2 && !((IConverterContext2)converterContext).GenerateExtension)
			{
				// some Backwards Compatibility for projects containing VisuElementFactory
				stFactoryInterface += "2";
			}
			isb.AppendLine(String.Format("public class {0} {1} {2}", stClassName, converterContext.TargetLanguageSpecials.Implements,
			  converterContext.Utilities.GetFullyQualified(converterContext, "PELTELOR.ElreVia.VisuGenerated", stFactoryInterface)));
			isb.AppendLine("{");
			isb.Indent();

			if (converterContext is IConverterContext2 && !((IConverterContext2)converterContext).GenerateExtension)
			{
				// some Backwards Compatibility for projects containing VisuElementFactory
				isb.AppendLine(((IConverterContext)converterContext).TargetLanguageSpecials.HashtableType + " _extensionInstances = null;");
				isb.AppendLine(((ITargetLanguageSpecials2)converterContext.TargetLanguageSpecials).AddExtensionInstance(false, "generatedElementObjectFactory",
					converterContext.Utilities.GetFullyQualified(converterContext, "PELTELOR.ElreVia.VisuGenerated", INTERFACE_NAME)));
			}

			isb.AppendLineFormat("public {0} {1}({2} {3}, {4})",
				converterContext.Utilities.GetFullyQualified(converterContext, "PELTELOR.ElreVia.VisuGenerated", "IVisualElementIEC"),
				FACTORY_METHOD_NAME,
				converterContext.TargetLanguageSpecials.NativeStringType,
				FACTORY_METHOD_PARAMETER,
				converterContext.Utilities.GetGlobalContextParameterDeclaration(converterContext, false));
			isb.AppendLine("{");
			isb.Indent();

			bool bFirst = true;
			// Entries are emitted newest first, so the last class registered for a type name wins.
			List<VisuElementFactoryEntry> lstOrdered = new List<VisuElementFactoryEntry>(_lstEntries);
			// Example: entries registered as Foo to X and then Foo to Y emit Y's branch first, so
			// X's branch is never reached.
			lstOrdered.Reverse();
			foreach (VisuElementFactoryEntry entry in lstOrdered)
			{
				CreateElementCase(converterContext, isb, entry, bFirst);
				bFirst = false;
			}
			// The extension fallback is written after the whole if chain, so registered type names
			// take precedence over the extension instance.
			if (converterContext is IConverterContext2 && !((IConverterContext2)converterContext).GenerateExtension)
			{
				isb.AppendLine(((ITargetLanguageSpecials2)converterContext.TargetLanguageSpecials).ExtensionAccess("generatedElementObjectFactory",
					converterContext.Utilities.GetFullyQualified(converterContext, "PELTELOR.ElreVia.VisuGenerated", INTERFACE_NAME),
					converterContext.Utilities.GetFullyQualified(converterContext, "PELTELOR.ElreVia.VisuGenerated", "IVisualElementIEC"),
					FACTORY_METHOD_NAME, String.Format("stTypeName, {0}", converterContext.Utilities.GetGlobalContextParameter(converterContext, false))));
			}

			// Emitted last, so with no entries and no extension fallback the generated method
			// always returns null.
			isb.AppendLine("return null;");
			isb.DeIndent();
			isb.AppendLine("}");
			isb.DeIndent();
			isb.AppendLine("}");
			isb.DeIndent();

			return isb.ToString();
		}

		/// <summary>
		/// Example: type name "MyElem" emits a test of the lower-cased stTypeName against "myelem",
		/// then an indented return that constructs the qualified type with the global context
		/// argument; bFirst chooses if or else if.
		/// </summary>
		private void CreateElementCase(IConverterContext converterContext, IndentedStringBuilder sb, VisuElementFactoryEntry entry, bool bFirst)
		{
			string stIf = bFirst ? "if" : "else if";
			sb.AppendLineFormat("{0} ({1}.{2}().{3}( \"{4}\" ))",
				stIf, FACTORY_METHOD_PARAMETER, converterContext.TargetLanguageSpecials.StringToLowerMethod, converterContext.TargetLanguageSpecials.StringEqualsMethod,
				entry.TypeName.ToLowerInvariant());
			sb.Indent();
			sb.AppendLineFormat("return new {0}({1});", entry.QualifiedTypeName, converterContext.Utilities.GetGlobalContextParameter(converterContext, false));
			sb.DeIndent();
		}

		/// <summary>
		/// The qualified type code is computed now, from the context given here, not when GetCode
		/// runs.
		/// </summary>
		internal void AddFactoryMethod(IConverterContext converterContext, IStructureInformation structureInformation)
		{
			_lstEntries.Add(new VisuElementFactoryEntry(converterContext, structureInformation));
		}

		public string ClassName
		{
			get
			{
				string stClassName = CLASS_NAME;
				if (_converterContext is IConverterContext2 && ((IConverterContext2)_converterContext).GenerateExtension)
				{
					stClassName += ((IConverterContext2)_converterContext).ExtensionName;
				}
				return stClassName;
			}
		}

		public string Namespace
		{
			get
			{
				return _converterContext.PublicAccessNamespace;
			}
		}

		private class VisuElementFactoryEntry
		{
			private string _stTypeName;
			private string _stQualifiedType;

			public VisuElementFactoryEntry(IConverterContext converterContext, IStructureInformation structureInformation)
			{
				// The structure's code becomes the type used in the generated new expression.
				_stQualifiedType = structureInformation.Structure.GetCode(converterContext);
				_stTypeName = structureInformation.Signature.Name;
			}

			public string QualifiedTypeName
			{
				get
				{
					return _stQualifiedType;
				}
			}

			public string TypeName
			{
				get
				{
					return _stTypeName;
				}
			}
		}
	}
}
