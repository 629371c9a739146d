using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace dk.gov.oiosi.client.ui.Errors
{
    /// <summary>
    /// Shows an exception to the user: its message and the messages of its inner exceptions.
    /// The static methods may be called from any thread; the window is shown on the UI thread.
    /// </summary>
    public class ErrorWindow : Form
    {
        private readonly TextBox txtMessage;
        private readonly Button btnOk;

        public ErrorWindow(Exception exception)
        {
            txtMessage = new TextBox
            {
                Multiline = true,
                ReadOnly = true,
                ScrollBars = ScrollBars.Vertical,
                Dock = DockStyle.Fill,
                BackColor = SystemColors.Window,
                Lines = GetMessages(exception).ToArray(),
                TabIndex = 1
            };
            btnOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom, TabIndex = 0 };
            btnOk.Click += (sender, e) => Close();

            Controls.Add(txtMessage);
            Controls.Add(btnOk);
            AcceptButton = btnOk;
            Text = "Fejl";
            ClientSize = new Size(460, 220);
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
        }

        /// <summary>
        /// Shows the error window and waits until the user has closed it.
        /// </summary>
        public static void ShowBlockingErrorWindow(Exception exception)
        {
            var owner = GetUIForm();
            if (owner != null && owner.InvokeRequired)
            {
                owner.Invoke((MethodInvoker)(() => ShowBlockingErrorWindow(exception)));
                return;
            }
            using (var window = new ErrorWindow(exception))
            {
                window.ShowDialog(owner);
            }
        }

        /// <summary>
        /// Shows the error window and returns at once.
        /// </summary>
        public static void ShowErrorWindow(Exception exception)
        {
            var owner = GetUIForm();
            if (owner != null && owner.InvokeRequired)
            {
                owner.BeginInvoke((MethodInvoker)(() => ShowErrorWindow(exception)));
                return;
            }
            new ErrorWindow(exception).Show(owner);
        }

        /// <summary>
        /// The first open form with a window: its thread is the UI thread.
        /// </summary>
        private static Form GetUIForm()
        {
            return Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.IsHandleCreated && !form.IsDisposed);
        }

        private static IEnumerable<string> GetMessages(Exception exception)
        {
            for (var current = exception; current != null; current = current.InnerException)
            {
                yield return current.Message;
                if (current.InnerException != null)
                    yield return " ";
            }
        }
    }
}
