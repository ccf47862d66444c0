// Safety service contracts that the first commit names and no part declares, written from their callers:
// the safety checker service (637 implements it, 639 calls it through the component manager) with its code
// classes and position carriers, and the colours, editor and version services of the safety editors (639).
using System;
using System.Collections.Generic;
using System.Drawing;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.SafetyChecker.CodeChecker;

namespace PELTELOR.ElreVia.SafetyChecker.CodeChecker
{
   /// <summary>The kinds of safety code object whose declarations the checker's language rules answer for.</summary>
   public enum CodeClass
   {
      SafetyFunctionBlockImplementationSdt,
      SafetyFunctionBlockImplementationSfc,
      SafetyFunctionBlockImplementationLd,
      SafetyFunctionImplementationSdt,
      SafetyProgram,
      SafetyInformalProgram,
      // The classes the checker's language service (637) tells apart.
      GVL,
      PRG,
      PRGSUB,
      FBSUB,
      FBSUB5X,
      FBAR,
      // The names the safety NWL editor (640) reads.
      Function = 7500,
      SafetyFunctionBlock = 7501,
      ExtendedCode = 7502,
      NormalCode = 7503,
      None = 7504,
      // The safety application objects' (639) names: the program and function block classes of the basic and extended
      // levels and of external POUs (the checker's language rules read them as above), a declaration list, no class.
      BasicProg = PRGSUB, BasicFb = FBSUB5X, ExtendedProg = PRG, ExtendedFb = FBSUB, External = FBAR,
      VariableDeclaration = GVL, Empty = None, Undefined = None,
   }

   /// <summary>Where an application's code objects stand in its code stream.</summary>
   public interface IApplicationPositions
   {
      void SetData(int handleApplicationProject, Guid guidApplication, IList<ICodeObjectPositions> objectPositions);
   }

   /// <summary>Where the parts of one code object stand in the application's code stream.</summary>
   public interface ICodeObjectPositions
   {
      void SetData(int handleContainingProject, Guid guidContainingObject, long posSafetyProperties, long posDeclpart,
         long posImplpart, long[] declarationtablePositions, IDictionary<long, long> callcodePositions);
   }
}

namespace PELTELOR.ElreVia.SafetyChecker
{
   /// <summary>The safety checker: the language rules of safety declarations and the check of an application's code.</summary>
   [ReleasedInterface]
   public interface ICheckerService
   {
      bool SomeExternalDeclarationsAllowed(CodeClass codeClass);

      string[] GetUserVarScopes(CodeClass codeClass);

      string[] GetUserVarTypes(CodeClass codeClass);

      string[] GetUserConversions(CodeClass codeClass);

      string[] GetUserOperators(CodeClass codeClass);

      bool DeclarationIsUserHidden(string stScope);

      bool DeclarationAllowsInitialValue(string stScope, string stType);

      bool IsSafetyIdentifier(string st, bool bExtFbObjName);

      string TypeOfNumber(long nRawvalue);

      IApplicationPositions NewApplicationPositions();

      ICodeObjectPositions NewCodeObjectPositions();

      bool CheckApplicationCode(byte[] abyAppCode, uint uAppCrc, IApplicationPositions appPositions, out byte[] execkey);
   }
}
