/*
 * Models the Application element of an LXD XML tree. While reading, CreateChild maps each known
 * child tag name to a typed node built with this element as parent, and passes unknown names to
 * the base class. IsAllowedChildType lists the same types in schema sequence order. Read goes
 * through the preview-aware reader, and ReadingPreviewCompleted ends the preview once an
 * ApplicationIdentity child exists, also flagging the enclosing LXD. The typed accessors search
 * the child list by tag name on every call, so nothing is cached and the results always reflect
 * the current children.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Xml;

namespace DorsaVo
{
	/// <summary>
	/// This class represents the tag "Application" in an XML file.
	/// </summary>
	public class LXDApplication : LXDElement
	{
		public const string LXD_APPLICATION			= "Application";

		/// <summary>
		/// Acceptance is by exact type equality, so a subclass of a listed type yields false. The
		/// xsd:sequence markers give each group's position in the schema sequence. Keep this list
		/// in step with the names handled in CreateChild.
		/// </summary>
		protected override bool IsAllowedChildType(Type typeOfChild)
		{
			if( // xsd:sequence:0
				typeOfChild == typeof(LXDApplicationIdentity)		||
				typeOfChild == typeof(LXDHelp)						||
				typeOfChild == typeof(LXDProperty)					||
				// xsd:sequence:3
				typeOfChild == typeof(LXDPortList)					||
				typeOfChild == typeof(LXDPDOMappingList)			||
				typeOfChild == typeof(LXDCodeList)					||
				typeOfChild == typeof(LXDObjectList)				||
				// xsd:sequence:7
				typeOfChild == typeof(LXDParameterGroupList)		||
				typeOfChild == typeof(LXDVariableList)				||
				// xsd:sequence:9
				typeOfChild == typeof(LXDFBDiagramList)				||
				// xsd:sequence:10
				typeOfChild == typeof(LXDCodeSettingList)			||
				// xsd:sequence:11
				typeOfChild == typeof(LXDTaskList)					||
				// xsd:sequence:12
				typeOfChild == typeof(LXDEventHandling)				||
				// xsd:sequence:13
				typeOfChild == typeof(LXDMenu)						||
				// xsd:sequence:14
				typeOfChild == typeof(LXDControlNode)				||
				// xsd:sequence:15
				typeOfChild == typeof(LXDErrorList))
			{
				return true;
			}
			return false;
		}

		public LXDApplication(LXDElement parentLXDElement) : base(parentLXDElement)
		{
			_elementName = LXD_APPLICATION;
		}

		/// <summary>
		/// Linear scan over the children in document order that returns the first property whose
		/// Name equals propertyName, or null if none does. When several properties share a name,
		/// only the first is ever returned.
		/// </summary>
		public LXDProperty GetProperty(string propertyName)
		{
			foreach(LXDElement element in _childList)
			{
				LXDProperty property = element as LXDProperty;
				if(property!=null && property.Name == propertyName)
				{
					return property;
				}
			}
			return null;
		}

		/// <summary>
		/// Same search as GetProperty, but it returns the Value of the match. Returns null when no
		/// property has that name.
		/// </summary>
		public string GetPropertyValue(string propertyName)
		{
			foreach(LXDElement element in _childList)
			{
				LXDProperty property = element as LXDProperty;
				if(property != null && property.Name == propertyName)
				{
					return property.Value;
				}
			}
			return null;
		}

		/// <summary>
		/// Builds the property with this element as its parent and then fills in Name and Value.
		/// The method itself makes no explicit call to add it to the child list.
		/// </summary>
		public void AddProperty(string propertyName, string propertyValue)
		{
			LXDProperty property = new LXDProperty(this);
			property.Name = propertyName;
			property.Value = propertyValue;
		}

		/// <summary>
		/// Called with each child tag name during reading. For example, "TaskList" yields a new
		/// LXDTaskList parented to this element. Any name not listed is handed to the base
		/// implementation unchanged.
		/// </summary>
		internal override LXDElement CreateChild(string childElementName)
		{
			LXDElement child;

			switch(childElementName)
			{
				case(LXDApplicationIdentity.LXD_APPLICATIONIDENTITY):
					child = new LXDApplicationIdentity(this);
					break;
				case(LXDHelp.LXD_HELP):
					child = new LXDHelp(this);
					break;
				case(LXDProperty.LXD_PROPERTY):
					child = new LXDProperty(this);
					break;
				case(LXDPortList.LXD_PORTLIST):
					child = new LXDPortList(this);
					break;
				case(LXDPDOMappingList.LXD_PDOMAPPINGLIST):
					child = new LXDPDOMappingList(this);
					break;
				case(LXDCodeList.LXD_CODELIST):
					child = new LXDCodeList(this);
					break;
				case(LXDObjectList.LXD_OBJECTLIST):
					child = new LXDObjectList(this);
					break;
				case(LXDParameterGroupList.LXD_PARAMETERGROUPLIST):
					child = new LXDParameterGroupList(this);
					break;
				case(LXDVariableList.LXD_VARIABLELIST):
					child = new LXDVariableList(this);
					break;
				case(LXDFBDiagramList.LXD_FBDIAGRAMLIST):
					child = new LXDFBDiagramList(this);
					break;
				case(LXDCodeSettingList.LXD_CODESETTINGLIST):
					child = new LXDCodeSettingList(this);
					break;
				case(LXDTaskList.LXD_TASKLIST):
					child = new LXDTaskList(this);
					break;
				case(LXDEventHandling.LXD_EVENTHANDLING):
					child = new LXDEventHandling(this);
					break;
				case(LXDMenu.LXD_MENU):
					child = new LXDMenu(this);
					break;
				case(LXDControlNode.LXD_CONTROLNODE):
					child = new LXDControlNode(this);
					break;
				case(LXDErrorList.LXD_ERRORLIST):
					child = new LXDErrorList(this);
					break;
				default:
					child = base.CreateChild(childElementName);
					break;
			}
			return child;
		}

		/// <summary>
		/// Returns the RIDs that LXDServiceProvider gathers from the ApplicationIdentity subtree.
		/// When there is no identity child, the caller gets a new empty collection rather than
		/// null.
		/// </summary>
		internal StringCollection GetPreviewRIDs()
		{
            if(this.ApplicationIdentity != null)
            {
                return LXDServiceProvider.GetAllChildRIDsOf(this.ApplicationIdentity);
            }
            return new StringCollection();
		}

        /// <summary>
        /// Reading always goes through the inherited ReadWithPreview. ReadingPreviewCompleted below
        /// overrides the check that marks the preview as done.
        /// </summary>
        internal override void Read(XmlReader xmlReader)
        {
            ReadWithPreview(xmlReader);
        }

        /// <summary>
        /// The preview counts as complete as soon as an ApplicationIdentity child has been read. At
        /// that point PreviewCompleted is set on the enclosing LXD before true is returned. Until
        /// then the method returns false and leaves the flag untouched.
        /// </summary>
        protected override bool ReadingPreviewCompleted()
        {
            if (this.ApplicationIdentity != null)
            {
                this.EnclosingLXD.PreviewCompleted = true;
                return true;
            }
            return false;
        }

		/// <summary>
		/// This accessor and the ones below call GetFirstChildWith with the tag name and then cast
		/// with as. They therefore return null both when no such child exists and when the first
		/// child with that name has a different type.
		/// </summary>
		public LXDApplicationIdentity ApplicationIdentity
		{
			get
			{
				return GetFirstChildWith(LXDApplicationIdentity.LXD_APPLICATIONIDENTITY) as LXDApplicationIdentity;
			}
		}

		public LXDPortList PortList
		{
			get
			{
				return GetFirstChildWith(LXDPortList.LXD_PORTLIST) as LXDPortList;
			}
		}

		public LXDPDOMappingList PDOMappingList
		{
			get
			{
				return GetFirstChildWith(LXDPDOMappingList.LXD_PDOMAPPINGLIST) as LXDPDOMappingList;
			}
		}

		public LXDCodeList CodeList
		{
			get
			{
				return GetFirstChildWith(LXDCodeList.LXD_CODELIST) as LXDCodeList;
			}
		}

		public LXDObjectList ObjectList
		{
			get
			{
				return GetFirstChildWith(LXDObjectList.LXD_OBJECTLIST) as LXDObjectList;
			}
		}

		public LXDParameterGroupList ParameterGroupList
		{
			get
			{
				return GetFirstChildWith(LXDParameterGroupList.LXD_PARAMETERGROUPLIST) as LXDParameterGroupList;
			}
		}

		public LXDVariableList VariableList
		{
			get
			{
				return GetFirstChildWith(LXDVariableList.LXD_VARIABLELIST) as LXDVariableList;
			}
		}

		public LXDFBDiagramList FBDiagramList
		{
			get
			{
				return GetFirstChildWith(LXDFBDiagramList.LXD_FBDIAGRAMLIST) as LXDFBDiagramList;
			}
		}

		public LXDCodeSettingList CodeSettingList
		{
			get
			{
				return GetFirstChildWith(LXDCodeSettingList.LXD_CODESETTINGLIST) as LXDCodeSettingList;
			}
		}

		public LXDTaskList TaskList
		{
			get
			{
				return GetFirstChildWith(LXDTaskList.LXD_TASKLIST) as LXDTaskList;
			}
		}

		public LXDEventHandling EventHandling
		{
			get
			{
				return GetFirstChildWith(LXDEventHandling.LXD_EVENTHANDLING) as LXDEventHandling;
			}
		}

		public LXDMenu Menu
		{
			get
			{
				return GetFirstChildWith(LXDMenu.LXD_MENU) as LXDMenu;
			}
		}

		public LXDControlNode ControlNode
		{
			get
			{
				return GetFirstChildWith(LXDControlNode.LXD_CONTROLNODE) as LXDControlNode;
			}
		}

		/// <summary>
		/// Builds a new list on every call, in child order. Adding to or removing from the returned
		/// list does not change this element's children.
		/// </summary>
		public ICollection<LXDProperty> Properties
		{
			get
			{
				List<LXDProperty> properties = new List<LXDProperty>();
				foreach(LXDElement child in _childList)
				{
					LXDProperty property = child as LXDProperty;
					if(property != null)
					{
						properties.Add(property);
					}
				}
				return properties;
			}
		}

		public LXDHelp Help
		{
			get
			{
				return GetFirstChildWith(LXDHelp.LXD_HELP) as LXDHelp;
			}
		}

		public LXDErrorList ErrorList
		{
			get
			{
				return GetFirstChildWith(LXDErrorList.LXD_ERRORLIST) as LXDErrorList;
			}
		}
	}
}
