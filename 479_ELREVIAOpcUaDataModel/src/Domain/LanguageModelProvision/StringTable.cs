/*
 * Keeps each distinct string once in a STRING array and returns ADR expressions pointing at its
 * element. Strings are indexed in order of first request, so CreateLm must run after the last
 * ReferenceToString call.
 */
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace ELREVIA.OpcUaDataModel.Domain.LanguageModelProvision
{
	/// <summary>
	/// Strings are referenced by their address in a shared array instead of being stored inline
	/// (IStringTable is 258's).
	/// </summary>
	public class StringTable : IStringTable
	{
		private readonly IVariableDeclarationLm _lmGvl;
		private readonly ILanguageModelBuilder _lmb;

		private readonly string _varName = "stringTable";

		private readonly LDictionary<string, int> _stringTableIndexLut = new LDictionary<string, int>();

		private readonly LList<string> _list = new LList<string>();

		public StringTable(ILanguageModelBuilder lmb, IVariableDeclarationLm lmGvl)
		{
			_lmGvl = lmGvl;
			_lmb = lmb;
		}

		public IExpression ReferenceToString(string value)
		{
			// The first request appends the string, and its index is its list position: "a", "b",
			// "a" give indices 0, 1, 0.
			if (!_stringTableIndexLut.TryGetValue(value, out var stringTableIndex))
			{
				_list.Add(value);

				stringTableIndex = _list.IndexOf(value);

				_stringTableIndexLut[value] = stringTableIndex;
			}

			// The element is qualified with the container name, so the expression resolves from
			// outside the container.
			return _lmb.ParseExpression($"ADR({_lmGvl.Name}.{_varName}[{stringTableIndex}])");
		}

		internal void CreateLm()
		{
			// List order equals the indices already handed out, so the emitted array matches every
			// earlier reference.
			_lmGvl.AddArrayTypeVariableWithInitialValues(_varName, "STRING", _list.Select(v => (IExpression)_lmb.CreateLiteralExpression(null, v)).ToList());
		}
	}
}
