/*
 * Wraps two dwmapi.dll entry points for callers. DwmIsCompositionEnabled reports composition as on
 * only when the native call returns 0 and also sets the flag, and it falls back to false when the
 * DLL cannot be loaded. DwmExtendFrameIntoClientArea passes the margins by reference to the native
 * call and ignores its result. MARGINS is laid out sequentially so its four ints keep the left,
 * right, top, bottom order.
 */
using System;
using System.Runtime.InteropServices;

namespace MBInstaller
{
    /// <summary>
    /// Windows' Desktop Window Manager (dwmapi.dll), which frmMain uses for its glass frame.
    /// Where dwmapi is missing, composition is off.
    /// </summary>
    static class DwmApi
    {
        [StructLayout(LayoutKind.Sequential)]
        public struct MARGINS
        {
            public int Left;
            public int Right;
            public int Top;
            public int Bottom;

            public MARGINS(int left, int right, int top, int bottom)
            {
                Left = left;
                Right = right;
                Top = top;
                Bottom = bottom;
            }
        }

        [DllImport("dwmapi.dll", EntryPoint = "DwmIsCompositionEnabled")]
        private static extern int IsCompositionEnabled(out bool enabled);

        [DllImport("dwmapi.dll", EntryPoint = "DwmExtendFrameIntoClientArea")]
        private static extern int ExtendFrameIntoClientArea(IntPtr hWnd, ref MARGINS margins);

        public static bool DwmIsCompositionEnabled()
        {
            try
            {
                bool enabled;
                return IsCompositionEnabled(out enabled) == 0 && enabled;
            }
            catch (DllNotFoundException)
            {
                // On systems without dwmapi.dll the first call throws DllNotFoundException, which
                // is read as composition off.
                return false;
            }
        }

        public static void DwmExtendFrameIntoClientArea(IntPtr hWnd, MARGINS margins)
        {
            ExtendFrameIntoClientArea(hWnd, ref margins);
        }
    }
}
