/*
 * Wraps two User32 calls, one that locks the workstation and one that reads the tick count of the
 * last keyboard or mouse input, so that idle time can be measured against Environment.TickCount.
 */
using System;

namespace Raltato
{
    class clsWin32
    {
        [System.Runtime.InteropServices.DllImport("User32.dll")]
        public  static extern bool LockWorkStation();
        [System.Runtime.InteropServices.DllImport("User32.dll", SetLastError = true)]
        private static extern bool GetLastInputInfo(ref LASTINPUTINFO plii);

        public static uint GetIdleTime()
        {
            LASTINPUTINFO lastInPut = new LASTINPUTINFO();
            // GetLastInputInfo needs cbSize set to the structure's size before the call.
            lastInPut.cbSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf(lastInPut);
            GetLastInputInfo(ref lastInPut);

            // Both values are cast to uint, so the subtraction wraps modulo 2^32 and stays correct
            // when the tick count rolls over. For example, a tick count of 5000 and a last input
            // at 2000 give 3000 ms idle.
            return ((uint)Environment.TickCount - lastInPut.dwTime);
        }

        public static long GetTickCount()
        {
            return (Environment.TickCount);
        }

        public static long GetLastInputTime()
        {
            LASTINPUTINFO lastInPut = new LASTINPUTINFO();
            lastInPut.cbSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf(lastInPut);
            if (!GetLastInputInfo(ref lastInPut))
            {
                // On failure, the exception message is the Win32 error code as text.
                throw new Exception(System.Runtime.InteropServices.Marshal.GetLastWin32Error().ToString());
            }
            else
            {
                return (lastInPut.dwTime);
            }
        }
    }
}
