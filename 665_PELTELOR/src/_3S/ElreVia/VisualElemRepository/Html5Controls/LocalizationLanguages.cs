/*
 * Reports the effective culture's full name and its two-letter ISO language name. The first read
 * of either property loads both values and subscribes to the culture change event, so later
 * changes refresh both.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualToolsUtilities.Interfaces;
using System;
namespace PELTELOR.ElreVia.VisualElemRepository.Html5Controls
{
	public class LocalizationLanguages : ILocalizationLanguages
	{
		public string SpecificLanguage
		{
			get
			{
				this.Initialize();
				return this.s_stSpecificLanguage;
			}
		}

		public string NeutralLanguage
		{
			get
			{
				this.Initialize();
				return this.s_stNeutralLanguage;
			}
		}

		/// <summary>
		/// s_attached makes this run once per instance. Each instance adds its own handler to the
		/// singleton, and that handler keeps the instance referenced.
		/// </summary>
		private void Initialize()
		{
			if (this.s_attached)
			{
				return;
			}
			this.AssignLanguageNames();
			ComponentManager.Singleton.EffectiveCultureChanged += this.EffectiveCultureChanged;
			this.s_attached = true;
		}

		private void AssignLanguageNames()
		{
			this.s_stSpecificLanguage = ComponentManager.Singleton.EffectiveCulture.Name;
			this.s_stNeutralLanguage = ComponentManager.Singleton.EffectiveCulture.TwoLetterISOLanguageName;
		}

		private void EffectiveCultureChanged(object sender, System.EventArgs e)
		{
			this.AssignLanguageNames();
		}

		private string s_stSpecificLanguage = string.Empty;

		private string s_stNeutralLanguage = string.Empty;

		private bool s_attached;
	}
}
