/*
 * Wraps the Win32 serial-port API so one managed call works on both desktop Windows and Windows
 * CE. Each wrapper checks the platform captured once when the type loads and forwards to the
 * matching declaration, the coredll.dll one on WinCE and the kernel32.dll one otherwise. The DCB,
 * COMMTIMEOUTS, OVERLAPPED and COMSTAT structs are laid out field by field like their native
 * counterparts and passed by reference, so native code fills or reads the caller's copy. The
 * handle that most calls take comes from CreateFile and is released with CloseHandle. UsbAPI
 * separately declares exports of usbapi.dll with no platform switch.
 */
using System;
using System.Runtime.InteropServices;
using System.IO.Ports;

namespace Pririro.Comunicacao
{
    public class ComAPI
    {
        /// <summary>
        /// Event mask bits for SetCommMask and WaitCommEvent; they are ORed together, so EV_RXCHAR
        /// | EV_CTS gives 0x0009. Only EV_CTS is public, the rest are visible inside the assembly
        /// only.
        /// </summary>
        internal const Int32 EV_RXCHAR = 0x0001;
        internal const Int32 EV_RXFLAG = 0x0002;
        internal const Int32 EV_TXEMPTY = 0x0004;
        public const Int32 EV_CTS = 0x0008;
        internal const Int32 EV_DSR = 0x0010;
        internal const Int32 EV_RLSD = 0x0020;
        internal const Int32 EV_BREAK = 0x0040;
        internal const Int32 EV_ERR = 0x0080;
        internal const Int32 EV_RING = 0x0100;
        internal const Int32 EV_PERR = 0x0200;
        internal const Int32 EV_RX80FULL = 0x0400;
        internal const Int32 EV_EVENT1 = 0x0800;
        internal const Int32 EV_EVENT2 = 0x1000;

        /// <summary>
        /// Passed in dwFlagsAndAttributes of CreateFile; a handle opened with it expects an
        /// OVERLAPPED pointer in ReadFile, WriteFile and WaitCommEvent instead of IntPtr.Zero.
        /// </summary>
        internal const Int32 FILE_FLAG_OVERLAPPED = 0x40000000;

        /// <summary>
        /// Function codes for the function argument of EscapeCommFunction, each one raising or
        /// clearing a single line or flow-control state.
        /// </summary>
        internal const Int32 SETXOFF = 1;
        internal const Int32 SETXON = 2;
        internal const Int32 SETRTS = 3;
        internal const Int32 CLRRTS = 4;
        internal const Int32 SETDTR = 5;
        internal const Int32 CLRDTR = 6;
        internal const Int32 RESETDEV = 7;
        internal const Int32 SETBREAK = 8;
        internal const Int32 CLRBREAK = 9;

        /// <summary>
        /// Read once by the static initializer; every wrapper compares it only against
        /// PlatformID.WinCE, so any other value, including Unix, takes the kernel32.dll path.
        /// </summary>
        private static PlatformID platform = Environment.OSVersion.Platform;

        /* OverLoad windows application */
        [DllImport("kernel32.dll", EntryPoint = "EscapeCommFunction", SetLastError = true)]
        extern static private bool EscapeCommFunctionW(IntPtr hHandle, Int32 function);

        [DllImport("kernel32.dll", EntryPoint = "SetCommBreak", SetLastError = true)]
        extern static private bool SetCommBreakW(IntPtr hHandle);

        [DllImport("kernel32.dll", EntryPoint = "WaitForSingleObject", SetLastError = true)]
        extern static private Int32 WaitForSingleObjectW(IntPtr hHandle, Int32 dwMilliseconds);

        [DllImport("kernel32.dll", EntryPoint = "CreateEvent", SetLastError = true)]
        extern static private IntPtr CreateEventW(IntPtr lpSecurityAttributes, bool bManualReset, bool bInitialState, String name);

        /// <summary>
        /// dwFlags is an out value: on return it holds the EV_ bits that actually fired.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "WaitCommEvent", SetLastError = true)]
        extern static private bool WaitCommEventW(IntPtr hFile, out Int32 dwFlags, IntPtr lpOverlapped);

        [DllImport("kernel32.dll", EntryPoint = "ClearCommError", SetLastError = true)]
        extern static private Int32 ClearComErrorW(Int32 hfile, Int32 lpErrors, COMSTAT lpComStat);

        [DllImport("kernel32.dll", EntryPoint = "GetCommMask", SetLastError = true)]
        extern static private bool GetCommMaskW(IntPtr hFile, out Int32 dwFlags);

        [DllImport("kernel32.dll", EntryPoint = "SetCommMask", SetLastError = true)]
        extern static private bool SetCommMaskW(IntPtr hFile, Int32 dwFlags);
        /// <summary>
        /// A second binding of the same SetCommMask export that takes the handle as an int and
        /// returns the raw native BOOL as Int32, nonzero meaning success.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "SetCommMask", SetLastError = true)]
        extern static private Int32 SetCommMaskWInt32(int hFile, int lpEvtMask);

        [DllImport("kernel32.dll", EntryPoint = "CreateFile", SetLastError = true)]
        extern static private IntPtr CreateFileW(String lpFileName, Int32 dwDesiredAccess, Int32 dwShareMode, IntPtr lpSecurityAttributes, Int32 dwCreationDisposition, Int32 dwFlagsAndAttributes, IntPtr hTemplateFile);

        [DllImport("kernel32.dll", EntryPoint = "CloseHandle", SetLastError = true)]
        extern static private bool CloseHandleW(IntPtr hObject);

        /// <summary>
        /// lpBuffer is marked [Out] so the bytes written by native code are copied back into the
        /// caller's array.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "ReadFile", SetLastError = true)]
        extern static private bool ReadFileW(IntPtr hFile, [Out] byte[] lpBuffer, Int32 nNumberOfBytesToRead, out Int32 nNumberOfBytesRead, IntPtr lpOverlapped);

        [DllImport("kernel32.dll", EntryPoint = "WriteFile", SetLastError = true)]
        extern static private bool WriteFileW(IntPtr fFile, byte[] lpBuffer, Int32 nNumberOfBytesToWrite, out Int32 lpNumberOfBytesWritten, IntPtr lpOverlapped);

        /// <summary>
        /// The DCB is passed by ref so native code fills the caller's struct in place rather than a
        /// copy.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetCommState", SetLastError = true)]
        extern static private bool GetCommStateW(IntPtr hFile, ref DCB lpDCB);

        [DllImport("kernel32.dll", EntryPoint = "SetCommState", SetLastError = true)]
        extern static private bool SetCommStateW(IntPtr hFile, [In] ref DCB lpDCB);

        [DllImport("kernel32.dll", EntryPoint = "GetCommTimeouts", SetLastError = true)]
        extern static private bool GetCommTimeoutsW(IntPtr hFile, out COMMTIMEOUTS lpCommTimeouts);

        /// <summary>
        /// Unlike the getter, this declaration is internal, so code elsewhere in the assembly can
        /// call it directly and bypass the platform switch.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "SetCommTimeouts", SetLastError = true)]
        internal extern static bool SetCommTimeoutsW(IntPtr hFile, [In] ref COMMTIMEOUTS lpCommTimeouts);

        [DllImport("kernel32.dll", EntryPoint = "PurgeComm", SetLastError = true)]
        internal extern static bool PurgeCommW(IntPtr hFile, Int32 dwFlags);

        [DllImport("kernel32.dll", EntryPoint = "GetCommModemStatus", SetLastError = true)]
        internal extern static bool GetCommModemStatusW(IntPtr hFile, ref Int32 dwFlags);

        /// <summary>
        /// lpBytesReturned is by ref, so the caller's variable receives how many bytes were put
        /// into lpOutBuffer.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "DeviceIoControl", SetLastError = true)]
        internal extern static bool DeviceIoControlW(IntPtr hDevice, Int32 dwIoControlCode, byte[] lpInBuffer, Int32 nInBufferSize, [Out] byte[] lpOutBuffer, Int32 nOutBufferSize, ref Int32 lpBytesReturned, IntPtr lpOverlapped);
        /* OverLoad windows CE application */
        [DllImport("coredll.dll", EntryPoint = "EscapeCommFunction", SetLastError = true)]
        extern static private bool EscapeCommFunctionCE(IntPtr hHandle, Int32 function);

        [DllImport("coredll.dll", EntryPoint = "SetCommBreak", SetLastError = true)]
        extern static private bool SetCommBreakCE(IntPtr hHandle);

        [DllImport("coredll.dll", EntryPoint = "WaitForSingleObject", SetLastError = true)]
        extern static private Int32 WaitForSingleObjectCE(IntPtr hHandle, Int32 dwMilliseconds);

        [DllImport("coredll.dll", EntryPoint = "CreateEvent", SetLastError = true)]
        extern static private IntPtr CreateEventCE(IntPtr lpSecurityAttributes, bool bManualReset, bool bInitialState, String name);

        [DllImport("coredll.dll", EntryPoint = "WaitCommEvent", SetLastError = true)]
        extern static private bool WaitCommEventCE(IntPtr hFile, out Int32 dwFlags, IntPtr lpOverlapped);

        [DllImport("coredll.dll", EntryPoint = "GetCommMask", SetLastError = true)]
        extern static private bool GetCommMaskCE(IntPtr hFile, out Int32 dwFlags);

        [DllImport("coredll.dll", EntryPoint = "SetCommMask", SetLastError = true)]
        extern static private bool SetCommMaskCE(IntPtr hFile, Int32 dwFlags);

        [DllImport("coredll.dll", EntryPoint = "CreateFile", SetLastError = true)]
        extern static private IntPtr CreateFileCE(String lpFileName, Int32 dwDesiredAccess, Int32 dwShareMode, IntPtr lpSecurityAttributes, Int32 dwCreationDisposition, Int32 dwFlagsAndAttributes, IntPtr hTemplateFile);

        [DllImport("coredll.dll", EntryPoint = "CloseHandle", SetLastError = true)]
        extern static private bool CloseHandleCE(IntPtr hObject);

        [DllImport("coredll.dll", EntryPoint = "ReadFile", SetLastError = true)]
        extern static private bool ReadFileCE(IntPtr hFile, [Out] byte[] lpBuffer, Int32 nNumberOfBytesToRead, out Int32 nNumberOfBytesRead, IntPtr lpOverlapped);

        [DllImport("coredll.dll", EntryPoint = "WriteFile", SetLastError = true)]
        extern static private bool WriteFileCE(IntPtr fFile, byte[] lpBuffer, Int32 nNumberOfBytesToWrite, out Int32 lpNumberOfBytesWritten, IntPtr lpOverlapped);

        [DllImport("coredll.dll", EntryPoint = "GetCommState", SetLastError = true)]
        extern static private bool GetCommStateCE(IntPtr hFile, ref DCB lpDCB);

        [DllImport("coredll.dll", EntryPoint = "SetCommState", SetLastError = true)]
        extern static private bool SetCommStateCE(IntPtr hFile, [In] ref DCB lpDCB);

        [DllImport("coredll.dll", EntryPoint = "GetCommTimeouts", SetLastError = true)]
        extern static private bool GetCommTimeoutsCE(IntPtr hFile, out COMMTIMEOUTS lpCommTimeouts);

        [DllImport("coredll.dll", EntryPoint = "SetCommTimeouts", SetLastError = true)]
        internal extern static bool SetCommTimeoutsCE(IntPtr hFile, [In] ref COMMTIMEOUTS lpCommTimeouts);

        [DllImport("coredll.dll", EntryPoint = "PurgeComm", SetLastError = true)]
        internal extern static bool PurgeCommCE(IntPtr hFile, Int32 dwFlags);

        [DllImport("coredll.dll", EntryPoint = "GetCommModemStatus", SetLastError = true)]
        internal extern static bool GetCommModemStatusCE(IntPtr hFile, ref Int32 dwFlags);

        [DllImport("coredll.dll", EntryPoint = "DeviceIoControl", SetLastError = true)]
        internal extern static bool DeviceIoControlCE(IntPtr hDevice, Int32 dwIoControlCode, byte[] lpInBuffer, Int32 nInBufferSize, [Out] byte[] lpOutBuffer, Int32 nOutBufferSize, ref Int32 lpBytesReturned, IntPtr lpOverlapped);

        /// <summary>
        /// Because the declarations use SetLastError = true and this wrapper does nothing after the
        /// native call, Marshal.GetLastWin32Error still gives the failure reason when it returns
        /// false. For example, passing SETDTR raises DTR and CLRDTR drops it.
        /// </summary>
        public static bool EscapeCommFunction(IntPtr hHandle, Int32 function)
        {
            if (ComAPI.platform == PlatformID.WinCE)
                return ComAPI.EscapeCommFunctionCE(hHandle, function);
            return ComAPI.EscapeCommFunctionW(hHandle, function);
        }

        public static bool SetCommBreak(IntPtr hHandle)
        {
            if (ComAPI.platform == PlatformID.WinCE)
                return ComAPI.SetCommBreakCE(hHandle);
            return ComAPI.SetCommBreakW(hHandle);
        }

        /// <summary>
        /// Returns the native wait result code; a dwMilliseconds of -1 is INFINITE, so the call
        /// blocks until the object is signaled.
        /// </summary>
        public static Int32 WaitForSingleObject(IntPtr hHandle, Int32 dwMilliseconds)
        {
            if (ComAPI.platform == PlatformID.WinCE)
                return ComAPI.WaitForSingleObjectCE(hHandle, dwMilliseconds);
            return ComAPI.WaitForSingleObjectW(hHandle, dwMilliseconds);
        }

        /// <summary>
        /// Returns IntPtr.Zero on failure; a nonzero handle is a kernel object that has to be
        /// released with CloseHandle.
        /// </summary>
        public static IntPtr CreateEvent(IntPtr lpSecurityAttributes, bool bManualReset, bool bInitialState, String name)
        {
            if (ComAPI.platform == PlatformID.WinCE)
                return ComAPI.CreateEventCE(lpSecurityAttributes, bManualReset, bInitialState, name);
            return ComAPI.CreateEventW(lpSecurityAttributes, bManualReset, bInitialState, name);
        }

        /// <summary>
        /// With lpOverlapped as IntPtr.Zero on a handle opened without FILE_FLAG_OVERLAPPED, the
        /// call blocks until one of the events in the current mask occurs; dwFlags is then a subset
        /// of that mask.
        /// </summary>
        public static bool WaitCommEvent(IntPtr file, out Int32 dwFlags, IntPtr lpOverlapped)
        {
            if (ComAPI.platform == PlatformID.WinCE)
                return ComAPI.WaitCommEventCE(file, out dwFlags, lpOverlapped);
            return ComAPI.WaitCommEventW(file, out dwFlags, lpOverlapped);
        }

        public static bool GetCommMask(IntPtr file, out Int32 dwFlags)
        {
            if (ComAPI.platform == PlatformID.WinCE)
                return ComAPI.GetCommMaskCE(file, out dwFlags);
            return ComAPI.GetCommMaskW(file, out dwFlags);
        }

        /// <summary>
        /// Replaces the whole event mask; events not in dwFlags are no longer reported by
        /// WaitCommEvent.
        /// </summary>
        public static bool SetCommMask(IntPtr file, Int32 dwFlags)
        {
            if (ComAPI.platform == PlatformID.WinCE)
                return ComAPI.SetCommMaskCE(file, dwFlags);
            return ComAPI.SetCommMaskW(file, dwFlags);
        }

        /// <summary>
        /// This overload has no platform check and always goes to kernel32.dll, so on WinCE it
        /// reaches the desktop binding.
        /// </summary>
        public static Int32 SetCommMask(int hFile, int lpEvtMask)
        {
                 return ComAPI.SetCommMaskWInt32(hFile, lpEvtMask);
        }

        /// <summary>
        /// On failure the native call returns INVALID_HANDLE_VALUE, which is -1 and not
        /// IntPtr.Zero, so callers must compare against -1.
        /// </summary>
        public static IntPtr CreateFile(String lpFileName, Int32 dwDesiredAccess, Int32 dwShareMode, IntPtr lpSecurityAttributes, Int32 dwCreationDisposition, Int32 dwFlagsAndAttributes, IntPtr hTemplateFile)
        {
            if (ComAPI.platform == PlatformID.WinCE)
                return ComAPI.CreateFileCE(lpFileName, dwDesiredAccess, dwShareMode, lpSecurityAttributes, dwCreationDisposition, dwFlagsAndAttributes, hTemplateFile);
            return ComAPI.CreateFileW(lpFileName, dwDesiredAccess, dwShareMode, lpSecurityAttributes, dwCreationDisposition, dwFlagsAndAttributes, hTemplateFile);
        }

        public static bool CloseHandle(IntPtr hObject)
        {
            if (ComAPI.platform == PlatformID.WinCE)
                return ComAPI.CloseHandleCE(hObject);
            return ComAPI.CloseHandleW(hObject);
        }

        /// <summary>
        /// nNumberOfBytesToRead must not exceed lpBuffer.Length, since native code writes up to
        /// that many bytes into the array. nNumberOfBytesRead can come back smaller than requested
        /// when the port's timeouts expire first.
        /// </summary>
        public static bool ReadFile(IntPtr hFile, [Out] byte[] lpBuffer, Int32 nNumberOfBytesToRead, out Int32 nNumberOfBytesRead, IntPtr lpOverlapped)
        {
            if (ComAPI.platform == PlatformID.WinCE)
                return ComAPI.ReadFileCE(hFile, lpBuffer, nNumberOfBytesToRead, out nNumberOfBytesRead, lpOverlapped);
            return ComAPI.ReadFileW(hFile, lpBuffer, nNumberOfBytesToRead, out nNumberOfBytesRead, lpOverlapped);
        }

        /// <summary>
        /// lpNumberOfBytesWritten reports how many bytes were actually sent, which can be less than
        /// nNumberOfBytesToWrite if a write timeout elapses.
        /// </summary>
        public static bool WriteFile(IntPtr fFile, byte[] lpBuffer, Int32 nNumberOfBytesToWrite, out Int32 lpNumberOfBytesWritten, IntPtr lpOverlapped)
        {
            if (ComAPI.platform == PlatformID.WinCE)
                return ComAPI.WriteFileCE(fFile, lpBuffer, nNumberOfBytesToWrite, out lpNumberOfBytesWritten, lpOverlapped);
            return ComAPI.WriteFileW(fFile, lpBuffer, nNumberOfBytesToWrite, out lpNumberOfBytesWritten, lpOverlapped);
        }

        public static bool GetCommState(IntPtr hFile, ref DCB lpDCB)
        {
            if (ComAPI.platform == PlatformID.WinCE)
                return ComAPI.GetCommStateCE(hFile, ref lpDCB);
            return ComAPI.GetCommStateW(hFile, ref lpDCB);
        }

        public static bool SetCommState(IntPtr hFile, [In] ref DCB lpDCB)
        {
            if (ComAPI.platform == PlatformID.WinCE)
                return ComAPI.SetCommStateCE(hFile, ref lpDCB);
            return ComAPI.SetCommStateW(hFile, ref lpDCB);
        }

        /// <summary>
        /// Internal rather than public because its COMMTIMEOUTS parameter type is not public.
        /// </summary>
        internal static bool GetCommTimeouts(IntPtr hFile, out COMMTIMEOUTS lpCommTimeouts)
        {
            if (ComAPI.platform == PlatformID.WinCE)
                return ComAPI.GetCommTimeoutsCE(hFile, out lpCommTimeouts);
            return ComAPI.GetCommTimeoutsW(hFile, out lpCommTimeouts);
        }

        internal static bool SetCommTimeouts(IntPtr hFile, [In] ref COMMTIMEOUTS lpCommTimeouts)
        {
            if (ComAPI.platform == PlatformID.WinCE)
                return ComAPI.SetCommTimeoutsCE(hFile, ref lpCommTimeouts);
            return ComAPI.SetCommTimeoutsW(hFile, ref lpCommTimeouts);
        }

        /// <summary>
        /// dwFlags selects which queues or pending operations to discard; success means the
        /// selected buffers were emptied.
        /// </summary>
        public static bool PurgeComm(IntPtr hFile, Int32 dwFlags)
        {
            if (ComAPI.platform == PlatformID.WinCE)
                return ComAPI.PurgeCommCE(hFile, dwFlags);
            return ComAPI.PurgeCommW(hFile, dwFlags);
        }

        /// <summary>
        /// dwFlags receives the current modem line status bits; these are a different bit set from
        /// the EV_ event mask constants.
        /// </summary>
        public static bool GetCommModemStatus(IntPtr hFile, ref Int32 dwFlags)
        {
            if (ComAPI.platform == PlatformID.WinCE)
                return ComAPI.GetCommModemStatusCE(hFile, ref dwFlags);
            return ComAPI.GetCommModemStatusW(hFile, ref dwFlags);
        }

        public static bool DeviceIoControl(IntPtr hDevice, Int32 dwIoControlCode, byte[] lpInBuffer, Int32 nInBufferSize, [Out] byte[] lpOutBuffer, Int32 nOutBufferSize, ref Int32 lpBytesReturned, IntPtr lpOverlapped)
        {
            if (ComAPI.platform == PlatformID.WinCE)
                return ComAPI.DeviceIoControlCE(hDevice, dwIoControlCode, lpInBuffer, nInBufferSize, lpOutBuffer, nOutBufferSize, ref lpBytesReturned, lpOverlapped);
            return ComAPI.DeviceIoControlW(hDevice, dwIoControlCode, lpInBuffer, nInBufferSize, lpOutBuffer, nOutBufferSize, ref lpBytesReturned, lpOverlapped);
        }

        /// <summary>
        /// Mirrors the native DCB with sequential layout: 4+4+4 bytes, three 2-byte fields, eight
        /// single bytes and a final 2-byte field, 28 bytes in total. DCBLength is expected to hold
        /// that size.
        /// </summary>
        public struct DCB
        {
            public Int32 DCBLength;
            public Int32 BaudRate;
            /// <summary>
            /// Packs the boolean flow-control and parity flags of the native DCB as individual bits
            /// in one 32-bit value.
            /// </summary>
            internal Int32 Bitfield;
            public Int16 Reserved;
            public Int16 XonLim;
            public Int16 XoffLim;
            internal Byte ByteSize;
            public Byte Parity;
            public Byte StopBits;
            public Byte XonChar;
            public Byte XoffChar;
            public Byte ErrorChar;
            public Byte EofChar;
            public Byte EvtChar;
            public Int16 Reserved1;
        }

        /// <summary>
        /// All values are milliseconds. A read's total limit is readTotalTimeoutMultiplier times
        /// the bytes requested plus readTotalTimeoutConstant; with multiplier 10 and constant 100,
        /// reading 50 bytes may take up to 600 ms. Writes follow the same rule with the write
        /// fields.
        /// </summary>
        protected internal struct COMMTIMEOUTS
        {
            /// <summary>
            /// Longest gap allowed between two received bytes before ReadFile returns with what it
            /// has.
            /// </summary>
            internal Int32 readIntervalTimeout;
            internal Int32 readTotalTimeoutMultiplier;
            internal Int32 readTotalTimeoutConstant;
            internal Int32 writeTotalTimeoutMultiplier;
            internal Int32 writeTotalTimeoutConstant;
        }

        /// <summary>
        /// Carries state for an overlapped operation; hEvent is typically an event from CreateEvent
        /// that is signaled when the operation completes. Offset and OffsetHigh have no meaning for
        /// a serial device.
        /// </summary>
        public struct OVERLAPPED
        {
            public Int32 Internal;
            public Int32 InternalHigh;
            public Int32 Offset;
            public Int32 OffsetHigh;
            public IntPtr hEvent;
        }

        /// <summary>
        /// Native layout of port status: fBitFields packs the hold and wait flags, cbInQue and
        /// cbOutQue count bytes waiting in the input and output queues.
        /// </summary>
        struct COMSTAT
        {
            private Int32 fBitFields;
            private Int32 cbInQue;
            private Int32 cbOutQue;
        }
    }

    /// <summary>
    /// Declares exports of usbapi.dll by entry point name. None of them set SetLastError, so
    /// failures are seen only through their return values.
    /// </summary>
    public class UsbAPI
    {
        private static PlatformID platform = Environment.OSVersion.Platform;

        [DllImport("usbapi.dll", EntryPoint = "OpenUSB")]
        internal static extern bool Open();

        [DllImport("usbapi.dll", EntryPoint = "CloseUSB")]
        internal static extern bool Close();

        /// <summary>
        /// lpNumberOfBytesWritten receives how many of the requested bytes were sent.
        /// </summary>
        [DllImport("usbapi.dll", EntryPoint = "WriteUSB")]
        internal static extern bool Write(byte[] lpBuffer, Int32 nNumberOfBytesToWrite, out Int32 lpNumberOfBytesWritten);

        /// <summary>
        /// Like ReadFile, it fills lpBuffer in place, but it takes its own nTimeOut argument
        /// instead of relying on port timeouts.
        /// </summary>
        [DllImport("usbapi.dll", EntryPoint = "ReadUSB")]
        internal static extern bool Read([Out] byte[] lpBuffer, Int32 nNumberOfBytesToRead, out Int32 lpNumberOfBytesRead, Int32 nTimeOut);

        /// <summary>
        /// Takes a timeout and a retry count and returns nothing, so success cannot be checked from
        /// this call.
        /// </summary>
        [DllImport("usbapi.dll", EntryPoint = "FlushUSBPort")]
        internal static extern void Flush(Int32 nTimeOut, Int32 nRetries);

        [DllImport("usbapi.dll", EntryPoint = "ResetUSBBuffer")]
        internal static extern void ResetBuffer();

        /// <summary>
        /// Returns the interface status as an unsigned value straight from the native export, with
        /// no interpretation here.
        /// </summary>
        [DllImport("usbapi.dll", EntryPoint = "GetUSBInterfaceStatus")]
        internal static extern uint GetUSBInterfaceStatus();
    }
}
