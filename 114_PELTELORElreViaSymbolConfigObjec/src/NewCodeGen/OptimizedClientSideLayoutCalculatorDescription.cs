/*
 * Describes the optimized client-side layout calculator for selection: its type GUID is
 * OptimizedClientSideLayoutCalculator.TYPEGUID, its name and description text come from Strings,
 * and CheckAvailability reports whether the current compiler supports it. Description and the
 * unavailability message both show MinimumCompilerVersion through the compiler version manager's
 * OEM text, falling back to Version.ToString when that text is null or empty.
 */
using System;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    internal sealed class OptimizedClientSideLayoutCalculatorDescription : IClientSideLayoutCalculatorDescription
    {
        /// <summary>
        /// Single shared instance; the constructor is the implicit one and holds no state.
        /// </summary>
        internal static readonly OptimizedClientSideLayoutCalculatorDescription Instance = new OptimizedClientSideLayoutCalculatorDescription();

        internal static readonly Version MinimumCompilerVersion = new Version(3, 5, 7, 0);

        public Guid TypeGuid { get { return OptimizedClientSideLayoutCalculator.TYPEGUID; } }
        public string Name { get { return Strings.OptimizedOutputLayoutCalculatorName; } }
        public string Description
        {
            get
            {
                string compVersion = APEnvironment.CompilerVersionMgr.MapFromInternalToOEMText(MinimumCompilerVersion);
                if (string.IsNullOrEmpty(compVersion))
                {
                    compVersion = MinimumCompilerVersion.ToString();
                }
                return String.Format(Strings.OptimizedOutputLayoutCalculatorDescriptionX0,
                                        compVersion);
            }
        }

        /// <summary>
        /// Returns null when the version check holds; otherwise returns, without throwing, a fatal
        /// compilation error of severity Error that names the minimum compiler version and the
        /// compatibility calculator. Warning 618 about the obsolete version flag is suppressed only
        /// around the check.
        /// </summary>
        public Exception CheckAvailability(ISymbolConfigObject8 instance, IMetaObject metaObject)
        {
#pragma warning disable 618
            if (CompilerVersions.GE_V35_7_0)
#pragma warning restore 618
            {
                return null; //nothing to check because of the internal version 35.7.0
            }
            else
            {
                string compVersion = APEnvironment.CompilerVersionMgr.MapFromInternalToOEMText(MinimumCompilerVersion);
                if (string.IsNullOrEmpty(compVersion))
                {
                    compVersion = MinimumCompilerVersion.ToString();
                }

                return new SymbolConfigFatalCompilationErrorException(
                    String.Format(Strings.OptimizedOutputLayoutCalculatorConditionX0X1,
                        compVersion,
                        CompatibilityClientSideLayoutCalculatorDescription.Instance.Name),
                        Severity.Error);
            }
        }
    }
}
