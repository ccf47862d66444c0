/*
 * Holds the bounds, and through ValueTemplate the base type name, that GenericValueFactory copies
 * into a new SubrangeValue. SubrangeValue treats both bounds as inclusive. The setters store
 * values as given.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using Guid=System.Guid;

namespace PELTELOR.ElreVia.CommonUtility.GenericValue
{
	/// <summary>
	/// Template for a subrange value.
	/// </summary>
	#region AttributesOfClass
	//---------------------------------------------------------------------------
	[PELTELOR.ElreVia.Core.Components.TypeGuidAttribute("{A2DFF4B8-4F31-447b-9D12-1BA1A80D2108}")]
	[PELTELOR.ElreVia.Core.Components.StorageVersion("3.3.0.0")]
	#endregion
	public class SubrangeValueTemplate : ValueTemplate, ISubrangeValueTemplate
	{
		#region Attributes
		protected long _lLower;
		protected long _lUpper;
		#endregion
		#region Construction/destruction
		//================================================================================
		public SubrangeValueTemplate() { }
		#endregion
		#region ISubrangeValueTemplate
		//================================================================================
		public long LowerBound
		{
			get { return _lLower; }
			// A SubrangeValue created earlier keeps its own copy of the bounds and is not affected
			// by this.
			set
			{ _lLower = value; }
		}
		//================================================================================
		public long UpperBound
		{
			get { return _lUpper; }
			set
			{ _lUpper = value; }
		}
		#endregion

	} // end of SubrangeValueTemplate


} // end of CommonUtility
