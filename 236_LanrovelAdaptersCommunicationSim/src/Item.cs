/*
 * Holds the last read value of one parameter for an item definition. It takes its connection and
 * parameter id from the definition and gets a fresh GUID string as Id. UpdateItemData replaces the
 * cached ItemData and reports whether it changed.
 */
using System;
using System.Globalization;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Adapters.Communication.Simulation
{
	internal class Item : IItem
	{
		private readonly ITracing tracing;

		public Item(ItemDefinition itemDefinition)
		{
			tracing = SystemManager.GetTracing(this);
			Connection = itemDefinition.Connection;
			ItemDefinition = itemDefinition;
			Id = Guid.NewGuid().ToString();
		}

		public string Id { get; private set; }

		public IConnection Connection { get; private set; }

		public ItemDefinition ItemDefinition { get; private set; }

		public ParameterId ParameterId => ItemDefinition.ParameterId;

		public object ItemData { get; set; }

		public bool UpdateItemData(IResult<IItem, object> readResult)
		{
			tracing.EnterMethod(readResult);
			// A failed read clears the cached value and always reports a change, even if the value
			// was already null.
			if (((IResult)readResult).HasError) {
				ItemData = null;
				tracing.LeaveMethod(true);
				return true;
			}
			// Values are compared with Equals, so a new boxed 5 over a cached boxed 5 counts as
			// unchanged. A null cached value always counts as changed, even when the new result is
			// null too.
			if (ItemData == null || !ItemData.Equals(readResult.ResultObject)) {
				ItemData = readResult.ResultObject;
				tracing.LeaveMethod(true);
				return true;
			}
			tracing.LeaveMethod(false);
			return false;
		}

		public override string ToString()
		{
			ParameterId parameterId = ParameterId;
			if (parameterId == null) {
				return "Item []";
			}
			return string.Format(CultureInfo.InvariantCulture, "Item [{0}]", parameterId);
		}
	}
}
