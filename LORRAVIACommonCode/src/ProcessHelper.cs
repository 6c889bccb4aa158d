/*
 * Opens a URI or path with the shell's default handler. A null or empty string does nothing and
 * any exception from Process.Start is ignored, while a null Uri throws when AbsoluteUri is read.
 */
using System;
using System.Diagnostics;

namespace LORRAVIA.CommonCode
{
    public static class ProcessHelper
    {
        public static void StartProcess(Uri URI)
        {
            StartProcess(URI.AbsoluteUri);
        }
        public static void StartProcess(string stringURI)
        {
            if (!string.IsNullOrEmpty(stringURI))
            {
                ProcessStartInfo psi = new ProcessStartInfo(stringURI);
                {
                    psi.UseShellExecute = true;
                    psi.Verb = "open";
                }
                try
                {
                    Process.Start(psi);
                }
                catch { }
            }
        }
    }
}
