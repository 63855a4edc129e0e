// Belrilin.DeviceCommunicator.UsbSupportLib's P/Invoke declarations of the HID-to-UART bridge's vendor
// library (SLABHIDtoUART.dll, Windows only), for the calls the ME80 makes.
using System;
using System.Runtime.InteropServices;

namespace Belrilin.DeviceCommunicator.UsbSupportLib
{
    /// <summary>
    /// Every function returns an int status to compare with HidUart_Status values. Results come
    /// back through ref parameters, and the IntPtr filled by HidUart_Open is the handle passed to
    /// the other calls.
    /// </summary>
    public static class HIDUARTNativeMethods
    {
        /// <summary>
        /// The DLL is loaded at the first call, so a missing file shows up as DllNotFoundException
        /// at that call rather than at startup.
        /// </summary>
        const string Library = "SLABHIDtoUART.dll";

        /// <summary>
        /// Only three status codes are named here, so a returned value may match none of these
        /// members.
        /// </summary>
        public enum HidUart_Status
        {
            HID_UART_SUCCESS = 0x00,
            HID_UART_INVALID_HANDLE = 0x02,
            HID_UART_INVALID_PARAMETER = 0x04,
        }

        [DllImport(Library)]
        public static extern int HidUart_GetNumDevices(ref uint numDevices, ushort vid, ushort pid);

        [DllImport(Library)]
        public static extern int HidUart_Open(ref IntPtr device, uint deviceNum, ushort vid, ushort pid);

        [DllImport(Library)]
        public static extern int HidUart_IsOpened(IntPtr device, ref int opened);

        [DllImport(Library)]
        public static extern int HidUart_Close(IntPtr device);

        [DllImport(Library)]
        public static extern int HidUart_SetUartConfig(IntPtr device, uint baudRate, byte dataBits, byte parity, byte stopBits, byte flowControl);

        [DllImport(Library)]
        public static extern int HidUart_GetUartConfig(IntPtr device, ref uint baudRate, ref byte dataBits, ref byte parity, ref byte stopBits, ref byte flowControl);

        [DllImport(Library)]
        public static extern int HidUart_SetTimeouts(IntPtr device, uint readTimeout, uint writeTimeout);

        [DllImport(Library)]
        public static extern int HidUart_CancelIo(IntPtr device);

        /// <summary>
        /// The two int flags travel as C BOOL values, where any nonzero value means flush that
        /// direction.
        /// </summary>
        [DllImport(Library)]
        public static extern int HidUart_FlushBuffers(IntPtr device, int flushTransmit, int flushReceive);

        /// <summary>
        /// buffer must hold at least numBytesToRead bytes. Only the first numBytesRead bytes of it
        /// hold data from this call.
        /// </summary>
        [DllImport(Library)]
        public static extern int HidUart_Read(IntPtr device, byte[] buffer, uint numBytesToRead, ref uint numBytesRead);

        [DllImport(Library)]
        public static extern int HidUart_Write(IntPtr device, byte[] buffer, uint numBytesToWrite, ref uint numBytesWritten);
    }
}
