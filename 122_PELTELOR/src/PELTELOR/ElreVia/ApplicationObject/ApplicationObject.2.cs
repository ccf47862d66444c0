using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ApplicationObject
{
	/// <summary>
	/// object with transient property
	/// </summary>
	[TypeGuid("{6C18428F-9489-4435-BFC1-E25CB7497787}"), StorageVersion("3.3.0.0")]
	public class HiddenAndTransientApplicationObject : ApplicationObject, PELTELOR.ElreVia.Core.Objects.ITransientObject, PELTELOR.ElreVia.Core.Objects.IHiddenObject
	{
		/// <summary>
		/// default constructor
		/// </summary>
        public HiddenAndTransientApplicationObject() : base() { }
	}


	/// <summary>
	/// object with hidden property
	/// </summary>
	[TypeGuid("{B6BB8495-F8DE-43C6-B51E-F5AE5811EAE0}"),StorageVersion("3.5.0.0")]
	public class HiddenApplicationObject : ApplicationObject, PELTELOR.ElreVia.Core.Objects.IHiddenObject
	{
		/// <summary>
		/// default constructor
		/// </summary>
		public HiddenApplicationObject() : base() { }
	}

}
