using System.Windows.Forms;

using Velneto.RISr2.Logging;

namespace Velneto.RISr2.Peripherals
{
    public class WindowsPeripheralControl : PeripheralControl
    {
        /// <summary>
        /// Open call notifies the PeripheralControl that we wish to start 
        /// recording & playing sound.
        /// </summary>
        public override void open ( )
        {
            Logger.Log (101962m);

            mciInterface.mciMikeOpen (this);
        }

        /// <summary>
        /// Activate should be called anytime the main window is activated and 
        /// wants to take control of the microphone. It will force turn of the 
        /// red led on the microphone even if we were stopped, and will re-open
        /// the device.
        /// </summary>
        public override void activate ( )
        {
            Logger.Log (101963m);

            if (this.InvokeRequired)
            {
                // Marshals the call to the UI thread; the method then runs again there and takes
                // the else branch.
                BeginInvoke (new activateCallback(activate));
            }
            else
            {
                mciInterface.mciMikeActivate (this);

                // The LED state is reset after reactivation, whatever state it was in before.
                ledRecordState = LED_STATE.STATE_STOP;
            }
        }

        /// <summary>
        /// Deactivate should be called anytime the main window is deactivated
        /// and when mikes should no longer respond to commands. 
        /// </summary>
        public override void deactivate ( )
        {
            Logger.Log (101964m);

            // Unlike activate, this runs on the calling thread without marshalling.
            mciInterface.mciMikeDeactivate (this);
            
            ledRecordState = LED_STATE.STATE_STOP;
        }

        /// <summary>
        /// Close should be called when we no longer wish to play or record 
        /// audio. It turns off the red LED and stops responding to mike and 
        /// switch events. The mci audio device WILL NOT close unless all
        /// instances of play, record, activate, and deactivate are called.
        /// </summary>
        public override void close ( )
        {
            Logger.Log (101965m);

            mciInterface.mciMikeClose (this);
        }

        /// <summary>
        /// Updates user interface to reflect status of LED and Bars.
        /// </summary>
        protected override void updateMikeStatus ( )
        {
            if (this.InvokeRequired)
            {
                // Status must be updated on the window's own thread, so calls from other threads
                // are queued with BeginInvoke.
                BeginInvoke (new mikeStatusCallback(updateMikeStatus));
            }
            else
                mciInterface.mciMikeStatus (this);
        }

        /// <summary>
        /// Extends PeripheralControl.WndProc to monitor MIKE messages.
        /// </summary>
        protected override void WndProc (ref Message m)
        {
            // 0x700 is the microphone message. Base processing runs first, then LParam is passed
            // on as the event code.
            if (m.Msg == 0x700)
            {
                base.WndProc (ref m);

                // ToInt32 throws on a 64-bit process if LParam does not fit in 32 bits.
                monitorMikeEvents (m.LParam.ToInt32 ());
            }
            else
                base.WndProc (ref m);
        }
    }
}
