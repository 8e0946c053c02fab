/*
 * Tests how a WindowsPeripheralControl turns driver messages into recorder actions, toggle events
 * and display states. The constructor maps the static pedal functions, hosts one control on a
 * form, attaches a SoundRecorder, then opens and activates the control; Dispose closes it again.
 * Each test feeds device codes through Post and checks the recorder's flags or the state read back
 * from winmm.dll.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Velneto.RISr2.DictationControl;
using Velneto.RISr2.Peripherals;
using Xunit;

namespace Peripherals.Tests
{
    /// <summary>
    /// WindowsPeripheralControls on a form over the winmm stand-in; the tests post the driver's
    /// 0x700 messages to the control's WndProc, as the driver would.
    /// </summary>
    public sealed class WindowsPeripheralControlTests : IDisposable
    {
        private sealed class DeviceWindow : WindowsPeripheralControl
        {
            /// <summary>
            /// Builds a 0x700 message with the device code in LParam and calls WndProc directly, so
            /// it is handled synchronously before Post returns and the next assertion sees its
            /// effect.
            /// </summary>
            public void Post(int code)
            {
                Message m = Message.Create(Handle, 0x700, IntPtr.Zero, (IntPtr)code);
                WndProc(ref m);
            }
        }

        /// <summary>
        /// These winmm.dll imports read driver state that the control sets, so tests can assert on
        /// the device itself and not only on the control.
        /// </summary>
        [DllImport("winmm.dll")]
        private static extern int DictCtrl_GetDisplayState();

        [DllImport("winmm.dll")]
        private static extern int DictCtrl_IsOpen();

        private readonly Form mForm = new Form();
        private readonly DeviceWindow mControl = new DeviceWindow();
        private readonly SoundRecorder mRecorder = new SoundRecorder { recordingSystem = new RecordingSystem() };

        public WindowsPeripheralControlTests()
        {
            // The pedal functions are static, so this mapping applies to every control and every
            // test; the later pedal assertions rely on left as record and top as stop.
            PeripheralControl.leftPedalFunction = PEDAL_FUNCTION.RECORD;
            PeripheralControl.topPedalFunction = PEDAL_FUNCTION.STOP;
            PeripheralControl.rightPedalFunction = PEDAL_FUNCTION.FRWD;
            mForm.Controls.Add(mControl);
            mControl.dictInterface = mRecorder;
            // open comes before activate here, and Dispose calls close to balance this open.
            mControl.open();
            mControl.activate();
        }

        public void Dispose()
        {
            mControl.close();
            mForm.Dispose();
        }

        [Fact]
        public void ControlsShareTheDeviceUntilBothHaveClosed()
        {
            WindowsPeripheralControl second = new DeviceWindow();
            mForm.Controls.Add(second);
            second.open();
            second.activate();
            // Both controls report the same deviceID, so the second open shares the device rather
            // than opening another one.
            Assert.Equal(mControl.deviceID, second.deviceID);
            second.deactivate();
            second.close();
            // The device stays open after the second control closes, because mControl still holds
            // it.
            Assert.Equal(1, DictCtrl_IsOpen());
            mControl.close();
            Assert.Equal(0, DictCtrl_IsOpen());
            // Reopening restores the state the constructor left, so the close in Dispose still has
            // an open device to close.
            mControl.open();
            Assert.Equal(1, DictCtrl_IsOpen());
        }

        [Fact]
        public void DeviceMessagesDriveTheRecorder()
        {
            mControl.Post((int)MIKE_EVENTS.MCICTRL_CMD_SMC_RECORD_SELECTED);
            Assert.True(mRecorder.isRecording);
            Thread.Sleep(50);
            mControl.Post((int)MIKE_EVENTS.MCICTRL_CMD_SMPC_STOP_SELECTED);
            Assert.False(mRecorder.isRecording);

            mControl.Post((int)PEDAL_EVENTS.MCICTRL_CMD_RIGHT_PRESSED);
            Assert.Equal(SeekDirection.Backwards, mRecorder.seekDirection);
            mControl.Post((int)PEDAL_EVENTS.MCICTRL_CMD_RIGHT_RELEASED);
            Assert.Equal(SeekDirection.None, mRecorder.seekDirection);

            mControl.Post((int)MIKE_EVENTS.MCICTRL_CMD_SMPP_PLAY_PRESSED);
            Assert.True(mRecorder.isPlaying);
            mControl.Post((int)MIKE_EVENTS.MCICTRL_CMD_SMPC_FFWD_PRESSED);
            Assert.Equal(SeekDirection.Forward, mRecorder.seekDirection);
            // The top pedal is mapped to STOP, so it ends playback.
            mControl.Post((int)PEDAL_EVENTS.MCICTRL_CMD_TOP_PRESSED);
            Assert.False(mRecorder.isPlaying);

            // The left pedal is mapped to RECORD.
            mControl.Post((int)PEDAL_EVENTS.MCICTRL_CMD_LEFT_PRESSED);
            Assert.True(mRecorder.isRecording);
        }

        [Fact]
        public void ToggleButtonRaisesItsEvents()
        {
            int raised = 0;
            EventHandler count = (sender, e) => raised++;
            PeripheralControl.OnToggle_Pressed += count;
            PeripheralControl.OnToggle_Released += count;
            // With no dictInterface, only the static toggle events can react to these codes.
            mControl.dictInterface = null;
            mControl.Post((int)MIKE_EVENTS.MCICTRL_CMD_SMPC_PSTOGGLE_PRESSED);
            mControl.Post((int)MIKE_EVENTS.MCICTRL_CMD_SMPC_PSTOGGLE_RELEASED);
            // The handlers are detached before the assertion, because the events are static and
            // would otherwise still count in later tests.
            PeripheralControl.OnToggle_Pressed -= count;
            PeripheralControl.OnToggle_Released -= count;
            // One press and one release give 2.
            Assert.Equal(2, raised);
        }

        [Fact]
        public void DisplayStateFollowsTheLedState()
        {
            Assert.Equal((int)LED_STATE.STATE_STOP, DictCtrl_GetDisplayState());
            mControl.Post((int)MIKE_EVENTS.MCICTRL_CMD_SMC_RECORD_SELECTED);
            Assert.Equal((int)LED_STATE.STATE_RECORD_INSERT, DictCtrl_GetDisplayState());
            mControl.Post((int)MIKE_EVENTS.MCICTRL_CMD_SMC_STOP_SELECTED);
            Assert.Equal((int)LED_STATE.STATE_STOP, DictCtrl_GetDisplayState());
            // After INSERT_PRESSED, a record press sets the overwrite display state rather than
            // the insert one.
            mControl.Post((int)MIKE_EVENTS.MCICTRL_CMD_SMPC_INSERT_PRESSED);
            mControl.Post((int)MIKE_EVENTS.MCICTRL_CMD_SMPC_RECORD_PRESSED);
            Assert.Equal((int)LED_STATE.STATE_RECORD_OVERWRITE, DictCtrl_GetDisplayState());
            // Deactivating returns the display to the stop state.
            mControl.deactivate();
            Assert.Equal((int)LED_STATE.STATE_STOP, DictCtrl_GetDisplayState());
        }
    }
}
