using System;
using System.Drawing;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace dk.gov.oiosi.client.ui
{
    /// <summary>
    /// A small modal progress dialog that runs a piece of work on its own thread and closes when
    /// the work ends.
    /// </summary>
    public class WaitForm : Form
    {
        private readonly Label lblHeader;
        private readonly Label lblText;
        private readonly ProgressBar progressBar;

        public WaitForm()
        {
            lblHeader = new Label
            {
                Font = new Font("Tahoma", 9F, FontStyle.Bold),
                Location = new Point(12, 12),
                Size = new Size(376, 18)
            };
            lblText = new Label { Location = new Point(12, 36), Size = new Size(376, 32) };
            progressBar = new ProgressBar
            {
                Style = ProgressBarStyle.Marquee,
                Location = new Point(12, 74),
                Size = new Size(376, 18)
            };
            Controls.Add(lblHeader);
            Controls.Add(lblText);
            Controls.Add(progressBar);

            ClientSize = new Size(400, 104);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
        }

        /// <summary>
        /// Shows the dialog while work runs on a new thread, and returns when it has ended.
        /// An exception from the work is thrown again here.
        /// </summary>
        public void ShowProgressDialog(string header, string text, Func<Task> work)
        {
            Text = header;
            lblHeader.Text = header;
            lblText.Text = text;

            Exception error = null;
            // Mono's ShowDialog blocks the other windows' input and also sets their Enabled to false,
            // and a form that is not enabled ignores Close: the work could not close the main window
            // (the start's exit after the root certificate box). Enabled is given back; input stays blocked.
            var enabledForms = Application.OpenForms.Cast<Form>().Where(form => form.Enabled).ToList();
            Shown += (sender, e) =>
            {
                enabledForms.ForEach(form => form.Enabled = true);
                var thread = new Thread(() =>
                {
                    try
                    {
                        work().GetAwaiter().GetResult();
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                    }
                    // The work may have ended the application (Application.Exit), which already closed the dialog.
                    if (IsHandleCreated)
                        BeginInvoke((MethodInvoker)Close);
                }) { IsBackground = true };
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
            };
            ShowDialog();

            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }
    }
}
