using System;
using System.Windows.Forms;
using dk.gov.oiosi.exception;

namespace dk.gov.oiosi.client.ui.Errors
{
    /// <summary>
    /// Shows the exceptions that background work (e.g. the message store's threads) reports, in an
    /// error window on the main window's thread.
    /// </summary>
    public class UIExceptionListener
    {
        private readonly MainForm _mainForm;

        public UIExceptionListener(MainForm mainForm)
        {
            _mainForm = mainForm;
        }

        public void ListenTo(IAsyncExceptionThrower exceptionThrower)
        {
            exceptionThrower.ExceptionThrown += OnExceptionThrown;
        }

        private void OnExceptionThrown(object sender, Exception exception)
        {
            if (ClientApplication.IsClosing())
                return;

            if (_mainForm.InvokeRequired)
                _mainForm.BeginInvoke((MethodInvoker)(() => ErrorWindow.ShowErrorWindow(exception)));
            else
                ErrorWindow.ShowErrorWindow(exception);
        }
    }
}
