using System;
using System.Diagnostics;
using System.Windows.Forms;
using dk.zenlalin.common;
using dk.gov.oiosi.client.ui.Errors;

namespace dk.gov.oiosi.client.ui
{
    /// <summary>
    /// The start of NemHandel Klient
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // An exception that escapes an event handler on the UI thread is shown, and the program goes on.
            Application.ThreadException += (sender, e) => ErrorWindow.ShowBlockingErrorWindow(e.Exception);

            // Only one client may run per user, unless the registry switch turns the check off.
            if (!RegistryChecker.IgnoreCheckUniqueProcess())
            {
                var current = Process.GetCurrentProcess();
                if (Process.GetProcessesByName(current.ProcessName).Length > 1)
                {
                    MessageBox.Show("NemHandel Klient kører allerede.", "NemHandel Klient", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
            }

            Application.Run(new MainForm());
        }
    }
}
