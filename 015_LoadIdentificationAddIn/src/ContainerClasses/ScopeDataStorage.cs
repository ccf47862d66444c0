namespace LoadIdentificationAddIn.ContainerClasses
{
    public class ScopeDataStorage
    {
        /// <summary>
        /// Container for Prbs scope data.
        /// </summary>
        public PrbsScopeData PrbsData { get; set; }

        /// <summary>
        /// Container for inertia scope data.
        /// </summary>
        public InertiaScopeData InertiaData { get; set; }

        /// <summary>
        /// Container for step scope data.
        /// </summary>
        public StepResponseScopeData StepResponseData { get; set; }

        /// <summary>
        /// Container to capture current data
        /// </summary>
        public CurrentScopeData CurrentData { get; set; }

        /// <summary>
        /// Container for current ctrl scope data.
        /// </summary>
        public CurrentCtrlScopeData CurrentCtrlData { get; set; }


        /// <summary>
        /// All five containers are created up front, so any stage can be filled without null
        /// checks. The PRBS container already holds five empty passes.
        /// </summary>
        public ScopeDataStorage()
        {
            PrbsData = new PrbsScopeData();
            InertiaData = new InertiaScopeData();
            CurrentData = new CurrentScopeData();
            StepResponseData = new StepResponseScopeData();
            CurrentCtrlData = new CurrentCtrlScopeData();
        }


    }
}
