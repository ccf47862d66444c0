using System;
using System.Collections;
using System.ComponentModel;
using System.Xml.Serialization;
using PELTELOR.ElreVia.ProfinetIO.Tci.Prim;

namespace PELTELOR.ElreVia.ProfinetIO.Tci.Tpf
{
	#region class DeviceItemTCollection
	/// <summary>
	/// Data structure describing a collection of devices in a subsystem.
	/// </summary>
	/// <example>Example XML Serialization:
    /// <xmp><DeviceList>
	///  <!--Arbitrary number of DeviceItem-->
	///  <DeviceItem DeviceReference="167772160" DeviceCommReference="33554432">
	///    <!-- ... yyy, zzz -> see description of type DeviceObjectT -->
	///    <ModuleList /* see ModuleList */ />
	///  </DeviceItem>
	/// </DeviceList></xmp>
	/// </example>
	[Serializable()]
	[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
	public class DeviceItemTCollection : System.Collections.ArrayList
	{
		/// <exclude/>
		new public DeviceItemT Add( DeviceItemT obj )
		{
			// Hides ArrayList.Add, which returns the index, and returns the item instead so calls
			// can be chained. Calls made through an ArrayList or IList reference bypass this typed
			// method. An item of another type added that way makes the typed indexer throw
			// InvalidCastException.
			base.Add( obj );
			return obj;
		}
		/// <exclude/>
		public DeviceItemT Add()
		{
			// Creates, appends and returns a new empty item in one step.
			return Add( new DeviceItemT() );
		}
		/// <exclude/>
		new public void Insert( int index, DeviceItemT obj )
		{
			// ArrayList.Insert throws ArgumentOutOfRangeException for an index below 0 or above
			// Count. Inserting at Count appends.
			base.Insert( index, obj );
		}
		/// <exclude/>
		public void Remove( DeviceItemT obj )
		{
			// ArrayList.Remove does nothing when the item is not in the list.
			base.Remove( obj );
		}
		/// <exclude/>
		public new DeviceItemT this[ int index ]
		{
			// The cast throws InvalidCastException if a non-DeviceItemT entered the list through
			// the untyped base API.
			get { return (DeviceItemT)(base[index]); }
			set { base[index] = value; }
		}
	}
	#endregion

	#region class SubsystemItemTCollection
	/// <summary>
	/// List of subsystems.
	/// </summary>
	/// <example>Example for Serialization:
    /// <xmp><SubsystemItem ID="100663296" Name="GSDML-..."
	///              BusCategory="ProfiNet-PDEV(IO-Interface)">
	///
	///    <!-- several DeviceLists for all nested Subsystems -->
	///    <DeviceList /* see DeviceList */>
	///       <!-- several DeviceItems for every connected devices -->
	///       <DeviceItem /* see DeviceItem */>
	///          <!-- the Device itself has to be described in a Item -->
	///          <ModuleList /* see ModuleList */>
	///             <!-- several ModuleItems for every plugged modules -->
	///             <ModuleItem /* see ModuleItem */>
	///               <!-- The Module itself has to be described in the Item -->
	///               <SubmoduleList /* see SubmoduleList */>
	///                 <!-- several SubmoduleItems for every plugged submodules -->
	///                 <SubmoduleItem /* see SubmoduleItem */ /></SubmoduleList>
	///             </ModuleItem></ModuleList>
	///       </DeviceItem></DeviceList></SubsystemItem></xmp>
	/// </example>
	[Serializable()]
	[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
	public class SubsystemItemTCollection : System.Collections.ArrayList
	{
		/// <exclude/>
		new public SubsystemItemT Add( SubsystemItemT obj )
		{
			// Same typed wrapper pattern as DeviceItemTCollection: Add returns the item, not its
			// index.
			base.Add( obj );
			return obj;
		}
		/// <exclude/>
		public SubsystemItemT Add()
		{
			return Add( new SubsystemItemT() );
		}
		/// <exclude/>
		new public void Insert( int index, SubsystemItemT obj )
		{
			base.Insert( index, obj );
		}
		/// <exclude/>
		public void Remove( SubsystemItemT obj )
		{
			base.Remove( obj );
		}
		/// <exclude/>
		public new SubsystemItemT this[ int index ]
		{
			get { return (SubsystemItemT)(base[index]); }
			set { base[index] = value; }
		}
	}
	#endregion

	#region  StringParameterTCollection

	/// <summary>
	/// The collection of StringParameter.
	/// </summary>
	[Serializable()]
	[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
	public class StringParameterTCollection : System.Collections.ArrayList
	{
		/// <exclude/>
		new public StringParameterT Add( StringParameterT obj )
		{
			// Same typed wrapper pattern as DeviceItemTCollection: Add returns the item, not its
			// index.
			base.Add( obj );
			return obj;
		}
		/// <exclude/>
		public StringParameterT Add()
		{
			return Add( new StringParameterT() );
		}
		/// <exclude/>
		new public void Insert( int index, StringParameterT obj )
		{
			base.Insert( index, obj );
		}
		/// <exclude/>
		public void Remove( StringParameterT obj )
		{
			base.Remove( obj );
		}
		/// <exclude/>
		public new StringParameterT this[ int index ]
		{
			get { return (StringParameterT)(base[index]); }
			set { base[index] = value; }
		}
	} 
	#endregion

    #region class ModuleItemTCollection
	/// <summary>
	/// Data structure describing a collection of modules plugged into a device.
	/// </summary>
	/// <example>Example XML Serialization:
    /// <xmp><ModuleList>
	///  <!-- Arbitrary number of ModuleItems-->
	///  <ModuleItem ModuleReference="16777216">
	///    <!-- ... aaa, bbb -> see descriptions of types DeviceObjectT / ModuleItemT -->
	///    <SubmoduleList /* see SubmoduleList */ />
	///  </ModuleItem>
	/// </ModuleList></xmp>
	/// </example>
	[Serializable()]
	[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
	public class ModuleItemTCollection : System.Collections.ArrayList
	{
		/// <exclude/>
		new public ModuleItemT Add( ModuleItemT obj )
		{
			// Same typed wrapper pattern as DeviceItemTCollection: Add returns the item, not its
			// index.
			base.Add( obj );
			return obj;
		}
		/// <exclude/>
		public ModuleItemT Add()
		{
			return Add( new ModuleItemT() );
		}
		/// <exclude/>
		new public void Insert( int index, ModuleItemT obj )
		{
			base.Insert( index, obj );
		}
		/// <exclude/>
		public void Remove( ModuleItemT obj )
		{
			base.Remove( obj );
		}
		/// <exclude/>
		public new ModuleItemT this[ int index ]
		{
			get { return (ModuleItemT)(base[index]); }
			set { base[index] = value; }
		}
	}
	#endregion	class ModuleItemTCollection

	#region class SubmoduleItemTCollection
	/// <summary>
	/// Data structure describing a collection of submodules plugged into a module.
	/// </summary>
	[Serializable()]
	[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
	public class SubmoduleItemTCollection : System.Collections.ArrayList
	{
		/// <exclude/>
		new public SubmoduleItemT Add( SubmoduleItemT obj )
		{
			// Same typed wrapper pattern as DeviceItemTCollection: Add returns the item, not its
			// index.
			base.Add( obj );
			return obj;
		}
		/// <exclude/>
		public SubmoduleItemT Add()
		{
			return Add( new SubmoduleItemT() );
		}
		/// <exclude/>
		new public void Insert( int index, SubmoduleItemT obj )
		{
			base.Insert( index, obj );
		}
		/// <exclude/>
		public void Remove( SubmoduleItemT obj )
		{
			base.Remove( obj );
		}
		/// <exclude/>
		public new SubmoduleItemT this[ int index ]
		{
			get { return (SubmoduleItemT)(base[index]); }
			set { base[index] = value; }
		}
	}
	#endregion	class SubmoduleItemTCollection

	#region  ParameterTCollection

	/// <summary>
	/// The collection of Parameter.
	/// </summary>
	[Serializable()]
	[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
	public class ParameterTCollection : System.Collections.ArrayList
	{
		/// <exclude/>
		new public ParameterT Add( ParameterT obj )
		{
			// Same typed wrapper pattern as DeviceItemTCollection: Add returns the item, not its
			// index.
			base.Add( obj );
			return obj;
		}
		/// <exclude/>
		public ParameterT Add()
		{
			return Add( new ParameterT() );
		}
		/// <exclude/>
		new public void Insert( int index, ParameterT obj )
		{
			base.Insert( index, obj );
		}
		/// <exclude/>
		public void Remove( ParameterT obj )
		{
			base.Remove( obj );
		}
		/// <exclude/>
		public new ParameterT this[ int index ]
		{
			get { return (ParameterT)(base[index]); }
			set { base[index] = value; }
		}
	} 
	#endregion

	#region class SubmoduleItemT
	/// <summary>
	/// Data structure describing a submodule plugged into a module.
	/// A submodule can also be handled as a full device (usage if IODPs).
	/// It has its own ParameterList and can hold further nested Modules/Submodules.
	/// </summary>
	/// <example>Example XML Serialization:
    /// <xmp><Submodule SubmoduleReference="16777216">
	///    <!-- ... xxx, yyy, zzz -> see description of type DeviceObjectT -->
	///    <SubmoduleList /* see Module */>
	///</Submodule></xmp>
	/// </example>
	[Serializable()]
	[System.Xml.Serialization.XmlTypeAttribute( TypeName="SubmoduleItemT", Namespace="http://www.profibus.com/TCI/2006/03/TPF" )]
	[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
	public class SubmoduleItemT : DeviceObjectT
	{
		/// <exclude/>
		[System.Xml.Serialization.XmlAttributeAttribute(AttributeName="SubmoduleReference", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="string", Namespace="http://www.profibus.com/TCI/2006/03/TPF")]
		[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
		public string __SubmoduleReference;
		/// <summary>
		/// Mandatory - device specific submodule reference.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public string SubmoduleReference
		{
			// Only the public field is serialized. This property is XmlIgnore so that the
			// attribute is not written twice.
			get { return __SubmoduleReference; }
			set { __SubmoduleReference = value; }
		}
	}
	#endregion

	#region class DeviceObjectT
	/// <summary>
	/// Data structure describing an abstract object of the TargetSettings.
	/// Its derived types can contain further nested structures in XML representation.
	/// It includes a global unique Name and several settings (e.g. parameters).
	/// </summary>
	[Serializable()]
	[System.Xml.Serialization.XmlTypeAttribute( TypeName="DeviceObjectT", Namespace="http://www.profibus.com/TCI/2006/03/TPF" )]
	[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
	public class DeviceObjectT : PELTELOR.ElreVia.ProfinetIO.Tci.Prim.ObjectT
	{
		#region Properties, Fields

		/// <summary>
		/// Name - unique global name, independent from language.
		/// </summary>
		[System.Xml.Serialization.XmlAttributeAttribute(AttributeName="Name", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="string", Namespace="http://www.profibus.com/TCI/2006/03/TPF")]
		[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
		public string __Name;

		/// <summary>
		/// IsSelected - specifies whether or not this object is selected as active configuration.
		/// Example: GSDs can describe available module variants by more than one DAP.
		/// Attention: If IsSelected is not explicitly included in the XML, the initial value is 0.
		///            One module DAP must be selected per module.
		/// </summary>
		[System.Xml.Serialization.XmlAttributeAttribute(AttributeName="IsSelected", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="boolean", Namespace="http://www.profibus.com/TCI/2006/03/TPF")]
		[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
		public bool __IsSelected;

		/// <exclude/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
		public bool __IsSelectedSpecified;

		/// <summary>
		/// ParameterList - collection of parameters.
		/// </summary>
		[System.Xml.Serialization.XmlElement(Type=typeof(ParameterList), ElementName="ParameterList", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified, Namespace="http://www.profibus.com/TCI/2006/03/TPF")]
		[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
		public ParameterList __ParameterList;

		/// <summary>
		/// Name - unique global name, independent from language.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public string Name
		{
			get { return __Name; }
			set { __Name = value; }
		}

		/// <summary>
		/// IsSelected - specifies whether or not this object is selected as active configuration.
		/// Example: GSDs can describe available module variants by more than one DAP.
		/// Attention: If IsSelected is not explicitly included in the XML, the initial value is 0.
		///            One module DAP must be selected per module.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool IsSelected
		{
			// The serializer reads the public field. On load it sets __IsSelectedSpecified when
			// the attribute is present, so a missing attribute leaves false.
			get { return __IsSelected; }
			set
			{
				__IsSelected = value;
				// Marks the value as specified so that XmlSerializer writes the IsSelected
				// attribute, even for false. Assigning __IsSelected directly leaves the flag
				// unset, and the attribute is then omitted.
				__IsSelectedSpecified = true;
			}
		}

		/// <summary>
		/// A collection of parameters.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public ParameterList ParameterList
		{
			get
			{
				// Created on first read so callers never get null. After any read the serializer
				// writes an empty ParameterList element, where a null field writes none.
				if( __ParameterList == null )
				{
					__ParameterList = new ParameterList();
				}

				return __ParameterList;
			}

			// Setting null is allowed. The next read creates a fresh empty list again.
			set { __ParameterList = value; }
		}
		#endregion
	}
	#endregion

	#region class ModuleItemT
	/// <summary>
	/// Data structure describing a module plugged into a bus device.
	/// It can also be handled as a full device (usage if IODPs).
	/// It has its own ParameterList and can hold further nested Submodules.
	/// </summary>
	/// <example>Example XML Serialization:
    /// <xmp><ModuleItem ModuleReference="16777216">
	///   <!-- ... aaa, bbb -> see description of type DeviceObjectT -->
	///    <SubmoduleList /* see SubmoduleList */>
	///</ModuleItem></xmp>
	/// </example>
	[Serializable()]
	[System.Xml.Serialization.XmlTypeAttribute( TypeName="ModuleItemT", Namespace="http://www.profibus.com/TCI/2006/03/TPF" )]
	[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
	public class ModuleItemT : DeviceObjectT
	{
        #region Properties, Fields

        /// <exclude/>
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="ModuleReference", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="string", Namespace="http://www.profibus.com/TCI/2006/03/TPF")]
		[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
		public string __ModuleReference;

		/// <summary>
		/// SubmoduleList - collection of submodules.
		/// </summary>
		[System.Xml.Serialization.XmlElement(Type=typeof(SubmoduleList), ElementName="SubmoduleList", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified, Namespace="http://www.profibus.com/TCI/2006/03/TPF")]
		[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
		public SubmoduleList __SubmoduleList;

		/// <summary>
		/// Mandatory - device specific module reference.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public string ModuleReference
		{
			get { return __ModuleReference; }
			set { __ModuleReference = value; }
		}

		/// <summary>
		/// A collection of submodules.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public SubmoduleList SubmoduleList
		{
			get
			{
				// Lazy creation as for ParameterList. Reading this property makes an empty
				// SubmoduleList element appear in the output.
				if( __SubmoduleList == null )
				{
					__SubmoduleList = new SubmoduleList();
				}

				return __SubmoduleList;
			}

			set { __SubmoduleList = value; }
		}
		#endregion
	}  
	#endregion

	#region  class SubmoduleList

	/// <summary>
	/// The class SubmoduleList.
	/// </summary>
	[Serializable()]
	[System.Xml.Serialization.XmlTypeAttribute( TypeName="SubmoduleList", Namespace="http://www.profibus.com/TCI/2006/03/TPF" )]
	public class SubmoduleList
	{
		/// <exclude/>
		[System.Xml.Serialization.XmlElement( Type=typeof (SubmoduleItemT), ElementName="SubmoduleItem", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified, Namespace="http://www.profibus.com/TCI/2006/03/TPF" ) ]
		[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
		public SubmoduleItemTCollection __SubmoduleItemCollection;

		/// <exclude/>
		[System.Runtime.InteropServices.DispId(-4)]
		public IEnumerator GetEnumerator()
		{
			// DispId -4 marks this as the COM enumerator. The public GetEnumerator also lets
			// foreach work although the class does not implement IEnumerable.
			return SubmoduleItemCollection.GetEnumerator();
		}

		/// <exclude/>
		public SubmoduleItemT Add( SubmoduleItemT obj )
		{
		   // Because the field carries XmlElement, items are written as repeated SubmoduleItem
		   // elements directly inside SubmoduleList, with no extra wrapper element.
		   return SubmoduleItemCollection.Add(obj);
		}

		/// <exclude/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public SubmoduleItemT this[int index]
		{
	        // Read only: items are replaced through SubmoduleItemCollection, not through this
	        // indexer.
	        get
	        {
		        return SubmoduleItemCollection[index];
	        }
        }

		/// <exclude/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public int Count
		{
			get
			{
				// Reading Count creates the inner collection if it is missing, so even a count
				// query changes what gets serialized.
				return SubmoduleItemCollection.Count;
			}
		}

		/// <exclude/>
		public void Clear()
		{
		   SubmoduleItemCollection.Clear();
		}

		/// <exclude/>
		public SubmoduleItemT Remove(int index)
		{
			// An index outside 0 to Count-1 throws ArgumentOutOfRangeException before anything is
			// removed.
			SubmoduleItemT tclass = SubmoduleItemCollection[index];
			SubmoduleItemCollection.Remove(tclass);
			return tclass;
		}

		/// <exclude/>
		public void Remove(object obj)
		{
			// Takes object, so an item of any type can be passed. An item that is not in the list
			// is ignored.
			SubmoduleItemCollection.Remove(obj);
		}

		/// <exclude/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public SubmoduleItemTCollection SubmoduleItemCollection
	    {
		    get
		    {
			    // Lazy creation keeps every wrapper member free of null checks. Deserialization
			    // fills the public field directly.
			    if (__SubmoduleItemCollection == null)
			    {
				    __SubmoduleItemCollection = new SubmoduleItemTCollection();
			    }
			    return __SubmoduleItemCollection;
		    }

		    set
		    {
			    __SubmoduleItemCollection = value;
		    }
	    }
	}
	#endregion

	#region class SubsystemItemT
	/// <summary>
	/// Data structure describing a bus containing at least one device.
	/// Bus subsystems could be fieldbus masters or interfaces or connectors.
	/// Subsystems can be nested and describe connectors/connections
	/// - e.g. Profibus/Profinet hierarchical fieldbus interface devices.
	/// The root subsystem contains all devices and their plugged
	/// modules/submodules which are connected to a network.
	/// The root subsystem is also able to describe unsupported or missing (unreadable) devices.
	/// </summary>
	/// <example>Example XML Serialization:
	/// <xmp><SubsystemItem ID="100663296" Name="GSDML-..." BusCategory="ProfiNet-PDEV(IO-Interface)">
	///    <!-- several DeviceLists for all nested Subsystems -->
	///    <DeviceList /* see DeviceList */>
	///       <!-- several DeviceItems for every connected devices -->
	///       <DeviceItem /* see DeviceItem */>
	///          <!-- the Device itself has to be described in a Item -->
	///          <ModuleList /* see ModuleList */>
	///             <!-- several ModuleItems for every plugged modules -->
	///             <ModuleItem /* see ModuleItem */>
	///               <!-- The Module itself has to be described in the Item -->
	///               <SubmoduleList /* see SubmoduleList */>
	///                 <!-- several SubmoduleItems for every plugged submodules -->
	///                 <SubmoduleItem /* see SubmoduleItem */ />
	///               </SubmoduleList>
	///             </ModuleItem>
	///          </ModuleList>
	///       </DeviceItem>
	///    </DeviceList>
	/// </SubsystemItem></xmp>
	/// </example>
	[Serializable()]
	[System.Xml.Serialization.XmlTypeAttribute( TypeName="SubsystemItemT", Namespace="http://www.profibus.com/TCI/2006/03/TPF" )]
	[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
	public class SubsystemItemT
	{
        #region Properties, Fields
        /// <exclude/>
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="ID", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="string", Namespace="http://www.profibus.com/TCI/2006/03/TPF")]
		[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
		public string __ID;

		/// <exclude/>
		[System.Xml.Serialization.XmlAttributeAttribute(AttributeName="Name", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="string", Namespace="http://www.profibus.com/TCI/2006/03/TPF")]
		[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
		public string __Name;

		/// <exclude/>
		[System.Xml.Serialization.XmlAttributeAttribute(AttributeName="BusCategory", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="string", Namespace="http://www.profibus.com/TCI/2006/03/TPF")]
		[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
		public string __BusCategory;

		/// <exclude/>
		[System.Xml.Serialization.XmlElement(Type=typeof(DeviceList), ElementName="DeviceList", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified, Namespace="http://www.profibus.com/TCI/2006/03/TPF")]
		[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
		public DeviceList __DeviceList;


		/// <summary>
		/// ID - correlates to LogicalAddressT root subsystem.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public string ID
		{
			get { return __ID; }
			set { __ID = value; }
		}

		/// <summary>
		/// Name - global unique name, independent from language.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public string Name
		{
			get { return __Name; }
			set { __Name = value; }
		}

		/// <summary>
		/// BusCategory - defines the technical class of the subsystem.
		/// Values, omitting the optional type key: 
		/// Fieldbus-master, Interface, Connector, Connection (blank is not allowed).
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public string BusCategory
		{
			get { return __BusCategory; }
			set { __BusCategory = value; }
		}

		/// <summary>
		/// A collection of devices.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public DeviceList DeviceList
		{
			get
			{
				// Lazy creation as in the other lists. Reading this property makes an empty
				// DeviceList element appear on save.
				if( __DeviceList == null )
				{
					__DeviceList = new DeviceList();
				}

				return __DeviceList;
			}

			// Replacing the list swaps the whole device set. Null is allowed and is replaced by an
			// empty list on the next read.
			set { __DeviceList = value; }
		}

		#endregion
	}
	#endregion

	#region class DeviceList

	/// <summary>
	/// Class DeviceList.
	/// </summary>
	[Serializable()]
	[System.Xml.Serialization.XmlTypeAttribute( TypeName="DeviceList", Namespace="http://www.profibus.com/TCI/2006/03/TPF" )]
	public class DeviceList
	{
		/// <exclude/>
		[System.Xml.Serialization.XmlElement( Type=typeof (DeviceItemT), ElementName="DeviceItem", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified, Namespace="http://www.profibus.com/TCI/2006/03/TPF" ) ]
		[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
		public DeviceItemTCollection __DeviceItemCollection;

		/// <exclude/>
		[System.Runtime.InteropServices.DispId(-4)]
		public IEnumerator GetEnumerator()
		{
			return DeviceItemCollection.GetEnumerator();
		}

		/// <exclude/>
		public DeviceItemT Add( DeviceItemT obj )
		{
		   // Items are written as repeated DeviceItem elements inside DeviceList, with no extra
		   // wrapper element.
		   return DeviceItemCollection.Add(obj);
		}

		/// <exclude/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public DeviceItemT this[int index]
		{
	        get
	        {
		        return DeviceItemCollection[index];
	        }
        }

		/// <exclude/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public int Count
		{
			get
			{
				return DeviceItemCollection.Count;
			}
		}

		/// <exclude/>
		public void Clear()
		{
		   DeviceItemCollection.Clear();
		}

		/// <exclude/>
		public DeviceItemT Remove(int index)
		{
			// An index outside 0 to Count-1 throws ArgumentOutOfRangeException before anything is
			// removed.
			DeviceItemT tclass = DeviceItemCollection[index];
			DeviceItemCollection.Remove(tclass);
			return tclass;
		}

		/// <exclude/>
		public void Remove(object obj)
		{
			DeviceItemCollection.Remove(obj);
		}

		/// <exclude/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public DeviceItemTCollection DeviceItemCollection
	    {
		    get
		    {
			    // Lazy creation. Count, Clear and the enumerator all go through here, so any of
			    // them leaves an empty collection behind.
			    if (__DeviceItemCollection == null)
			    {
				    __DeviceItemCollection = new DeviceItemTCollection();
			    }
			    return __DeviceItemCollection;
		    }

		    set
		    {
			    __DeviceItemCollection = value;
		    }
	    }
    }
	#endregion

	#region class DeviceItemT
	/// <summary>
	/// Data structure describing a connected device.
	/// References to used device- and communication- descriptions are stored here.
	/// A device can have plugged modules and submodules.
	/// </summary>
	/// <example>Example XML Serialization:
    ///<xmp><DeviceItem DeviceReference="167772160" DeviceCommReference="33554432">
	///    <!-- ... see description of type DeviceObjectT -->
	///    <ModuleList /* see ModuleList */>
	///</DeviceItem></xmp>
	/// </example>
	[Serializable()]
	[System.Xml.Serialization.XmlTypeAttribute( TypeName="DeviceItemT", Namespace="http://www.profibus.com/TCI/2006/03/TPF" )]
	[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
	public class DeviceItemT : DeviceObjectT
	{
        #region Properties, Fields

        /// <exclude/>
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="DeviceReference", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="string", Namespace="http://www.profibus.com/TCI/2006/03/TPF")]
		[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
		public string __DeviceReference;

		/// <exclude/>
		[System.Xml.Serialization.XmlAttributeAttribute(AttributeName="DeviceCommReference", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="string", Namespace="http://www.profibus.com/TCI/2006/03/TPF")]
		[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
		public string __DeviceCommReference;

		/// <exclude/>
		[System.Xml.Serialization.XmlElement(Type=typeof(ModuleList), ElementName="ModuleList", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified, Namespace="http://www.profibus.com/TCI/2006/03/TPF")]
		[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
		public ModuleList __ModuleList;

		/// <summary>
		/// DeviceReference - mandatory - device specific device reference
		/// for a read device or offline devcie.
		/// DeviceReference = 0 for offline active devices (replacement scenario).
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public string DeviceReference
		{
			get { return __DeviceReference; }
			set { __DeviceReference = value; }
		}

		/// <summary>
		/// DeviceCommReference - mandatory - specifies the active device's communication-description.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public string DeviceCommReference
		{
			get { return __DeviceCommReference; }
			set { __DeviceCommReference = value; }
		}

		/// <summary>
		/// ModuleList - collection of plugged modules.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public ModuleList ModuleList
		{
			get
			{
				// Lazy creation as in the other lists. Reading this property makes an empty
				// ModuleList element appear on save.
				if( __ModuleList == null )
				{
					__ModuleList = new ModuleList();
				}

				return __ModuleList;
			}

			set { __ModuleList = value; }
		}

		#endregion
	}
	#endregion

	#region  class ModuleList

	/// <summary>
	/// The class ModuleList.
	/// </summary>
	[Serializable()]
	[System.Xml.Serialization.XmlTypeAttribute( TypeName="ModuleList", Namespace="http://www.profibus.com/TCI/2006/03/TPF" )]
	public class ModuleList
	{
		/// <exclude/>
		[System.Xml.Serialization.XmlElement( Type=typeof (ModuleItemT), ElementName="ModuleItem", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified, Namespace="http://www.profibus.com/TCI/2006/03/TPF" ) ]
		[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
		public ModuleItemTCollection __ModuleItemCollection;

		/// <exclude/>
		[System.Runtime.InteropServices.DispId(-4)]
		public IEnumerator GetEnumerator()
		{
			return ModuleItemCollection.GetEnumerator();
		}

		/// <exclude/>
		public ModuleItemT Add( ModuleItemT obj )
		{
		   // Items are written as repeated ModuleItem elements inside ModuleList, with no extra
		   // wrapper element.
		   return ModuleItemCollection.Add(obj);
		}

		/// <exclude/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public ModuleItemT this[int index]
		{
	        get
	        {
		        return ModuleItemCollection[index];
	        }
        }

		/// <exclude/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public int Count
		{
			get
			{
				return ModuleItemCollection.Count;
			}
		}

		/// <exclude/>
		public void Clear()
		{
		   ModuleItemCollection.Clear();
		}

		/// <exclude/>
		public ModuleItemT Remove(int index)
		{
			// An index outside 0 to Count-1 throws ArgumentOutOfRangeException before anything is
			// removed.
			ModuleItemT tclass = ModuleItemCollection[index];
			ModuleItemCollection.Remove(tclass);
			return tclass;
		}

		/// <exclude/>
		public void Remove(object obj)
		{
			ModuleItemCollection.Remove(obj);
		}

		/// <exclude/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public ModuleItemTCollection ModuleItemCollection
	    {
		    get
		    {
			    // Lazy creation. Any member access here leaves a non-null, possibly empty,
			    // collection that is then serialized.
			    if (__ModuleItemCollection == null)
			    {
				    __ModuleItemCollection = new ModuleItemTCollection();
			    }
			    return __ModuleItemCollection;
		    }

		    set
		    {
			    __ModuleItemCollection = value;
		    }
	    }
    }
	#endregion
}
