/*
 * Builds one predictor over the declaration-part grammar the first time Predictor is read, then
 * hands back that same predictor.
 */
namespace PELTELOR.ElreVia.InputAssistant
{
	[PELTELOR.ElreVia.Core.Components.TypeGuid("{316ECFC3-A710-47EC-9DDE-8AE4F9716BEF}")]
	class DeclarationPartItemPredictorFactory : IInputAssistantItemPredictorFactory
	{
		/// <summary>
		/// Static, so all factory instances share the first predictor built.
		/// </summary>
		static private IInputAssistantItemPredictor _predictor;

		public IInputAssistantItemPredictor Predictor
		{
			get
			{
				if (_predictor == null)
					_predictor = new InputAssistantItemPredictor(new DeclarationPartGrammar());
				return _predictor;
			}
		}
	}

}
