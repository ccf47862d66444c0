using System.Collections.Generic;

using Lanrovel.Motion.Contracts.Presenter;


namespace Lanrovel.Motion.Implementations.Presenter
{
	/// <summary>
	/// CommandResult: Used to obtain execution results from a executed command.
	/// </summary>
	public class CommandResult : ICommandResult
	{

		/// <summary>
		/// The is out of limits.
		/// </summary>
		private bool isOutOfLimits;

		/// <summary>
		/// The result parameters.
		/// </summary>
		private Dictionary<ParameterName, object> resultParameters;

		/// <summary>
		/// The message.
		/// </summary>
		private string message;

		/// <summary>
		/// The execution state.
		/// </summary>
		private ExecutionState executionState;

		/// <summary>
		/// The execution pattern.
		/// </summary>
		private ExecutionPattern executionPattern;


		/// <summary>
		/// Initializes a new instance of the CommandResult class.
		/// </summary>
		public CommandResult()
		{
			// Created in the constructor so callers can add parameters without checking for null;
			// the setter is private, so the instance is never replaced.
			this.ResultParameters = new Dictionary<ParameterName, object>();
			
			// A new result reports Failure until the command sets a success state explicitly, so
			// an exit that skips the update counts as failed.
			this.ExecutionState = ExecutionState.Failure;
			// Defaults to a single-shot run with no limit violation.
			this.ExecutionPattern = ExecutionPattern.SingleShot;
			this.IsOutOfLimits = false;
		}

		/// <summary>
		/// Gets or sets a value indicating whether is out of limits.
		/// </summary>
		public bool IsOutOfLimits
		{
			get
			{
				return this.isOutOfLimits;
			}

			set
			{
				this.isOutOfLimits = value;
			}
		}

		/// <summary>
		/// Gets ResultParameters.
		/// </summary>
		public Dictionary<ParameterName, object> ResultParameters
		{
			get
			{
				return this.resultParameters;
			}
			
			private set
			{
				this.resultParameters = value;
			}
		}

		/// <summary>
		/// Gets the message.
		/// </summary>
		public string Message
		{
			get
			{
				return this.message;
			}
			set
			{
				this.message = value;
			}
		}

		/// <summary>
		/// Gets the execution state.
		/// </summary>
		public ExecutionState ExecutionState
		{
			get
			{
				return this.executionState;
			}
			set
			{
				this.executionState = value;
			}
		}

		/// <summary>
		/// Gets the execution pattern.
		/// </summary>
		public ExecutionPattern ExecutionPattern
		{
			get
			{
				return this.executionPattern;
			}
			set
			{
				this.executionPattern = value;
			}
		}
	}
}
