using System;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.SymbolConfigObject;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	/// <summary>
	/// Stands for a stored layout calculator guid that is not among the known calculators: never
	/// available, its name and description tell that it is unknown.
	/// </summary>
	internal sealed class UnknownDescription : IClientSideLayoutCalculatorDescription
	{
		private readonly Exception _exception;

		public UnknownDescription(Guid value)
		{
			TypeGuid = value;
			_exception = new Exception(string.Format(Strings.UnknownOutputLayoutCalculatorX0, value));
		}

		public Guid TypeGuid { get; }

		public string Name { get { return _exception.Message; } }

		public string Description { get { return _exception.Message; } }

		public Exception CheckAvailability(ISymbolConfigObject8 instance, IMetaObject metaObject)
		{
			return _exception;
		}
	}
}
