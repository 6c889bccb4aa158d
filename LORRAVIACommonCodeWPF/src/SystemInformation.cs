/*
 * Gathers machine details into a readable report and supplies application version and build data.
 * SystemInfoText queries WMI for the operating system, processor, memory and video controllers. It
 * also walks every screen, using Win32 calls to read each monitor's current resolution and
 * effective DPI. GetCurrentMonitor finds the monitor under the application's main window so the
 * report can mark it with an asterisk. Instance methods return the registration text and build
 * date given to the constructor, and the file version of the entry assembly.
 */
using DevExpress.Xpf.Core;
using LORRAVIA.CommonCode;
using LORRAVIA.CommonCode_WPF.View;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using Screen = System.Windows.Forms.Screen;

namespace LORRAVIA.CommonCode_WPF
{
    public class SystemInformation : ISystemInformation
    {
        /// <summary>
        /// Managed layout of the Win32 DEVMODE structure, passed by reference to
        /// EnumDisplaySettings. Field order and the fixed 32-character strings must match the
        /// native layout, or the resolution fields would be read from the wrong offsets.
        /// </summary>
        public struct DEVMODE
        {
            private const int CCHDEVICENAME = 32; 
            private const int CCHFORMNAME = 32; 
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = CCHDEVICENAME)] 
            public string dmDeviceName; 
            public short dmSpecVersion; 
            public short dmDriverVersion; 
            public short dmSize; 
            public short dmDriverExtra; 
            public int dmFields; 
            public int dmPositionX; 
            public int dmPositionY; 
            public System.Windows.Forms.ScreenOrientation dmDisplayOrientation; 
            public int dmDisplayFixedOutput; 
            public short dmColor; 
            public short dmDuplex; 
            public short dmYResolution; 
            public short dmTTOption; 
            public short dmCollate; 
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = CCHFORMNAME)] 
            public string dmFormName; 
            public short dmLogPixels; 
            public int dmBitsPerPel; 
            public int dmPelsWidth; 
            public int dmPelsHeight; 
            public int dmDisplayFlags; 
            public int dmDisplayFrequency; 
            public int dmICMMethod; 
            public int dmICMIntent; 
            public int dmMediaType; 
            public int dmDitherType; 
            public int dmReserved1; 
            public int dmReserved2; 
            public int dmPanningWidth; 
            public int dmPanningHeight; 
        }

        [DllImport("user32.dll", SetLastError = false)]
        public static extern bool EnumDisplaySettings(string lpszDeviceName, int iModeNum, ref DEVMODE lpDevMode);

        /// <summary>
        /// Chooses which kind of DPI GetDpiForMonitor reports; only Effective is used here.
        /// </summary>
        public enum DpiType
        {
            Effective = 0,
            Angular = 1,
            Raw = 2,
        }
        [DllImport("User32.dll")]
        static extern IntPtr MonitorFromPoint([In] System.Drawing.Point pt, [In] uint dwFlags);

        [DllImport("Shcore.dll")]
        static extern IntPtr GetDpiForMonitor([In] IntPtr hmonitor, [In] DpiType dpiType, out uint dpiX, out uint dpiY);

        public SystemInformation(string extendedRegistrationInfo, DateTimeOffset buildDate)
        {
            this.extendedRegistrationInfo = extendedRegistrationInfo;
            this.buildDate = buildDate;
        }


        private string extendedRegistrationInfo;

        public string GetSystemInfoText()
        {
            return SystemInfoText();
        }

        public static string SystemInfoText()
        {
            var builder = new StringBuilder();
            var cpus = new ManagementClass("Win32_Processor").GetInstances();
            var systems = new ManagementClass("Win32_OperatingSystem").GetInstances();

            // WMI reports these memory values in kilobytes, so dividing by 1024 twice gives
            // gigabytes: 16777216 KB times factor is 16 GB.
            const double factor = 1.0 / (1024 * 1024);
            var unit = " GB";

            foreach (ManagementObject system in systems)
            {
                builder.AppendFormat("OS: {0}, {1}", system.Properties["Caption"].Value,
                    Environment.Is64BitOperatingSystem ? "64bit" : "32bit");

                builder.AppendFormat("\nOS Version: (Major: {0}, Minor: {1}, Build: {2})",
                    Environment.OSVersion.Version.Major,
                    Environment.OSVersion.Version.Minor,
                    Environment.OSVersion.Version.Build);

                // Only the first processor instance is named, and the line is left out when WMI
                // returns none.
                if (cpus.OfType<ManagementObject>().Any())
                {
                    builder.AppendFormat("\nProcessor Name: {0}", cpus.OfType<ManagementObject>().FirstOrDefault()?.Properties["Name"].Value);
                }

                builder.AppendFormat("\nNumber of Processors: {0}", Environment.ProcessorCount);
                builder.AppendFormat("\nFree Physical Memory: {0:0.##}{1}",
                    Convert.ToInt64(system.Properties["FreePhysicalMemory"].Value) * factor, unit);
                builder.AppendFormat("\nTotal Physical Memory: {0:0.##}{1}",
                    Convert.ToInt64(system.Properties["TotalVisibleMemorySize"].Value) * factor, unit);
            }

            var curMonitor = GetCurrentMonitor();
            for (var index = 0; index < System.Windows.Forms.Screen.AllScreens.Count(); index++)
            {
                var screen = System.Windows.Forms.Screen.AllScreens[index];
                uint dpiX=0, dpiY=0;
                var monitor = GetDpi(screen, DpiType.Effective, out dpiX, out dpiY);
                DEVMODE mode = new DEVMODE();

                // EnumDisplaySettings requires dmSize to hold the structure size before the call.
                mode.dmSize = (short)Marshal.SizeOf(typeof(DEVMODE));

                // Mode number -1 asks for the display's current settings, which fills dmPelsWidth
                // and dmPelsHeight.
                EnumDisplaySettings(screen.DeviceName, -1, ref mode);

                // Scaling is the effective DPI over the 96 DPI baseline, rounded to two places:
                // 144 DPI gives 1.5 and 120 DPI gives 1.25.
                var scalingPer = Math.Round(Decimal.Divide(dpiX, 96), 2);
                // The asterisk marks the display whose monitor handle matches the one under the
                // main window.
                builder.AppendFormat("\nDisplay {0}: {1}x{2}, {3} DPI, {4} Scaling {5}", index + 1, mode.dmPelsWidth, mode.dmPelsHeight,
                    dpiX, scalingPer.ToString(), curMonitor.Equals(monitor) ? "*" : "");
            }

            using (ManagementObjectSearcher srchSearch = new ManagementObjectSearcher("select * from Win32_VideoController"))
            {
                // Video controllers are numbered from 1, in WMI enumeration order.
                int n = 1;
                foreach (var moVideo in srchSearch.Get())
                {
                    builder.AppendFormat("\nVideo Processor {0}: {1}", n, moVideo["VideoProcessor"]);
                    n++;
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Requires Application.Current.MainWindow to be set. A maximized window is located through
        /// the working area of the screen that holds its handle; otherwise its Left and Top are
        /// used. The point sits one pixel inside the corner, and flag 2 (MONITOR_DEFAULTTONEAREST)
        /// returns the nearest monitor when the point lies on none.
        /// </summary>
        public static IntPtr GetCurrentMonitor()
        {
            IntPtr monitor = IntPtr.Zero;
            if (System.Windows.Application.Current.MainWindow.WindowState == WindowState.Maximized)
            {
                var screen = Screen.FromHandle(new WindowInteropHelper(System.Windows.Application.Current.MainWindow).Handle);
                monitor = MonitorFromPoint(new System.Drawing.Point(screen.WorkingArea.Left + 1, screen.WorkingArea.Top + 1), 2);
            }
            else
            {
                monitor = MonitorFromPoint(new System.Drawing.Point((int)System.Windows.Application.Current.MainWindow.Left + 1, (int)System.Windows.Application.Current.MainWindow.Top + 1), 2);
            }
            return monitor;
        }

        /// <summary>
        /// Returns the monitor handle for one pixel inside the screen's top-left corner and puts
        /// its DPI in the out parameters. SystemInfoText compares this handle with the one from
        /// GetCurrentMonitor.
        /// </summary>
        public static IntPtr GetDpi(Screen screen, DpiType dpiType, out uint dpiX, out uint dpiY)
        {
            var monitor = MonitorFromPoint(new System.Drawing.Point(screen.Bounds.Left + 1, screen.Bounds.Top + 1), 2);

            GetDpiForMonitor(
              monitor,
              dpiType,
              out dpiX,
              out dpiY);
            return monitor;
        }


        /// <summary>
        /// Falls back to this library's assembly when there is no entry assembly.
        /// </summary>
        protected static Assembly GetEntryOrExecutingAssembly()
        {
            var assembly = Assembly.GetEntryAssembly();
            if (assembly == null)
            {
                assembly = Assembly.GetExecutingAssembly();
            }
            return assembly;
        }

        public string GetAppVersion(bool as_number = true)
        {
            var fileVersionInfo = FileVersionInfo.GetVersionInfo(GetEntryOrExecutingAssembly().Location);
            string version = fileVersionInfo.ProductVersion;
            if (as_number)
            {
                version = string.Format("{0}.{1}{2}{3}", fileVersionInfo.FileMajorPart, fileVersionInfo.FileMinorPart, fileVersionInfo.FileBuildPart, fileVersionInfo.FilePrivatePart);
            }
            return version ?? string.Empty;
        }

        public string GetExtendedRegistrationInfo()
        {
            return this.extendedRegistrationInfo;
        }

        /// <summary>
        /// Stored as an offset, but GetBuildDateTime returns only its DateTime part, which drops
        /// the offset and has Kind Unspecified.
        /// </summary>
        private DateTimeOffset buildDate { get; }
        public DateTime GetBuildDateTime()
        {
            return this.buildDate.DateTime;
        }

        /// <summary>
        /// An invalid format string throws a FormatException, which is caught and turned into an
        /// empty string.
        /// </summary>
        public string GetBuildDateString(string format = "yyyy-MM-dd")
        {
            try
            {
                var date = GetBuildDateTime();
                return date.ToString(format);
            }
            catch
            {
                return string.Empty;
            }
        }
    }
}
