/*
 * A skinned modal message box: the constructor builds the controls and sets title and message, and
 * the static ShowMessage helpers create, show and dispose it, centered on an owner or the screen.
 * On load it stays on top, refreshes its blended background and gives the title bar focus events;
 * a left click on OK or close shuts it.
 */
using QuavaVel.CommonUI.Controls;
using System;
using System.Drawing;
using System.Windows.Forms;
namespace Launcher
{
	internal sealed class MessageDialog2 : BlendBackgroundForm
	{
		private BlendLabel lblMessage;
		private BlendButton titlebarClose;
		private Button buttonOk;
		private BlendButton titlebar;
		internal MessageDialog2(string message, string title)
		{
			InitializeComponent();
			this.Icon = AppConstants.AppIcon;
			this.Text = title;
			// This overwrites the placeholder "MessageBox" text set in InitializeComponent, so it
			// must come after that call.
			this.lblMessage.LabelMessage = message;
		}
		internal static void ShowMessage(IWin32Window owner, string message, string title)
		{
			// The using block disposes the form once ShowDialog returns, because closing a modal
			// form does not dispose it.
			using (MessageDialog2 messageBox = new MessageDialog2(message, title))
			{
				messageBox.StartPosition = FormStartPosition.CenterParent;
				messageBox.ShowDialog(owner);
			}
		}
		internal static void ShowMessage(string message, string title)
		{
			using (MessageDialog2 messageBox = new MessageDialog2(message, title))
			{
				messageBox.StartPosition = FormStartPosition.CenterScreen;
				messageBox.ShowDialog();
			}
		}
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MessageDialog2));
			this.buttonOk = new Button();
			this.titlebarClose = new BlendButton();
			this.titlebar = new BlendButton();
			this.lblMessage = new BlendLabel();
			this.SuspendLayout();
			this.buttonOk.DialogResult = DialogResult.OK;
			this.buttonOk.Location = new Point(115, 84);
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Size = new Size(36, 23);
			this.buttonOk.TabIndex = 0;
			this.buttonOk.UseVisualStyleBackColor = true;
			this.buttonOk.MouseClick += new MouseEventHandler(this.buttonOk_MouseClick);
			this.titlebarClose.BackColor = Color.Transparent;
			this.titlebarClose.BackgroundImage = (Image)resources.GetObject("titlebarCloseUp");
			this.titlebarClose.BackgroundImageLayout = ImageLayout.None;
			this.titlebarClose.BaseImage = (Image)resources.GetObject("titlebarCloseUp");
			this.titlebarClose.Cursor = Cursors.Hand;
			this.titlebarClose.HoverImage = (Image)resources.GetObject("titlebarCloseOver");
			this.titlebarClose.Location = new Point(324, 1);
			this.titlebarClose.MovableTitleBar = false;
			this.titlebarClose.Name = "titlebarClose";
			this.titlebarClose.Size = new Size(23, 23);
			this.titlebarClose.TabIndex = 1;
			this.titlebarClose.MouseClick += new MouseEventHandler(this.titlebarClose_MouseClick);
			this.titlebar.BackColor = Color.Transparent;
			this.titlebar.BackgroundImage = (Image)resources.GetObject("titlebar_background");
			this.titlebar.BackgroundImageLayout = ImageLayout.None;
			this.titlebar.BaseImage = (Image)resources.GetObject("titlebar_background");
			this.titlebar.Cursor = Cursors.Hand;
			this.titlebar.HoverImage = (Image)resources.GetObject("titlebar_background");
			this.titlebar.Location = new Point(0, 0);
			this.titlebar.MovableTitleBar = false;
			this.titlebar.Name = "titlebar";
			this.titlebar.Size = new Size(349, 25);
			this.titlebar.TabIndex = 3;
			this.titlebar.MouseClick += new MouseEventHandler(this.titlebar_MouseClick);
			this.lblMessage.BackColor = Color.Transparent;
			this.lblMessage.BackgroundImage = (Image)resources.GetObject("message_Background");
			this.lblMessage.BackgroundImageLayout = ImageLayout.None;
			this.lblMessage.BaseImage = null;
			this.lblMessage.HorzAlignment = StringAlignment.Center;
			this.lblMessage.HoverImage = null;
			this.lblMessage.LabelColor = Color.White;
			this.lblMessage.LabelFont = new Font(Resources.CysaNoFont, 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.lblMessage.LabelMessage = "MessageBox";
			this.lblMessage.Location = new Point(0, 27);
			this.lblMessage.MovableTitleBar = false;
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new Size(349, 41);
			this.lblMessage.TabIndex = 4;
			this.lblMessage.VertAlignment = StringAlignment.Center;
			this.AcceptButton = this.buttonOk;
			this.AutoScaleMode = AutoScaleMode.None;
			this.BackgroundImage = (Image)resources.GetObject("MessageBox_background");
			this.BackgroundBitmap = (Image)resources.GetObject("MessageBox_blendImage");
			this.ClientSize = new Size(349, 119);
			this.Controls.Add(this.buttonOk);
			this.Controls.Add(this.titlebarClose);
			this.Controls.Add(this.titlebar);
			this.Controls.Add(this.lblMessage);
			this.Name = "MessageBox";
			this.Text = "MessageBox";
			base.Load += new EventHandler(this.MessageBox_Load);
			this.ResumeLayout(false);
		}
		private void MessageBox_Load(object sender, EventArgs e)
		{
			base.TopMost = true;
			this.RefreshBackground();
			this.InvokeGotFocus(this.titlebar, e);
		}
		/// <summary>
		/// A left click closes the dialog; other mouse buttons are ignored.
		/// </summary>
		private void titlebarClose_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left)
			{
				return;
			}
			this.Close();
		}
		/// <summary>
		/// Only a left mouse click is handled here; Enter still closes the dialog through
		/// AcceptButton and the button's DialogResult.OK.
		/// </summary>
		private void buttonOk_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left)
			{
				return;
			}
			this.Close();
		}
		private void titlebar_MouseClick(object sender, MouseEventArgs e)
		{
		}
	}
}
