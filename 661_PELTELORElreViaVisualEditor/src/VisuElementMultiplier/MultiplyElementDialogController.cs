using System;

namespace PELTELOR.ElreVia.VisualEditor.VisuElementMultiplier
{
	/// <summary>
	/// In no part: written from its callers, the element multiplier's dialog (MultiplyElementDialog, its view, which
	/// reports every edit here and shows what this sets through IMultiplyElementDialogModelListener) and the multiplier
	/// command, which lays the copies out by the result (MultiplierCommand.DuplicateElement). The copies are numbered
	/// as the command numbers them: a one-dimensional array runs through the grid cell by cell, line by line or column
	/// by column; of a two-dimensional array, line by line the columns take the first dimension and the rows the
	/// second, column by column the other way round. So the counts are limited to the indices the array has left from
	/// the start index in steps of the increment. By default all elements of the array are laid out in one row
	/// ("the count of horizontal elements depending on the number of the array's elements"), a two-dimensional array
	/// as its table, starting at the arrays' lower bounds in steps of 1 with no offsets.
	/// </summary>
	internal class MultiplyElementDialogController : IMultiplyElementDialogViewListener
	{
		private readonly IMultiplyElementDialogModelListener _view;
		private readonly MultiplierResult _result = new MultiplierResult();
		private ArrayInformation _arrayInformation;

		internal MultiplyElementDialogController(IMultiplyElementDialogModelListener view)
		{
			_view = view;
		}

		public void Initialize(ArrayInformation arrayInformation)
		{
			_arrayInformation = arrayInformation;
			_view.SetVisible(EEditorPosition.ArrayAccess1Dim, arrayInformation.Is1Dim);
			_view.SetVisible(EEditorPosition.ArrayAccess2Dim, arrayInformation.Is2Dim);
			_view.ConsiderMinStartIndex(1, arrayInformation.Min1stDimension);
			_view.ConsiderMaxStartIndex(1, arrayInformation.Max1stDimension);
			_view.ConsiderMaxIncrement(1, Math.Max(1, arrayInformation.Max1stDimension - arrayInformation.Min1stDimension));
			if (arrayInformation.Is2Dim)
			{
				_view.ConsiderMinStartIndex(2, arrayInformation.Min2ndDimension);
				_view.ConsiderMaxStartIndex(2, arrayInformation.Max2ndDimension);
				_view.ConsiderMaxIncrement(2, Math.Max(1, arrayInformation.Max2ndDimension - arrayInformation.Min2ndDimension));
			}
			UseDefaultSettings();
		}

		public void UseDefaultSettings()
		{
			_result.StartIndex1stDim = _arrayInformation.Min1stDimension;
			_result.Increment1stDim = 1;
			_result.StartIndex2ndDim = _arrayInformation.Is2Dim ? _arrayInformation.Min2ndDimension : 0;
			_result.Increment2ndDim = 1;
			_result.HorizontalOffset = 0;
			_result.VerticalOffset = 0;
			_result.ElementOrientation = EElementOrientation.LineByLine;
			_result.CountElementsX = IndicesLeft(1);
			_result.CountElementsY = _arrayInformation.Is2Dim ? IndicesLeft(2) : 1;
			_result.ElementArrangement = EElementArrangement.FromLeft;
			UpdateView();
		}

		public void CountHorizontalElementsChanged(int iCountElements)
		{
			_result.CountElementsX = iCountElements;
			UpdateView();
		}

		public void CountVerticalElementsChanged(int iCountElements)
		{
			_result.CountElementsY = iCountElements;
			UpdateView();
		}

		public void ArrangementChanged(EElementArrangement elementArrangement)
		{
			_result.ElementArrangement = elementArrangement;
			UpdateView();
		}

		public void OrientationChanged(EElementOrientation elementOrientation)
		{
			_result.ElementOrientation = elementOrientation;
			UpdateView();
		}

		public void VerticalOffsetChanged(int iOffset)
		{
			_result.VerticalOffset = iOffset;
			UpdateView();
		}

		public void HorizontalOffsetChanged(int iOffset)
		{
			_result.HorizontalOffset = iOffset;
			UpdateView();
		}

		public void StartIndexChanged(int iForWhichDimension, int iStartIndex)
		{
			if (iForWhichDimension == 1)
				_result.StartIndex1stDim = iStartIndex;
			else if (iForWhichDimension == 2)
				_result.StartIndex2ndDim = iStartIndex;
			UpdateView();
		}

		public void IncrementChanged(int iForWhichDimension, int iIncrement)
		{
			if (iForWhichDimension == 1)
				_result.Increment1stDim = iIncrement;
			else if (iForWhichDimension == 2)
				_result.Increment2ndDim = iIncrement;
			UpdateView();
		}

		public MultiplierResult Ok()
		{
			MultiplierResult result = new MultiplierResult();
			result.Update(_result);
			return result;
		}

		/// <summary>The indices of a dimension from its start index to its upper bound in steps of its increment.</summary>
		private int IndicesLeft(int iDimension)
		{
			int nStart = iDimension == 1 ? _result.StartIndex1stDim : _result.StartIndex2ndDim;
			int nIncrement = Math.Max(1, iDimension == 1 ? _result.Increment1stDim : _result.Increment2ndDim);
			int nMax = iDimension == 1 ? _arrayInformation.Max1stDimension : _arrayInformation.Max2ndDimension;
			return Math.Max(1, (nMax - nStart) / nIncrement + 1);
		}

		private void UpdateView()
		{
			int nMaxX, nMaxY;
			if (_arrayInformation.Is2Dim)
			{
				bool bLineByLine = _result.ElementOrientation != EElementOrientation.ColumnByColumn;
				nMaxX = IndicesLeft(bLineByLine ? 1 : 2);
				nMaxY = IndicesLeft(bLineByLine ? 2 : 1);
			}
			else
			{
				nMaxX = IndicesLeft(1);
				nMaxY = nMaxX;
			}
			_result.MaxCountHorizontalElements = nMaxX;
			_result.MaxCountVerticalElements = nMaxY;
			_result.CountElementsX = Math.Max(1, Math.Min(_result.CountElementsX, nMaxX));
			_result.CountElementsY = Math.Max(1, Math.Min(_result.CountElementsY, nMaxY));
			_result.ElementArrangement = ArrangementForLayout(_result.ElementArrangement);

			_view.ConsiderMaxCountHorizontalElements(nMaxX);
			_view.ConsiderMaxCountVerticalElements(nMaxY);
			_view.ShowCountHorizontalElements(_result.CountElementsX);
			_view.ShowCountVerticalElements(_result.CountElementsY);
			_view.SetVisible(EEditorPosition.Arrangement1DimHorizontal, _result.IsLayoutOnlyRow);
			_view.SetVisible(EEditorPosition.Arrangement1DimVertical, _result.IsLayoutOnlyColumn);
			_view.SetVisible(EEditorPosition.Arrangement2Dim, _result.IsLayoutTabular);
			_view.ShowArrangement(_result.ElementArrangement, _result.ElementOrientation);
			_view.ShowOrientation(_result.ElementArrangement, _result.ElementOrientation);
			_view.SetEnabled(EEditorPosition.HorizontalOffset, _result.CountElementsX > 1);
			_view.SetEnabled(EEditorPosition.VerticalOffset, _result.CountElementsY > 1);
			_view.ShowHorizontalOffset(_result.HorizontalOffset);
			_view.ShowVerticalOffset(_result.VerticalOffset);
			_view.ShowStartIndex(1, _result.StartIndex1stDim);
			_view.ShowIncrement(1, _result.Increment1stDim);
			if (_arrayInformation.Is2Dim)
			{
				_view.ShowStartIndex(2, _result.StartIndex2ndDim);
				_view.ShowIncrement(2, _result.Increment2ndDim);
			}
		}

		/// <summary>
		/// The arrangement the layout offers nearest to the chosen one: a row starts left or right, a column at the top
		/// or the bottom, a table in a corner (a side keeps its side, top and left where the chosen one names none).
		/// </summary>
		private EElementArrangement ArrangementForLayout(EElementArrangement arrangement)
		{
			bool bRight = arrangement == EElementArrangement.FromRight || arrangement == EElementArrangement.FromTopRight || arrangement == EElementArrangement.FromBottomRight;
			bool bBottom = arrangement == EElementArrangement.FromBottom || arrangement == EElementArrangement.FromBottomLeft || arrangement == EElementArrangement.FromBottomRight;
			if (_result.IsLayoutOnlyRow)
				return bRight ? EElementArrangement.FromRight : EElementArrangement.FromLeft;
			if (_result.IsLayoutOnlyColumn)
				return bBottom ? EElementArrangement.FromBottom : EElementArrangement.FromTop;
			if (_result.IsLayoutTabular)
			{
				if (bBottom)
					return bRight ? EElementArrangement.FromBottomRight : EElementArrangement.FromBottomLeft;
				return bRight ? EElementArrangement.FromTopRight : EElementArrangement.FromTopLeft;
			}
			return arrangement;
		}
	}
}
