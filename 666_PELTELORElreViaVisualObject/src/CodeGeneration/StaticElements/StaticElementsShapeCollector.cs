/*
 * Gathers the shapes of paint commands that implement IVisualPaintCommand2, in array order. Each
 * shape is initialized with the next free variable index, so the variables that the shapes declare
 * get consecutive ranges that do not overlap.
 */
using PELTELOR.ElreVia.VisualPaintCommands;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.StaticElements
{
	internal sealed class StaticElementsShapeCollector
	{
		#region Fields

		private IVisualPaintCommand[] _paintCommands;

		#endregion

		#region Constructor
		internal StaticElementsShapeCollector(IVisualPaintCommand[] paintCommands)
		{
			_paintCommands = paintCommands;
		}

		#endregion

		#region Internal Methods

		internal ICollection<IShape> GetVariableDeclarations()
		{
			List<IShape> l_listDeclarations = new List<IShape>();

			// A null command array yields an empty list.
			if (null != _paintCommands)
			{
				// Numbering starts at 1. For example, shapes declaring 3 and 2 variables start at
				// 1 and 4, which leaves the counter at 6.
				int l_iLowerBoundVariableDeclaration = 1;

				for(int i=0; i<_paintCommands.Length; i++)
				{
					IVisualPaintCommand2 l_cmd = _paintCommands[i] as IVisualPaintCommand2;
					// Commands without IVisualPaintCommand2, or with a null Shape, are skipped and
					// use up no indices.
					if(l_cmd != null)
					{
						IShape l_shape = l_cmd.Shape;
						if (null != l_shape)
						{
							l_shape.Initialize(l_iLowerBoundVariableDeclaration);

							l_iLowerBoundVariableDeclaration += l_shape.CountVariablesToDeclare;

							l_listDeclarations.Add(l_shape);
						}
					}
				}
			}
			return l_listDeclarations;
		}
		#endregion
	}
}
