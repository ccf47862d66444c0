/*
 * Reads alarm-table settings from the members of the visual element passed to Initialize, falling
 * back to a fixed default when a member is missing, null or of another type. The public getters
 * each map one setting name onto a typed reader, so Initialize must run before any of them.
 * Application lookups are passed on to the environment's object manager and configuration
 * evaluator.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem.AlarmTable
{
	[TypeGuid("{7BCD4C55-FDB9-4143-8DC7-7E77FF1F8352}")]
	public sealed class AlarmTableComplexElementDelegate : IAlarmTableComplexElementDelegate3
	{
      /// <summary>
      /// Used as the default for the alarm classes and also returned by GetAllValue, so callers can
      /// compare a class list against it.
      /// </summary>
      private const string ALL_VALUE = "__All";

		IVisualElem m_iVisuElem;

		/// <summary>
		/// Only a boxed byte is accepted; a member holding an int or another numeric type yields
		/// the default instead of being converted.
		/// </summary>
		private byte GetVisualElemMemberUSIntValue(string stMember, byte byDefaultValue)
		{
			byte byValue = byDefaultValue;
			IVisualElemMember oMember = m_iVisuElem.GetVisualElemMember(stMember);
			if (oMember != null && oMember.Value != null && oMember.Value is byte)
			{
				byValue = (byte)oMember.Value;
			}
			return byValue;
		}

		/// <summary>
		/// Unlike the other readers, any non-null value goes through Convert.ToInt16, so an int 40
		/// becomes 40, while a value outside the short range throws OverflowException instead of
		/// falling back.
		/// </summary>
		private short GetVisualElemMemberIntValue(string stMember, short sDefaultValue)
		{
			short sValue = sDefaultValue;
			IVisualElemMember oMember = m_iVisuElem.GetVisualElemMember(stMember);
			if (oMember != null && oMember.Value != null )
			{
				sValue = Convert.ToInt16(oMember.Value);
			}
			return sValue;
		}

      private bool GetVisualElemMemberBoolValue(string stMember, bool bDefaultValue)
      {
         bool bValue = bDefaultValue;
         IVisualElemMember oMember = m_iVisuElem.GetVisualElemMember(stMember);
         if (oMember != null && oMember.Value != null && oMember.Value is bool)
         {
            bValue = (bool)oMember.Value;
         }
         return bValue;
      }

		private string GetVisualElemMemberSTRINGValue(string stMember, string stDefaultValue)
		{
			string stValue = stDefaultValue;
			IVisualElemMember oMember = m_iVisuElem.GetVisualElemMember(stMember);
			if (oMember != null && oMember.Value != null && oMember.Value is string)
			{
				stValue = (string)oMember.Value;
			}
			return stValue;
		}

		#region IAlarmTableComplexElementDelegate Members

		public void Initialize(IVisualElem visualElem)
		{
			m_iVisuElem = visualElem;
		}

		public byte GetPriorityFrom()
		{
			return GetVisualElemMemberUSIntValue("AlarmConfiguration.PriorityFrom",0);
		}

		public byte GetPriorityTo()
		{
			return GetVisualElemMemberUSIntValue("AlarmConfiguration.PriorityTo", 255);
		}

		public string GetAlarmGroups()
		{
			// Alarm groups default to null, while classes default to ALL_VALUE and the filter
			// criterion to an empty string.
			return GetVisualElemMemberSTRINGValue("AlarmConfiguration.AlarmGroups", null);
		}

		public string GetAlarmClasses()
		{
			return GetVisualElemMemberSTRINGValue("AlarmConfiguration.AlarmClasses", ALL_VALUE);
		}

		public string GetFilterCriterion()
		{
			return GetVisualElemMemberSTRINGValue("GeneralTableConfiguration.FilterCriterion", string.Empty);
		}

		public IMetaObjectStub GetApplication(Guid gdApplication, int iProjectHandle)
		{
			return APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, gdApplication);
		}

		public string GetAllValue()
		{
			return ALL_VALUE;
		}

		/// <summary>
		/// Example: height 100 and row height 30 give Ceiling(100 / 30.0) = 4, so a partly visible
		/// last row counts; with a column header shown the result is 3. A row height of zero or
		/// less returns 0.
		/// </summary>
		public int GetMaximumNumberOfVisibleRows()
		{
			int iMaxRows = 0;
			int iRowHeight = GetVisualElemMemberIntValue("GeneralTableConfiguration.RowHeight",0);
			if (0 < iRowHeight)
			{
				 // The float divisor keeps the quotient fractional so Ceiling can round up;
				 // integer division would truncate first.
				 float fRow = iRowHeight;
				 iMaxRows = (int)Math.Ceiling(GetVisualElemMemberIntValue("m_StaticPosition.iHeight",0) / fRow);
				 if(GetVisualElemMemberBoolValue("GeneralTableConfiguration.ShowColumnHeader", false)==true)
					iMaxRows--;
			}
			return iMaxRows;
		}

		public string GetAlarmConfigurationContainingApplication()
		{
         return APEnvironment.ApplicationConfigurationEvaluator.GetDataContainingApplication(m_iVisuElem);
		}

		public IMetaObjectStub GetAlarmConfigurationContainingApplication(IMetaObject moVisu)
		{
			return APEnvironment.ApplicationConfigurationEvaluator.GetDataContainingApplication(moVisu, m_iVisuElem);
		}

		#endregion
	}
}
