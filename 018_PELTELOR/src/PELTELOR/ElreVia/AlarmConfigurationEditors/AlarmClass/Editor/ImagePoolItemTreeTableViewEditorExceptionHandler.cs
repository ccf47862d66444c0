using System;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Editor
{
	/// <summary>
	/// Handles an exception thrown while an image pool item edit was accepted (written from its caller,
	/// <see cref="ImagePoolItemTreeTableViewEditor"/>, which hands on the exception alone).
	/// </summary>
	internal delegate void ImagePoolItemTreeTableViewEditorExceptionHandler(Exception exception);
}
