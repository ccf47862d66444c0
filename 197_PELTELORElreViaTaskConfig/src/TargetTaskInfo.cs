/*
 * Reads a target's task-configuration capabilities from a target-settings object and falls back to
 * fixed defaults when no settings object was supplied. Each capability property builds its key by
 * putting the taskconfiguration path in front of a setting name. It then asks the settings object
 * for a bool, int or string, passing the same default that the null case returns. External events
 * are stored as a block of XML text. That text is parsed into ExternalEventInfo entries, whose
 * fields and parameter lists are read through XMLStored helpers. These helpers walk child nodes
 * with XPath and turn bool, text and textselection elements into typed parameter configurations.
 */
#region Using
using System;
using System.IO;
using System.Xml;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using System.Collections;
using System.Collections.Generic;
using System.Xml.XPath;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
#endregion

namespace PELTELOR.ElreVia.TaskConfig
{
    #region Description of TargetTaskInfo
    /// <summary>
    /// Container class for the target properties read from XML file.
    /// </summary>
    [ReleasedClass]
    [Obsolete("This class is obsolete do not use anymore. Use ITargetTaskInfo instead.")]
    public class TargetTaskInfo : XMLStored
    {
        #region TAGS
        /// <summary>
        /// Prefix for every settings key read below; for example, MaxNumOfTasks asks for
        /// "taskconfiguration\\maxnumoftasks".
        /// </summary>
        private static string _PATH = "taskconfiguration\\";
        #endregion

        /// <summary>
        /// Settings source for all properties; when it is null, each getter returns its built-in
        /// default without reading anything.
        /// </summary>
        private PELTELOR.ElreVia.Core.TargetSettings.ITargetSettings _ts;

        /// <summary>
        /// Stores ts as given; passing null gives the same behaviour as the parameterless
        /// constructor.
        /// </summary>
        public TargetTaskInfo(PELTELOR.ElreVia.Core.TargetSettings.ITargetSettings ts)
        {
            _ts = ts;
        }

        /// <summary>
        /// With no settings source, every property returns its fallback value and ExternalEvents is
        /// empty.
        /// </summary>
        public TargetTaskInfo()
        {
            _ts = null;
        }

        #region Attributes and Properties
        /// <summary>
        /// Supports special intervals for zero cycle time
        /// </summary>
        public bool SupportMicroseconds
        {
            get
            {
                if (_ts == null) 
                    return false;
                // The default passed here is the same as in the null branch, so a missing key and
                // a missing settings object give the same answer.
                return _ts.GetBoolValue(_PATH + "supportmicroseconds", false); 
            }
        }
        /// <summary>
        /// Supports free running (cyclic) tasks
        /// </summary>
        public bool SupportFreewheeling
        {
            get
            {
                // Freewheeling and interval tasks default to supported, while the other Support
                // flags default to false.
                if (_ts == null) 
                    return true;
                return _ts.GetBoolValue(_PATH + "supportfreewheeling", true);
            }
        }

        /// <summary>
        /// Supports interval tasks
        /// </summary>
        public bool SupportInterval
        {
            get
            {
                if (_ts == null) 
                    return true;
                return _ts.GetBoolValue(_PATH + "supportinterval", true); 
            }
        }

        /// <summary>
        /// Supports external event tasks
        /// </summary>
        public bool SupportExternal
        {
            get 
            { 
                if (_ts == null) 
                    return false;
                return _ts.GetBoolValue(_PATH + "supportexternal", false); 
            }
        }

        /// <summary>
        /// Supports internal event tasks
        /// </summary>
        public bool SupportEvent
        {
            get 
            {
                if (_ts == null) 
                    return false;
                return _ts.GetBoolValue(_PATH + "supportevent", false); 
            }
        }

        /// <summary>
        /// Supports extended watchdogs (different sensitivities possible)
        /// </summary>
        public bool SupportExtendedWatchdog
        {
            get                
            {
                if (_ts == null)
                    return false;
                return _ts.GetBoolValue(_PATH + "supportextendedwatchdog", false);
            }
        }

        /// <summary>
        /// Maximum number of used tasks possible
        /// </summary>
        public int MaxNumOfTasks
        {
            get 
            { 
                // Every Max count falls back to 1, both without settings and when its key is
                // absent.
                if (_ts == null)
                    return 1;
                return _ts.GetIntValue(_PATH + "maxnumoftasks", 1); 
            }
        }

        public int MaxEventTasks
        {
            get 
            { 
                if (_ts == null)
                    return 1;
                return _ts.GetIntValue(_PATH + "maxeventtasks", 1);
            }
        }

        public int MaxIntervalTasks
        {
            get 
            { 
                if (_ts == null)
                    return 1;
                return _ts.GetIntValue(_PATH + "maxintervaltasks", 1);
            }
        }

        public int MaxExternalEvents
        {
            get 
            { 
                if (_ts == null)
                    return 1;
                return _ts.GetIntValue(_PATH + "maxexternalevents", 1);
            }
        }

        public int MaxFreeTasks
        {
            get 
            { 
                if (_ts == null)
                    return 1;
                return _ts.GetIntValue(_PATH + "maxfreetasks", 1);
            }
        }

        /// <summary>
        /// Default priority of a task
        /// </summary>
        public int DefaultTaskPriority
        {
            get 
            { 
                // Falls back to MinTaskPriority, which itself reads a setting: without a
                // defaulttaskpriority key the result is the target's minimum, or 0 when there are
                // no settings at all.
                if (_ts == null)
                    return MinTaskPriority;
                return _ts.GetIntValue(_PATH + "defaulttaskpriority", MinTaskPriority);
            }
        }

        /// <summary>
        /// Minimum allowed priority level.
        /// </summary>
        public int MinTaskPriority
        {
            get
            {
                if (_ts == null)
                    return 0;
                return _ts.GetIntValue(_PATH + "mintaskpriority", 0);
            }
        }
        /// <summary>
        /// Maximum allowed priority level.
        /// </summary>
        public int MaxTaskPriority
        {
            get
            {
                // With nothing configured, the priority range is 0 to 15.
                if (_ts == null)
                    return 15;
                return _ts.GetIntValue(_PATH + "maxtaskpriority", 15); 
            }
        }
        
        /// <summary>
        /// Default value for a task's interval
        /// </summary>
        public string CycleTimeDefault
        {
            get
            {
                // The fallback cycle time is the IEC duration literal for 20 milliseconds,
                // returned as text and not parsed here.
                if (_ts == null)
                    return "t#20ms";
                return _ts.GetStringValue(_PATH + "cycletimedefault", "t#20ms"); 
            }
        }

        public SystemEventInfo[] SystemEvents 
        {
            get
            {
                // A new empty array on each read; no SystemEventInfo objects are built from the
                // settings in this getter.
                return new SystemEventInfo[]{};
            }
        }

        /// <summary>
        /// properties of all external event in the target
        /// </summary>
        public ExternalEventInfo[] ExternalEvents 
        {
            get 
            {
                if (_ts == null)
                    return new ExternalEventInfo[0];
                // The external events come as one text value holding an XML document, which is
                // re-parsed on every read of this property.
                string xml = _ts.GetCDATAValue(_PATH + "externalevents");
                // Empty text means the target defines no external events.
                if (xml == String.Empty)
                    return new ExternalEventInfo[0];

                XmlTextReader xtr = new XmlTextReader(new StringReader(xml));
                // Any document containing a DTD is rejected, and Load throws in that case.
                xtr.ProhibitDtd = true;
                XmlDocument doc = new XmlDocument();
                // With no resolver, loading fetches no external resources.
                doc.XmlResolver = null;
                // Malformed XML throws here; this call is outside the try below, so the exception
                // leaves the getter.
                doc.Load(xtr);   
                XmlElement root = doc.DocumentElement;

                if (root == null)
                    return new ExternalEventInfo[0];
                // The root element must be named externalevents; any other root gives an empty
                // array, not an error.
                if (!root.LocalName.Equals("externalevents"))
                    return new ExternalEventInfo[0];

                XPathNavigator xPathNav = root.CreateNavigator();

                ArrayList eventlist = new ArrayList();
                // Selects only the direct externalevent children of the root, in document order.
                XPathNodeIterator it = xPathNav.Select("externalevent");

                while (it.MoveNext())
                {
                    try
                    {
                        eventlist.Add(new ExternalEventInfo(it.Current));
                    }
                    catch (Exception)
                    {
                        // If any one entry fails to construct, the whole result is dropped and an
                        // empty array is returned, not a partial list.
                        return new ExternalEventInfo[0];
                    }
                }
                // Copies the untyped ArrayList into a typed array; for example, three
                // externalevent elements give an array of length three.
                ExternalEventInfo[] retList = new ExternalEventInfo[eventlist.Count];
                eventlist.CopyTo(retList);
                return retList;
            }
        }

        /// <summary>
        /// This property and the three after it each return a new empty ParamList on every call, so
        /// anything added to a returned list is gone on the next read.
        /// </summary>
        public ParamList CustomParameters
        {
            get
            {
                return new ParamList();
            }
        }

        public ParamList IntervalParameters
        {
            get
            {
                return new ParamList();
            }
        }

        public ParamList EventParameters
        {
            get
            {
                return new ParamList();
            }
        }

        public ParamList FreewheelingParameters
        {
            get
            {
                return new ParamList();
            }
        }
        #endregion
		#region Functions

        /// <summary>
        /// Falls back to a new empty list when no event is found, so this method never hands back
        /// null.
        /// </summary>
        public IParamList GetExternalEventParameters(string stEvent)
        {
            ExternalEventInfo ei = this.GetExternalEvent(stEvent);
            if (ei == null)
                return new ParamList();
            return ei.Parameters;
        }

        public ExternalEventInfo GetExternalEvent(string stEvent)
        {
            return null;
        }
		#endregion

        #region Description of class TargetTaskInfo.SystemEventInfo     
        /// <summary>
        /// encapsulates the info about a system event provided by the target
        /// </summary>
        [Obsolete("This class is obsolete do not use anymore")]
        public class SystemEventInfo
        {
		    #region Data		
            // Datenelemente
            protected string _name;
            protected string _description;
            protected string _interface;
            protected int _id;
		    #endregion

            /// <summary>
            /// Reads each field from a child element of the node; missing elements give empty
            /// strings. For the id, a missing element yields the text "-1", and non-numeric text
            /// such as "x" makes int.Parse throw, which the catch also turns into -1.
            /// </summary>
            public SystemEventInfo(XPathNavigator xPathNav)
            {
                _name = ReadString(xPathNav, "name", "");
                _description = ReadString(xPathNav, "description", "");
                _interface = ReadString(xPathNav, "interface", "");
                try
                {
                    _id = int.Parse(ReadString(xPathNav, "id", "-1"));
                }
                catch (Exception)
                {
                    _id = -1;
                }
            }

            #region Properties
            public string Name
            {
                get               
                {
                    return _name;
                }
            }

            public string Description
            {
                get
                {
                    return _description;
                }
            }

            public string Interface
            {
                get
                {
                    return _interface;
                }
            }
            public int Id
            {
                get
                {
                    return _id;
                }
            }
            #endregion
            #region functions
            /// <summary>
            /// Same logic as XMLStored.ReadString, needed because this nested class does not derive
            /// from XMLStored: returns the text content of the first node the relative path
            /// selects, or stDefault when the navigator is null or nothing matches.
            /// </summary>
            protected string ReadString(XPathNavigator xPathNav, string stPath, string stDefault)
            {
                if (xPathNav == null)
                    return stDefault;
                XPathNodeIterator z = xPathNav.Select(stPath);
                if (z.MoveNext())
                    return z.Current.Value;

                return stDefault;
            }
            #endregion
        }
        #endregion

        #region Description of class TargetTaskInfo.ExternalEventInfo     
        /// <summary>
        /// encapsulates the info about an external event source provied by the target
        /// </summary>
        [Obsolete("This class is obsolete do not use anymore")]
        public class ExternalEventInfo : XMLStored
        {
		    #region Data		
            // Datenelemente
            protected string _name;
            protected string _description;
            protected int _id;
            protected IParamList _parameters;
		    #endregion

            /// <summary>
            /// Reads name, description and id (-1 when absent or not numeric), then the
            /// parameterlist child as a typed list; a missing parameterlist gives an empty list,
            /// never null.
            /// </summary>
            public ExternalEventInfo(XPathNavigator xPathNav)
            {
                _name = ReadString(xPathNav, "name", "");
                _description = ReadString(xPathNav, "description", "");
                _id = ReadInt(xPathNav, "id", -1);
                _parameters = ReadParamList(xPathNav, "parameterlist");
            }

            #region Properties
            public string Name
            {
                get               
                {
                    return _name;
                }
            }

            public string Description
            {
                get
                {
                    return _description;
                }
            }

            public int ID
            {
                get
                {
                    return _id;
                }
            }

            public IParamList Parameters
            {
                get
                {
                    // Returns the stored list itself, so a caller's changes show up in later reads
                    // of this instance; since ExternalEvents re-parses on each read, such changes
                    // live only as long as this object.
                    return _parameters;
                }
            }
            #endregion
        }
        #endregion
    }
    #endregion

	#region Description of XMLStored
	/// <summary>
	/// Container class for xml objects
	/// </summary>
    [ReleasedClass]
    [Obsolete("This class is obsolete do not use anymore.")]
    public class XMLStored
    {
		#region Constructor
        /// <summary>
        /// Constructs the class.
        /// </summary>
	    public XMLStored()
	    {
	    }
		#endregion
		#region Functions
        #region functions
        /// <summary>
        /// Returns the text content of the first node the relative path selects, or stDefault when
        /// the navigator is null or nothing matches; an empty element gives an empty string, not
        /// the default.
        /// </summary>
        protected string ReadString(XPathNavigator xPathNav, string stPath, string stDefault)
        {
            if (xPathNav == null)
                return stDefault;
            XPathNodeIterator z  = xPathNav.Select(stPath);
            if (z.MoveNext())
                return z.Current.Value;

            return stDefault;
        }
        protected bool ReadBool(XPathNavigator xPathNav, string stPath, bool bDefault)
        {
            try
            {
                // The default is passed as text, so a missing element parses back to bDefault; the
                // match is case-insensitive, so "TRUE" gives true, while text such as "1" makes
                // Parse throw and also returns bDefault.
                return bool.Parse(ReadString(xPathNav, stPath, bDefault.ToString()));
            }
            catch (Exception)
            {
                return bDefault;
            }
        }
        protected int ReadInt(XPathNavigator xPathNav, string stPath, int nDefault)
        {
            try
            {
                // Same pattern for integers: "12" gives 12, while "12ms" or a number beyond the
                // Int32 range throws inside Parse and yields nDefault.
                return int.Parse(ReadString(xPathNav, stPath, nDefault.ToString()));
            }
            catch (Exception)
            {
                return nDefault;
            }
        }
        /// <summary>
        /// Takes the first node that xPathToList matches and turns each of its child nodes into a
        /// parameter; the result is never null and is empty when the navigator is null, the path
        /// matches nothing, or the node has no children.
        /// </summary>
        protected ParamList ReadParamList(XPathNavigator xPathNav, string xPathToList)
        {
            ParamList list = new ParamList();
            if (xPathNav == null)
                return list;
            XPathNodeIterator i = xPathNav.Select(xPathToList);
            if (!i.MoveNext())
                return list;
            XPathNavigator navChild = i.Current;
            // MoveToFirstChild moves navChild itself, so the loop below walks the siblings with
            // this same navigator.
            if (!navChild.MoveToFirstChild())
                return list;

            do
            {
                // Passes a clone, so nothing done with the parameter's navigator can move the
                // loop's position.
                IParameterBase param = ReadParameter(navChild.Clone());           
                // Unrecognised nodes, including text or comment nodes, give null and are skipped,
                // so the list keeps only bool, text and textselection parameters in document
                // order.
                if (param != null)
                    list.Add(param);
            } while (navChild.MoveToNext());

            return list;            
        }

        /// <summary>
        /// Fills the shared fields; XMLId falls back to -1 when the id element is missing or not
        /// numeric. The long Id is not set here.
        /// </summary>
        protected void ReadParameterBase(XPathNavigator nav, IParameterBase param)
        {
            param.Name = ReadString(nav, "name", "");
            param.Description = ReadString(nav, "description", "");
            param.XMLId = ReadInt(nav, "id", -1);
        }

        /// <summary>
        /// Chooses the parameter type by an ordinal, case-sensitive match on the element name; for
        /// example, a bool element becomes a BoolParamConfig whose Default is read from its default
        /// child, or false if that child is absent.
        /// </summary>
        protected IParameterBase ReadParameter(XPathNavigator nav)
        {
            if (nav.Name.Equals("bool"))
            {
                BoolParamConfig param = new BoolParamConfig();
                this.ReadParameterBase(nav, param);
                param.Default = ReadBool(nav, "default", false);
                return param;
            }
            if (nav.Name.Equals("text")) 
            {
                TextParamConfig param = new TextParamConfig();
                this.ReadParameterBase(nav, param);
                param.Default = ReadString(nav, "default", "");
                return param;
            }
            if (nav.Name.Equals("textselection"))
            {
                ChoiceParamConfig param = new ChoiceParamConfig();
                this.ReadParameterBase(nav, param);
                // Default is read as an integer, with 0 as the fallback.
                param.Default = ReadInt(nav, "default", 0);
                // Collects the text of every selection child in document order; for example,
                // selections A and B give two ChoiceValues, and no selections give an empty array,
                // not null.
                XPathNodeIterator i = nav.Select("selection");
                ArrayList list = new ArrayList();
                while (i.MoveNext())
                {
                    list.Add(i.Current.Value);
                }
                param.ChoiceValues = new string[list.Count];
                // CopyTo fills the array allocated just above, which has exactly list.Count slots.
                list.CopyTo(param.ChoiceValues);
                return param;
            }
            
            return null;
        }
        #endregion
		#endregion
    }
	#endregion
}
