/*
 * Base class for static analysis rules, holding the id, parent id, name resource, PLCopen ids and
 * the active and warning flags. The constructor's active flag also becomes the default that Reset
 * restores. Option and XML persistence and editing do nothing here and report success or no
 * change, for subclasses to override.
 */
using System.Windows.Forms;
using System.Xml;

using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Engine;

namespace _3S.ElreVia.StaticAnalysisManager
{
	public class StaticAnalysisRule : IStaticAnalysisRule2
	{
		#region Member variables

		protected bool 		_bWarning;

		private RuleId				_Id = RuleId.Invalid;
		private RuleId				_ParentId = RuleId.Invalid;
		protected string[]			_arPLCopenIds = new string[] { };
		protected string			_stNameResource = string.Empty;
		protected bool				_bActive = true;
		/// <summary>
		/// The value Reset restores; set by the constructor and by the write-only DefaultActive
		/// property.
		/// </summary>
		private bool				_bDefaultActive = true;

		#endregion

		#region Constructor

		public StaticAnalysisRule(RuleId Id, RuleId ParentId, string stNameResource, bool bActive)
		{
			_Id = Id;
			_ParentId = ParentId;
			_stNameResource = stNameResource;
			_bActive = bActive;
			_bDefaultActive = bActive;
		}

		public StaticAnalysisRule(RuleId Id, RuleId ParentId, string stNameResource, bool bActive, string[] arPLCopenIds)
			: this(Id, ParentId, stNameResource, bActive)
		{
			_arPLCopenIds = arPLCopenIds;
		}

		#endregion

		#region IStaticAnalysisRule Members

		public uint Id
		{
			get { return (uint)_Id; }
		}

		public uint ParentId
		{
			get { return (uint)_ParentId; }
		}

		public string[] GetPLCopenIds()
		{
			return _arPLCopenIds;
		}

		public virtual string Name
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), _stNameResource); }
		}

		public bool Active
		{
			get { return _bActive; }
			set { _bActive = value; }
		}

		public bool Warning
		{
			get { return _bWarning; }
			set { _bWarning = value; }
		}

		public bool DefaultActive
		{
			set { _bDefaultActive = value; }
		}

		public virtual bool CanEdit
		{
			get { return false; }
		}

		public virtual bool Edit(System.Windows.Forms.UserControl parentControl)
		{
			return false;
		}

		public virtual void Reset()
		{
			_bActive = _bDefaultActive;
		}

		public virtual bool Load(IOptionKey key)
		{
			return true;
		}

		public virtual bool Store(IOptionKey key)
		{
			return true;
		}

		public virtual void WriteXml(XmlTextWriter xmlWriter)
		{
		}

		public virtual void ReadXml(XmlNode xmlNodeRule)
		{
		}

		public string GetErrorMessage(params object[] args)
		{
			// Prefers a resource named after the rule with an "_Error" suffix, falls back to the
			// plain name resource, and returns "???" when neither exists; for a name resource X it
			// tries X_Error, then X.
			string sFormat = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), _stNameResource + "_Error");
			if (sFormat == null)
				sFormat = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), _stNameResource);
			if (sFormat == null)
				return "???";
			return string.Format(sFormat, args);
		}

		#endregion
	}
}
