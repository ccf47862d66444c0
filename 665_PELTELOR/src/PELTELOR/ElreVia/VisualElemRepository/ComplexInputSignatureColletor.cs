/*
 * Finds every library signature marked with the ComplexInput attribute and wraps each one so
 * callers can read its display attributes and its input-handling methods. GetAvailableInputs walks
 * all precompile contexts and builds one wrapper per matching signature. Each wrapper's
 * constructor immediately collects the signature's non-internal methods, their attributes and
 * their classified variables into VisualElementInputMethod objects. Method collection runs inside
 * the constructor, so an unsupported EventSink2 value throws out of it and ends the whole scan in
 * GetAvailableInputs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.VisualPaintCommands;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	internal class VisualElementInputSignatureWrapper
	{
		ISignature _signInput;
		VisualElementInputMethod[] _eventMethods;

		public VisualElementInputSignatureWrapper(ISignature signInput)
		{
			// A null signature is rejected up front, and so is one that is not ISignature2,
			// because FillEventMethods casts to ISignature2 to ask the language model for all
			// methods.
			if (signInput == null) { throw new ArgumentNullException("signInput"); }

			if (!(signInput is ISignature2)) { throw new NotSupportedException("ISignature2"); }

			_signInput = signInput;
			// The methods must be filled before the wrapper is handed out; Methods simply returns
			// this array and never rebuilds it.
			FillEventMethods();

			// If no library matches the path, the raw LibraryPath is kept as the library name.
			IManagedLibrary libByDisplayName = Utilities.FindLibraryByDisplayName(signInput.LibraryPath);
			Library = (libByDisplayName != null) ? libByDisplayName.DisplayName : signInput.LibraryPath;
		}

		public bool Valid
		{
			get { return _signInput.HasAttribute("ComplexInput"); }
		}

		public string Name
		{
			get
			{
				// Falls back to the signature's OrgName when no Name attribute exists.
				if (_signInput.HasAttribute("Name")) { return _signInput.GetAttributeValue("Name"); }
				return TypeName;
			}
		}
		public string Description
		{
			get
			{
				if (_signInput.HasAttribute("Description")) { return _signInput.GetAttributeValue("Description"); }
				return String.Empty;
			}
		}
		public string Category
		{
			get
			{
				if (_signInput.HasAttribute("Category")) { return _signInput.GetAttributeValue("Category"); }
				return String.Empty;
			}
		}

		public ISignature Signature
		{
			get { return _signInput; }
		}

		public string Library { get; }
		public string TypeName
		{
			get { return _signInput.OrgName; }
		}

		public VisualElementInputMethod[] Methods
		{
			get { return _eventMethods; }
		}

		void FillEventMethods()
		{
			ISignature2[] eventMethods = APEnvironment.LanguageModelMgr.GetAllMethods((ISignature2)_signInput);
			List<VisualElementInputMethod> res = new List<VisualElementInputMethod>();
			foreach (ISignature2 eventMethod in eventMethods)
			{
				// Methods tagged Internal are left out of Methods entirely.
				if (eventMethod.HasAttribute("Internal")) continue;

				Hashtable attributes = new Hashtable();
				foreach (string stAttributeName in eventMethod.Attributes)
				{
					string stValue = eventMethod.GetAttributeValue(stAttributeName);
					// Attributes without a value are stored as an empty string, so consumers never
					// see null values in the table.
					if (stValue == null)
					{
						stValue = String.Empty;
					}
					// Hashtable.Add throws if the same attribute name is yielded twice.
					attributes.Add(stAttributeName, stValue);
				}
				if (eventMethod.HasAttribute("EventSink2"))
				{
					string stEventSink = eventMethod.GetAttributeValue("EventSink2");
					// This throws for any sink outside the fixed mouse and dialog list, which
					// aborts construction of the wrapper.
					CheckValidEventSink(stEventSink);
				}

				res.Add(new VisualElementInputMethod(eventMethod.OrgName, GetVariables(eventMethod), attributes));
			}
			_eventMethods = res.ToArray();
		}

		VisualElementInputVariable[] GetVariables(ISignature2 sign)
		{
			Debug.Assert(sign != null);
			List<VisualElementInputVariable> res = new List<VisualElementInputVariable>();
			foreach (IVariable @var in Utilities.GetAllVariables(sign))
			{
				// Operator.End marks a variable that has none of the four recognised flags; such
				// variables are dropped from the result.
				Operator type = GetVariableType(@var);
				if (type != Operator.End)
				{
					Hashtable attributes = new Hashtable();
					foreach (string stAttributeName in @var.Attributes)
					{
						string stValue = @var.GetAttributeValue(stAttributeName);
						if (stValue == null)
						{
							stValue = String.Empty;
						}
						attributes.Add(stAttributeName, stValue);
					}
					res.Add(new VisualElementInputVariable(@var.OrgName, @var.OriginalType.ToString(), type, attributes));
				}
			}
			return res.ToArray();
		}

		Operator GetVariableType(IVariable @var)
		{
			// The first matching flag wins, checked in the order input, output, in-out, constant;
			// a variable flagged both VAR_INPUT and Constant is reported as VAR_INPUT.
			if (@var.HasFlag(VarFlag.VAR_INPUT)) return Operator.VAR_INPUT;
			if (@var.HasFlag(VarFlag.VAR_OUTPUT)) return Operator.VAR_OUTPUT;
			if (@var.HasFlag(VarFlag.VAR_IN_OUT)) return Operator.VAR_IN_OUT;
			if (@var.HasFlag(VarFlag.Constant)) return Operator.Const;
			return Operator.End;
		}

		void CheckValidEventSink(string stEventSink)
		{
			// The comparison ignores case, so "onmouseclick" passes the same way "OnMouseClick"
			// does.
			if (!String.Equals(stEventSink, "OnMouseDown", StringComparison.OrdinalIgnoreCase) && 
				!String.Equals(stEventSink, "OnMouseUp", StringComparison.OrdinalIgnoreCase) &&
				!String.Equals(stEventSink, "OnMouseMove", StringComparison.OrdinalIgnoreCase) &&
				!String.Equals(stEventSink, "OnMouseEnter", StringComparison.OrdinalIgnoreCase) &&
				!String.Equals(stEventSink, "OnMouseLeave", StringComparison.OrdinalIgnoreCase) &&
                !String.Equals(stEventSink, "OnMouseDblClick", StringComparison.OrdinalIgnoreCase) &&
				!String.Equals(stEventSink, "OnMouseClick", StringComparison.OrdinalIgnoreCase) &&
                !String.Equals(stEventSink, "OnDialogClosed", StringComparison.OrdinalIgnoreCase))
				throw new Exception(string.Format(Strings.Error_EventSinkNotSupported_Pattern, stEventSink));
		}
	}

	internal class ComplexInputSignatureColletor
	{
		public static VisualElementInputSignatureWrapper[] GetAvailableInputs()
		{
			ArrayList res = new ArrayList();
			// The two flags passed here select which precompile contexts are searched; every
			// signature in each returned context is checked.
			foreach (IPreCompileContext libContext in APEnvironment.LanguageModelMgr.AllPreCompileContexts(false, true))
			{
				foreach (ISignature sign in libContext.AllSignatures)
				{
					if (sign.HasAttribute("ComplexInput"))
					{
						VisualElementInputSignatureWrapper input = new VisualElementInputSignatureWrapper(sign);
						if (input.Valid) { res.Add(input); }
					}
				}
			}

			// The untyped ArrayList is copied into a typed array; with no matches the result is an
			// empty array, not null.
			VisualElementInputSignatureWrapper[] resEx = new VisualElementInputSignatureWrapper[res.Count];
			res.CopyTo(resEx);
			return resEx;
		}
	}

}
