/*
 * Wraps an Operator value so that it displays as text and compares by value. ToString maps the six
 * comparison operators to their symbols from a static table, filled once in the static
 * constructor, and falls back to the enum name for any other operator. Equals and GetHashCode both
 * use the wrapped operator, so two adapters over the same operator are interchangeable as keys.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup
{
	public sealed class OperatorAdapter
	{
		private Operator _operator;
		
		private static Dictionary<Operator, string> s_htStringRepresentations;
		
		static OperatorAdapter ()
		{
			s_htStringRepresentations = new Dictionary<Operator,string>();
			s_htStringRepresentations.Add(Operator.Eq, "=");
			s_htStringRepresentations.Add(Operator.Ne, "<>");
			s_htStringRepresentations.Add(Operator.Lt, "<");
			s_htStringRepresentations.Add(Operator.Le, "<=");
			s_htStringRepresentations.Add(Operator.Gt, ">");
			s_htStringRepresentations.Add(Operator.Ge, ">=");
		}
		
		private OperatorAdapter (Operator op)
		{
			_operator = op;
		}
		
		internal static OperatorAdapter CreateInstance (Operator op)
		{
			return new OperatorAdapter (op);
		}
		
		internal static OperatorAdapter[] CreateInstances (Operator[] operators)
		{
			OperatorAdapter[] oaRetVal = null;
			// A null input yields null rather than an empty array; an empty input yields an empty
			// array.
			if (operators != null) {
				oaRetVal = new OperatorAdapter[operators.Length];
				for (int i = 0 ; i < operators.Length ; i++) {
					oaRetVal[i] = new OperatorAdapter(operators[i]);
				}
			}
			
			return oaRetVal;
		}
		
		internal Operator Operator {
			get { return _operator; }
		}
		#region Object members
		public override string ToString()
		{
			string stRetVal = null;
			// Example: Operator.Le gives "<=", while Operator.FunctionBlock, which is not in the
			// table, gives its enum name "FunctionBlock".
			if(!s_htStringRepresentations.TryGetValue (_operator, out stRetVal)) {
				stRetVal = _operator.ToString();
			}
			return stRetVal;
		}

		/// <summary>
		/// Determines whether the specified object is equal to the current object.
		/// </summary>
		public override bool Equals(object obj)
		{
			// A null or non-adapter argument fails the is test and returns false.
			if (obj is OperatorAdapter) {
				OperatorAdapter oa = (OperatorAdapter)obj;
				return (_operator == oa._operator);
			}
			return false;
		}

		/// <summary>
		/// Serves as a hash function for a particular type.
		/// </summary>
		public override int GetHashCode()
		{
			return _operator.GetHashCode();
		}
		#endregion
	}
}
