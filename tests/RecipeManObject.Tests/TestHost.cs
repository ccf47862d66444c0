/*
 * Provides the host services the recipe manager tests need. RecipeLanguageModel extends the shared
 * test language model with the interface versions the recipe manager asks for. It answers every
 * precompile-context request with the one static Context and acts as its own IEC literal
 * converter. DeviceSettings serves a device's target settings from a dictionary, and
 * TestRefactoringService registers a refactoring service whose members throw. Context must be set
 * before any context is requested, as the test class's static constructor does.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Refactoring;

namespace RecipeManObject.Tests
{
   /// <summary>
   /// The language model in the version the recipe manager asks for: the types of the variables the test declares,
   /// and IEC literals of numbers (the host's compiler is not rebuilt).
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager22")]
   public class RecipeLanguageModel : SymbolConfig.Tests.TestLanguageModelManager, ILanguageModelManager30, ILanguageModelManager14, IConverterFromIEC2, IConverterToIEC
   {
      /// <summary>The precompile context of every application: it knows the variables the test declares.</summary>
      public static IPreCompileContext Context;

      /// <summary>
      /// Both interface versions return the same static context for any application guid. It is
      /// null until a test sets it.
      /// </summary>
      IPreCompileContext ILanguageModelManager21.GetPrecompileContext(Guid guidApplication) => Context;
      IPreCompileContext ILanguageModelManager14.GetPrecompileContext(Guid guidApplication) => Context;
      /// <summary>
      /// Every converter request returns this object, whatever the flags or display mode.
      /// </summary>
      IConverterToIEC ILanguageModelManager30.GetConverterToIEC(bool b1, bool b2, DisplayMode mode) => this;
      ILiteralConverter ILanguageModelManager14.GetConverterToIEC(bool b1, bool b2, DisplayMode mode) => this;
      IConverterFromIEC ILanguageModelManager14.GetConverterFromIEC() => this;
      /// <summary>
      /// Typifying and raw conversion are not supported and throw NotSupportedException.
      /// </summary>
      IExpressionTypifier ILanguageModelManager14.CreateTypifier(Guid guidApplication, int nPosition) => throw new NotSupportedException();
      byte[] ILanguageModelManager14.ConvertToRaw(object value, IType type, Guid guidApplication, ByteOrder byteOrder) => throw new NotSupportedException();
      object ILanguageModelManager14.ConvertRaw(byte[] raw, IType type, Guid guidApplication, ByteOrder byteOrder) => throw new NotSupportedException();

      /// <summary>
      /// Without an expected class, Invalid is passed, so only a '.' in the text selects a real.
      /// </summary>
      public void GetLiteralValue(string stLiteral, out object value, out TypeClass typeClass) => GetLiteralValue(stLiteral, out value, out typeClass, TypeClass.Invalid);

      public void GetLiteralValue(string stLiteral, out object value, out TypeClass typeClass, TypeClass expectedClass)
      {
         // Example: "0.5" gives LReal 0.5, "1500" gives Int 1500 as a long, and "3" with Real
         // expected gives Real 3.0 as a double. Text without a '.' and with no real expected must
         // parse as a long, or long.Parse throws FormatException.
         if (stLiteral.Contains(".") || expectedClass == TypeClass.Real || expectedClass == TypeClass.LReal)
         {
            typeClass = expectedClass == TypeClass.Real ? TypeClass.Real : TypeClass.LReal;
            value = double.Parse(stLiteral, CultureInfo.InvariantCulture);
         }
         else
         {
            typeClass = TypeClass.Int;
            value = long.Parse(stLiteral, CultureInfo.InvariantCulture);
         }
      }

      /// <summary>
      /// Expecting Int does not rule out a real: a literal containing '.' still comes back as
      /// LReal.
      /// </summary>
      public void GetInteger(string stLiteral, out object value, out TypeClass typeClass) => GetLiteralValue(stLiteral, out value, out typeClass, TypeClass.Int);
      /// <summary>
      /// The invariant culture keeps '.' as the decimal point, matching the parser above; 0.5 gives
      /// "0.5".
      /// </summary>
      public string GetLiteralText(object value, TypeClass typeClass) => Convert.ToString(value, CultureInfo.InvariantCulture);
      /// <summary>
      /// Trim removes every leading and trailing quote, not just one pair: "''a''" gives "a".
      /// </summary>
      public string GetSingleByteString(string stLiteral) => stLiteral.Trim('\'');
      public string GetDoubleByteString(string stLiteral) => stLiteral.Trim('"');
      /// <summary>
      /// Adds quotes only when asked: ("a", true) gives "'a'" and ("a", false) gives "a".
      /// </summary>
      public string GetSingleByteString(string stValue, bool bQuoted) => bQuoted ? "'" + stValue + "'" : stValue;
   }

   /// <summary>The target settings of the test's device: values by path, the registered defaults otherwise; no sections.</summary>
   public class DeviceSettings : ITargetSettings, ITargetSectionCollection
   {
      /// <summary>
      /// Keys are full setting paths such as RecipeManager\TokenSeparator. A stored value must have
      /// the type its getter casts to, or the getter throws InvalidCastException.
      /// </summary>
      public readonly Dictionary<string, object> Values = new Dictionary<string, object>();
      public ITargetSectionCollection Sections => this;
      /// <summary>
      /// There are no sections: the indexer returns null and enumeration is empty.
      /// </summary>
      public ITargetSection this[string stName] => null;
      public IEnumerator<ITargetSection> GetEnumerator() => new List<ITargetSection>().GetEnumerator();
      IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
      public bool GetBoolValue(string stPath, bool bDefault) => Values.TryGetValue(stPath, out object o) ? (bool)o : bDefault;
      public int GetIntValue(string stPath, int nDefault) => Values.TryGetValue(stPath, out object o) ? (int)o : nDefault;
      public string GetStringValue(string stPath, string stDefault) => Values.TryGetValue(stPath, out object o) ? (string)o : stDefault;
      /// <summary>
      /// Every CDATA value is empty.
      /// </summary>
      public string GetCDATAValue(string stPath) => string.Empty;
   }

   /// <summary>The refactoring service (part 254 is not built; not used by these jobs).</summary>
   [SystemInterface("PELTELOR.ElreVia.Refactoring.IRefactoringService")]
   public class TestRefactoringService : IRefactoringService
   {
      /// <summary>
      /// Every property and PerformRefactoring throw NotSupportedException, and every event drops
      /// its handlers, so nothing subscribed here ever runs.
      /// </summary>
      public IRefactoringConfiguration Configuration => throw new NotSupportedException();
      public IRefactoringFactories Factories => throw new NotSupportedException();
      public IRefactoringHelper Helper => throw new NotSupportedException();
      public IAutomaticRefactoringHelper AutomaticRefactoringHelper => throw new NotSupportedException();
      public event EventHandler<RefactoringCancelEventArgs> RefactoringPreconfiguring { add { } remove { } }
      public event EventHandler<RefactoringCollectDependingRefactoringsEventArgs> CollectingDependentRefactorings { add { } remove { } }
      public event EventHandler<RefactoringCancelEventArgs> RefactoringPrepared { add { } remove { } }
      public event EventHandler<RefactoringExecutionEventArgs> RefactoringPerforming { add { } remove { } }
      public event EventHandler<RefactoringExecutionEventArgs> RefactoringPerformed { add { } remove { } }
      public event EventHandler<RefactoringCommittedEventArgs> RefactoringCommitted { add { } remove { } }
      public event EventHandler<RefactoringAbortedEventArgs> RefactoringAborted { add { } remove { } }
      public bool PerformRefactoring(IRefactoringOperation operation, IRefactoringUI ui) => throw new NotSupportedException();
   }
}
