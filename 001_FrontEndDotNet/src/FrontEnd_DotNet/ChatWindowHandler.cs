/*
 * Keeps one chat window per buddy for a JabberChat. startChat opens or brings up the buddy's
 * window; chatSent and chatReceived add the text to its transcript, opening the window when
 * needed. The windows are owned by the chat's form and live on its thread: calls from other
 * threads (incoming messages arrive on the chat connection's thread) go through its Invoke.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace FrontEnd_DotNet
{
	public class ChatWindowHandler
	{
		private JabberChat chat;
		private Dictionary<string, ChatWindow> windows = new Dictionary<string, ChatWindow>();

		public ChatWindowHandler(JabberChat chat)
		{
			this.chat = chat;
		}

		public void startChat(string buddy)
		{
			if (chat.form.InvokeRequired)
			{
				chat.form.Invoke(new Action<string>(startChat), buddy);
				return;
			}
			getWindow(buddy).Activate();
		}

		public void chatSent(string buddy, string message)
		{
			if (chat.form.InvokeRequired)
			{
				chat.form.Invoke(new Action<string, string>(chatSent), buddy, message);
				return;
			}
			getWindow(buddy).append(chat.GetUsername(), message);
		}

		public void chatReceived(string buddy, string message)
		{
			if (chat.form.InvokeRequired)
			{
				chat.form.Invoke(new Action<string, string>(chatReceived), buddy, message);
				return;
			}
			getWindow(buddy).append(buddy, message);
		}

		/// <summary>
		/// The buddy's window, shown; a window the user closed is made again, with an empty
		/// transcript.
		/// </summary>
		private ChatWindow getWindow(string buddy)
		{
			ChatWindow window;
			if (!windows.TryGetValue(buddy, out window) || window.IsDisposed)
			{
				window = new ChatWindow(chat, buddy);
				window.Owner = chat.form;
				windows[buddy] = window;
			}
			if (!window.Visible)
				window.Show();
			return window;
		}
	}

	/// <summary>
	/// One buddy's chat: the transcript, the box to type in and the Send button.
	/// </summary>
	internal class ChatWindow : Form
	{
		private JabberChat chat;
		private string buddy;
		private TextBox transcriptTextBox;
		private TextBox messageTextBox;
		private Button sendButton;

		public ChatWindow(JabberChat chat, string buddy)
		{
			this.chat = chat;
			this.buddy = buddy;
			DotNetUtils.setupForm(this);
			InitializeComponent();
			this.Text = "Chat with " + buddy;
		}

		public void append(string name, string message)
		{
			transcriptTextBox.AppendText(name + ": " + message + Environment.NewLine);
		}

		private void sendButton_Click(object sender, EventArgs e)
		{
			chat.SendChatMessage(buddy, messageTextBox.Text);
			messageTextBox.Clear();
		}

		private void InitializeComponent()
		{
			this.transcriptTextBox = new System.Windows.Forms.TextBox();
			this.messageTextBox = new System.Windows.Forms.TextBox();
			this.sendButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// transcriptTextBox
			// 
			this.transcriptTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.transcriptTextBox.BackColor = System.Drawing.SystemColors.Window;
			this.transcriptTextBox.Location = new System.Drawing.Point(12, 12);
			this.transcriptTextBox.Multiline = true;
			this.transcriptTextBox.Name = "transcriptTextBox";
			this.transcriptTextBox.ReadOnly = true;
			this.transcriptTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.transcriptTextBox.Size = new System.Drawing.Size(360, 207);
			this.transcriptTextBox.TabIndex = 2;
			// 
			// messageTextBox
			// 
			this.messageTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.messageTextBox.Location = new System.Drawing.Point(12, 229);
			this.messageTextBox.Name = "messageTextBox";
			this.messageTextBox.Size = new System.Drawing.Size(279, 20);
			this.messageTextBox.TabIndex = 0;
			// 
			// sendButton
			// 
			this.sendButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.sendButton.Location = new System.Drawing.Point(297, 227);
			this.sendButton.Name = "sendButton";
			this.sendButton.Size = new System.Drawing.Size(75, 23);
			this.sendButton.TabIndex = 1;
			this.sendButton.Text = "Send";
			this.sendButton.UseVisualStyleBackColor = true;
			this.sendButton.Click += new System.EventHandler(this.sendButton_Click);
			// 
			// ChatWindow
			// 
			this.AcceptButton = this.sendButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(384, 261);
			this.Controls.Add(this.transcriptTextBox);
			this.Controls.Add(this.messageTextBox);
			this.Controls.Add(this.sendButton);
			this.MinimumSize = new System.Drawing.Size(240, 160);
			this.Name = "ChatWindow";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
