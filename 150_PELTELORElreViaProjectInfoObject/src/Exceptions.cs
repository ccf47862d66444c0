using System;

namespace PELTELOR.ElreVia.ProjectInfoObject
{
	// The reasons with which ProjectInfoObject's object manager handlers cancel a change (no part
	// held them: written from its calls, their texts in Strings.resx under the names below).

	abstract class ProjectInfoChangeCancelledException : ApplicationException
	{
		private readonly string _stTextKey;

		protected ProjectInfoChangeCancelledException(string stTextKey)
		{
			_stTextKey = stTextKey;
		}

		public override string Message
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), _stTextKey); }
		}
	}

	class CannotRemoveProjectInfoObjectException : ProjectInfoChangeCancelledException
	{
		public CannotRemoveProjectInfoObjectException() : base("CannotRemoveProjectInfoObject") { }
	}

	class CannotRemovePropertyAccessorFunctionException : ProjectInfoChangeCancelledException
	{
		public CannotRemovePropertyAccessorFunctionException() : base("CannotRemovePropertyAccessorFunction") { }
	}

	class CannotRenamePropertyAccessorFunctionException : ProjectInfoChangeCancelledException
	{
		public CannotRenamePropertyAccessorFunctionException() : base("CannotRenamePropertyAccessorFunction") { }
	}

	class CannotModifyPropertyAccessorFunctionException : ProjectInfoChangeCancelledException
	{
		public CannotModifyPropertyAccessorFunctionException() : base("CannotModifyPropertyAccessorFunction") { }
	}
}
