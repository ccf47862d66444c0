/*
 * Defines the parts that an expression path can be made of. Each part reports a kind from
 * EExpressionPathComponent and a display text. THIS, SUPER and ^ use fixed text. The Variable and
 * Reference parts wrap a variable expression, expose it through Variable, and take their text from
 * its ToString; the two differ only in the kind they report. The simple-text part returns a
 * snippet exactly as it was given, and the invalid part wraps an unsupported expression and shows
 * its ToString. Each part's only state is the value it receives at construction, and none of them
 * changes it later.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.BrowserCommands.ExpressionPathComponent
{
	internal enum EExpressionPathComponent
	{
		Undefined,
		Variable,
		DeRef,
		Reference,
		Base,
		This,
		SimpleTextProvidingComponent,
		Invalid
	}

	[System.Diagnostics.DebuggerDisplay("[{KindOf}]: {StringRepresentation}")]
	internal sealed class ThisExpressionPathComponent : IExpressionPathComponent
	{
		internal ThisExpressionPathComponent() { }
		public EExpressionPathComponent KindOf { get { return EExpressionPathComponent.This; } }
		public string StringRepresentation { get { return "THIS"; } }
	}

	[System.Diagnostics.DebuggerDisplay("[{KindOf}]: {StringRepresentation}")]
	internal sealed class BaseExpressionPathComponent : IExpressionPathComponent
	{
		internal BaseExpressionPathComponent() { }
		public EExpressionPathComponent KindOf { get { return EExpressionPathComponent.Base; } }
		public string StringRepresentation { get { return "SUPER"; } }
	}

	[System.Diagnostics.DebuggerDisplay("[{KindOf}]: {StringRepresentation}")]
	internal sealed class SimpleTextProvidingExpressionPathComponent : IExpressionPathComponent
	{
		private string _stTextSnippet;

		internal SimpleTextProvidingExpressionPathComponent(String stTextSnippet)
		{
			this._stTextSnippet = stTextSnippet;
		}

		public EExpressionPathComponent KindOf { get { return EExpressionPathComponent.SimpleTextProvidingComponent; } }
		/// <summary>
		/// Returns the constructor argument unchanged, so a part built with null reports null here.
		/// </summary>
		public string StringRepresentation { get { return _stTextSnippet; } }
	}

	[System.Diagnostics.DebuggerDisplay("[{KindOf}]: {StringRepresentation}")]
	internal sealed class VariableExpressionPathComponent : IExpressionPathComponent
	{
		private IVariableExpression _varExpr;
		internal VariableExpressionPathComponent(IVariableExpression varExpr) { this._varExpr = varExpr; }
		internal IVariableExpression Variable { get { return this._varExpr; } }
		public EExpressionPathComponent KindOf { get { return EExpressionPathComponent.Variable; } }
		/// <summary>
		/// Reads the wrapped expression on every call, so a part built with a null variable throws
		/// NullReferenceException here rather than in the constructor.
		/// </summary>
		public string StringRepresentation { get { return this._varExpr.ToString(); } }
	}

	[System.Diagnostics.DebuggerDisplay("[{KindOf}]: {StringRepresentation}")]
	internal sealed class ReferenceExpressionPathComponent : IExpressionPathComponent
	{
		private IVariableExpression _varExpr;
		internal ReferenceExpressionPathComponent(IVariableExpression varExpr) { this._varExpr = varExpr; }
		internal IVariableExpression Variable { get { return this._varExpr; } }
		public EExpressionPathComponent KindOf { get { return EExpressionPathComponent.Reference; } }
		public string StringRepresentation { get { return this._varExpr.ToString(); } }
	}

	[System.Diagnostics.DebuggerDisplay("[{KindOf}]: {StringRepresentation}")]
	internal sealed class DeRefExpressionPathComponent : IExpressionPathComponent
	{
		public EExpressionPathComponent KindOf { get { return EExpressionPathComponent.DeRef; } }
		/// <summary>
		/// This class declares no constructor and holds no state, so every instance is
		/// interchangeable with any other.
		/// </summary>
		public string StringRepresentation { get { return "^"; } }
	}

	[System.Diagnostics.DebuggerDisplay("[{KindOf}]: {StringRepresentation}")]
	internal sealed class InvalidExpressionPathComponent : IExpressionPathComponent
	{
		private IExpression _notSupportedExpression;
		internal InvalidExpressionPathComponent(IExpression notSupportedExpression) { this._notSupportedExpression = notSupportedExpression; }
		public EExpressionPathComponent KindOf { get { return EExpressionPathComponent.Invalid; } }
		/// <summary>
		/// Shows the expression that could not be turned into a path part, which keeps it visible
		/// in path text.
		/// </summary>
		public string StringRepresentation { get { return this._notSupportedExpression.ToString(); } }
	}

	/// <summary>
	/// Callers can switch on KindOf to tell the parts apart without testing their concrete types.
	/// </summary>
	internal interface IExpressionPathComponent
	{
		EExpressionPathComponent KindOf { get; }
		string StringRepresentation { get; }
	}
}
