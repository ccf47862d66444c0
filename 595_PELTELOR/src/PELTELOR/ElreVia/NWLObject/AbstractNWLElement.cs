/*
 * Two small data holders: an immutable name/value attribute pair, and an implicit variable
 * described by a name, a type and an optional source position that can also collect such
 * attributes. Every property has a private setter, so values are fixed at construction. Only a
 * variable's attribute list grows, through AddAttribute.
 */
using System;
using PELTELOR.ElreVia.Core.Scanner;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.CompilerObject;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Xml;
using PELTELOR.ElreVia.Core.ScriptEngine;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.NWLObject
{
	//==============================================================

	public class Attribute : IAttribute
	{
		//------------------------------------------------------------

		#region Constructor

		public Attribute(string stName, string stValue)
		{
			Name = stName;
			Value = stValue;
		}

		#endregion

		//------------------------------------------------------------

		#region Properties

		public string Name { get; private set; }

		public string Value { get; private set; }

		#endregion
	}

	//==============================================================

	public class ImplicitVariable : IImplicitVariable
	{
		//------------------------------------------------------------

		#region Private Variables

		private LList<IAttribute> _attrs = null;

		#endregion
		 
		//------------------------------------------------------------

		#region Constructor

		public ImplicitVariable(long lPos, string stName, string stType)
		{
			Position = lPos;
			Name = stName;
			Type = stType;
		}

		/// <summary>
		/// Without a position argument, Position keeps the long default of 0.
		/// </summary>
		public ImplicitVariable(string stName, string stType)
		{
			Name = stName;
			Type = stType;
		}
		
		public ImplicitVariable(string stName)
		{
			Name = stName;
			// With only a name given, Type is set to the fixed marker "__LAZY" instead of a real
			// type name.
			Type = "__LAZY";
		}

		#endregion

		//------------------------------------------------------------

		#region IImplicitVariable Members

		public void AddAttribute(Attribute attribute)
		{
			// The list is created on first use, so a variable that never receives an attribute
			// carries no list at all.
			if (_attrs == null) _attrs = new LList<IAttribute>();
			_attrs.Add(attribute);
		}

		#endregion

		//------------------------------------------------------------

		#region Properties

		public long Position
		{
			get;
			private set;
		}

		public string Name
		{
			get;
			private set;
		}

		public string Type
		{
			get;
			private set;
		}

		public IAttribute[] Attributes
		{
			// Returns null rather than an empty array while no attribute has been added.
			get { return _attrs == null ? null : _attrs.ToArray(); }
		}

		#endregion
	}
}
