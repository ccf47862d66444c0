/*
 * Holds the inputs and outputs of a function block. CreateChild maps "Input" and "Output" tags to
 * LXDInput and LXDOutput nodes. The name lookups scan the child list in order, and Inputs and
 * Outputs filter it into new lists.
 */
using System;
using System.Collections.Generic;


namespace DorsaVo
{
	/// <summary>
	/// This class lists connectors.
	/// </summary>
	public class LXDConnectorList : LXDElement
	{
		public const string LXD_CONNECTORLIST			= "ConnectorList";

		/// <summary>
		/// Exact type match, so a plain LXDConnector child is not accepted, only its two
		/// subclasses.
		/// </summary>
		protected override bool IsAllowedChildType(Type typeOfChild)
		{
			if(typeOfChild == typeof(LXDInput) ||
			   typeOfChild == typeof(LXDOutput) )
			{
				return true;
			}
			return false;
		}

		public LXDConnectorList(LXDElement parentLXDElement) : base (parentLXDElement)
  		{
			_elementName = LXD_CONNECTORLIST;
		}

		internal override LXDElement CreateChild(string childElementName)
		{
			LXDElement child;
			if(childElementName==LXDInput.LXD_INPUT)
			{
				child = new LXDInput(this);
			}
			else if(childElementName==LXDOutput.LXD_OUTPUT)
			{
				child = new LXDOutput(this);
			}
			else
			{
				child = base.CreateChild(childElementName);
			}
			return child;
		}

		/// <summary>
		/// Returns the first input whose Name equals connectorName, using ordinal, case-sensitive
		/// comparison, or null if none does. An output with the same name is skipped because the
		/// cast filters by type.
		/// </summary>
		public LXDInput GetInput(string connectorName)
		{
			foreach(LXDElement child in _childList)
			{
				LXDInput input = child as LXDInput;
				if(input != null && input.Name.Equals(connectorName))
				{
					return input;
				}
			}
			return null;
		}

		/// <summary>
		/// Mirror of GetInput for outputs: the first exact ordinal match, otherwise null.
		/// </summary>
		public LXDOutput GetOutput(string connectorName)
		{
			foreach(LXDElement child in _childList)
			{
				LXDOutput output = child as LXDOutput;
				if(output != null && output.Name.Equals(connectorName))
				{
					return output;
				}
			}
			return null;
		}

		/// <summary>
		/// Capacity is sized to all children, inputs and outputs together. The list is rebuilt on
		/// every call, so changing it does not change the children.
		/// </summary>
		public ICollection<LXDInput> Inputs
		{
			get
			{
				List<LXDInput> inputs = new List<LXDInput>(_childList.Count);
				foreach(LXDElement child in _childList)
				{
					LXDInput input = child as LXDInput;
					if(input != null)
					{
						inputs.Add(input);
					}
				}
				return inputs;
			}
		}

		public ICollection<LXDOutput> Outputs
		{
			get
			{
				List<LXDOutput> outputs = new List<LXDOutput>(_childList.Count);
				foreach(LXDElement child in _childList)
				{
					LXDOutput output = child as LXDOutput;
					if(output != null)
					{
						outputs.Add(output);
					}
				}
				return outputs;
			}
		}
	}
}
