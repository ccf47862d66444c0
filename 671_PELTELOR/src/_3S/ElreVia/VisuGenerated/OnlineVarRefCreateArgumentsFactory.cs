/*
 * Builds argument objects that carry an online variable expression, an application Guid and an
 * optional expected result type. The factory stamps the Guid set by Initialize into each argument
 * it creates, so Initialize must run before CreateInstance or the Guid stays at its default. Each
 * argument chooses case-sensitive or case-insensitive comparison once, at construction, and Equals
 * and GetHashCode follow that choice.
 */
namespace PELTELOR.ElreVia.VisuGenerated
{
	using System;

	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.ComponentModel;
	using PELTELOR.ElreVia.OnlineExpressionInterpreter;
	
	[System.Diagnostics.DebuggerDisplay("OnlineVarRefCreateArgs: {_stVariable}")]
	internal class OnlineVarRefCreateArguments : IOnlineVarRefCreateArguments
	{
		private string _stVariable;
		private Guid _gdApplication;
		private ICompiledType _resultType;
		private bool _bAlreadyQualified;

		/// <summary>
		/// <c>TRUE</c> if the online variable referance is case sensitive, else <c>FALSE</c>.
		/// </summary>
		private bool _bCaseSensitiveComparison;
		
		internal OnlineVarRefCreateArguments(string stVariable, Guid gdApplication, ICompiledType resultType)
		{
			_stVariable = stVariable;
			_gdApplication = gdApplication;
			_resultType = resultType;
			// Null, quoted or CONCAT-prefixed text compares case-sensitively; anything else
			// ignores case. For example, 'Abc' differs from 'abc', while Main.x equals main.X.
			_bCaseSensitiveComparison = _stVariable == null || IsQuotedStringLiteral(_stVariable);
		}

		private bool IsQuotedStringLiteral(string st)
		{
			System.Diagnostics.Debug.Assert(st != null, "st != null");
			st = st.Trim();
			if (st.StartsWith("'") && st.EndsWith("'"))
				return true;
		
			if (st.StartsWith("\"") && st.EndsWith("\""))
				return true;

			// A case-sensitive prefix test; whatever follows CONCAT is not checked.
			if (st.StartsWith("CONCAT"))
				return true;

			return false;
		}

		#region IOnlineVarRefCreateArguments Members
		internal string Variable
		{
			get { return _stVariable; }
		}

		internal Guid Application
		{
			get { return _gdApplication; }
		}

		public string GetVariableName()
		{
			return _stVariable;
		}

		/// <summary>
		/// Parses the current text, which is the qualified form after SetQualifiedExpression. It
		/// returns null when no parser is created.
		/// </summary>
		public PELTELOR.ElreVia.Core.LanguageModel.IExpression ParseExpression()
		{
			// do not need to check _bCaseSensitiveComparison because the query engine must handle case sensitive and case insensitive expressions correct.
			IParser2 parser = PluginAccess.LanguageModelManagerAccess.CreateParser2(_stVariable);
			IExpression expr = null;
			if (parser != null)
				expr = parser.ParseExpression();
			return expr;
		}
		#endregion

		#region Copy
		internal bool AlreadyQualified
		{
			get
			{
				return _bAlreadyQualified;
			}
			set
			{
				_bAlreadyQualified = value;
			}
		}

		/// <summary>
		/// Replaces the text used by Equals and GetHashCode but keeps the comparison mode computed
		/// from the original text.
		/// </summary>
		internal void SetQualifiedExpression(string stQualifiedExpression)
		{
			_stVariable = stQualifiedExpression;
			_bAlreadyQualified = true;
		}
		#endregion
		public override bool Equals(object obj)
		{
			if (obj is OnlineVarRefCreateArguments)
			{
				OnlineVarRefCreateArguments args = (OnlineVarRefCreateArguments)obj;
				// Which comparison applies is decided by this instance's flag alone.
				if (this._bCaseSensitiveComparison)
				{
					return this._stVariable == args._stVariable;
				}
				
				// Reached only with non-null text, since null text sets the case-sensitive flag.
				return this._stVariable.Equals(args._stVariable, StringComparison.OrdinalIgnoreCase);
			}
			return false;
		}

		public override int GetHashCode()
		{
			if (_bCaseSensitiveComparison)
			{
				return _stVariable == null ? 0 : _stVariable.GetHashCode();
			}

			// Lower-casing gives texts that differ only in letter case, such as Main.x and MAIN.X,
			// the same hash, matching the ignore-case Equals.
			return _stVariable.ToLowerInvariant().GetHashCode();
		}
	}

	[TypeGuid("{1E9011EE-880F-4362-81A5-3A06F7AF69B4}")]
	public class OnlineVarRefCreateArgumentsFactory : IOnlineVarRefCreateArgumentsFactory
	{
		private Guid _gdApplication;

		public void Initialize(Guid gdApplication)
		{
			_gdApplication = gdApplication;
		}

		/// <summary>
		/// Creates an argument with no result type.
		/// </summary>
		public IOnlineVarRefCreateArguments CreateInstance(string stVariable)
		{
			return new OnlineVarRefCreateArguments(stVariable, _gdApplication, null);
		}

		public IOnlineVarRefCreateArguments CreateInstance(string stExpression, ICompiledType resultType)
		{
			return new OnlineVarRefCreateArguments(stExpression, _gdApplication, resultType);
		}
	}
}
