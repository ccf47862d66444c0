using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Model;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Strategies;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;

namespace Lanrovel.Engineering.StrategyLibrary.Logbook
{
	#region Logbook item Parameters

	/// <summary>
	/// Describes an item of a logbook.
	/// </summary>
	internal class LogbookItemParameters : ILogbookItem, IComparable
	{
		#region Construction and destruction

		/// <summary>
		/// Initializes a new instance of the <see cref="LogbookItemParameters" /> class.
		/// </summary>
		/// <param name="subCode">The subCode.</param>
		public LogbookItemParameters(int subCode)
		{
			SubCode = subCode;
		}

		#endregion
		#region Properties

		/// <summary>
		/// Gets the text.
		/// </summary>
		/// <value>The text.</value>
		public string Text { get; internal set; }

		/// <summary>
		/// Gets the error code.
		/// </summary>
		/// <value>The error code.</value>
		/// <remarks>A logbook item of a specific type is not able to support error codes. In such cases, the returned value is null.</remarks>
		public uint? ErrorCode
		{
			get
			{
				return null;
			}
		}
		/// <summary>
		/// Gets the values.
		/// </summary>
		/// <value>The values.</value>
		public ReadOnlyCollection<string> Values
		{
			// The column order is Text, PowerOnTime, Quantity, matching the columns defined in
			// LogbookParameters.
			get
			{
				List<string> values = new List<string>();
				values.Add(Text);
				values.Add(PowerOnTime);
				values.Add(Quantity.ToString(CultureSettings.RegionalSettings));
				return new ReadOnlyCollection<string>(values);
			}
		}

		/// <summary>
		/// Gets the value.
		/// </summary>
		/// <param name="columnName">Name of the column.</param>
		/// <returns>The column value.</returns>
		public string GetValue(string columnName)
		{
			// Keys must match the LogbookColumn names in LogbookParameters; an unknown name
			// returns null.
			switch (columnName)
			{
				case "Text":
					return Text;

				case "PowerOnTime":
					return PowerOnTime;

				case "Quantity":
					return Quantity.ToString(CultureSettings.RegionalSettings);
			}
			return null;
		}
		#endregion

		#region Implementation of the virtual functions

		/// <summary>
		/// Converts a logbook item to a string.
		/// </summary>
		/// <returns>A string representation of the logbook item.</returns>
		public override string ToString()
		{
			// The separator is fixed, but Quantity uses the regional settings, so the text depends
			// on the user's locale.
			return string.Format(CultureInfo.InvariantCulture, "{0};{1};{2}", Text, PowerOnTime, Quantity.ToString(CultureSettings.RegionalSettings));
		}

		/// <summary>
		/// Compares the current instance with another object of the same type.
		/// </summary>
		/// <param name="value">An object to compare with this instance.</param>
		/// <returns>A value that indicates the relative order of the objects being compared. The return value has these meanings: Value Meaning Less than zero This instance precedes value in the sort order. - Zero This instance occurs in the same position in the sort order as value. Greater than zero This instance follows value. null and Nothing in Visual Basic when placed before a non-null object is still less than the non-null object.  
		/// </returns>
		public int CompareTo(object value)
		{
			// Objects that are not LogbookItemParameters, including null, sort before this item.
			LogbookItemParameters r = value as LogbookItemParameters;
			if (r == null)
			{
				return 1;
			}
			return SubCode.CompareTo(r.SubCode);
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets the PowerOnTime.
		/// </summary>
		/// <value>The power on time.</value>
		public string PowerOnTime { get; internal set; }

		/// <summary>
		/// Gets the quantity.
		/// </summary>
		/// <value>The quantity.</value>
		public uint Quantity { get; internal set; }
		private int SubCode { get; set; }
		#endregion
	}
	#endregion Logbook item Parameters

	#region Logbook Parameters
	/// <summary>
	/// Logbook made of the eight parameter-based entries, with three columns.
	/// </summary>
	internal class LogbookParameters : LogbookBase
	{
		#region Properties
		/// <summary>
		/// Gets the columns.
		/// </summary>
		/// <value>The columns.</value>
		public override ReadOnlyCollection<LogbookColumn> Columns
		{
			get
			{
				// Built once per instance; each call returns a new read-only wrapper over the same
				// list.
				if (columns == null)
				{
					columns = new List<LogbookColumn>();
					columns.Add(new LogbookColumn("Text", Resources.LogbookColumnErrorDescription));
					columns.Add(new LogbookColumn("PowerOnTime", Resources.LogbookColumnPoweronTimeMeter));
					columns.Add(new LogbookColumn("Quantity", Resources.LogbookColumnQuantity));
				}
				return new ReadOnlyCollection<LogbookColumn>(columns);
			}
		}
		#endregion
		#region Attributes

		List<LogbookColumn> columns;
		#endregion
	}

	#endregion Logbook Parameters

	[StrategyComponent]
	public class LogbookReaderParameters : ILogbookStrategy
	{
		/// <summary>
		/// Gets or sets the parameter model.
		/// </summary>
		/// <value>The parameter model.</value>
		[Dependency]
		public IParameterModel ParameterModel { get; set; }

		[Dependency]
		public IParameterCommunication ParameterCommunication { get; set; }

		/// <summary>
		/// Gets or sets the device.
		/// </summary>
		/// <value>The device.</value>
		public IDevice Device { get; set; }

		/// <summary>
		/// Number of entries read, one per subcode from 1 to 8.
		/// </summary>
		private const int NumberOfSubcodes = 8;

		/// <summary>
		/// Set by Abort to stop the current read; cleared when a new Read starts.
		/// </summary>
		private bool abortPending;

		#region ILogbookStrategy Members

		/// <summary>
		/// Reads codes 168, 169 and 170 for each subcode and returns the entries read so far; an
		/// abort returns a partial logbook.
		/// </summary>
		public ILogbook Read(ILogbookReaderObserver subscriber)
		{
			abortPending = false;
			LogbookParameters result = new LogbookParameters();

			for (int subcode = 1; subcode <= NumberOfSubcodes; subcode++)
			{
				if (abortPending)
				{
					break;
				}
				// A missing text becomes an empty string so the item always has a non-null Text
				// and PowerOnTime.
				string errorText = ParameterModel.GetParameterValueText(Device, new CodeId(168, subcode)) ?? string.Empty;
				string powerOnTime = ParameterModel.GetParameterValueText(Device, new CodeId(169, subcode)) ?? string.Empty;
				// A failed quantity read leaves 0, which cannot be told apart from a real count of
				// zero.
				uint quantity = 0;
				var quantityResult = ParameterCommunication.ReadUInt(Device, new CodeId(170, subcode));
				if (!quantityResult.HasError)
				{
					quantity = quantityResult.ResultObject;
				}

				LogbookItemParameters item = new LogbookItemParameters(subcode)
				{
					Text = errorText,
					PowerOnTime = powerOnTime,
					Quantity = quantity
				};

				result.AddItem(item);
				subscriber.OnItemRead(item);
				// Reported after each item, so subcode 4 of 8 means half the entries are done.
				subscriber.OnProgressChanged(NumberOfSubcodes, subcode);
			}

			return result;
		}

		public ReadOnlyCollection<LogbookColumn> LogbookColumns
		{
			get
			{
				// A new logbook is built each time only to supply the column definitions.
				return new LogbookParameters().Columns;
			}
		}

		public void Abort()
		{
			abortPending = true;
		}

		public ILogbookItem ConvertToLogbookItem(object data)
		{
			throw new NotSupportedException();
		}

		public bool CanDeleteLogbook
		{
			get
			{
				return false;
			}
		}

		public IResult<bool> DeleteLogbook()
		{
			return new Result<bool>(false);
		}		
		#endregion
	}}
