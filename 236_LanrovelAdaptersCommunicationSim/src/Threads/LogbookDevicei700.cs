/*
 * LogbookDevicei700 simulates a device logbook held in subindices of index 0x10F3, including reads
 * that are delayed or fail. Initialize registers one LogbookReadHandler per subindex 1 to 37 and
 * applies Failure elements to them. Each Execute tick builds a binary entry from logMessages,
 * stores it in the next ring slot from 6 to 37, and writes that slot number to subindex 2 and a
 * running count to subindex 0. This repeats until numberOfMessages entries have been produced.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using Lanrovel.Adapters.Communication.Simulation;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using System.Globalization;

namespace Lanrovel.Adapters.Communication.Simulation.Threads
{
	/// <summary>
	/// Simulated Device Thread for generating faults in logbook readings or writings
	/// </summary>
	public class LogbookDevicei700 : DeviceThread
	{
		/// <summary>
		/// Class to implement logbook read simulation
		/// </summary>
		class LogbookReadHandler : ReadHandler
		{
			public LogbookReadHandler(ParameterId readingParameterId)
			{
				this.ReadingParameterId = readingParameterId;
			}

			private ParameterId ReadingParameterId { get; set; }

			public Int32 SuccessfulReadings { private get; set; }
			public Int32 FailedReadings { private get; set; }
			public object Value { private get; set; }
			public Int32 ReadDelay { private get; set; }
			public Boolean Initialized { private get; set; }

			/// <summary>
			/// Counts reads that got past the Initialized check; it drives the failure window and
			/// is never reset.
			/// </summary>
			Int32 readings;

			public override object HandleRead(SimulatedDevice device, ParameterId parameterId, object storedValue)
			{
				// Answers only for its own subindex and returns null for any other parameter.
				if (parameterId != ReadingParameterId)
				{
					return null;
				}
				// The sleep comes before the checks, so uninitialized and failing reads also take
				// ReadDelay milliseconds.
				System.Threading.Thread.Sleep(ReadDelay);

				if (!this.Initialized)
				{
					throw new Exception("Index not initialized");
				}

				readings++;
				// With SuccessfulReadings 2 and FailedReadings 3, reads 1 and 2 succeed, reads 3
				// to 5 throw, and read 6 onward succeed again; both zero means no failures.
				if ((readings > SuccessfulReadings) && (readings <= (SuccessfulReadings + FailedReadings)))
				{
					throw new Exception("Simulated connection failure");
				}
				// A Value set by Execute takes precedence over the device's stored value.
				if (Value != null)
				{
					return Value;
				}
				return storedValue;
			}
		}

		#region Initialize Device with Parameters
		/// <summary>
		/// Constructor 
		/// </summary>
		public LogbookDevicei700(SimulatedDevice device)
			: base(device)
		{

		}

		/// <summary>
		/// Constructor 
		/// </summary>
		public LogbookDevicei700(SimulatedDevice device, Int32 interval)
			: base(device, interval)
		{
		}

		/// <summary>
		/// Creates a byte array for an array of characters by using ASCII Encoding. 
		/// </summary>
		private static Byte[] ConvertStringToAsciiByteArray(String value)
		{
			System.Text.ASCIIEncoding enc = new System.Text.ASCIIEncoding();
			return enc.GetBytes(value);
		}
		#endregion

		#region Handling of logbook messages
		/// <summary>
		/// Number of ticks that produced an entry; it selects the ring slot, the logMessages entry
		/// and the count written to subindex 0.
		/// </summary>
		private UInt16 counter;
		private const string AxisA = "Axis A";
		private readonly DateTime startTime = DateTime.Now;
		/// <summary>
		/// CreateLogbookEntry cycles through these nine entries by counter modulo the count; the
		/// constructor without a source leaves MessageSource at Device.
		/// </summary>
		private readonly List<LogMessage> logMessages = new List<LogMessage> {
				new LogMessage( Convert.ToUInt16(0), MessageSources.Device, MessageTypes.Info, null),
				new LogMessage( Convert.ToUInt16(1), MessageTypes.Warning, new[] { new ParameterDescription(0, 2, new Byte[] { 1 })}),
				new LogMessage( Convert.ToUInt16(2), MessageSources.AxisA, MessageTypes.Error, new[] { new ParameterDescription(0, 2, new Byte[] { 1 })}),
				new LogMessage( Convert.ToUInt16(2), MessageSources.AxisB, MessageTypes.Error, new[] { new ParameterDescription(0, 4, BitConverter.GetBytes(2)), new ParameterDescription(0, 3, BitConverter.GetBytes((Int16)42))}),
				// 1x visible string parameter
				new LogMessage( Convert.ToUInt16(4), MessageSources.AxisB, MessageTypes.Error,
					new [] { new ParameterDescription(2, AxisA.Length, ConvertStringToAsciiByteArray(AxisA)) }), 
				new LogMessage( Convert.ToUInt16(5), MessageSources.AxisB, MessageTypes.Error,
					new [] { new ParameterDescription(2, AxisA.Length, ConvertStringToAsciiByteArray(AxisA)), new ParameterDescription(0, 3, BitConverter.GetBytes((Int16)42)) }), 
				new LogMessage( Convert.ToUInt16(4), MessageSources.AxisB, MessageTypes.Error, new[] { new ParameterDescription(4, 2, BitConverter.GetBytes((Int16)10))}),
				new LogMessage( Convert.ToUInt16(5), MessageSources.AxisB, MessageTypes.Error, new[] { new ParameterDescription(4, 2, BitConverter.GetBytes((Int16)10)), new ParameterDescription(0, 3, BitConverter.GetBytes((Int16)42))}),
				// over severe message, empty parameter list
				new LogMessage( Convert.ToUInt16(42), MessageSources.AxisB, MessageTypes.Error, null),
			};
		#endregion

		#region Simulation setup
		// external variables - can be transferred with handlers to device step  
		private readonly Dictionary<Int32, LogbookReadHandler> logbookReadHandlers = new Dictionary<Int32, LogbookReadHandler>();
		/// <summary>
		/// Milliseconds each logbook read sleeps; Initialize replaces it from ReadDelay before the
		/// handlers are created, which copy it.
		/// </summary>
		private Int32 readDelay = 200;
		private Int32 numberOfMessages = 32;
		#endregion

		#region Initialization and execution of simulation
		/// <summary>
		/// Basic intialization for Lanrovel Motion simulated device
		/// </summary>
		/// <param name="xmlElement"></param>
		public override void Initialize(XmlElement xmlElement)
		{
			base.Initialize(xmlElement);
			
			Int32 intValue;
			
			// An absent attribute gives an empty string, which fails TryParse and keeps the
			// default.
			if (Int32.TryParse(xmlElement.GetAttribute("ReadDelay"), out intValue)) { this.readDelay = intValue; }
			if (Int32.TryParse(xmlElement.GetAttribute("NumberOfMessages"), out intValue)) { this.numberOfMessages = intValue; }

			// Subindices 1 to 5 are readable at once; subindices 6 to 37 form the ring and throw
			// until Execute fills them.
			for (Int32 index = 1; index <= 37; index++)
			{
				LogbookReadHandler logbookReadHandler = new LogbookReadHandler(new IndexId(0x10F3, index)) {Initialized = (index < 6), ReadDelay = this.readDelay};
				Device.Register(logbookReadHandler);
				logbookReadHandlers.Add(index, logbookReadHandler);
			}

			// Splitting of the handlers' parameters and loading of handlers
			XmlNodeList failures = xmlElement.SelectNodes("Failure");
			if (failures != null)
			{
				foreach (XmlElement failure in failures)
				{
					// Parse value for logbook timestamp reading
					if (failure == null || !Int32.TryParse(failure.GetAttribute("Index"), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out Int32 indexTimestamp) || !Int32.TryParse(failure.GetAttribute("Subindex"), out Int32 subindexTimestamp))
					{
						// Skips Failure elements whose hex Index or decimal Subindex does not
						// parse.
						continue;
					}
					
					// A missing count parses to 0, so a Failure without FailedReadings causes no
					// failures.
					Int32.TryParse(failure.GetAttribute("SuccessfulReadings"), out Int32 successfulReadings);
					Int32.TryParse(failure.GetAttribute("FailedReadings"), out Int32 failedReadings);
					
					// Handlers are keyed by subindex alone, and subindices outside 1 to 37 are
					// ignored.
					if (logbookReadHandlers.ContainsKey(subindexTimestamp))
					{
						LogbookReadHandler logbookReadHandler = logbookReadHandlers[subindexTimestamp];
						logbookReadHandler.SuccessfulReadings = successfulReadings;
						logbookReadHandler.FailedReadings = failedReadings;
					}
				}
			}
		}

		/// <summary>
		/// Simulation Thread for simulating writes to parameters
		/// </summary>
		protected override void Execute()
		{
			// Once counter reaches numberOfMessages it no longer changes, so every later tick
			// returns here.
			if (counter >= numberOfMessages)
			{
				return;
			}

			ParameterId paramIndex = new IndexId(0x10f3, 2);

			// calculate the ringbuffer request value
			var requestNumber = (counter % 32) + 6;

			byte[] message = CreateLogbookEntry();
			// The slot is counter % 32 + 6, so counter 0 uses slot 6 and counter 33 uses slot 7;
			// that slot then returns this entry on every read.
			if (logbookReadHandlers.ContainsKey(requestNumber))
			{
				LogbookReadHandler logbookReadHandler = logbookReadHandlers[requestNumber];
				logbookReadHandler.Value = message;
				logbookReadHandler.Initialized = true;
			}

			// send the ringbuffer request value to device
			Device.SetParameterValue(paramIndex, Convert.ChangeType(requestNumber, typeof(UInt16), CultureInfo.InvariantCulture));

			ParameterId countIndex = new IndexId(0x10F3, 0);
			// The count stops at 37 once the ring wraps: counter 31 writes 37, and counter 32 and
			// later write nothing.
			if (counter < 32)
			{
				Device.SetParameterValue(countIndex, Convert.ChangeType(counter + 6, typeof(UInt16), CultureInfo.InvariantCulture));
			}

			counter++;
		}
		
		private Byte[] CreateLogbookEntry()
		{
			List<Byte> result = new List<byte>();
			
			Int32 index = counter % logMessages.Count;
			LogMessage logMessage = logMessages[index];

			// Shift binds looser than addition, so the upper 16 bits hold 0xE000 plus the source
			// and the lower 16 bits hold the number; AxisB with number 4 gives 0xE0020004, in
			// BitConverter's machine byte order.
			Byte[] logbookEntryCounter = BitConverter.GetBytes((UInt32)(((UInt32)0xE000 + Convert.ToInt32(logMessage.MessageSource) << 16) + logMessage.MessageNumber));
			result.AddRange(logbookEntryCounter);

			UInt16 messageType = Convert.ToUInt16(logMessage.MessageType);
			if (logMessage.Parameters != null)
			{
				// The parameter count goes into the high byte, so Error with two parameters gives
				// 0x0202.
				messageType += Convert.ToUInt16((logMessage.Parameters.Length << 8));
			}
			Byte[] messageTypeData = BitConverter.GetBytes(messageType);
			result.AddRange(messageTypeData);

			Byte[] mesageNumber = BitConverter.GetBytes(Convert.ToUInt16(logMessage.MessageNumber));
			result.AddRange(mesageNumber);

			// Milliseconds since startTime times 1,000,000, which is nanoseconds, written as 8
			// bytes.
			Byte[] time = BitConverter.GetBytes(Convert.ToUInt64((DateTime.Now - startTime).TotalMilliseconds * 1000000));
			result.AddRange(time);

			if (logMessage.Parameters != null)
			{
				foreach (ParameterDescription parameter in logMessage.Parameters)
				{
					// Mode goes in the top four bits and type below, so mode 2 with type 6 gives
					// 0x2006; the raw value bytes follow with no separate length.
					UInt16 type = Convert.ToUInt16(((Int32) parameter.Mode << 12) + parameter.Type);
					result.AddRange(BitConverter.GetBytes(type));
					result.AddRange(parameter.Value);
				}
			}

			return result.ToArray();
		}

		private enum MessageTypes
		{
			Info = 0,
			Warning = 1,
			Error = 2
		};

		private enum MessageSources
		{
			Device = 0,
			AxisA = 1,
			AxisB = 2
		};

		private class LogMessage
		{
			public LogMessage(UInt16 messageNumber, MessageSources messageSource, MessageTypes messageType, ParameterDescription[] parameters)
			{
				MessageNumber = messageNumber;
				MessageSource = messageSource;
				MessageType = messageType;
				Parameters = parameters;
			}

			public LogMessage(UInt16 messageNumber, MessageTypes messageType, ParameterDescription[] parameters)
			{
				MessageNumber = messageNumber;
				MessageType = messageType;
				Parameters = parameters;
			}

			public UInt16 MessageNumber { get; private set; }
			public MessageSources MessageSource { get; private set; }
			public MessageTypes MessageType { get; private set; }
			public ParameterDescription[] Parameters { get; private set;}
		}

		private class ParameterDescription
		{
			public ParameterDescription(UInt16 mode, Int32 type, Byte[] value)
			{
				this.Mode = mode;
				this.Type = type;
				this.Value = value;
			}

			public UInt16 Mode { get; private set; }
			public Int32 Type { get; private set; }
			public byte[] Value { get; private set; }
		}
		#endregion
	}
}
