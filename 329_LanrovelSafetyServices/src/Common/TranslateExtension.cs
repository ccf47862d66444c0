using System;
using System.Windows.Markup;

namespace Lanrovel.Safety.Common;

/// <summary>
/// XAML text by key: the shared resources hold the texts; a key without a text shows as itself.
/// The context names the screen that asks and does not change the lookup.
/// </summary>
public class TranslateExtension : MarkupExtension
{
	public string Key { get; set; }

	public string Context { get; set; }

	public override object ProvideValue( IServiceProvider serviceProvider )
	{
		return Properties.Resources.ResourceManager.GetString( Key ) ?? Key;
	}
}
