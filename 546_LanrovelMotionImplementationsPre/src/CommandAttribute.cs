/*
 * Marks a method as a command handler and carries its name, handler type, command type, and
 * optional group, category, license-check flag and undo/redo flag. The overloads chain: each calls
 * a shorter one and then sets only its own extra fields, so all of them end in the three-argument
 * constructor. Since AllowMultiple is true, one method can carry several of these attributes.
 */
using System;

using Lanrovel.Motion.Contracts.Presenter;


namespace Lanrovel.Motion.Implementations.Presenter
{

	/// <summary>
	/// Represents a attribute for command.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class CommandAttribute : Attribute
	{
		/// <summary>
		/// Stays false unless an overload with checkLicense passes true.
		/// </summary>
		private readonly bool checkLicense;

		private readonly CommandType commandType;

		/// <summary>
		/// Keeps its enum default, zero, unless a group overload sets it.
		/// </summary>
		private readonly CommandGroup group;

		private readonly CommandCategory category;

		private readonly CommandHandlerType handlerType;

		/// <summary>
		/// Defaults to true from the base constructor, and only the
		/// checkLicense/isRedoUndoSupported overloads can set it to false.
		/// </summary>
		private readonly bool isRedoUndoSupported;

		private readonly string name;

		#region ctors

		/// <summary>
		/// Initializes a new instance of the <see cref="CommandAttribute"/> class.
		/// </summary>
		/// <param name="name">
		/// The command Name
		/// </param>
		/// <param name="handlerType">
		/// Type of the handler.
		/// </param>
		/// <param name="commandType">
		/// Type of the command.
		/// </param>
		public CommandAttribute(string name, CommandHandlerType handlerType, CommandType commandType)
		{
			// Only the isRedoUndoSupported default survives, because name and commandType are
			// overwritten by the parameters just below. This leaves checkLicense false and group
			// and category at their zero defaults.
			this.commandType = CommandType.Execution;
			this.isRedoUndoSupported = true;
			this.name = string.Empty;

			this.name = name;
			this.handlerType = handlerType;
			this.commandType = commandType;
		}



		public CommandAttribute(string name, CommandHandlerType handlerType, CommandType commandType, CommandGroup group)
			: this(name, handlerType, commandType)
		{
			this.group = group;
		}

		public CommandAttribute(string name, CommandHandlerType handlerType, CommandType commandType, bool checkLicense, bool isRedoUndoSupported)
			: this(name, handlerType, commandType)
		{
			this.checkLicense = checkLicense;
			this.isRedoUndoSupported = isRedoUndoSupported;
		}

		/// <summary>
		/// Goes through the group overload to the base constructor, so all three steps set fields.
		/// Readonly fields may be assigned in each chained constructor.
		/// </summary>
		public CommandAttribute(string name, CommandHandlerType handlerType, CommandType commandType, CommandGroup group, bool checkLicense, bool isRedoUndoSupported)
			: this(name, handlerType, commandType, group)
		{
			this.checkLicense = checkLicense;
			this.isRedoUndoSupported = isRedoUndoSupported;
		}

		public CommandAttribute(string name, CommandHandlerType handlerType, CommandType commandType, CommandCategory category)
			: this(name, handlerType, commandType)
		{
			this.category = category;
		}

		public CommandAttribute(string name, CommandHandlerType handlerType, CommandType commandType, CommandGroup group, CommandCategory category)
			: this(name, handlerType, commandType, group)
		{
			this.category = category;
		}


		public CommandAttribute(string name, CommandHandlerType handlerType, CommandType commandType, bool checkLicense, bool isRedoUndoSupported, CommandCategory category)
			: this(name, handlerType, commandType, checkLicense, isRedoUndoSupported)
		{
			this.category = category;
		}

		/// <summary>
		/// The longest overload, following the chain 253, 240 and then the base constructor before
		/// setting category last.
		/// </summary>
		public CommandAttribute(string name, CommandHandlerType handlerType, CommandType commandType, CommandGroup group, bool checkLicense, bool isRedoUndoSupported, CommandCategory category)
			: this(name, handlerType, commandType, group, checkLicense, isRedoUndoSupported)
		{
			this.category = category;
		}


		#endregion

		#region Public properties

		public bool CheckLicense
		{
			get
			{
				return this.checkLicense;
			}
		}

		/// <summary>Command type of the command.</summary>
		/// <value>
		/// Type of the command.
		/// </value>
		public CommandType CommandType
		{
			get
			{
				return this.commandType;
			}
		}

		/// <summary>Name of the command.</summary>
		/// <value>
		/// Name of the command.
		/// </value>
		public string Name
		{
			get
			{
				return this.name;
			}
		}

		public CommandGroup Group
		{
			get
			{
				return this.group;
			}
		}

		public CommandHandlerType HandlerType
		{
			get
			{
				return this.handlerType;
			}
		}

		public bool IsRedoUndoSupported
		{
			get
			{
				return this.isRedoUndoSupported;
			}
		}

		/// <summary>
		/// Zero enum value when no category overload was used.
		/// </summary>
		public CommandCategory Category
		{
			get
			{
				return this.category;
			}
		}
		#endregion
	}
}
