using System;

namespace PELTELOR.ElreVia.ProjectInfoObject
{
	// The reasons with which ProjectInfoObject's object manager handlers cancel a change (no part
	// held them: written from its calls, their texts in Strings.resx).

	class CannotRemoveProjectInfoObjectException : ApplicationException
	{
		public override string Message
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CannotRemoveProjectInfoObject"); }
		}
	}

	class CannotRemovePropertyAccessorFunctionException : ApplicationException
	{
		public override string Message
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CannotRemovePropertyAccessorFunction"); }
		}
	}

	class CannotRenamePropertyAccessorFunctionException : ApplicationException
	{
		public override string Message
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CannotRenamePropertyAccessorFunction"); }
		}
	}

	class CannotModifyPropertyAccessorFunctionException : ApplicationException
	{
		public override string Message
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CannotModifyPropertyAccessorFunction"); }
		}
	}
}
