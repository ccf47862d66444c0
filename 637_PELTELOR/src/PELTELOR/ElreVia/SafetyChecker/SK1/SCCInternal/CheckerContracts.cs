// The checker's internal contracts as its classes implement and call them: where a finding is (position
// providers and the position of a prepared message), what an operand on the checker's stack or a declaration
// provides (type and scope), the tables and sections of a code object read from the code, and its format report.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Instructions;

namespace _3S.ElreVia.SafetyChecker.CodeChecker
{
   public interface IMessagePosition
   {
      int ProjectHandle { get; }

      Guid ObjectGuid { get; }

      long Position { get; }
   }

   public interface IPreparedMessage
   {
      PELTELOR.ElreVia.Core.Messages.Severity Severity { get; }

      IMessagePosition Position { get; }

      string Key { get; }

      object[] GetArgs();
   }
}

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal
{
   internal interface IPositionProvider
   {
      _3S.ElreVia.SafetyChecker.CodeChecker.SCCOutputPosition PPosition { get; }
   }

   internal interface ITypeProvider
   {
      string PTypename { get; }

      TypeClass PTypeclass { get; }

      AbstractObjectProvider PInsttype { get; }

      bool PIsElementary { get; }
   }

   internal interface IScopeProvider
   {
      FullScope PDecl { get; }

      FullScope PDefn { get; }
   }

   /// <summary>An operand on the checker's stack: where it came from, how its value may be used, its type.</summary>
   internal interface IOperand : IPositionProvider, ITypeProvider
   {
      OpUse Usage { get; set; }

      bool OpReported { get; set; }

      bool IsReferenceToVar { get; }

      bool IsConstantValue { get; }

      string Display { get; }
   }

   internal interface IStringTable
   {
      string GetString(int nStringId);
   }

   internal interface IValueTable
   {
      int GetValueBinary(int nValueId);

      string GetValueStringRepresentation(int nValueId);

      TypeClass GetValueType(int nValueId);
   }

   /// <summary>Whether reading an object's code met malformed or newer codes.</summary>
   internal interface IFormatReport
   {
      bool ReportedMalformat { get; }

      bool EncounteredIncompatFwdNewCodes { get; }

      bool EncounteredFwdNew(CodesClass cc);
   }

   /// <summary>A safety object as read from its code: meta info, tables and code sections.</summary>
   internal interface ICodeObject
   {
      IObjectMetaInfo ObjectMetaInfo { get; }

      IFormatReport FormatReport { get; }

      IStringTable StringTable { get; }

      IValueTable ValueTable { get; }

      List<DeclarationEntry> DeclarationTable { get; }

      List<Instruction> Precode { get; }

      List<Instruction> Taskcode { get; }

      List<Instruction> Postcode { get; }

      List<Instruction> Callcode { get; }
   }
}

namespace _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis
{
   /// <summary>What carries details of a finding; the instruction checkers name it in an alias only.</summary>
   internal interface IDetailsBearerContainer
   {
   }
}

namespace _3S.ElreVia.SafetyChecker.CodeChecker
{
   /// <summary>The outcome of checking an application: its findings and, when it passed, its execution key.</summary>
   public interface IReport
   {
      bool Aborted { get; }

      bool Ok { get; }

      int NumErrors { get; }

      int NumWarnings { get; }

      List<IPreparedMessage> CollectedMessages { get; }

      byte[] GetExecutionKey();
   }
}

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal
{
   /// <summary>Where errors and warnings about the user's code go.</summary>
   internal interface IUserReporter
   {
      void UserError(IPositionProvider pp, string stKey, params object[] astArgs);

      void UserWarning(Warn warn, IPositionProvider pp, string stKey, params object[] astArgs);
   }

   /// <summary>The application a checked object stands in: its objects and the lookup of one by name.</summary>
   internal interface IAppContextProvider
   {
      ObjectCursor AllObjects { get; }

      AbstractObjectProvider FindFirstObjectAlternativeMatch(string stObj, bool bAlsoMalformatted);
   }
}

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal
{
   /// <summary>The meta info of an object as the checker reads it from the object's header and meta strings.</summary>
   internal interface IObjectMetaInfo
   {
      string ObjectName { get; }

      string ObjectVersionString { get; }

      string ObjectComment { get; }

      string CreatorDisplay { get; }

      SafetyObjectType Type { get; }

      SafetyUseage Useage { get; }

      SafetyCodeLevel Level { get; }
   }
}
