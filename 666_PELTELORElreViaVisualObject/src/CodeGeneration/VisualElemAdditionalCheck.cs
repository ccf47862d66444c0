/*
 * Checks whether a visual element's numeric value fits its display format string and returns a
 * message when it does not. Initialize must run before Check: it splits a semicolon-separated
 * description into two member paths and an optional check kind. Check runs the label format check
 * when the kind is empty or "LabelFormatCheck". A missing member gives an information message, a
 * mismatch gives a warning positioned at the element, and a passing check gives null.
 */
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem;
using System;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
	/// <summary>
	/// Implementation of IVisualElemAdditionalCheck
	/// This class is meant to be inherited from
	/// </summary>
	[TypeGuid("{A7CCE5CD-EEC4-4B62-A86D-052812932673}")]
	public class VisualElemAdditionalCheck : IVisualElemAdditionalCheck
	{
		private IVisualElem _elem;
		private string _path1;
		private string _path2;
		private bool _bCheckPossible;
		private string _Checktype;
		private IVisualObject _visObj;

		private const string LabelFormatCheck = "LabelFormatCheck";

		public void Initialize(string CheckInformation, IVisualElem elem, IVisualObject visObj)
		{
			_elem = elem;
			_visObj = visObj;
			// Field 0 is ignored, so "x;Val;Fmt" gives the value path "Val", the format path "Fmt"
			// and no kind; fewer than three fields disables the check.
			var s = CheckInformation.Split(';');

			if (s.Length >= 3)
			{
				this._path1 = s[1];
				this._path2 = s[2];
				if (s.Length == 4)
				{
					this._Checktype = s[3];
				}
				this._bCheckPossible = true;
			}
			else
			{
				this._bCheckPossible = false;
			}
		}

		public IMessage Check()
		{
			IMessage msg = null;
			// A null return means there is nothing to report.
			if (_bCheckPossible == false)
			{
				return msg;
			}

			if (string.IsNullOrEmpty(this._Checktype) || this._Checktype.Equals(LabelFormatCheck))
			{
				msg = DoLabelFormatCheck();
			}

			return msg;
		}

		private IMessage DoLabelFormatCheck()
		{
			IMessage msg = null;
			string format;
			float val;
			bool bAdditionalWarning = false;

			IVisualElemMember valueMember = _elem.GetVisualElemMember(this._path1);
			if (valueMember == null)
			{
				msg = new VisualMessage(_visObj.MetaObject.ObjectGuid,
					_visObj.MetaObject.ProjectHandle,
					Strings.Warning_VisuElems_ValueFormat_Wrongdata,
					Severity.Information);
				return msg;
			}
			// A value wrapped as a constant-with-expression is read through its Constant; any
			// other value is cast directly to float.
			var constexpr = valueMember.Value as IConstantWithOptionalExpression;
			if (constexpr != null)
			{
				val = (float) constexpr.Constant;
			}
			else
			{
				val = (float) valueMember.Value;
			}
			valueMember = null;

			valueMember = _elem.GetVisualElemMember(this._path2);
			if (valueMember == null)
			{
				msg = new VisualMessage(_visObj.MetaObject.ObjectGuid,
					_visObj.MetaObject.ProjectHandle,
					Strings.Warning_VisuElems_ValueFormat_Wrongdata,
					Severity.Information);
				return msg;
			}
			format = (string) valueMember.Value;

			// For values below 1 with an "f" format, the digit right after the first "." is
			// compared with the value's decimal places. For example, 0.25 printing as "0,25" has 2
			// places, and "%.1f" gives 1 < 2, so it warns.
			if (format.Contains("f") && format.Length > 1 && val < 1.0)
			{
				var values = val.ToString().Split(',');
				int valNdigits = -1;
				if (values.Length == 2)
				{
					valNdigits = values[1].Length;
				}
				var formatParts = format.Split('.');
				if (formatParts.Length > 1 && Convert.ToInt32(formatParts[1].Substring(0, 1)) < valNdigits)
				{
					bAdditionalWarning = true;
				}
			}
			// Integer formats warn for values below 1 or values whose string has a part after ',';
			// for example, 2.5 printing as "2,5" warns.
			if (format.Equals("%d") ||
			    format.Equals("%i"))
			{
				if (val < 1.0)
				{
					bAdditionalWarning = true;
				}
				else if(val.ToString().Split(',').Length == 2)
				{
					bAdditionalWarning = true;
				}
			}

			if (bAdditionalWarning)
			{
				var pos = APEnvironment.CreateVisualSourcePosition();
				System.Diagnostics.Debug.Assert(pos != null, "pos != null");
				// The element number is set only for IVisualElem6 elements, and its Id is narrowed
				// to short.
				if (_elem is IVisualElem6)
					pos.SetElementNumber((short)((IVisualElem6)_elem).Id);
				msg = new VisualMessage(_visObj.MetaObject.ObjectGuid,
					_visObj.MetaObject.ProjectHandle,
					Strings.Warning_VisuElems_ValueFormatMismatch,
					Severity.Warning, 0, pos.Position);
			}

			return msg;
		}
	}
}
