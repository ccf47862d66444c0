/*
 * Keeps a case-insensitive table of named string attributes for a type node, with an optional
 * parent chain through which some attributes are looked up. Adding an attribute outside a
 * Begin/End batch, or ending the outermost batch, triggers an update step that runs once per
 * instance. That step first adds implied attributes and then rewrites names and values through a
 * converter. Lookups fall back to ancestor nodes for recursive names, and to built-in defaults
 * when no node holds the name. Clones take over the update flags so an already updated node is not
 * updated again.
 */
using System.Collections;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

using CaseInsensitiveHashtable = PELTELOR.ElreVia.VisualObject.CodeGeneration.CaseInsensitiveHashtable;

namespace PELTELOR.ElreVia.VisualElem
{	
	[TypeGuid("{D1BC1121-8169-4A91-9E0E-6AE6FF936BD6}"), StorageVersion("3.3.0.0")]
	public class TypeNodeAttributes : GenericObject2, ITypeNodeAttributes, System.Collections.IEnumerable
	{
		/// <summary>
		/// Keys are attribute names compared without regard to case; values are strings, empty when
		/// an attribute was added without a value.
		/// </summary>
		[DefaultSerialization("TypeNodeAttributesData"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Clone)]
		protected Hashtable m_htAttributes = new CaseInsensitiveHashtable();

		[DefaultSerialization("ConvDone"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Clone)]
		protected bool _bAttrConversionDone = false;
		/// <summary>
		/// Nesting depth of BeginAddAttributes/EndAddAttributes; while it is above zero,
		/// AddAttribute defers the update step.
		/// </summary>
		private int _nAddingAttributes = 0;

		/// <summary>
		/// Set through SetParent and only consulted for names that
		/// RecursivelyFindAttributesContainingAttribute treats as inherited.
		/// </summary>
		protected TypeNodeAttributes m_Parent;

		/// <summary>
		/// Set once DoAttributeUpdatesWork has run, so the work never repeats on this instance, not
		/// even when the update is forced.
		/// </summary>
		internal bool _bAttributeUpdateDone = false;
		
		#region GenericObject Members

		/// <summary>
		/// A deserialized table may use the default case-sensitive comparer, so it is rewrapped to
		/// keep name lookups case-insensitive.
		/// </summary>
		public override void AfterDeserialize()
		{
			//#pin: Do not call DoAttributeUpdates during AfterDeserialize

			if (!(m_htAttributes is CaseInsensitiveHashtable))
				m_htAttributes = new CaseInsensitiveHashtable(m_htAttributes);
		}

		#endregion

		#region ITypeNodeAttributes Members

		public void AddAttribute(string stAttr, bool bDoConversion)
		{
			AddAttribute(stAttr, string.Empty, bDoConversion);
		}

		public void AddAttribute(string stAttr)
		{
			AddAttribute(stAttr, false);
		}

		public void RemoveAttribute(string stAttr)
		{
			m_htAttributes.Remove(stAttr);
		}

		public void BeginAddAttributes()
		{
			_nAddingAttributes++;
		}

		public void EndAddAttributes()
		{
			EndAddAttributes(false);
		}

		public void EndAddAttributes(bool bDoConversion)
		{
			// Example: Begin, Begin, End leaves the depth at 1 and does nothing; the second End
			// brings it to 0 and runs the update once for the whole batch.
			_nAddingAttributes--;
			if (_nAddingAttributes == 0)
			{
				DoAttributeUpdates(bDoConversion);
			}
		}

		public void AddAttribute(string stAttr, string stValue)
		{
			AddAttribute(stAttr, stValue, false);
		}

		public void AddAttribute(string stAttr, string stValue, bool bDoConversion)
		{
			// The indexer assignment replaces an existing value stored under the same name in any
			// casing instead of throwing.
			m_htAttributes[stAttr] = stValue;
			if (_nAddingAttributes == 0)
			{
				DoAttributeUpdates(bDoConversion);
			}
		}

		/// <summary>
		/// True when this node holds the name, or an ancestor holds it for inherited names, or the
		/// name has a built-in default value.
		/// </summary>
		public bool HasAttribute(string stAttr)
		{
			TypeNodeAttributes containingAttributes = RecursivelyFindAttributesContainingAttribute(stAttr);
			if (containingAttributes == null)
			{
				if (DefaultValueAttributes.IsDefaultValue(stAttr))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			else
			{
				return true;
			}
		}

		public string GetAttributeValue(string stAttr)
		{
			TypeNodeAttributes nodeAttr = RecursivelyFindAttributesContainingAttribute(stAttr);
			if (nodeAttr == null)
			{
				if (DefaultValueAttributes.IsDefaultValue(stAttr))
				{
					return DefaultValueAttributes.DefaultValue(stAttr);
				}
			}
			// Reached when no node holds the name and it has no default; the exception carries the
			// name as its parameter name.
			if (nodeAttr == null || !nodeAttr.m_htAttributes.ContainsKey(stAttr))
			{
				throw new System.ArgumentException("TypeNodeAttributes do not contain Attribute", stAttr);
			}
			else
			{
				return (string)nodeAttr.m_htAttributes[stAttr];
			}
		}
		#endregion

		#region ITypeNodeAttributes2 Members

		public bool AttributeConversionDone
		{
			get
			{
				return _bAttrConversionDone;
			}
			set
			{
				_bAttrConversionDone = value;
			}
		}
		#endregion
		#region conversion

		private void ConvertAttributes(IAttributeConverter conv)
		{
			// A new table is built because entries cannot be replaced while the current table is
			// being enumerated.
			Hashtable htNew = new CaseInsensitiveHashtable();
			foreach (DictionaryEntry entry in m_htAttributes)
			{
				string stNewAttr = conv.GetConvertedAttribute((string)entry.Key);
				string stNewValue = conv.GetConvertedValue((string)entry.Key, (string)entry.Value);
				// A null converted name drops the attribute; if two names convert to the same one,
				// whichever is enumerated last wins.
				if (stNewAttr != null)
				{
					if (stNewValue == null)
					{
						stNewValue = string.Empty;
					}
					htNew[stNewAttr] = stNewValue;
				}
			}

			m_htAttributes = htNew;
		}

		protected void DoAttributeUpdates(bool bUpdateAlways)
		{
			// Once conversion is marked done, only a forced call (bUpdateAlways) reaches the work
			// method.
			if (!_bAttrConversionDone || bUpdateAlways)
			{
				DoAttributeUpdatesWork();
			}
		}

		protected virtual void DoAttributeUpdatesWork()
		{
			if (_bAttributeUpdateDone)
				return;

			// The flag is set before the work, so a call that re-enters during the work returns at
			// once.
			_bAttributeUpdateDone = true;
			// Implied attributes are added first so that the converter also renames and rewrites
			// them.
			AddImplicitAttributes(new ImplicitAttributesAdder());
			ConvertAttributes(new AttributeSetConverter());
		}
		#endregion
				
		internal void SetParent(TypeNodeAttributes parent)
		{
			m_Parent = parent;
		}

		#region tbd
		private TypeNodeAttributes RecursivelyFindAttributesContainingAttribute(string stAttr)
		{
			#region Legacy VE 3.5 Code from Case-Insens. Hot Fix
			// Names that are not marked recursive, and do not start with the case-sensitive prefix
			// ChecksumIdChild, are looked for only in this node.
			if (!RecursiveAttributes.IsRecursive(stAttr) 
				&& !(stAttr.StartsWith("ChecksumIdChild")))
			#endregion
			{
				if (m_htAttributes.ContainsKey(stAttr))
				{
					return this;
				}
				else
				{
					return null;
				}
			}
			// Walks from this node up through each parent and returns the nearest node holding the
			// name, or null once past the root.
			TypeNodeAttributes nodeAttr = this;
			do
			{
				if (nodeAttr.m_htAttributes.ContainsKey(stAttr))
				{
					return nodeAttr;
				}
				nodeAttr = nodeAttr.m_Parent;
			} while (nodeAttr != null);
			return null;
		}

		private void AddImplicitAttributes(IImplicitAttributesAdder adder)
		{
			// Additions are collected apart because adding to m_htAttributes while enumerating it
			// would throw; names already present are never overwritten.
			Hashtable htNew = null;
			foreach (DictionaryEntry entry in m_htAttributes)
			{
				Hashtable ht = adder.GetImplicitAttributes((string)entry.Key, (string)entry.Value);
				if (ht != null)
				{
					foreach (DictionaryEntry entry2 in ht)
					{
						if (!m_htAttributes.ContainsKey((string)entry2.Key))
						{
							if (htNew == null)
							{
								htNew = new Hashtable();
							}

							htNew.Add((string)entry2.Key, (string)entry2.Value);
						}
					}
				}
			}
			if (htNew != null)
			{
				foreach (DictionaryEntry entry3 in htNew)
				{
					Debug.Assert(!m_htAttributes.ContainsKey((string)entry3.Key));
					m_htAttributes.Add(entry3.Key, entry3.Value);
				}
			}
		}
		#endregion

		public TypeNodeAttributes DeepCopy
		{
			get
			{
				// Clone copies the table and the flags but not m_Parent, so each ancestor is
				// linked in as its own fresh copy and the result shares no node with this chain.
				TypeNodeAttributes result = (TypeNodeAttributes)Clone();
				TypeNodeAttributes other = this;
				TypeNodeAttributes cur = result;
				while ((other = other.m_Parent) != null)
				{
					cur.m_Parent = other.DeepCopy;
					cur=cur.m_Parent;
				}
				return result;
			}
		}

		#region IClone

		protected void CloneBase(TypeNodeAttributes tna)
		{
			tna._bAttrConversionDone = _bAttrConversionDone;
			tna._bAttributeUpdateDone = _bAttributeUpdateDone; // copy parameter value of _bAttributeUpdateDone to prevent another DoAttributeUpdatesWork() on already converted type node attributes 
			try
			{
				// The batch makes EndAddAttributes run the update at most once, and because both
				// flags are copied first, an already updated source is not updated again.
				tna.BeginAddAttributes();
				tna.m_htAttributes = (Hashtable)m_htAttributes.Clone();
			}
			finally
			{
				tna.EndAddAttributes();
			}
		}

		public override object Clone()
		{
			TypeNodeAttributes result = new TypeNodeAttributes();
			CloneBase(result);
			result.AfterClone();
			return result;
		}

		/// <summary>
		/// Yields DictionaryEntry items from this node's own table only; attributes held by parents
		/// are not included.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return m_htAttributes.GetEnumerator();
		}
		#endregion
	}
}
