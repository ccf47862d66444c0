using System;

namespace AlleTro
{
	/// <summary>
	/// Exception indicating that a specific MachineModuleTemplate was not found
	/// </summary>
	public class MachineModuleTemplateNotFoundExceptions : ApplicationException
	{
		/// <summary>
		/// Default constructor for serialization
		/// </summary>
		public MachineModuleTemplateNotFoundExceptions() : base() {}

		/// <summary>
		/// Constructor taking in a message
		/// </summary>
		/// <param name="stMessage">Message</param>
		public MachineModuleTemplateNotFoundExceptions(string stMessage) : base(stMessage) {}
	}

	/// <summary>
	/// Exception indicating that inserting a MachineModuleTemplate failed
	/// </summary>
	public class MachineModuleTemplatedInsertException : ApplicationException
	{
		/// <summary>
		/// Default constructor for serialization
		/// </summary>
		public MachineModuleTemplatedInsertException() : base() {}

		/// <summary>
		/// Constructor taking in a message
		/// </summary>
		/// <param name="stMessage">Message</param>
		public MachineModuleTemplatedInsertException(string stMessage) : base(stMessage) {}
	}

	/// <summary>
	/// Exception concerning the update of FunctionBlock instances
	/// </summary>
	public class UpdateFBException : ApplicationException
	{
		/// <summary>
		/// Default constructor for serialization
		/// </summary>
		public UpdateFBException() : base() {}

		/// <summary>
		/// Constructor taking in a message
		/// </summary>
		/// <param name="stMessage">Message</param>
		public UpdateFBException(string stMessage) : base(stMessage) {}
	}

	/// <summary>
	/// Exception concerning a method applied to an invalid object type.
	/// </summary>
	public class InvalidPOUTypeException : InvalidOperationException
	{
		/// <summary>
		/// Constructor taking in a message
		/// </summary>
		/// <param name="stMessage">Message</param>
		public InvalidPOUTypeException(string stMessage) : base(stMessage) {}
	}

	/// <summary>
	/// Exception concerning the update of GVL instances
	/// </summary>
	public class UpdateGVLException : ApplicationException
	{
		/// <summary>
		/// Default constructor for serialization
		/// </summary>
		public UpdateGVLException() : base() {}

		/// <summary>
		/// Constructor taking in a message
		/// </summary>
		/// <param name="stMessage">Message</param>
		public UpdateGVLException(string stMessage) : base(stMessage) {}
	}

	/// <summary>
	/// Exception indicating that task list initialization failed
	/// </summary>
	public class InitializeTaskListException : ApplicationException
	{
		/// <summary>
		/// Default constructor for serialization
		/// </summary>
		public InitializeTaskListException() : base() {}

		/// <summary>
		/// Constructor taking in a message
		/// </summary>
		/// <param name="stMessage">Message</param>
		public InitializeTaskListException(string stMessage) : base(stMessage) {}
	}

	/// <summary>
	/// Exception indicating that the initialization of the create task dialogue failed
	/// </summary>
	public class InitializeCreateTaskDialogueException : ApplicationException
	{
		/// <summary>
		/// Default constructor for serialization
		/// </summary>
		public InitializeCreateTaskDialogueException() : base() {}

		/// <summary>
		/// Constructor taking in a message
		/// </summary>
		/// <param name="stMessage">Message</param>
		public InitializeCreateTaskDialogueException(string stMessage) : base(stMessage) {}
	}

	/// <summary>
	/// Exception indicating that the machine module was not existing
	/// </summary>
	public class MMTMaschineModuleNotExistingException : ApplicationException
	{
		/// <summary>
		/// Default constructor for serialization
		/// </summary>
		public MMTMaschineModuleNotExistingException() : base() {}

		/// <summary>
		/// Constructor taking in a message
		/// </summary>
		/// <param name="stMessage">Message</param>
		public MMTMaschineModuleNotExistingException(string stMessage) : base(stMessage) {}
	}

	/// <summary>
	/// Exception indicating that a template object was not existing
	/// </summary>
	public class TemplateObjectNotExistingException : ApplicationException
	{
		/// <summary>
		/// Default constructor for serialization
		/// </summary>
		public TemplateObjectNotExistingException() : base() {}

		/// <summary>
		/// Constructor taking in a message
		/// </summary>
		/// <param name="stMessage">Message</param>
		public TemplateObjectNotExistingException(string stMessage) : base(stMessage) {}
	}

	/// <summary>
	/// Exception indicating that no valid slave object was found
	/// </summary>
	public class NoValidSlaveObjectException : ApplicationException
	{
		/// <summary>
		/// Default constructor for serialization
		/// </summary>
		public NoValidSlaveObjectException() : base() {}

		/// <summary>
		/// Constructor taking in a message
		/// </summary>
		/// <param name="stMessage">Message</param>
		public NoValidSlaveObjectException(string stMessage) : base(stMessage) {}
	}

	/// <summary>
	/// Exception indicating that a template was destructed
	/// </summary>
	public class TemplateDestructedException : ApplicationException
	{
		/// <summary>
		/// Default constructor for serialization
		/// </summary>
		public TemplateDestructedException() : base() {}

		/// <summary>
		/// Constructor taking in a message
		/// </summary>
		/// <param name="stMessage">Message</param>
		public TemplateDestructedException(string stMessage) : base(stMessage) {}
	}

	/// <summary>
	/// Exception concerning scripting
	/// </summary>
	public class ScriptingException : ApplicationException
	{
		/// <summary>
		/// Default constructor for serialization
		/// </summary>
		public ScriptingException() : base() {}

		/// <summary>
		/// Constructor taking in a message
		/// </summary>
		/// <param name="stMessage">Message</param>
		public ScriptingException(string stMessage) : base(stMessage) {}
	}

	/// <summary>
	/// Exception indicating that the maximum number of error entries was reached
	/// </summary>
	public class MaxNumberOfErrorEntriesException : ApplicationException
	{
		/// <summary>
		/// Default constructor for serialization
		/// </summary>
		public MaxNumberOfErrorEntriesException() : base() {}

		/// <summary>
		/// Constructor taking in a message
		/// </summary>
		/// <param name="stMessage">Message</param>
		public MaxNumberOfErrorEntriesException(string stMessage) : base(stMessage) {}
	}

	/// <summary>
	/// Exception concerning the update of visualizations
	/// </summary>
	public class UpdateVisualizationException : ApplicationException
	{
		/// <summary>
		/// Default constructor for serialization
		/// </summary>
		public UpdateVisualizationException() : base() {}

		/// <summary>
		/// Constructor taking in a message
		/// </summary>
		/// <param name="stMessage">Message</param>
		public UpdateVisualizationException(string stMessage) : base(stMessage) {}
	}
}
