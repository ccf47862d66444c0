using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;

namespace PELTELOR.ElreVia.VisualObject.CodeGenerationTableDefinition
{
	internal class PositionProvider
	{
		private VisualSourcePosition _position;

		internal void SetSourcePosition (VisualSourcePosition position)
		{
			_position = position;
		}

		internal string GetPositionPragma (ITypeNode node)
		{
			if (_position == null) {
				return string.Empty;
			}
			// Writes the node's id into the stored position object itself, so later use of that
			// object sees the last node passed in. The doubled braces produce literal braces, as
			// in {p <position>}.
			_position.SetTypeNodeId (node.IdNumber);
			return string.Format ("{{p {0}}}", _position.Position);
		}

		internal string GetPositionPragmaForUnitConversion (ITypeNode node)
		{
			string stPragma = string.Empty;
            LazySourcePosition lazySourcePosition;
	        if (node != null && _position != null)
	        {
	            lazySourcePosition = new LazySourcePosition(_position, node);
	        }
	        else
	        {
                lazySourcePosition = LazySourcePosition.EmptyPosition;
            }

            var position = lazySourcePosition.Position;

		    if (position != 0)
		    {
		        stPragma = new VisualSourcePosition(position)
		                   {
		                       IsSubValueConversion = true
		                   }
		                   .PositionPragma;
		    }

		    return stPragma;
		}
	}
}
