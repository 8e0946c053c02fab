/*
 * STAND-IN: this library replaces winmm.dll's mciSendCommand and mciGetErrorString and the
 * "DictCtrl" MCI dictation-control driver behind them, which this machine does not have. It is
 * built as libwinmm.dll.so, the name under which Mono finds "winmm.dll". It reaches no device: it
 * keeps the state that mciInterface sends (whether the device is open, the activated window, the
 * display state that the LEDs show) and exposes it to tests. It posts no 0x700 messages: tests
 * and the example hand those to the control's WndProc.
 */
#include <stdint.h>
#include <stdio.h>
#include <string.h>

#define MCIERR_BASE 256
#define MCIERR_INVALID_DEVICE_ID (MCIERR_BASE + 1)
#define MCIERR_UNRECOGNIZED_COMMAND (MCIERR_BASE + 5)
#define MCIERR_INVALID_DEVICE_NAME (MCIERR_BASE + 7)
#define MCIERR_MISSING_PARAMETER (MCIERR_BASE + 17)

#define MCI_OPEN 0x803
#define MCI_CLOSE 0x804
#define MCI_OPEN_TYPE 0x2000
#define MCI_CONTROL_ACTIVATE 3072
#define MCI_CONTROL_DEACTIVATE 3073
#define MCI_CONTROL_DISPLAY 3075
#define MCI_DISPLAY_STATE 0x10000

#define DICTCTRL_DEVICE_ID 1

/* The layouts that mciInterface.cs declares. */
typedef struct {
    intptr_t dwCallback;
    int32_t wDeviceID;
    const char *lpstrDeviceType;
    const char *lpstrElementName;
    const char *lpstrAlias;
} MCI_OPEN_PARMS;

typedef struct {
    int32_t dwCallback;
} MCI_GENERIC_PARMS;

typedef struct {
    int32_t dwCallback;
    int32_t dwState;
} MCI_CONTROL_DISPLAY_PARMS;

static int device_open = 0;
static int32_t active_window = 0;
static int32_t display_state = 0;

static int64_t open_device(int32_t flags, MCI_OPEN_PARMS *parms)
{
    if (!(flags & MCI_OPEN_TYPE) || parms->lpstrDeviceType == NULL
        || strcmp(parms->lpstrDeviceType, "DictCtrl") != 0)
        return MCIERR_INVALID_DEVICE_NAME;
    /* Opened shareable: every open of the open device gets the same id. */
    device_open = 1;
    parms->wDeviceID = DICTCTRL_DEVICE_ID;
    return 0;
}

int64_t mciSendCommand(int32_t device_id, int32_t message, int32_t flags, void *parms)
{
    if (message == MCI_OPEN)
        return open_device(flags, (MCI_OPEN_PARMS *)parms);
    if (!device_open || device_id != DICTCTRL_DEVICE_ID)
        return MCIERR_INVALID_DEVICE_ID;
    switch (message) {
    case MCI_CONTROL_ACTIVATE:
        active_window = ((MCI_GENERIC_PARMS *)parms)->dwCallback;
        return 0;
    case MCI_CONTROL_DEACTIVATE:
        active_window = 0;
        return 0;
    case MCI_CONTROL_DISPLAY:
        if (!(flags & MCI_DISPLAY_STATE))
            return MCIERR_MISSING_PARAMETER;
        display_state = ((MCI_CONTROL_DISPLAY_PARMS *)parms)->dwState;
        return 0;
    case MCI_CLOSE:
        device_open = 0;
        active_window = 0;
        return 0;
    default:
        return MCIERR_UNRECOGNIZED_COMMAND;
    }
}

int64_t mciGetErrorString(int32_t error, char *text, int32_t size)
{
    const char *message;
    switch (error) {
    case 0: message = "No error."; break;
    case MCIERR_INVALID_DEVICE_ID: message = "The device is not open."; break;
    case MCIERR_UNRECOGNIZED_COMMAND: message = "The driver does not know this command."; break;
    case MCIERR_INVALID_DEVICE_NAME: message = "No such device type."; break;
    case MCIERR_MISSING_PARAMETER: message = "The command lacks its flag."; break;
    default: return 0;
    }
    snprintf(text, (size_t)size, "%s", message);
    return 1;
}

/* For tests: what the device shows, and whether it is open. */
int32_t DictCtrl_GetDisplayState(void)
{
    return display_state;
}

int32_t DictCtrl_IsOpen(void)
{
    return device_open;
}
