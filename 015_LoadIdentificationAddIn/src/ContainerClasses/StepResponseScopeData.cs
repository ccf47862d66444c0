/*
 * Holds step response recordings as a fixed pair of passes, both created empty by the constructor,
 * so neither entry is null afterwards.
 */
namespace LoadIdentificationAddIn.ContainerClasses
{
    public class StepResponseScopeData
    {
        /// <summary>
        /// 2 passes, first positiv, second negativ.
        /// </summary>
        public StepResponsePassScopeData[] Passes { get; set; }

        public StepResponseScopeData()
        {
            Passes = new StepResponsePassScopeData[2];
            for (int i = 0; i < 2; i++)
                Passes[i] = new StepResponsePassScopeData();
        }


    }
}
