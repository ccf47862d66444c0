/*
 * Holds the network-variable settings of one variable list: protocol, task, list identifier,
 * packing, checksum and acknowledge flags, three transmission triggers with their timing strings,
 * and per-protocol parameter values. The serialization-attributed properties carry the stored
 * state. Import and Export map the same state to and from a NetvarSettings XML element, and
 * ToString renders it as comment lines. Parameter values are always read and written under the
 * current ProtocolName, so ProtocolName must be set first; while it is empty, Parameter,
 * SetParameterValue and GetParameterValue do nothing.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections;

using PELTELOR.ElreVia.ApplicationObject;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.GVLObject
{
	[StorageVersion("3.3.0.0")]
	[TypeGuid("{8F15AD89-8DD4-4cde-8CE8-E2F84059ACB3}")]
	public class NetVarProperties : GenericObject2, INetVarProperties4
	{
		/// <summary>
		/// The three transmit flags start false, so a new object reports Enabled as false until a
		/// protocol is set and at least one trigger is switched on.
		/// </summary>
		private bool _bChecksum = false;
		private bool _bAcknowledge = false;
		private bool _bTransmitCyclic = false;
		private bool _bTransmitOnChange = false;
		private bool _bTransmitOnEvent = false;
		private const string XML_NETVARSETTINGS = "NetvarSettings";
		private const string XML_PROTOCOLSETTINGS = "ProtocolSettings";
		private const string XML_PROTOCOLSETTING = "ProtocolSetting";
		private const string XML_PROTOCOL = "Protocol";
		private const string XML_LISTIDENTIFIER = "ListIdentifier";
		private const string XML_PACKVARIABLES = "Pack";
		private const string XML_CHECKSUM = "Checksum";
		private const string XML_ACKNOWLEDGE = "Acknowledge";			
		private const string XML_CYCLICTRANSMISSION = "CyclicTransmission";
		private const string XML_TRANSMISSIONONCHANGE = "TransmissionOnChange";
		private const string XML_TRANSMISSIONONEVENT = "TransmissionOnEvent";
		private const string XML_INTERVAL = "Interval";
		private const string XML_MINIMUMGAP = "MinGap";
		private const string XML_EVENTVARIABLE = "EventVariable";
		private const string XML_NAME = "Name";
		private const string XML_VALUE = "Value";

		/// <summary>
		/// An empty protocol name disables the list and turns all parameter access into a no-op.
		/// </summary>
		private string _stProtocol = string.Empty;
		private string _stTaskName = string.Empty;
		private string _stListIdentifier = "1";
		private bool _bPackVariables = true;
		/// <summary>
		/// Timing values are kept as text literals and never parsed here; HasEqualSettings compares
		/// them case-insensitively, so "T#50ms" equals "t#50MS".
		/// </summary>
		private string _stInterval = "T#50ms";
		private string _stMinimumGap = "T#20ms";
		private string _stEventVariable = string.Empty;
		private string _stImportFileName = string.Empty;
		/// <summary>
		/// These stay Guid.Empty until CreateGuids or Import assigns new values.
		/// </summary>
		private Guid _guidTaskStartSlot = Guid.Empty;
		private Guid _guidTaskEndSlot = Guid.Empty;
		/// <summary>
		/// Outer table maps a protocol name to an inner Hashtable of parameter name to value
		/// string. Values for other protocols are kept when ProtocolName changes, so switching from
		/// protocol A to B and back to A finds A's earlier values again.
		/// </summary>
		[DefaultSerialization("ProtocolParameterValues")]
		[DefaultDuplication(DuplicationMethod.Mirror)]
		[StorageVersion("3.3.0.0")]
		private Hashtable _htProtocolParamValues = new Hashtable();
						
		public NetVarProperties() : base()
		{
		}
		
		[DefaultSerialization("ProtocolName")]
		[DefaultDuplication(DuplicationMethod.Mirror)]
		[StorageVersion("3.3.0.0")]
		public string ProtocolName
		{
			get { return _stProtocol; }
			set { _stProtocol = value; }
		}

		[DefaultSerialization("TaskName")]
		[DefaultDuplication(DuplicationMethod.Mirror)]
		[StorageVersion("3.3.0.0")]
		public string TaskName
		{
			get { return _stTaskName; }
			set { _stTaskName = value; }
		}

		[DefaultSerialization("ListIdentifier")]
		[DefaultDuplication(DuplicationMethod.Mirror)]
		[StorageVersion("3.3.0.0")]
		public string ListIdentifier
		{
			get { return _stListIdentifier; }
			set { _stListIdentifier = value; }
		}
		
		[DefaultSerialization("PackVariables")]
		[DefaultDuplication(DuplicationMethod.Mirror)]
		[StorageVersion("3.3.0.0")]
		public bool PackVariables
		{
			get { return _bPackVariables; }
			set { _bPackVariables = value; }
		}

		[DefaultSerialization("Checksum")]
		[DefaultDuplication(DuplicationMethod.Mirror)]
		[StorageVersion("3.3.0.0")]
		public bool Checksum
		{
			get { return _bChecksum; }
			set	{ _bChecksum = value; }
		}

		[DefaultSerialization("Acknowledge")]
		[DefaultDuplication(DuplicationMethod.Mirror)]
		[StorageVersion("3.3.0.0")]
		public bool Acknowledge
		{
			get { return _bAcknowledge; }
			set { _bAcknowledge = value; }
		}

		[DefaultSerialization("TransmitCyclic")]
		[DefaultDuplication(DuplicationMethod.Mirror)]
		[StorageVersion("3.3.0.0")]
		public bool TransmitCyclic
		{
			get { return _bTransmitCyclic; }
			set { _bTransmitCyclic = value; }
		}

		[DefaultSerialization("TransmitOnChange")]
		[DefaultDuplication(DuplicationMethod.Mirror)]
		[StorageVersion("3.3.0.0")]
		public bool TransmitOnChange
		{
			get { return _bTransmitOnChange; }
			set { _bTransmitOnChange = value; }
		}

		[DefaultSerialization("TransmitOnEvent")]
		[DefaultDuplication(DuplicationMethod.Mirror)]
		[StorageVersion("3.3.0.0")]
		public bool TransmitOnEvent
		{
			get { return _bTransmitOnEvent; }
			set { _bTransmitOnEvent = value; }
		}

		[DefaultSerialization("Interval")]
		[DefaultDuplication(DuplicationMethod.Mirror)]
		[StorageVersion("3.3.0.0")]
		public string Interval
		{
			get	{ return _stInterval; }
			set { _stInterval = value; }
		}

		[DefaultSerialization("MinimumGap")]
		[DefaultDuplication(DuplicationMethod.Mirror)]
		[StorageVersion("3.3.0.0")]
		public string MinimumGap
		{
			get	{ return _stMinimumGap; }
			set { _stMinimumGap = value; }
		}

		[DefaultSerialization("EventVariable")]
		[DefaultDuplication(DuplicationMethod.Mirror)]
		[StorageVersion("3.3.0.0")]
		public string EventVariable
		{
			get { return _stEventVariable; }
			set { _stEventVariable = value; }
		}

		[DefaultSerialization("ImportFileName")]
		[DefaultDuplication(DuplicationMethod.Mirror)]
		[StorageVersion("3.3.0.0")]
		public string ImportFileName
		{
			get { return _stImportFileName; }
			set { _stImportFileName = value; }
		}

		[DefaultSerialization("GuidTaskStartSlot")]
		[DefaultDuplication(DuplicationMethod.Mirror)]
		[StorageVersion("3.3.0.0")]
		public Guid guidTaskStartSlot
		{
			get	{ return _guidTaskStartSlot; }
			set { _guidTaskStartSlot = value; }
		}

		[DefaultSerialization("GuidTaskEndSlot")]
		[DefaultDuplication(DuplicationMethod.Mirror)]
		[StorageVersion("3.3.0.0")]
		public Guid guidTaskEndSlot
		{
			get { return _guidTaskEndSlot; }
			set { _guidTaskEndSlot = value; }
		}

		/// <summary>
		/// Write-only. It replaces the whole parameter set of the current protocol: assigning [x=1,
		/// y=2] after [x=5, z=9] leaves exactly x=1 and y=2. Two entries with the same Name make
		/// Hashtable.Add throw ArgumentException, and a null array throws when enumerated.
		/// </summary>
		public INetVarParameter[] Parameter
		{
			set
			{
				if (_stProtocol != string.Empty)
				{
					Hashtable htParameters = null;
					if (_htProtocolParamValues.ContainsKey(_stProtocol))
						htParameters = _htProtocolParamValues[_stProtocol] as Hashtable;
					else
					{
						htParameters = new Hashtable();
						_htProtocolParamValues.Add(_stProtocol, htParameters);
					}
					// Clearing first is what makes this a replacement rather than a merge; without
					// it, names absent from the new array would survive.
					htParameters.Clear();
					foreach (INetVarParameter np in value)
					{
						htParameters.Add(np.Name, np.Value);
					}
				}
			}
		}

		/// <summary>
		/// Returns false with an empty out value when the protocol is empty, has no table yet, or
		/// lacks the name. A stored value that is not a string still returns true, but the out
		/// value is null because of the as cast.
		/// </summary>
		public bool GetParameterValue(string stParameterName, out string stValue)
		{
			stValue = string.Empty;
			if (_stProtocol != string.Empty && _htProtocolParamValues.ContainsKey(_stProtocol))
			{
				Hashtable ht = _htProtocolParamValues[_stProtocol] as Hashtable;
				if (ht.Contains (stParameterName))
				{
					stValue = ht[stParameterName] as string;
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// True only when a protocol is named and at least one trigger flag is set; timing strings
		/// and the event variable play no part.
		/// </summary>
		public bool Enabled
		{
			get
			{
				return (_stProtocol != string.Empty && (_bTransmitCyclic || _bTransmitOnChange || _bTransmitOnEvent));
			}
		}

		/// <summary>
		/// Only direct children named NetvarSettings are read; other elements and unknown children
		/// are skipped, and settings absent from the XML keep their current values. bool.Parse
		/// accepts "True" or "false" in any case and throws FormatException for other text. The
		/// method returns true whenever it returns at all.
		/// </summary>
		public bool Import(XmlNode xmlRoot)
		{
			foreach (XmlNode xmlNode in xmlRoot.ChildNodes)
			{
				if (xmlNode.Name == XML_NETVARSETTINGS)
				{
					// Attributes are handled before child elements, so the protocol name is
					// already set when ProtocolSettings is reached and its values land under that
					// name.
					foreach (XmlAttribute xmlAtt in xmlNode.Attributes)
					{
						if (xmlAtt.Name == XML_PROTOCOL)
						{
							ProtocolName = xmlAtt.Value;						
						}
					}
					foreach (XmlNode xmlNodeChild in xmlNode.ChildNodes)
					{
						switch (xmlNodeChild.Name)
						{
							case XML_LISTIDENTIFIER:
								ListIdentifier = xmlNodeChild.InnerText;
								break;
							case XML_PACKVARIABLES:
								PackVariables = bool.Parse(xmlNodeChild.InnerText);
								break;
							case XML_CHECKSUM:
								Checksum = bool.Parse(xmlNodeChild.InnerText);
								break;
							case XML_ACKNOWLEDGE:
								Acknowledge = bool.Parse(xmlNodeChild.InnerText);
								break;
							case XML_CYCLICTRANSMISSION:
								TransmitCyclic = bool.Parse(xmlNodeChild.InnerText);
								break;
							case XML_TRANSMISSIONONCHANGE:
								TransmitOnChange = bool.Parse(xmlNodeChild.InnerText);
								break;
							case XML_TRANSMISSIONONEVENT:
								TransmitOnEvent = bool.Parse(xmlNodeChild.InnerText);
								break;
							case XML_INTERVAL:
								Interval = xmlNodeChild.InnerText;
								break;
							case XML_MINIMUMGAP:
								MinimumGap = xmlNodeChild.InnerText;
								break;
							case XML_EVENTVARIABLE:
								EventVariable = xmlNodeChild.InnerText;
								break;
							case XML_PROTOCOLSETTINGS:
								// A fresh table is added under the current protocol; if one
								// already exists, for example from a second ProtocolSettings
								// element or earlier values for the same protocol, Hashtable.Add
								// throws ArgumentException.
								Hashtable htProtocolParams = new Hashtable();
								_htProtocolParamValues.Add(_stProtocol, htProtocolParams);
								foreach (XmlNode xnParameter in xmlNodeChild.ChildNodes)
								{
									if (xnParameter.Name == XML_PROTOCOLSETTING)
									{
										string stParamName = string.Empty;
										string stParamValue = string.Empty;
										foreach (XmlAttribute xmlAtt in xnParameter.Attributes)
										{
											if (xmlAtt.Name == XML_NAME)
											{
												stParamName = xmlAtt.Value;
											}
											if (xmlAtt.Name == XML_VALUE)
											{
												stParamValue = xmlAtt.Value;
											}
										}
										// When the same Name appears twice, the first value is
										// kept and later ones are dropped.
										if (!htProtocolParams.Contains(stParamName))
											htProtocolParams[stParamName] = stParamValue;
									}
								}
								break;
						}
					}
				}
			}
			// Every import gets new task slot GUIDs, so an imported object never reuses the slots
			// it held before.
			guidTaskStartSlot = Guid.NewGuid();
			guidTaskEndSlot = Guid.NewGuid();
			return true;
		}

		/// <summary>
		/// Writes the same element names Import reads, under one NetvarSettings element appended to
		/// the parent. Booleans are written through ToString as "True" or "False", which bool.Parse
		/// reads back. TaskName, ImportFileName and the slot GUIDs are not written.
		/// </summary>
		public bool Export(XmlDocument xmlDocument, XmlNode xmlNodeParent)
		{
			XmlNode xmlNodeNVS = xmlDocument.CreateElement(XML_NETVARSETTINGS);		
			XmlAttribute xmlAttProtocol = xmlDocument.CreateAttribute(XML_PROTOCOL);
			xmlAttProtocol.Value = _stProtocol;
			xmlNodeNVS.Attributes.Append(xmlAttProtocol);
			
			xmlNodeParent.AppendChild(xmlNodeNVS);

			XmlNode xmlNode = xmlDocument.CreateElement(XML_LISTIDENTIFIER);
			xmlNode.InnerText = _stListIdentifier;
			xmlNodeNVS.AppendChild(xmlNode);

			xmlNode = xmlDocument.CreateElement(XML_PACKVARIABLES);
			xmlNode.InnerText = _bPackVariables.ToString();
			xmlNodeNVS.AppendChild(xmlNode);

			xmlNode = xmlDocument.CreateElement(XML_CHECKSUM);			
			xmlNode.InnerText = _bChecksum.ToString();
			xmlNodeNVS.AppendChild(xmlNode);

			xmlNode = xmlDocument.CreateElement(XML_ACKNOWLEDGE);
			xmlNode.InnerText = _bAcknowledge.ToString();
			xmlNodeNVS.AppendChild(xmlNode);

			xmlNode = xmlDocument.CreateElement(XML_CYCLICTRANSMISSION);			
			xmlNode.InnerText = _bTransmitCyclic.ToString();
			xmlNodeNVS.AppendChild(xmlNode);

			xmlNode = xmlDocument.CreateElement(XML_TRANSMISSIONONCHANGE);			
			xmlNode.InnerText = _bTransmitOnChange.ToString();
			xmlNodeNVS.AppendChild(xmlNode);
			
			xmlNode = xmlDocument.CreateElement(XML_TRANSMISSIONONEVENT);			
			xmlNode.InnerText = _bTransmitOnEvent.ToString();
			xmlNodeNVS.AppendChild(xmlNode);
			
			xmlNode = xmlDocument.CreateElement(XML_INTERVAL);			
			xmlNode.InnerText = _stInterval;
			xmlNodeNVS.AppendChild(xmlNode);
			
			xmlNode = xmlDocument.CreateElement(XML_MINIMUMGAP);			
			xmlNode.InnerText = _stMinimumGap;
			xmlNodeNVS.AppendChild(xmlNode);
			
			xmlNode = xmlDocument.CreateElement(XML_EVENTVARIABLE);			
			xmlNode.InnerText = _stEventVariable;
			xmlNodeNVS.AppendChild(xmlNode);

			// ProtocolSettings is emitted only for a named protocol whose table has at least one
			// entry, so an empty table produces no element.
			if (!string.IsNullOrEmpty(_stProtocol))
			{
				Hashtable htProtocolParams = null;
				if (_htProtocolParamValues.ContainsKey(_stProtocol))
				{
					htProtocolParams = _htProtocolParamValues[_stProtocol] as Hashtable;
				}
				if (htProtocolParams != null && htProtocolParams.Count > 0)
				{
					XmlNode xmlNodePS = xmlDocument.CreateElement(XML_PROTOCOLSETTINGS);
					xmlNodeNVS.AppendChild (xmlNodePS);
					// Hashtable enumeration order is unspecified, so the order of ProtocolSetting
					// elements can differ between runs with identical content.
					foreach (string stKey in htProtocolParams.Keys)
					{
						xmlNode = xmlDocument.CreateElement(XML_PROTOCOLSETTING);
						xmlAttProtocol = xmlDocument.CreateAttribute(XML_NAME);
						xmlAttProtocol.Value = stKey;
						xmlNode.Attributes.Append(xmlAttProtocol);
						xmlAttProtocol = xmlDocument.CreateAttribute(XML_VALUE);
						xmlAttProtocol.Value = htProtocolParams[stKey] as string;
						xmlNode.Attributes.Append(xmlAttProtocol);
						xmlNodePS.AppendChild(xmlNode);
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Strings are compared case-insensitively and flags exactly. ImportFileName, the slot
		/// GUIDs and protocol parameter values are not compared, so two objects that differ only in
		/// parameters count as equal. A null string property on nwProps throws
		/// NullReferenceException.
		/// </summary>
		public bool HasEqualSettings(INetVarProperties nwProps)
		{
			if ((_stProtocol.ToUpperInvariant() == nwProps.ProtocolName.ToUpperInvariant()) &&
				(_stTaskName.ToUpperInvariant() == nwProps.TaskName.ToUpperInvariant()) &&
				(_stListIdentifier.ToUpperInvariant() == nwProps.ListIdentifier.ToUpperInvariant()) &&
				(_bPackVariables == nwProps.PackVariables) &&
				(_bChecksum == nwProps.Checksum) &&
				(_bAcknowledge == nwProps.Acknowledge) &&
				(_bTransmitCyclic == nwProps.TransmitCyclic) &&
				(_bTransmitOnChange == nwProps.TransmitOnChange) &&
				(_bTransmitOnEvent == nwProps.TransmitOnEvent) &&				 
				(_stInterval.ToUpperInvariant() == nwProps.Interval.ToUpperInvariant()) &&
				(_stMinimumGap.ToUpperInvariant() == nwProps.MinimumGap.ToUpperInvariant()) &&
				(_stEventVariable.ToUpperInvariant() == nwProps.EventVariable.ToUpperInvariant()))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Assigns two new, independent GUIDs, overwriting any previous slot identifiers.
		/// </summary>
		public void CreateGuids()
		{
			_guidTaskStartSlot = Guid.NewGuid();
			_guidTaskEndSlot = Guid.NewGuid();
		}

		/// <summary>
		/// Each entry starts with a line break and "//", so the result is a block of comment lines
		/// and begins with a line break. Labels come from localized resources. The timing value of
		/// a trigger appears only when that trigger is active: with only TransmitCyclic set and
		/// Interval "T#50ms", one extra line "//&lt;cyclic label&gt;: T#50ms" follows the four
		/// fixed lines. The protocol name itself is not printed.
		/// </summary>
		public override string ToString()
		{
			string stProps = string.Empty;
			stProps += "\r\n//" + I18N(XML_LISTIDENTIFIER) + ": " + ListIdentifier;
			stProps += "\r\n//" + I18N("PackVariables") + ": " + PackVariables.ToString();
			stProps += "\r\n//" + I18N("TransmitChecksum") + ": " + Checksum.ToString();
			stProps += "\r\n//" + I18N("Acknowledgement") + ": " + Acknowledge.ToString();
			if (TransmitCyclic)
			{
				stProps += "\r\n//" + I18N(XML_CYCLICTRANSMISSION) + ": " + Interval;
			}
			if (TransmitOnChange)
			{
				stProps += "\r\n//" + I18N("TransmitOnChange") + ": " + MinimumGap;
			}
			if (TransmitOnEvent)
			{
				stProps += "\r\n//" + I18N("TransmitOnEvent") + ": " + EventVariable;
			}
						
			Hashtable htProtocolParams = null;
			if (_htProtocolParamValues.ContainsKey(_stProtocol))
			{
				htProtocolParams = _htProtocolParamValues[_stProtocol] as Hashtable;
			}
			if (htProtocolParams != null)
			{
				foreach (string stKey in htProtocolParams.Keys)
				{
					// The null-conditional call turns a null parameter value into an empty text
					// after the colon instead of throwing.
					stProps += "\r\n//" + stKey + ": " + htProtocolParams[stKey]?.ToString();
				}
			}
			return stProps;
		}
		
		/// <summary>
		/// Looks up the localized text for the given key in the resources tied to the Strings type,
		/// through the engine's resource manager.
		/// </summary>
		private string I18N(string st)
		{ 
			return APEnvironment.Engine.ResourceManager.GetString (typeof(Strings), st);
		}

		/// <summary>
		/// Sets or overwrites a single parameter and creates the protocol's table on first use.
		/// Unlike the Parameter setter, it leaves the other names untouched. It does nothing while
		/// ProtocolName is empty.
		/// </summary>
		public void SetParameterValue(string stParameterName, string stValue)
		{
			if (_stProtocol != string.Empty)
			{	
				Hashtable htParameters;
				if (_htProtocolParamValues.ContainsKey(_stProtocol))
				{
					htParameters = _htProtocolParamValues[_stProtocol] as Hashtable;
				}
				else
				{
					htParameters = new Hashtable();
					_htProtocolParamValues.Add(_stProtocol, htParameters);
				}
				htParameters[stParameterName] = stValue;
			}
		}

		/// <summary>
		/// Created once when the type is initialized and shared by all instances; the parser is
		/// built on this same scanner.
		/// </summary>
		private static IScanner s_scanner = APEnvironment.LanguageModelMgr.CreateScanner ("", false, false, false, false);
		private static IParser3 s_parser = APEnvironment.LanguageModelMgr.CreateParser (s_scanner) as IParser3;
	}

}
