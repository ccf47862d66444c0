/*
 * Shared state for one conversion, passed into the interface methods of this library:
 * target-language helpers, compile context, indentation, identifier and method generators,
 * configuration and flags, utilities, factories, an error and warning sink, and namespace and
 * global-context names.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using System;

namespace PELTELOR.ElreVia.IECCodeConverter
{
    [ReleasedInterface]
    public interface IConverterContext
    {
        ITargetLanguageSpecials TargetLanguageSpecials
        {
            get;
        }

        ICompileContext CompileContext
        {
            get;
        }

        IIndentation Indent
        {
            get;
        }

        IIdentifierGenerator IdentifierGenerator
        {
            get;
        }

        IGenericMethodGenerator GenericMethodGenerator
        {
            get;
        }

        IConversionConfiguration ConversionConfiguration
        {
            get;
        }

        ConversionFlags Flags
        {
            get;
        }

        /// <summary>
        /// Lets callers test a single option without masking Flags themselves.
        /// </summary>
        bool HasFlag(ConversionFlags flag);

        IUtilities Utilities
        {
            get;
        }

        IDataTypeFactory DataTypeFactory
        {
            get;
        }

        IPouFactory PouFactory
        {
            get;
        }

        void AddError(string stError, ErrorId errorId);
        void AddWarning(string stWarning, ErrorId errorId);

        string PublicAccessNamespace
        {
            get;
        }

		string GlobalContextVariable
		{
			get;
		}
    }
}
