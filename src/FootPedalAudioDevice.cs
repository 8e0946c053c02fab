/*
 * Shared base for foot-pedal device classes that turns a configured pedal function into the
 * matching button press or release event. Subclasses decide which function setting applies to each
 * physical pedal and pass their working event by reference. The helpers overwrite it only for the
 * FFWD, FRWD, PLAY, RECORD and STOP cases, which map to Forward, Backward, Play, Record and Stop.
 */
using SpeechMagic.Interop.SmXAudioLib;

namespace Velneto.RISr2.Peripherals
{
    internal abstract class FootPedalAudioDevice
    {
        /// <summary>
        /// Writes the pressed form of the button; any other function value leaves audioEvent as the
        /// caller passed it, so the raw pedal event survives.
        /// </summary>
        protected void PedalPressed(PEDAL_FUNCTION pedalFunction,ref SmXAudioControlDeviceEvent audioEvent)
        {
            switch (pedalFunction)
            {
                case PEDAL_FUNCTION.FFWD:
                    audioEvent = SmXAudioControlDeviceEvent.smacde_Button_Forward_Pressed;
                    break;
                case PEDAL_FUNCTION.FRWD:
                    audioEvent = SmXAudioControlDeviceEvent.smacde_Button_Backward_Pressed;
                    break;
                case PEDAL_FUNCTION.PLAY:
                    audioEvent = SmXAudioControlDeviceEvent.smacde_Button_Play_Pressed;
                    break;
                case PEDAL_FUNCTION.RECORD:
                    audioEvent = SmXAudioControlDeviceEvent.smacde_Button_Record_Pressed;
                    break;
                case PEDAL_FUNCTION.STOP:
                    audioEvent = SmXAudioControlDeviceEvent.smacde_Button_Stop_Pressed;
                    break;
             }
        }

        /// <summary>
        /// Mirrors PedalPressed with the released events, so a pedal's press and its release land
        /// on the same button only while both switches list the same functions.
        /// </summary>
        protected void PedalReleased(PEDAL_FUNCTION pedalFunction, ref SmXAudioControlDeviceEvent audioEvent)
        {
            switch (pedalFunction)
            {
                case PEDAL_FUNCTION.FFWD:
                    audioEvent = SmXAudioControlDeviceEvent.smacde_Button_Forward_Released;
                    break;
                case PEDAL_FUNCTION.FRWD:
                    audioEvent = SmXAudioControlDeviceEvent.smacde_Button_Backward_Released;
                    break;
                case PEDAL_FUNCTION.PLAY:
                    audioEvent = SmXAudioControlDeviceEvent.smacde_Button_Play_Released;
                    break;
                case PEDAL_FUNCTION.RECORD:
                    audioEvent = SmXAudioControlDeviceEvent.smacde_Button_Record_Released;
                    break;
                case PEDAL_FUNCTION.STOP:
                    audioEvent = SmXAudioControlDeviceEvent.smacde_Button_Stop_Released;
                    break;
            }
        }
    }
}
