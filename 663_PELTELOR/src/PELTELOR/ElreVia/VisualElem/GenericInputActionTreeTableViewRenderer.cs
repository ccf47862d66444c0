using System;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElem.RendererEditor;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Renders an input action row of the element's input configuration: the name of the action's kind (its
	/// factory's name), as text. One shared renderer (GenericRenderer) serves every row. Written from its callers
	/// (the input action's renderer factory and the input event rows, which name its guid).
	/// </summary>
	[TypeGuid("{C0F1D2A4-5B8E-4C7A-9E31-6A2D4F8B7E15}")]
	public class GenericInputActionTreeTableViewRenderer : TextBoxPropertyViewRenderer
	{
		private static readonly GenericInputActionTreeTableViewRenderer s_renderer = new GenericInputActionTreeTableViewRenderer();

		/// <summary>The renderer every input action row shares.</summary>
		public static IPropertyViewRenderer GenericRenderer
		{
			get { return s_renderer; }
		}

		/// <summary>The <see cref="System.Guid"/> of this renderer (its TypeGuid).</summary>
		public static Guid Guid
		{
			get { return ((TypeGuidAttribute)typeof(GenericInputActionTreeTableViewRenderer).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; }
		}

		public override string GetStringRepresentation(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
		{
			IInputActionData data = nodeDescription.Value as IInputActionData;
			IInputAction action = data != null ? data.InputAction : nodeDescription.Value as IInputAction;
			if (action != null)
			{
				return GenericInputActionTreeTableViewEditor.GetActionName(action);
			}
			return base.GetStringRepresentation(nodeDescription, nColumnIndex);
		}
	}
}
