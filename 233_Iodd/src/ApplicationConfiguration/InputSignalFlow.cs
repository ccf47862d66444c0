/*
 * Links one process-data input signal, found by its source bit offset, to an input signal pool, a
 * destination parameter, or both. Read builds a flow from a SignalFlow element, and Write produces
 * the same layout: a Source child with BitOffset, then the pool, then the destination parameter.
 * Validate first checks that the signal's data type fits the target, then delegates to the pool
 * and then the parameter. The copy constructor and ReInitializeGenericData pass through to the
 * pool.
 */
using Iodd.Abstractions;
using System;
using System.Globalization;
using System.Xml;

namespace Iodd.ApplicationConfiguration
{
	/// <summary>
	/// Maps one process-data input signal, found by its source bit offset, to an input signal pool
	/// and/or a destination parameter. At least one of the two must be set.
	/// </summary>
	public class InputSignalFlow
	{
		public const string ConstSource = "Source";
		public const string ConstBitOffset = "BitOffset";

		public InputSignalFlow(int sourceBitOffset, InputSignalPool inputSignalPool, Parameter destinationParameter)
		{
			// The public constructor requires at least one target. Only the copy constructor can
			// produce a flow that has neither.
			if (inputSignalPool == null && destinationParameter == null)
				throw new ArgumentException("Both parameters inputSignalPool and destinationParameter are null");

			SourceBitOffset = sourceBitOffset;
			SignalPool = inputSignalPool;
			DestinationParameter = destinationParameter;
		}

		/// <summary>
		/// Deep copy; a null original gives an empty flow.
		/// </summary>
		internal InputSignalFlow(InputSignalFlow original)
		{
			// A null original leaves SourceBitOffset at 0 and both targets null, and Validate
			// later reports that state.
			if (original == null)
				return;

			SourceBitOffset = original.SourceBitOffset;
			if (original.SignalPool != null)
				SignalPool = new InputSignalPool(original.SignalPool);
			if (original.DestinationParameter != null)
				DestinationParameter = new Parameter(original.DestinationParameter.Index, original.DestinationParameter.SubIndex);
		}

		public int SourceBitOffset { get; set; }

		public InputSignalPool SignalPool { get; }

		public Parameter DestinationParameter { get; }

		/// <summary>
		/// Returns null when the Source element or its BitOffset is missing, or when neither a pool
		/// nor a destination parameter is present.
		/// </summary>
		public static InputSignalFlow Read(XmlElement xmlSignalFlow)
		{
			if (xmlSignalFlow == null)
				throw new ArgumentNullException(nameof(xmlSignalFlow));

			// A missing Source element, or a BitOffset that does not parse as an invariant-culture
			// integer, makes the flow unreadable, so Read returns null instead of throwing.
			if (!(xmlSignalFlow.SelectSingleNode(ConstSource) is XmlElement xmlSource)
				|| !int.TryParse(xmlSource.GetAttribute(ConstBitOffset), NumberStyles.Integer, CultureInfo.InvariantCulture, out int sourceBitOffset))
				return null;

			InputSignalPool inputSignalPool = null;
			if (xmlSignalFlow.SelectSingleNode(InputSignalPool.ConstSignalPool) is XmlElement xmlSignalPool)
				inputSignalPool = InputSignalPool.Read(xmlSignalPool);

			Parameter destinationParameter = null;
			if (xmlSignalFlow.SelectSingleNode(InputSignalPool.ConstDestinationParameter) is XmlElement xmlDestinationParameter)
				destinationParameter = Parameter.Read(xmlDestinationParameter);

			// Returning null here keeps Read from reaching the constructor, which would throw for
			// a flow with no target.
			if (inputSignalPool == null && destinationParameter == null)
				return null;

			return new InputSignalFlow(sourceBitOffset, inputSignalPool, destinationParameter);
		}

		/// <summary>
		/// A binary pool takes only Binary signals; an analog pool or a destination parameter takes
		/// only UInteger or Integer signals. A null description checks the flow alone.
		/// </summary>
		public string Validate(PdiSignalDescription pdiSignalDescription)
		{
			if (SignalPool == null && DestinationParameter == null)
				return GetType().Name + ": Neither SignalPool nor DestinationParameter exists";

			if (pdiSignalDescription != null)
			{
				// The analog-pool rule and the parameter-mapping rule share this numeric test.
				bool numeric = pdiSignalDescription.DataType == PdiSignalDescription.SignalDataType.UInteger || pdiSignalDescription.DataType == PdiSignalDescription.SignalDataType.Integer;
				if (SignalPool?.Type == SignalPoolType.Binary && pdiSignalDescription.DataType != PdiSignalDescription.SignalDataType.Binary)
					return string.Format("BitOffset {0}: Input signal with data type {1} is not accepted in combination with binary signal pool", SourceBitOffset, pdiSignalDescription.DataType);
				if (SignalPool?.Type == SignalPoolType.Analog && !numeric)
					return string.Format("BitOffset {0}: Input signal with data type {1} is not accepted in combination with analog signal pool", SourceBitOffset, pdiSignalDescription.DataType);
				// This rule is reached with a null pool only when a DestinationParameter exists. A
				// flow that has both a pool and a parameter is checked by the pool's rules alone.
				if (SignalPool == null && !numeric)
					return string.Format("BitOffset {0}: Input signal with data type {1} is not accepted for mapping to parameters", SourceBitOffset, pdiSignalDescription.DataType);
			}

			// The data-type checks come first. After them, the pool's own error is returned before
			// the parameter's.
			string errorText = SignalPool?.Validate();
			if (errorText != null)
				return GetType().Name + ": " + errorText;

			errorText = DestinationParameter?.Validate();
			if (errorText != null)
				return GetType().Name + ": DestinationParameter: " + errorText;

			return null;
		}

		/// <summary>
		/// Writes the layout Read expects: Source with BitOffset in the invariant culture, then the
		/// pool, then the parameter under the element name taken from
		/// InputSignalPool.ConstDestinationParameter.
		/// </summary>
		internal static void Write(InputSignalFlow inputSignalFlow, XmlDocument cfgXmlDocument, XmlElement parentElement)
		{
			XmlElement eleSignalFlow = cfgXmlDocument.CreateElement("SignalFlow");
			parentElement.AppendChild(eleSignalFlow);

			XmlElement eleSource = cfgXmlDocument.CreateElement(ConstSource);
			eleSource.SetAttribute(ConstBitOffset, inputSignalFlow.SourceBitOffset.ToString(CultureInfo.InvariantCulture));
			eleSignalFlow.AppendChild(eleSource);

			if (inputSignalFlow.SignalPool != null)
				InputSignalPool.Write(inputSignalFlow.SignalPool, cfgXmlDocument, eleSignalFlow);

			if (inputSignalFlow.DestinationParameter != null)
				Parameter.Write(InputSignalPool.ConstDestinationParameter, inputSignalFlow.DestinationParameter, cfgXmlDocument, eleSignalFlow);
		}

		public void ReInitializeGenericData()
		{
			SignalPool?.ReInitializeGenericData();
		}

		public override string ToString()
		{
			return string.Format("{0}: SourceBitOffset = {1}", GetType().Name, SourceBitOffset);
		}
	}
}
