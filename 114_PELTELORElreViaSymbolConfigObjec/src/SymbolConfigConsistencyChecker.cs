using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia;
using System.Diagnostics;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
	/// <summary>
	/// Contains the information about a single inconsistency found when checking a SymbolConfig.
	/// </summary>
	/// <remarks>
	/// <para>This class is immutable.</para>
	/// <para>Note that this class is not part of the API of the object. It is internal instead of public to reflect that fact.</para>
	/// </remarks>
	sealed class SymbolConfigConsistencyProblem
	{
		/// <summary>
		/// Errors and warnings share this type; the flag selects the Severity.
		/// </summary>
		private readonly bool   _bError;
		private readonly string _stMessage;
		private readonly long   _lPosition;

		public SymbolConfigConsistencyProblem(string stMessage, bool bError, long lPosition)
		{
			if (stMessage == null)
				throw new ArgumentNullException("stMessage");

			_stMessage = stMessage;
			_bError    = bError;
			_lPosition = lPosition;
		}

		/// <summary>
		/// Wheter this problem is an error or just a warning.
		/// </summary>
		public bool Error
		{
			get { return _bError; }
		}

		/// <summary>
		/// A human-readable textual description of the problem.
		/// </summary>
		public string Message
		{
			get { return _stMessage; }
		}

		/// <summary>
		/// An encoded position in the object's text as described in MSDN help of <see cref="MessageEntry.ErrorPos"/>.
		/// </summary>
		public long Position
		{
			get { return _lPosition; }
		}

		public Severity Severity
		{
			get { return _bError ? Severity.Error : Severity.Warning; }
		}
	}

	/// <summary>
	/// Utility class that queries a SymbolConfig object and compares its signature and variable usage with user-supplied signatures from libraries.
	/// </summary>
	/// <remarks>
	/// <para>Currently this Checker only returns warnings that some variables or signatures used in the symbolconfig are unknown to the given library signatures.</para>
	/// </remarks>
	sealed class SymbolConfigConsistencyChecker
	{
		private readonly IList<ISymbolConfigSignature>	_symbolconfigSignatures;
		private readonly IList<ISymbolConfigSignature>	_symbolconfigDatatypeSignatures;
		private readonly LanguageModelSignatureTable	_languageModelSignatures;

		/// <param name="symbolConfig">The symbolconfig.</param>
		/// <param name="signsAvailable">The available signatures.</param>
		public SymbolConfigConsistencyChecker(SymbolConfigObject symbolConfig, IList<ISignature> signsAvailable)
		{
			if (symbolConfig == null)
				throw new ArgumentNullException("symbolConfig");
			
			if (signsAvailable == null)
				throw new ArgumentNullException("signsAvailable");
			
			_symbolconfigSignatures = symbolConfig.SelectedSignatures;
			_symbolconfigDatatypeSignatures = symbolConfig.SelectedTypes;

			_languageModelSignatures = new LanguageModelSignatureTable(signsAvailable);
		}

		/// <summary>
		/// Any exception during the check is turned into a single error entry, so Check never
		/// throws and the caller always gets a collection.
		/// </summary>
		public ICollection<SymbolConfigConsistencyProblem> Check()
		{
			LList<SymbolConfigConsistencyProblem> problems = new LList<SymbolConfigConsistencyProblem>();

			try
			{
				CheckForUnavailableSignaturesAndVariables(problems);
			}
			catch (Exception ex)
			{
				problems.Add(new SymbolConfigConsistencyProblem("Internal error during symbolconfig check: " + ex, true, 0));
			}

			return problems;
		}

		private void CheckForUnavailableSignaturesAndVariables(LList<SymbolConfigConsistencyProblem> problems)
		{
			Debug.Assert(problems != null);

			DoCheckForUnavailableSignaturesAndVariables(_symbolconfigSignatures, problems);
			DoCheckForUnavailableSignaturesAndVariables(_symbolconfigDatatypeSignatures, problems);
		}

		private void DoCheckForUnavailableSignaturesAndVariables(IList<ISymbolConfigSignature> configuredSignsToCheck, LList<SymbolConfigConsistencyProblem> problems)
		{
			Debug.Assert(configuredSignsToCheck != null);
			Debug.Assert(problems != null);

			foreach (ISymbolConfigSignature configuredSig in configuredSignsToCheck)
			{
				ISignature2 refSig = _languageModelSignatures.GetSignature(configuredSig.Name, configuredSig.LibraryId) as ISignature2;
				if (refSig == null)
				{
					string msg = String.Format(Strings.SymbolConfig_Warning_SignatureNotAvailable, GetFormattedSignatureName(configuredSig));
					// Fixed marker positions distinguish a missing signature (…00) from a missing
					// variable (…01). Both are warnings.
					SymbolConfigConsistencyProblem prob = new SymbolConfigConsistencyProblem(msg, false, 0x0000FFFFFFFFFF00);
					problems.Add(prob);
					continue;
				}

				// Looks up variable names case-insensitively, matching how the configuration
				// stores them.
				LDictionary<string, IVariable> refVars = new LDictionary<string, IVariable>(StringComparer.OrdinalIgnoreCase);
				foreach (IVariable2 v in APEnvironment.LanguageModelMgr.GetAllVariables(refSig))
					refVars[v.Name] = v;

				foreach (ISymbolConfigVariable configuredVar in configuredSig.Variables)
				{
					// Names ending in "()" are not checked against the variable table, so they
					// never raise this warning.
					if (!refVars.ContainsKey(configuredVar.Name) && !configuredVar.Name.EndsWith("()"))
					{
						string msg = String.Format(Strings.SymbolConfig_Warning_VariableNotAvailable, configuredVar.Name, GetFormattedSignatureName(configuredSig));
						SymbolConfigConsistencyProblem prob = new SymbolConfigConsistencyProblem(msg, false, 0x0000FFFFFFFFFF01);
						problems.Add(prob);
						continue;
					}
				}
			}
		}

		/// <summary>
		/// Example: Name "Motor" with LibraryId "Lib" gives "Motor (Lib)". With no LibraryId it
		/// gives just "Motor".
		/// </summary>
		private static string GetFormattedSignatureName(ISymbolConfigSignature sign)
		{
			Debug.Assert(sign != null);

			if (String.IsNullOrEmpty(sign.LibraryId))
				return sign.Name;
			else
				return String.Format("{0} ({1})", sign.Name, sign.LibraryId);
		}

	}//end of class SymbolConfigConsistencyChecker

	/// <summary>
	/// Utility class for accessing the existing <see cref="ISignature"/> and <see cref="IVariable"/>
	/// </summary>
	/// <remarks>
	/// <para>
	/// This is a utility class that simplifies working with signatures.
	/// The pure LanguageModel API doesn't supply functions which retrieve Signatures matching certain rules, this class does that job.
	/// </para>
	/// </remarks>
	sealed class LanguageModelSignatureTable
	{
		/// <summary>
		/// Keyed by "library|name", compared case-insensitively. When two signatures share a key,
		/// the one added last wins.
		/// </summary>
		private readonly LDictionary<string, ISignature> _dictSearchName2Signature = new LDictionary<string, ISignature>(StringComparer.OrdinalIgnoreCase);

		public LanguageModelSignatureTable(IList<ISignature> signs)
		{
			if (signs == null)
				throw new ArgumentNullException("signs");

			// We implement case-insensitive matching for both the library and signature names.
			// The LanguageModel API says that identifiers are case-insensitive anyway.

			foreach (ISignature sign in signs)
				_dictSearchName2Signature[GetSearchName(sign)] = sign;
		}

		/// <summary>
		/// Get the signatures defined by the argument.
		/// If there is more than one Signature available which matches the directive only the last one added is returned.
		/// </summary>
		/// <param name="stName">The Signatures' name you are looking for.</param>
		/// <param name="stLibraryPath">The pathname of the Signatures' library. If it is <b>null</b>, the argument is ignored for matching.</param>
		/// <returns>A Signatures object (if the signature was found)-or- <b>null</b>.</returns>
		public ISignature GetSignature(string stName, string stLibraryPath)
		{
			if (String.IsNullOrEmpty(stName))
				return null;

			// A null library is treated as an empty one, so it matches signatures whose
			// LibraryPath is an empty string.
			if (stLibraryPath == null)
				stLibraryPath = String.Empty;

            ISignature sig;
			if (!_dictSearchName2Signature.TryGetValue(GetSearchName(stName, stLibraryPath), out sig))
				return null; 
			
			return sig;
		}
		
		private static string GetSearchName(ISignature sign)
		{
			Debug.Assert(sign != null);

			return GetSearchName(sign.Name, sign.LibraryPath);
		}

		private static string GetSearchName(string stName, string stLibPath)
		{
			if (stName == null)
				throw new ArgumentNullException("stName");

			if (stLibPath == null)
				throw new ArgumentNullException("stLibPath");

			// Example: library "Lib" and name "Motor" give "Lib|Motor".
			return String.Format("{0}|{1}", stLibPath, stName);
		}
	}
}
