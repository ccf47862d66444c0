using PELTELOR.ElreVia.Core.LanguageModel;
using System;

namespace PELTELOR.ElreVia.BrowserCommands
{
    /// <summary>
    /// Describes the current selection used for go to definition handling.
    /// </summary>
    internal sealed class CurrentSelectionDescription
	{
		#region Fields & Properties
		/// <summary>
		/// Guid of the POU currently selected with the mouse
		/// </summary>
		private Guid _gdPou;
		/// <summary>
		/// All members are plain storage with no validation; Valid must be set by the producer
		/// before the others are relied on.
		/// </summary>
		internal Guid GuidOfOwningPou
		{
			get { return _gdPou; }
			set { _gdPou = value; }
		}

		/// <summary>
		/// Signature of the POU owning the currently selected expression, or null
		/// </summary>
		private ISignature7 _signatureOfSelection;
		/// <summary>
		/// SignatureOfSelection and SignatureOfOwningPou are set separately and need not be the
		/// same signature.
		/// </summary>
		internal ISignature7 SignatureOfSelection
		{
			get { return _signatureOfSelection; }
			set { _signatureOfSelection = value; }
		}

		/// <summary>
		/// Reference compile context of the POU owning the currently selected expression, or null
		/// </summary>
		private ICompileContext _refComCon;
		internal ICompileContext ReferenceContext
		{
			get { return _refComCon; }
			set { _refComCon = value; }
		}

		/// <summary>
		/// Signature of the POU  owning the current selection or null if the global context is selected.
		/// </summary>
		private ISignature _signPou;
		internal ISignature SignatureOfOwningPou
		{
			get { return _signPou; }
			set { _signPou = value; }
		}

		/// <summary>
		/// Go to definition options are available for the current selection
		/// </summary>
		private bool _bValid;
		internal bool Valid
		{
			get { return _bValid; }
			set { _bValid = value; }
		}

		/// <summary>
		/// The current selection is a property
		/// </summary>
		private bool _bProperty;
		internal bool Property
		{
			get { return _bProperty; }
			set { _bProperty = value; }
		}

		/// <summary>
		/// The current selection is an interface method
		/// </summary>
		private bool _bInterfaceMethod;
		internal bool InterfaceMethod
		{
			get { return _bInterfaceMethod; }
			set { _bInterfaceMethod = value; }
		}

		/// <summary>
		/// The current selection is a de reference pointer call
		/// </summary>
		private bool _bDeRefPointerCall;
		internal bool DeRefPointerCall
		{
			get { return _bDeRefPointerCall; }
			set { _bDeRefPointerCall = value; }
		}

		/// <summary>
		/// The current selection is a reference call
		/// </summary>
		private bool _bReferenceCall;
		internal bool ReferenceCall
		{
			get { return _bReferenceCall; }
			set { _bReferenceCall = value; }
		}
		
		/// <summary>
		/// The current selection might be a method invocation to a dynamic interface instance
		/// </summary>
		private bool _bDynamicInstance;
		/// <summary>
		/// DynamicInstance only marks a possible dynamic interface call; it is decided online
		/// later, not proven here.
		/// </summary>
		internal bool DynamicInstance
		{
			get { return _bDynamicInstance; }
			set { _bDynamicInstance = value; }
		}

		/// <summary>
		/// The expression at the current selection
		/// </summary>
		private IExpression6 _exp;
		internal IExpression6 Expr
		{
			get { return _exp; }
			set { _exp = value; }
		}

		/// <summary>
		/// The expression without a prefix or a postfix at the current selection
		/// </summary>
		private string _stExpression;
		/// <summary>
		/// Expression holds the text without prefix or postfix, while Expr keeps the full parsed
		/// expression.
		/// </summary>
		internal string Expression
		{
			get { return _stExpression; }
			set { _stExpression = value; }
		}

		/// <summary>
		/// Gets or sets the instance path of the current selection
		/// </summary>
		internal string InstancePath { get; set; }
		#endregion  Fields & Properties
	}
}
