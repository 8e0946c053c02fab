/*
 * Wraps the Windows multimedia MCI command interface in winmm.dll to open, activate, light,
 * deactivate and close a dictation control device for a PeripheralControl. Each wrapper fills a
 * static parameter block and sends one mciSendCommand message for the device ID stored on the
 * control, then logs the text mciGetErrorString gives for the returned code. mciMikeOpen stores
 * the opened device ID on the control and counts opens per ID in a shared table. mciMikeClose
 * decrements that count and sends the close command only when it reaches zero. Open must come
 * first, since the other calls use aMike.deviceID.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Text;

namespace Velneto.RISr2.Peripherals
{
	/// <summary>
	/// Summary description for mciInterface.
	/// </summary>
	public class mciInterface
	{
		/// <summary>
		/// Maps a boxed device ID to an int count of opens not yet closed. It is static, so every
		/// control and every thread calling these methods shares the one table.
		/// </summary>
		private static Hashtable mOpenDevicesCount = new Hashtable();
		#region MCI Error Constants
		/// <summary>
		/// Summary description for MCI ERROR Constants
		/// </summary>
        public enum MCIERR : long
		{
			MCIERR_BASE                                  =256,
			MCIERR_INVALID_DEVICE_ID                     =(MCIERR_BASE + 1), 
			MCIERR_UNRECOGNIZED_KEYWORD		             =(MCIERR_BASE + 3), 
			MCIERR_UNRECOGNIZED_COMMAND                  =(MCIERR_BASE + 5), 
			MCIERR_HARDWARE                              =(MCIERR_BASE + 6), 
			MCIERR_INVALID_DEVICE_NAME                   =(MCIERR_BASE + 7), 
			MCIERR_OUT_OF_MEMORY                         =(MCIERR_BASE + 8), 
			MCIERR_DEVICE_OPEN                           =(MCIERR_BASE + 9), 
			MCIERR_CANNOT_LOAD_DRIVER                    =(MCIERR_BASE + 10),
			MCIERR_MISSING_COMMAND_STRING                =(MCIERR_BASE + 11),
			MCIERR_PARAM_OVERFLOW                        =(MCIERR_BASE + 12),
			MCIERR_MISSING_STRING_ARGUMENT               =(MCIERR_BASE + 13),
			MCIERR_BAD_INTEGER                           =(MCIERR_BASE + 14),
			MCIERR_PARSER_INTERNAL                       =(MCIERR_BASE + 15),
			MCIERR_DRIVER_INTERNAL                       =(MCIERR_BASE + 16),
			MCIERR_MISSING_PARAMETER                     =(MCIERR_BASE + 17),
			MCIERR_UNSUPPORTED_FUNCTION                  =(MCIERR_BASE + 18),
			MCIERR_FILE_NOT_FOUND                        =(MCIERR_BASE + 19),
			MCIERR_DEVICE_NOT_READY                      =(MCIERR_BASE + 20),
			MCIERR_INTERNAL                              =(MCIERR_BASE + 21),
			MCIERR_DRIVER                                =(MCIERR_BASE + 22),
			MCIERR_CANNOT_USE_ALL                        =(MCIERR_BASE + 23),
			MCIERR_MULTIPLE                              =(MCIERR_BASE + 24),
			MCIERR_EXTENSION_NOT_FOUND                   =(MCIERR_BASE + 25),
			MCIERR_OUTOFRANGE                            =(MCIERR_BASE + 26),
			MCIERR_FLAGS_NOT_COMPATIBLE                  =(MCIERR_BASE + 28),
			MCIERR_FILE_NOT_SAVED                        =(MCIERR_BASE + 30),
			MCIERR_DEVICE_TYPE_REQUIRED                  =(MCIERR_BASE + 31),
			MCIERR_DEVICE_LOCKED                         =(MCIERR_BASE + 32),
			MCIERR_DUPLICATE_ALIAS                       =(MCIERR_BASE + 33),
			MCIERR_BAD_CONSTANT                          =(MCIERR_BASE + 34),
			MCIERR_MUST_USE_SHAREABLE                    =(MCIERR_BASE + 35),
			MCIERR_MISSING_DEVICE_NAME                   =(MCIERR_BASE + 36),
			MCIERR_BAD_TIME_FORMAT                       =(MCIERR_BASE + 37),
			MCIERR_NO_CLOSING_QUOTE                      =(MCIERR_BASE + 38),
			MCIERR_DUPLICATE_FLAGS                       =(MCIERR_BASE + 39),
			MCIERR_INVALID_FILE                          =(MCIERR_BASE + 40),
			MCIERR_NULL_PARAMETER_BLOCK                  =(MCIERR_BASE + 41),
			MCIERR_UNNAMED_RESOURCE                      =(MCIERR_BASE + 42),
			MCIERR_NEW_REQUIRES_ALIAS                    =(MCIERR_BASE + 43),
			MCIERR_NOTIFY_ON_AUTO_OPEN                   =(MCIERR_BASE + 44),
			MCIERR_NO_ELEMENT_ALLOWED                    =(MCIERR_BASE + 45),
			MCIERR_NONAPPLICABLE_FUNCTION                =(MCIERR_BASE + 46),
			MCIERR_ILLEGAL_FOR_AUTO_OPEN                 =(MCIERR_BASE + 47),
			MCIERR_FILENAME_REQUIRED                     =(MCIERR_BASE + 48),
			MCIERR_EXTRA_CHARACTERS                      =(MCIERR_BASE + 49),
			MCIERR_DEVICE_NOT_INSTALLED                  =(MCIERR_BASE + 50),
			MCIERR_GET_CD                                =(MCIERR_BASE + 51),
			MCIERR_SET_CD                                =(MCIERR_BASE + 52),
			MCIERR_SET_DRIVE                             =(MCIERR_BASE + 53),
			MCIERR_DEVICE_LENGTH                         =(MCIERR_BASE + 54),
			MCIERR_DEVICE_ORD_LENGTH                     =(MCIERR_BASE + 55),
			MCIERR_NO_INTEGER                            =(MCIERR_BASE + 56),
			MCIERR_WAVE_OUTPUTSINUSE                     =(MCIERR_BASE + 64),  
			MCIERR_WAVE_SETOUTPUTINUSE                   =(MCIERR_BASE + 65),  
			MCIERR_WAVE_INPUTSINUSE                      =(MCIERR_BASE + 66),  
			MCIERR_WAVE_SETINPUTINUSE                    =(MCIERR_BASE + 67),  
			MCIERR_WAVE_OUTPUTUNSPECIFIED                =(MCIERR_BASE + 68),  
			MCIERR_WAVE_INPUTUNSPECIFIED                 =(MCIERR_BASE + 69),  
			MCIERR_WAVE_OUTPUTSUNSUITABLE                =(MCIERR_BASE + 70),  
			MCIERR_WAVE_SETOUTPUTUNSUITABLE              =(MCIERR_BASE + 71),  
			MCIERR_WAVE_INPUTSUNSUITABLE                 =(MCIERR_BASE + 72),  
			MCIERR_WAVE_SETINPUTUNSUITABLE               =(MCIERR_BASE + 73),  

			MCIERR_SEQ_DIV_INCOMPATIBLE                  =(MCIERR_BASE + 80),  
			MCIERR_SEQ_PORT_INUSE                        =(MCIERR_BASE + 81),  
			MCIERR_SEQ_PORT_NONEXISTENT                  =(MCIERR_BASE + 82),  
			MCIERR_SEQ_PORT_MAPNODEVICE                  =(MCIERR_BASE + 83),  
			MCIERR_SEQ_PORT_MISCERROR                    =(MCIERR_BASE + 84),  
			MCIERR_SEQ_TIMER                             =(MCIERR_BASE + 85),  
			MCIERR_SEQ_PORTUNSPECIFIED                   =(MCIERR_BASE + 86),  
			MCIERR_SEQ_NOMIDIPRESENT                     =(MCIERR_BASE + 87),  

			MCIERR_NO_WINDOW                             =(MCIERR_BASE + 90), 
			MCIERR_CREATEWINDOW                          =(MCIERR_BASE + 91), 
			MCIERR_FILE_READ                             =(MCIERR_BASE + 92), 
			MCIERR_FILE_WRITE                            =(MCIERR_BASE + 93), 
			MCIERR_NO_IDENTITY                           =(MCIERR_BASE +94), 
		}
		#endregion

		#region MCI Command Constants
		/// <summary>
		/// Summary description for MCI Command Constants
		/// </summary>
		private const int MCI_CLOSE								   = 0x804;
		private const int MCI_OPEN								   = 0x803;
		private const int WM_USER								   = 0x0400;
		private const int DRV_MCI_FIRST							   = (0x800);
		/// <summary>
		/// 0x800 + 0x400 = 0xC00, which is 3072, the same value as MCI_CONTROL_CMDS_BASE below.
		/// </summary>
		private const int MCI_USER_MESSAGES						   = (DRV_MCI_FIRST + WM_USER);	  
		private const int MCIERR_BASE							   = 256;
		/// <summary>
		/// 256 + 256 = 512.
		/// </summary>
		private const int MCIERR_CUSTOM_DRIVER_BASE		           = (MCIERR_BASE +256);

		/// <summary>
		/// Device-specific commands are numbered upward from 3072: activate is 3072, deactivate
		/// 3073, configure 3074 and display 3075.
		/// </summary>
		public const int MCI_CONTROL_CMDS_BASE					   = 3072;
		private const int MCI_CONTROL_ACTIVATE					   = MCI_CONTROL_CMDS_BASE;
		private const int MCI_CONTROL_DEACTIVATE                   = MCI_CONTROL_CMDS_BASE + 1;
		private const int MCI_CONTROL_CONFIGURE                    = MCI_CONTROL_CMDS_BASE + 2;
		private const int MCI_CONTROL_DISPLAY                      = MCI_CONTROL_CMDS_BASE + 3;

		#endregion

		#region MCI Flag Constants
		
		/// <summary>
		/// Bit flags that are ORed into the fdwCommand argument. mciMikeOpen combines SHAREABLE and
		/// TYPE, 0x100 | 0x2000 = 0x2100, so the device is opened by the type name in
		/// lpstrDeviceType and may be shared.
		/// </summary>
		private enum MCI_OPEN_FLAGS : long
		{
			MCI_OPEN_SHAREABLE		= 0x00000100,
			MCI_OPEN_ELEMENT		= 0x00000200,
			MCI_OPEN_ALIAS			= 0x00000400,
			MCI_OPEN_ELEMENT_ID		= 0x00000800,
			MCI_OPEN_TYPE_ID		= 0x00001000,
			MCI_OPEN_TYPE			= 0x00002000,
		}

		#endregion

		#region MCI Strun and Generic Parms definitions
		
		/// <summary>
		/// Passed by ref to mciSendCommand, so its field order and types define the parameter block
		/// the native call reads. wDeviceID receives the ID of the opened device.
		/// </summary>
		private struct MCI_OPEN_PARMS
		{
			public IntPtr dwCallback;
			public int wDeviceID;
			public string lpstrDeviceType;
			public string lpstrElementName;
			public string lpstrAlias;
		}

		private struct MCI_GENERIC_PARMS
		{
			public int dwCallback;
		};

		/// <summary>
		/// mciMikeStatus fills dwState from ledRecordState before sending the display command.
		/// </summary>
		private struct MCI_CONTROL_DISPLAY_PARMS
		{
			public int dwCallback;
			public int dwState;
		}

		#endregion

		#region State Constants
        /// <summary>
        /// 65536 is 0x10000, the flag mciMikeStatus passes with the display command together with
        /// dwState.
        /// </summary>
        private const long MCI_DISPLAY_STATE = 65536; //use this for SetLEDState
        private const long MCI_STATE_STOP                            =  1;
        private const long MCI_STATE_PLAY                            =  2;
        private const long MCI_STATE_FFWD                            =  3;
        private const long MCI_STATE_FRWD                            =  4;
        private const long MCI_STATE_VOR_STOP                        =  5;
        //other definitions, for internal use only
        private const long MCI_STATE_RECORD_INSERT                   =  6;
        private const long MCI_STATE_RECORD_OVERWRITE                =  7;
        private const long MCI_STATE_RECSTBY_INSERT                  =  8;
        private const long MCI_STATE_RECSTBY_OVERWRITE               =  9;
        public const long MCI_STATE_CMD = 10;
        public const long MCI_STATE_CMD_STBY = 11;


		#endregion

		// These are instances of the above discussed Structs
		private static MCI_OPEN_PARMS mciOpenParms;
		/// <summary>
		/// Static parameter blocks, one for each command kind, reused by every call for every
		/// device. A value written by one call stays in its block for the next call.
		/// </summary>
		private static MCI_GENERIC_PARMS mciActivateParms;
		private static MCI_CONTROL_DISPLAY_PARMS mciDisplayParms;
		private static MCI_GENERIC_PARMS mciDeactivateParms;
		private static MCI_GENERIC_PARMS mciCloseParms;

        [DllImport("winmm.dll", EntryPoint="mciSendString")]
		[System.Security.SuppressUnmanagedCodeSecurity]
		private static extern long
			mciSendString(string strCommand, 
						  System.Text.StringBuilder strReturn, 
						  int iReturnLength,
						  IntPtr hwndCallback);
        
		/// <summary>
		/// Writes the message text for an MCI error code into strReturn, up to size characters.
		/// Every wrapper calls it, even when the command succeeded.
		/// </summary>
		[DllImport("winmm.dll", EntryPoint="mciGetErrorString")]
		[System.Security.SuppressUnmanagedCodeSecurity]
		private static extern long
			mciGetErrorString(int error, 
							  System.Text.StringBuilder strReturn,
							  int size);
		
		/// <summary>
		/// The three overloads share the mciSendCommand entry point and differ only in the ref
		/// struct type, so each command passes its own parameter layout.
		/// </summary>
		[DllImport("winmm.dll", EntryPoint="mciSendCommand")]
		[System.Security.SuppressUnmanagedCodeSecurity]
		private static extern long
			mciSendCommand(int IDDevice,
						   int uMsg,
						   int fdwCommand,							  
						   ref MCI_OPEN_PARMS dwParam);

		[DllImport("winmm.dll", EntryPoint="mciSendCommand")]
		[System.Security.SuppressUnmanagedCodeSecurity]
		private static extern long
			mciSendCommand(int IDDevice,
						   int uMsg,
						   int fdwCommand,							  
						   ref MCI_GENERIC_PARMS dwParam);

		
		[DllImport("winmm.dll", EntryPoint="mciSendCommand")]
		[System.Security.SuppressUnmanagedCodeSecurity]
		private static extern long
			mciSendCommand(int IDDevice,
						   int uMsg,
						   int fdwCommand,							  
						   ref MCI_CONTROL_DISPLAY_PARMS dwParam);


		#region MCI Functions
		/// <summary>
		/// Summary description for MCI Functions
		/// </summary>

		public static void mciMikeOpen(PeripheralControl aMike)
		{
            Velneto.RISr2.Logging.Logger.Log(101980m);

            //USES MCI_OPEN
			StringBuilder strReturn = new System.Text.StringBuilder(128);
			// Opens by device type name alone, with 0 as the first argument because no device ID
			// exists yet.
			mciOpenParms.lpstrDeviceType = "DictCtrl";
			mciOpenParms.wDeviceID = 0;
			long error = mciSendCommand(0,
									   MCI_OPEN,
                                       (int)MCI_OPEN_FLAGS.MCI_OPEN_SHAREABLE | (int)MCI_OPEN_FLAGS.MCI_OPEN_TYPE, 
									   ref mciOpenParms);

			// Read back even when the open failed. wDeviceID was cleared before the call, so on
			// error deviceID is 0, not an ID an earlier open left in the shared struct. The count
			// below is still incremented for it.
			aMike.deviceID = mciOpenParms.wDeviceID;

			//Let's book keep the number of apps using the same ID
			int tcount = 0;
			// Counts opens per returned ID. The first open of an ID stores 1, and a second open of
			// the same ID, which the shareable flag permits, stores 2.
			if(mOpenDevicesCount.Contains(aMike.deviceID))
			{
				tcount = (int)mOpenDevicesCount[aMike.deviceID];
			}
			tcount++;
			mOpenDevicesCount[aMike.deviceID] = tcount;


			// The error code is cast to int for the lookup, and the resulting text is logged
			// whether the open succeeded or failed.
			long resultErrorString = mciGetErrorString((int)error,strReturn, strReturn.Capacity); 

            Velneto.RISr2.Logging.Logger.Log(102985m, strReturn);
		}
		
		public static void mciMikeActivate(PeripheralControl aMike)
		{
            Velneto.RISr2.Logging.Logger.Log(101981m);
            //USES MCI_CONTROL_ACTIVATE
			long error;
			StringBuilder strReturn = new System.Text.StringBuilder(128);
			// The control's window handle, narrowed to int, is written into the callback field of
			// the activate block.
			mciActivateParms.dwCallback = (int)aMike.Handle;
			// No flags are sent (fdwCommand is 0). The device ID is the one mciMikeOpen stored on
			// the control, so after a failed open it is 0.
			error = mciSendCommand(aMike.deviceID, 
                MCI_CONTROL_ACTIVATE,
				0,
				ref mciActivateParms);

			long resultErrorString = mciGetErrorString((int)error,strReturn, strReturn.Capacity); 
            Velneto.RISr2.Logging.Logger.Log(102986m, strReturn);
		}
	
		public static void mciMikeStatus(PeripheralControl aMike)
		{
            Velneto.RISr2.Logging.Logger.Log(101982m);
            //USES MCI_CONTROL_DISPLAY
			StringBuilder strReturn = new System.Text.StringBuilder(128);
			// The enum value of ledRecordState is sent unchanged as the display state.
			mciDisplayParms.dwState = (int)aMike.ledRecordState; // set the display state to light the indicator LED ...
			long error = mciSendCommand(aMike.deviceID,
									   MCI_CONTROL_DISPLAY,
									   (int)MCI_DISPLAY_STATE,
									   ref mciDisplayParms); // we only want to change the state display

			long resultErrorString = mciGetErrorString((int)error,strReturn, strReturn.Capacity); 
            Velneto.RISr2.Logging.Logger.Log(102987m, strReturn);
		}

		public static void mciMikeDeactivate(PeripheralControl aMike)
		{
            Velneto.RISr2.Logging.Logger.Log(101983m);
            //USES MCI_CONTROL_DEACTIVATE
			long error;
			StringBuilder strReturn = new System.Text.StringBuilder(128);
			// Nothing in these methods fills mciDeactivateParms, so its default zero callback is
			// sent.
			error = mciSendCommand(aMike.deviceID, 
                MCI_CONTROL_DEACTIVATE,
				0,
				ref mciDeactivateParms);

			long resultErrorString = mciGetErrorString((int)error,strReturn, strReturn.Capacity); 

            Velneto.RISr2.Logging.Logger.Log(102988m, strReturn);
		}

		public static void mciMikeClose(PeripheralControl aMike)
		{
            Velneto.RISr2.Logging.Logger.Log(101984m);
            //USES MCI_CLOSE
			long error;
			StringBuilder strReturn = new System.Text.StringBuilder(128);
			// An ID with no entry, such as one never opened here, is ignored: no close command is
			// sent and only the entry log is written.
			if(mOpenDevicesCount.Contains(aMike.deviceID))
			{
				int tcount = (int)mOpenDevicesCount[aMike.deviceID];
				tcount--;
				mOpenDevicesCount[aMike.deviceID] = tcount;
                // Only the last holder sends MCI_CLOSE. After two opens of one ID, the first close
                // leaves 1 and sends nothing, and the second reaches 0 and closes. The entry stays
                // in the table at 0, so a later open starts it at 1 again, while a further close
                // without an open takes it to -1 and sends nothing.
                if (tcount == 0)
				{
			        error = mciSendCommand(aMike.deviceID, 
					    MCI_CLOSE,
					    0,
					    ref mciCloseParms);

			        // The error text is logged only when the close command was actually sent.
			        long resultErrorString = mciGetErrorString((int)error,strReturn, strReturn.Capacity); 
                    Velneto.RISr2.Logging.Logger.Log(102989m, strReturn);
        		}
			}
		}

		#endregion

	}
}
