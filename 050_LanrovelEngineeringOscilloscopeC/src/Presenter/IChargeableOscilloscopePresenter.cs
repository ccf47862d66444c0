/*
 * An oscilloscope presenter that can also charge the oscilloscope with an online oscillogram,
 * either on its own or and then start it.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Presenter
{
    public interface IChargeableOscilloscopePresenter : IOscilloscopePresenter
    {
        void ChargeOscilloscope(IOnlineOscillogram onlineOscillogram);
        void ChargeAndStartOscilloscope(IOnlineOscillogram onlineOscillogram);
    }
}
