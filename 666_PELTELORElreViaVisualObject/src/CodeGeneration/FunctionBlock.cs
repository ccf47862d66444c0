/*
 * FunctionBlock extends GeneralPOU with an optional base expression, a list of implemented
 * interfaces, and methods and properties keyed by name without regard to case. When it is added to
 * the language model, the block's own unit goes in first. Unless the IntegratedVisuOnly attribute
 * is present, each method and property is then added as a separate unit whose parent is the
 * block's POUGuid, and each inherits the block's OmitUptodateCheck. Duplicate rebuilds all of
 * these through the builder. The IgnoreLinkAlways setter pushes its value down to the children.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
	[DebuggerDisplay("FunctionBlock: {Name}")]
	internal class FunctionBlock : GeneralPOU
	{
		private List<IExpression> _interfaces = new List<IExpression>();
		/// <summary>
		/// The comparison ignores case, so "Update" and "update" are the same key; adding either
		/// after the other throws from Dictionary.Add.
		/// </summary>
		private Dictionary<string, Method> _methods = new Dictionary<string, Method>(StringComparer.OrdinalIgnoreCase);
		private readonly Dictionary<string, Property> _properties = new Dictionary<string, Property>(StringComparer.OrdinalIgnoreCase);
		private IExpression _baseExpr;
		/// <summary>
		/// Attribute key read by HandleEventsWithinCycle; nothing in this class sets it, so it
		/// comes in through AddAttribute.
		/// </summary>
		private const string AttrHandleEventsWithinCycle = "HandleEventsWithinCycle";

		internal FunctionBlock(string name)
			: base(name)
		{
		}

		internal override bool IgnoreLinkAlways
		{
			get
			{
				return base.IgnoreLinkAlways;
			}
			set
			{
				base.IgnoreLinkAlways = value;
				// Only methods and properties present at this moment are updated; ones added later
				// keep their own setting.
				foreach (var item in _methods.Values)
				{
					item.IgnoreLinkAlways = value;
				}
				foreach (var item in _properties.Values)
				{
					item.IgnoreLinkAlways = value;
				}
			}
		}

		internal IExpression BaseExpression
		{
			get { return _baseExpr; }
			set { _baseExpr = value; }
		}

		internal IEnumerable<IExpression> ImplementedInterfaces
		{
			get
			{
				return _interfaces;
			}
		}

		internal void AddInterface(IExpression expr)
		{
			if (expr == null)
				throw new ArgumentNullException("expr");
			_interfaces.Add(expr);
		}

		internal void RemoveInterface(IExpression expr)
		{
			if (expr == null)
				throw new ArgumentNullException("expr");

			IExpression intf = null;
			foreach (IExpression ex in _interfaces)
			{
				// Interfaces are matched by their ToString text rather than by reference, and only
				// the first match is removed.
				if (ex.ToString().Equals(expr.ToString()))
				{
					intf = ex;
					break;
				}
			}
			if (intf != null)
				_interfaces.Remove(intf);
		}

		internal void AddMethod(Method method)
		{
			if (method == null)
				throw new ArgumentNullException("method");
			_methods.Add(method.Name, method);
		}

		internal bool TryGetMethod(string name, out Method result)
		{
			if (name == null)
				throw new ArgumentNullException("name");
			// When the name is absent, this returns false and result is null.
			return _methods.TryGetValue(name, out result);
		}

		internal Method GetMethod(string name)
		{
			Method result;
			if (TryGetMethod(name, out result))
				return result;

			// Debug.Fail stops debug builds first, but every build then throws.
			Debug.Fail("Method " + name + " not exiting in function block for visu code generation");
			throw new InvalidOperationException("Method " + name + " not exiting in function block for visu code generation");
		}

		internal IEnumerable<Method> Methods
		{
			get { return _methods.Values; }
		}

		internal void AddProperty(Property property)
		{
			if (property == null)
				throw new ArgumentNullException("property");
			_properties.Add(property.Name, property);
		}

		internal Property GetProperty(string name)
		{
			if (name == null)
				throw new ArgumentNullException("name");
			// After the debug assertion, a missing name throws KeyNotFoundException from the
			// indexer.
			Debug.Assert(_properties.ContainsKey(name), "_properties.ContainsKey(name)");
			return _properties[name];
		}

		internal IEnumerable<Property> Properties
		{
			get { return _properties.Values; }
		}

		protected override void DuplicateBase(ILanguageModelBuilder3 lmBuilder, GeneralPOU other)
		{
			Debug.Assert(lmBuilder != null, "lmBuilder != null");

			var fbOther = other as FunctionBlock;
			Debug.Assert(fbOther != null, "fbOther != null");

			// The GeneralPOU step copies the name, variables and body before the block-specific
			// parts below.
			base.DuplicateBase(lmBuilder, other);

			if (_baseExpr != null)
				fbOther._baseExpr = (IExpression)lmBuilder.DuplicateExprement(_baseExpr);

			foreach (IExpression expr in _interfaces)
				fbOther._interfaces.Add((IExpression)lmBuilder.DuplicateExprement(expr));

			foreach (KeyValuePair<string, Method> kvp in _methods)
				fbOther._methods.Add(kvp.Key, (Method)kvp.Value.Duplicate(lmBuilder));

			foreach (KeyValuePair<string, Property> kvp in _properties)
				fbOther._properties.Add(kvp.Key, (Property)kvp.Value.Duplicate(lmBuilder));
		}

		internal override BasePOU Duplicate(ILanguageModelBuilder3 lmBuilder)
		{
			Debug.Assert(lmBuilder != null, "lmBuilder != null");

			// The copy starts with its own fresh LanguageModelGuid, because the base duplication
			// step does not copy it.
			FunctionBlock result = new FunctionBlock(Name);
			DuplicateBase(lmBuilder, result);
			return result;
		}

		protected override Operator GetPOUOperator()
		{
			return Operator.FunctionBlock;
		}

		protected override void OnInterfaceCreated(IPOUDeclarationStatement decl)
		{
			Debug.Assert(decl != null, "decl != null");

			// The extends list is replaced only when a base expression exists, and then holds
			// exactly that one entry.
			if (_baseExpr != null)
			{
				var extendsList = new List<IExpression>(1);
				extendsList.Add(_baseExpr);
				decl.ExtendsList = extendsList;
			}

			// The live _interfaces list is handed to the declaration, not a copy.
			decl.ImplementsList = _interfaces;
		}

		internal void RemoveMethod(string name)
		{
			if (name == null)
				throw new ArgumentNullException("name");

			if (_methods.ContainsKey(name))
				_methods.Remove(name);
		}

		internal void RemoveUnusedMethods()
		{
			List<string> names = new List<string>();
			// Names are collected first, because removing entries while enumerating the
			// dictionary's Values would throw.
			foreach (var eachItem in _methods.Values)
			{
				if (eachItem.Implementation == null)
				{
					names.Add(eachItem.Name);
				}
			}
			foreach (var name in names)
			{
				_methods.Remove(name);
			}
		}

		internal void RemoveProperty(string name)
		{
			if (name == null)
				throw new ArgumentNullException("name");

			if (_properties.ContainsKey(name))
				_properties.Remove(name);
		}

		internal void RemoveUnusedProperties()
		{
			List<string> names = new List<string>();
			foreach(var item in _properties.Values)
			{
				if(item.Implementation == null)
				{
					names.Add(item.Name);
				}
			}
			foreach(var item in names)
			{
				_properties.Remove(item);
			}
		}

		protected override void AddToLanguageModel(ILanguageModelBuilder3 lmBuilder, ILanguageModel languageModel)
		{
			Debug.Assert(lmBuilder != null, "lmBuilder != null");
			Debug.Assert(languageModel != null, "languageModel != null");

			// The block's own unit is created and added first, so its POUGuid exists to be set as
			// the parent of each child.
			var pou = CreatePou(lmBuilder);
			Debug.Assert(pou != null, "fb != null");
			languageModel.AddPou(pou);

			// With IntegratedVisuOnly, no method or property units are emitted; GenerateInterface
			// also skips the extends and implements lists in this case.
			if (HasAttribute("IntegratedVisuOnly"))
				return;

			foreach (Method method in _methods.Values)
			{
				// This overwrites each child's flag with the block's own, and the change stays on
				// the child after generation.
				method.OmitUptodateCheck = OmitUptodateCheck;
				var meth = method.CreatePou(lmBuilder);
				meth.ParentObjectGuid = pou.POUGuid;
				languageModel.AddPou(meth);
			}

			foreach (Property prop in _properties.Values)
			{
				prop.OmitUptodateCheck = OmitUptodateCheck;
				var prp = prop.CreatePou(lmBuilder);
				prp.ParentObjectGuid = pou.POUGuid;
				languageModel.AddPou(prp);
			}
		}

		internal bool HandleEventsWithinCycle
		{
			get
			{
				return _attributes.ContainsKey(AttrHandleEventsWithinCycle);
			}
		}
	}
}
