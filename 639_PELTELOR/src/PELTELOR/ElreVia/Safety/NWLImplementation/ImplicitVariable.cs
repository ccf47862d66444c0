using System;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Safety.NWLObject;

namespace PELTELOR.ElreVia.Safety.NWLImplementation
{
	/// <summary>
	/// Represents a single attribute of an implicit variable.
	/// </summary>
	public class AttributeForImplicitVar : IAttribute
	{
		/// <summary>
		/// Creates a new implicit variable attribute.
		/// </summary>
		/// <param name="stName">The name of the attribute.</param>
		/// <param name="stValue">The value of the attribute.</param>
		public AttributeForImplicitVar(string stName, string stValue)
		{
			Name = stName;
			Value = stValue;
		}

		/// <summary>
		/// Gets the name of the attribute.
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// Gets the value of the attribute.
		/// </summary>
		public string Value { get; private set; }
	}

	/// <summary>
	/// Represents an implicit variable of the NWL compiler.
	/// </summary>
	public class ImplicitVariable : IImplicitVariable
	{
		/// <summary>
		/// Stays null until the first AddAttribute call, so a variable that never gets an attribute
		/// allocates no list.
		/// </summary>
		private LList<IAttribute> _attrs = null;
		
		/// <summary>
		/// Creates a new implicit variable.
		/// </summary>
		/// <param name="lPos">The position of the variable.</param>
		/// <param name="stName">The name of the variable.</param>
		/// <param name="stType">THe data type of the variable.</param>
		public ImplicitVariable(long lPos, string stName, string stType)
		{
			Position = lPos;
			Name = stName;
			Type = stType;
		}

		/// <summary>
		/// Creates a new implicit variable.
		/// </summary>
		/// <param name="stName">The name of the variable.</param>
		/// <param name="stType">The data type of the variable.</param>
		public ImplicitVariable(string stName, string stType)
		{
			// Position is left at 0 with this constructor, the same value as an explicit position
			// of 0.
			Name = stName;
			Type = stType;
		}

		/// <summary>
		/// Creates a new lazy implicit variable.
		/// </summary>
		/// <param name="stName">The name of the variable.</param>
		public ImplicitVariable(string stName)
		{
			Name = stName;
			// The lazy marker is stored as the type string, so code that reads Type must treat
			// "__LAZY" as a special value and not as a real data type.
			Type = "__LAZY"; //$NON-NLS-1$
		}

		/// <summary>
		/// Adds an attribute to the variable.
		/// </summary>
		/// <param name="attribute">The attribute.</param>
		public void AddAttribute(AttributeForImplicitVar attribute)
		{
			if (_attrs == null)
			{
				_attrs = new LList<IAttribute>();
			}
			_attrs.Add(attribute);
		}

		/// <summary>
		/// Gets a value that represents the position of the variable.
		/// </summary>
		public long Position { get; private set; }

		/// <summary>
		/// Gets the name of the variable.
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// Gets the data type of the variable.
		/// </summary>
		public string Type { get; private set; }

		/// <summary>
		/// Gets an array containing all attribute of the variable.
		/// </summary>
		[SuppressMessage("AP.Patterns","AvoidPropertiesReturningArrays")] //$NON-NLS-1$
		public IAttribute[] Attributes
		{
			// Returns null rather than an empty array when no attribute was ever added, so callers
			// must check for null. Each call builds a new array from the list.
			get { return (_attrs != null) ? _attrs.ToArray() : null; }
		}
	}
}
