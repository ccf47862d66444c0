/*
 * Describes one output signal flow: the process data bit offsets it writes to, fed either by an
 * output signal pool or by a single source parameter, exactly one of which is expected. Read
 * parses a SignalFlow element and returns null instead of throwing for most malformed input, while
 * the public constructor enforces the one-of-two rule. Validate checks the source against the PDI
 * signal data types, and Write emits the element that Read parses. ReInitializeGenericData is
 * passed on to the pool.
 */
using Iodd.Abstractions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace Iodd.ApplicationConfiguration
{
	public class OutputSignalFlow
	{
		/// <summary>
		/// Child element names; the pool element itself is named by
		/// InputSignalPool.ConstSignalPool.
		/// </summary>
		public const string ConstDestination = "Destination";
		public const string ConstSourceParameter = "SourceParameter";

		/// <summary>
		/// Requires a non-empty offset list and exactly one of outputSignalPool and
		/// sourceParameter. The caller's list object itself is stored, so later changes by the
		/// caller show up here.
		/// </summary>
		public OutputSignalFlow(List<int> destinationBitOffsets, OutputSignalPool outputSignalPool, Parameter sourceParameter)
		{
			if (destinationBitOffsets == null)
				throw new ArgumentNullException(nameof(destinationBitOffsets));

			if (destinationBitOffsets.Count == 0)
				throw new ArgumentOutOfRangeException(nameof(destinationBitOffsets));

			this.DestinationBitOffsets = destinationBitOffsets;

			if (outputSignalPool == null && sourceParameter == null)
				throw new ArgumentException("Both parameters outputSignalPool and sourceParameter are null");

			if (outputSignalPool != null && sourceParameter != null)
				throw new ArgumentException("Both parameters outputSignalPool and sourceParameter are different from null");

			this.SignalPool = outputSignalPool;
			this.SourceParameter = sourceParameter;
		}

		/// <summary>
		/// Copies without the argument checks: a null original leaves every property null, and
		/// otherwise the copy gets a new offset list, a new OutputSignalPool and a new Parameter,
		/// while Comment is the same string.
		/// </summary>
		internal OutputSignalFlow(OutputSignalFlow original)
		{
			if (original == null)
				return;

			if (original.DestinationBitOffsets != null)
			{
				this.DestinationBitOffsets = new List<int>();
				foreach (var item in original.DestinationBitOffsets)
				{
					this.DestinationBitOffsets.Add(item);
				}
			}

			if (original.SignalPool != null)
				this.SignalPool = new OutputSignalPool(original.SignalPool);
			if (original.SourceParameter != null)
				this.SourceParameter = new Parameter(original.SourceParameter.Index, original.SourceParameter.SubIndex);
			this.Comment = original.Comment;
		}

		public List<int> DestinationBitOffsets
		{
			get;
		}

		public OutputSignalPool SignalPool
		{
			get;
		}

		public Parameter SourceParameter
		{
			get;
		}

		/// <summary>
		/// Optional text written as an XML comment inside the SignalFlow element; Read never sets
		/// it.
		/// </summary>
		internal string Comment
		{
			get;set;
		}

		/// <summary>
		/// Returns null rather than throwing when there is no Destination child, when any BitOffset
		/// is empty or not an invariant-culture integer, or when neither a SignalPool nor a
		/// SourceParameter child yields an object. If both are present, the constructor throws
		/// ArgumentException, which is not caught here.
		/// </summary>
		public static OutputSignalFlow Read(XmlElement xmlSignalFlow)
		{
			if (xmlSignalFlow == null)
				throw new ArgumentNullException(nameof(xmlSignalFlow));

			XmlNodeList xmlNodeList = xmlSignalFlow.SelectNodes(ConstDestination);
			if (xmlNodeList == null || xmlNodeList.Count == 0)
				return null;     // At least one node required

			List<int> detinations = new List<int>();
			foreach (var item in xmlNodeList)
			{
				if (item is XmlElement xmlElement)
				{
					string bitOffsetString = xmlElement.GetAttribute("BitOffset");
					// A single bad BitOffset rejects the whole flow; offsets 0 and x return null,
					// not a flow with offset 0.
					if (string.IsNullOrEmpty(bitOffsetString) || !int.TryParse(bitOffsetString, NumberStyles.Integer, CultureInfo.InvariantCulture, out int destinationBitOffset))
					{
						return null;
					}
					detinations.Add(destinationBitOffset);
				}
			}

			if (0 == detinations.Count)
				return null;     // At least one node required

			OutputSignalPool outputSignalPool = null;
			if (xmlSignalFlow.SelectSingleNode(InputSignalPool.ConstSignalPool) is XmlElement xmlSignalPool)
				outputSignalPool = OutputSignalPool.Read(xmlSignalPool);

			Parameter sourceParameter = null;
			if (xmlSignalFlow.SelectSingleNode(OutputSignalFlow.ConstSourceParameter) is XmlElement xmlSourceParameter)
				sourceParameter = Parameter.Read(xmlSourceParameter);

			if (outputSignalPool == null && sourceParameter == null)
				return null;     // Only one of the two nodes is allowed, but not that none of both

			return new OutputSignalFlow(detinations, outputSignalPool, sourceParameter);
		}

		/// <summary>
		/// Returns the first problem as text, or null. With a non-empty description list, a binary
		/// pool needs every signal to be Binary, while an analog pool or a source parameter needs
		/// every signal to be UInteger or Integer. For a pool the type check runs before the pool's
		/// own Validate; for a source parameter it runs after the parameter's Validate.
		/// </summary>
		public string Validate(IList<PdiSignalDescription> pdiSignalDescriptionList)
		{
			if (this.SignalPool == null && this.SourceParameter == null)
				return this.GetType().Name + ": Neither SignalPool nor SourceParameter exists";

			if (this.SignalPool != null && this.SourceParameter != null)
				return this.GetType().Name + ": SignalPool as well as SourceParameter exists";

			if (pdiSignalDescriptionList != null && 0 < pdiSignalDescriptionList.Count)
			{
				if (this.SignalPool != null)
				{
					if (this.SignalPool.Type == SignalPoolType.Binary)
					{
						foreach (var item in pdiSignalDescriptionList)
						{
							if (item.DataType != PdiSignalDescription.SignalDataType.Binary)
								return string.Format("BitOffset {0}: Output signal with data type {1} is not accepted in combination with binary signal pool", item.BitOffset, item.DataType);
						}
					}
					else if (this.SignalPool.Type == SignalPoolType.Analog)
					{
						foreach (var item in pdiSignalDescriptionList)
						{
							if (item.DataType != PdiSignalDescription.SignalDataType.UInteger && item.DataType != PdiSignalDescription.SignalDataType.Integer)
								return string.Format("BitOffset {0}: Output signal with data type {1} is not accepted in combination with analog signal pool", item.BitOffset, item.DataType);
						}
					}
					var errorText = this.SignalPool.Validate();
					if (errorText != null)
						return this.GetType().Name + ": " + errorText;
					// Returning here keeps the pool from being validated a second time below.
					return null;
				}
				else if (this.SourceParameter != null)
				{
					var errorText = this.SourceParameter.Validate();
					if (errorText != null)
						return this.GetType().Name + ": SourceParameter: " + errorText;

					foreach (var item in pdiSignalDescriptionList)
					{
						if (item.DataType != PdiSignalDescription.SignalDataType.UInteger && item.DataType != PdiSignalDescription.SignalDataType.Integer)
							return string.Format("BitOffset {0}: Output signal with data type {1} is not accepted for mapping from parameters", item.BitOffset, item.DataType);
					}
					return null;
				}
			}

			// SignalPool.Validate is reached here when the description list is null or empty.
			if (this.SignalPool != null)
			{
				var errorText = this.SignalPool.Validate();
				if (errorText != null)
					return this.GetType().Name + ": " + errorText;
			}

			return null;
		}

		/// <summary>
		/// Writes the comment first, then the pool or source parameter, then one Destination
		/// element per offset. Read finds children by name, so it does not depend on this order.
		/// Example: offsets 0 and 8 give two Destination elements with BitOffset 0 and 8.
		/// </summary>
		internal static void Write(OutputSignalFlow outputSignalFlow, XmlDocument cfgXmlDocument, XmlElement parentElement)
		{
			XmlElement eleSignalFlow = cfgXmlDocument.CreateElement("SignalFlow");
			parentElement.AppendChild(eleSignalFlow);

			if (!string.IsNullOrEmpty(outputSignalFlow.Comment))
			{
				var comment = cfgXmlDocument.CreateComment(outputSignalFlow.Comment);
				eleSignalFlow.AppendChild(comment);
			}

			if (outputSignalFlow.SignalPool != null)
				OutputSignalPool.Write(outputSignalFlow.SignalPool, cfgXmlDocument, eleSignalFlow);

			if (outputSignalFlow.SourceParameter != null)
				Parameter.Write(ConstSourceParameter, outputSignalFlow.SourceParameter, cfgXmlDocument, eleSignalFlow);

			if (outputSignalFlow.DestinationBitOffsets != null)
			{
				foreach (int destinationBitOffset in outputSignalFlow.DestinationBitOffsets)
				{
					var eleDestination = cfgXmlDocument.CreateElement(ConstDestination);
					eleSignalFlow.AppendChild(eleDestination);

					XmlAttribute attBitOffset = cfgXmlDocument.CreateAttribute("BitOffset");
					attBitOffset.Value = destinationBitOffset.ToString(CultureInfo.InvariantCulture);
					eleDestination.Attributes.Append(attBitOffset);
				}
			}
		}

		/// <summary>
		/// A parameter-fed flow has nothing to refresh; otherwise the call goes to the pool.
		/// </summary>
		public void ReInitializeGenericData()
		{
			if (this.SignalPool == null)
				return;
			this.SignalPool.ReInitializeGenericData();
		}

		/// <summary>
		/// Example: offsets 16 and 24 with an analog pool give OutputSignalFlow:
		/// FirstDestinationBitOffset = 16, Analog signal, showing only the first offset.
		/// </summary>
		public override string ToString()
		{
			string offsetText = "FirstDestinationBitOffset = ";
			if (this.DestinationBitOffsets != null && 0 < this.DestinationBitOffsets.Count)
				offsetText += this.DestinationBitOffsets[0].ToString();

			if (this.SignalPool != null)
				return string.Format("{0}: {1}, {2} signal", this.GetType().Name, offsetText, this.SignalPool.Type);
			else if (this.SourceParameter != null)
				return string.Format("{0}: {1}, source parameter {2}", this.GetType().Name, offsetText, this.SourceParameter);
			else
				return this.GetType().Name + ": " + offsetText;
		}
	}
}
