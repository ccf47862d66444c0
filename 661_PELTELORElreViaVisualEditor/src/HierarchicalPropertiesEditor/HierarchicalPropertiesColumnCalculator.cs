/*
 * Converts between the editor's real column indexes and logical EditorColumns values, following
 * the column order the editor model adds for each mode.
 */
namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
	internal class HierarchicalPropertiesColumnCalculator
	{
		private readonly HierarchicalPropertiesEditorMode _editorMode;

		public HierarchicalPropertiesColumnCalculator(HierarchicalPropertiesEditorMode editorMode)
		{
			_editorMode = editorMode;
		}

		/// <summary>
		/// Retrieves the logical column based on the editor mode.
		/// </summary>
		/// <param name="nColumnIndex">The real index of the column.</param>
		/// <returns>The logical column based on the current column configuration.</returns>
		public EditorColumns GetLogicalColumn(int nColumnIndex)
		{
			if (nColumnIndex <= 1)
			{
				return (EditorColumns)nColumnIndex;
			}

			if (_editorMode == HierarchicalPropertiesEditorMode.Full)
			{
				// Full mode has no logical value 2, so each later index moves up by one; real 6
				// becomes 7.
				return (EditorColumns)(nColumnIndex + 1);
			}
			else
			{
				// Other modes have no logical values 4 and 7. Real 2 and 3 stay the same, 4 and 5
				// become 5 and 6, and 6 becomes 8.
				if (nColumnIndex >= 4)
				{
					if (nColumnIndex >= 6)
					{
						return (EditorColumns)(nColumnIndex + 2);
					}
					else
					{
						return (EditorColumns)(nColumnIndex + 1);
					}
				}
				else
				{
					return (EditorColumns)nColumnIndex;
				}
			}
		}

		/// <summary>
		/// Reverses GetLogicalColumn; for example, outside Full mode logical 8 gives real 6.
		/// </summary>
		public int GetColumnIndex(EditorColumns column)
		{
			if ((int)column <= 1)
			{
				return (int)column;
			}

			if (_editorMode == HierarchicalPropertiesEditorMode.Full)
			{
				return (int)column - 1;
			}
			else
			{
				if ((int)column >= 4)
				{
					if ((int)column >= 8)
					{
						return (int)column - 2;
					}
					else
					{
						return (int)column - 1;
					}
				}
				else
				{
					return (int)column;
				}
			}
		}
	}
}
