/*
 * Design-time sample with a progress of 33 and 234 seconds remaining, built without any
 * controller.
 */
using System;

namespace Lanrovel.Setup.Frame.Gui.Content.Progress {
    internal class ProgressViewModelMockup :ProgressViewModel{

        public ProgressViewModelMockup () :base(null, null){
            this.ProgressTotal = 33;
            this.RemainingTime = TimeSpan.FromSeconds(234);
        }

    }
}
