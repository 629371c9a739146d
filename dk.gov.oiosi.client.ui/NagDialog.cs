/*
 * Shows a gateway nag screen modally and reports how it ended. The constructor fills the labels
 * from the NagScreen, hides the reject button when there is no reject label, and starts a
 * one-second countdown timer when a timeout is set. Button clicks and the last timer tick all go
 * through CloseWithReason, which records the reason before closing. FormClosing refuses a user
 * close while no reason is recorded, and FormClosed passes the recorded reason to the callback.
 */
using System;
using System.Windows.Forms;
using dk.zenlalin.common;

namespace dk.zenlalin.edelivery
{
	/// <summary>
	/// How a NagDialog was closed.
	/// </summary>
	public enum NagDialogCloseReason
	{
		ClickedConfirm,
		ClickedReject,
		Timeout
	}

	/// <summary>
	/// Shows a nag screen from the gateway as a modal dialog: title, text, a confirm button, a
	/// reject button when the screen has a reject label, and a countdown when it has a timeout.
	/// The callback is called once, when the dialog closes, with the reason.
	/// </summary>
	public class NagDialog : Form
	{
		private readonly NagScreen _nagScreen;
		private readonly Action<NagScreen, NagDialogCloseReason> _closedCallback;
		/// <summary>
		/// Stays null until a button or the timeout picks a reason; both closing handlers read it,
		/// so it must be set before Close runs.
		/// </summary>
		private NagDialogCloseReason? _closeReason;
		private int _secondsLeft;

		public NagDialog(NagScreen nagScreen, Action<NagScreen, NagDialogCloseReason> closedCallback)
		{
			_nagScreen = nagScreen;
			_closedCallback = closedCallback;

			InitializeComponent();

			this.Text = nagScreen.Title;
			lblTitle.Text = nagScreen.Title;
			lblText.Text = nagScreen.Text;
			// A screen without a confirm label still gets a usable button, labelled "OK".
			btnConfirm.Text = nagScreen.ConfirmButtonLabel ?? "OK";

			// Without a reject label the screen is mandatory: only confirm (or the timeout) closes it.
			if (nagScreen.RejectButtonLabel != null)
			{
				btnReject.Text = nagScreen.RejectButtonLabel;
				// Escape then clicks the reject button and closes through BtnReject_Click; on a
				// mandatory screen Escape does nothing.
				this.CancelButton = btnReject;
			}
			else
			{
				btnReject.Visible = false;
			}

			if (nagScreen.TimeoutSeconds.HasValue)
			{
				// With 3 seconds the label shows "3 sekunder", the ticks show 2 and then "1
				// sekund", and the third tick closes with Timeout; a value of 0 or less closes at
				// the first tick.
				_secondsLeft = nagScreen.TimeoutSeconds.Value;
				ShowCountdown();
				timerCountdown.Start();
			}
			else
			{
				lblCountdown.Visible = false;
			}
		}

		private void ShowCountdown()
		{
			lblCountdown.Text = "Lukker automatisk om " + _secondsLeft + (_secondsLeft == 1 ? " sekund" : " sekunder");
		}

		private void CloseWithReason(NagDialogCloseReason reason)
		{
			// Set before Close so that NagDialog_FormClosing lets this close through.
			_closeReason = reason;
			timerCountdown.Stop();
			this.Close();
		}

		private void BtnConfirm_Click(object sender, EventArgs e)
		{
			CloseWithReason(NagDialogCloseReason.ClickedConfirm);
		}

		private void BtnReject_Click(object sender, EventArgs e)
		{
			CloseWithReason(NagDialogCloseReason.ClickedReject);
		}

		private void TimerCountdown_Tick(object sender, EventArgs e)
		{
			_secondsLeft--;
			if (_secondsLeft <= 0)
			{
				CloseWithReason(NagDialogCloseReason.Timeout);
			}
			else
			{
				ShowCountdown();
			}
		}

		private void NagDialog_FormClosing(object sender, FormClosingEventArgs e)
		{
			// The user must answer with a button; closing the window otherwise is refused.
			if (_closeReason == null && e.CloseReason == CloseReason.UserClosing)
			{
				// Closes not started by the user, such as an application exit, pass, but leave no
				// reason, so no callback follows.
				e.Cancel = true;
			}
		}

		private void NagDialog_FormClosed(object sender, FormClosedEventArgs e)
		{
			timerCountdown.Stop();
			if (_closeReason.HasValue)
			{
				_closedCallback(_nagScreen, _closeReason.Value);
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.lblTitle = new System.Windows.Forms.Label();
			this.lblText = new System.Windows.Forms.Label();
			this.pnlButtons = new System.Windows.Forms.Panel();
			this.lblCountdown = new System.Windows.Forms.Label();
			this.btnReject = new System.Windows.Forms.Button();
			this.btnConfirm = new System.Windows.Forms.Button();
			this.timerCountdown = new System.Windows.Forms.Timer(this.components);
			this.pnlButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			this.lblTitle.BackColor = System.Drawing.SystemColors.InactiveCaption;
			this.lblTitle.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblTitle.Location = new System.Drawing.Point(0, 0);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Padding = new System.Windows.Forms.Padding(11, 0, 11, 0);
			this.lblTitle.Size = new System.Drawing.Size(484, 36);
			this.lblTitle.TabIndex = 0;
			this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblText
			// 
			this.lblText.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblText.Location = new System.Drawing.Point(0, 36);
			this.lblText.Name = "lblText";
			this.lblText.Padding = new System.Windows.Forms.Padding(11);
			this.lblText.Size = new System.Drawing.Size(484, 170);
			this.lblText.TabIndex = 1;
			// 
			// pnlButtons
			// 
			this.pnlButtons.BackColor = System.Drawing.SystemColors.Control;
			this.pnlButtons.Controls.Add(this.lblCountdown);
			this.pnlButtons.Controls.Add(this.btnReject);
			this.pnlButtons.Controls.Add(this.btnConfirm);
			this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlButtons.Location = new System.Drawing.Point(0, 206);
			this.pnlButtons.Name = "pnlButtons";
			this.pnlButtons.Size = new System.Drawing.Size(484, 45);
			this.pnlButtons.TabIndex = 2;
			// 
			// lblCountdown
			// 
			this.lblCountdown.AutoSize = true;
			this.lblCountdown.ForeColor = System.Drawing.SystemColors.GrayText;
			this.lblCountdown.Location = new System.Drawing.Point(11, 16);
			this.lblCountdown.Name = "lblCountdown";
			this.lblCountdown.Size = new System.Drawing.Size(0, 13);
			this.lblCountdown.TabIndex = 2;
			// 
			// btnReject
			// 
			this.btnReject.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnReject.Location = new System.Drawing.Point(242, 11);
			this.btnReject.Name = "btnReject";
			this.btnReject.Size = new System.Drawing.Size(110, 23);
			this.btnReject.TabIndex = 1;
			this.btnReject.UseVisualStyleBackColor = true;
			this.btnReject.Click += new System.EventHandler(this.BtnReject_Click);
			// 
			// btnConfirm
			// 
			this.btnConfirm.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnConfirm.Location = new System.Drawing.Point(362, 11);
			this.btnConfirm.Name = "btnConfirm";
			this.btnConfirm.Size = new System.Drawing.Size(110, 23);
			this.btnConfirm.TabIndex = 0;
			this.btnConfirm.UseVisualStyleBackColor = true;
			this.btnConfirm.Click += new System.EventHandler(this.BtnConfirm_Click);
			// 
			// timerCountdown
			// 
			this.timerCountdown.Interval = 1000;
			this.timerCountdown.Tick += new System.EventHandler(this.TimerCountdown_Tick);
			// 
			// NagDialog
			// 
			this.AcceptButton = this.btnConfirm;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.ClientSize = new System.Drawing.Size(484, 251);
			this.ControlBox = false;
			this.Controls.Add(this.lblText);
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.pnlButtons);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NagDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.NagDialog_FormClosing);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.NagDialog_FormClosed);
			this.pnlButtons.ResumeLayout(false);
			this.pnlButtons.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.Label lblText;
		private System.Windows.Forms.Panel pnlButtons;
		private System.Windows.Forms.Label lblCountdown;
		private System.Windows.Forms.Button btnReject;
		private System.Windows.Forms.Button btnConfirm;
		private System.Windows.Forms.Timer timerCountdown;
	}
}
