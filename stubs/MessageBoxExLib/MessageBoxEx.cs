/*
 * Stand-in of MessageBoxExLib, the outside message-box library: named boxes that are set up once
 * and shown many times, with buttons that give back a value, an icon, and a "don't ask again"
 * check box. A remembered response is kept per box name in MessageBoxResponses.txt in the
 * client's data folder, so it holds across runs; a box that uses saved responses returns it
 * without showing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace MessageBoxExLib
{
	public enum MessageBoxExIcon
	{
		None,
		Information,
		Question,
		Warning,
		Error,
	}

	public static class MessageBoxExManager
	{
		private static Dictionary<string, MessageBoxEx> boxes = new Dictionary<string, MessageBoxEx>();

		private static string responsesFile
		{
			get { return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\DalnoVan\\MessageBoxResponses.txt"; }
		}

		public static MessageBoxEx CreateMessageBox(string name)
		{
			MessageBoxEx box = new MessageBoxEx(name);
			lock (boxes)
			{
				boxes[name] = box;
			}
			return box;
		}

		public static MessageBoxEx GetMessageBox(string name)
		{
			MessageBoxEx box;
			lock (boxes)
			{
				boxes.TryGetValue(name, out box);
			}
			return box;
		}

		public static void DeleteMessageBox(string name)
		{
			lock (boxes)
			{
				boxes.Remove(name);
			}
		}

		/// <summary>
		/// One line per box: its name, a tab, the response.
		/// </summary>
		private static Dictionary<string, string> readResponses()
		{
			Dictionary<string, string> responses = new Dictionary<string, string>();
			if (File.Exists(responsesFile))
			{
				foreach (string line in File.ReadAllLines(responsesFile))
				{
					int tab = line.IndexOf('\t');
					if (tab > 0)
						responses[line.Substring(0, tab)] = line.Substring(tab + 1);
				}
			}
			return responses;
		}

		internal static string GetSavedResponse(string name)
		{
			string response;
			lock (boxes)
			{
				readResponses().TryGetValue(name, out response);
			}
			return response;
		}

		internal static void SaveResponse(string name, string response)
		{
			lock (boxes)
			{
				Dictionary<string, string> responses = readResponses();
				responses[name] = response;
				List<string> lines = new List<string>();
				foreach (KeyValuePair<string, string> entry in responses)
					lines.Add(entry.Key + "\t" + entry.Value);
				Directory.CreateDirectory(Path.GetDirectoryName(responsesFile));
				File.WriteAllLines(responsesFile, lines.ToArray());
			}
		}
	}

	public class MessageBoxEx
	{
		private string name;
		internal List<KeyValuePair<string, string>> buttons = new List<KeyValuePair<string, string>>();

		public string Caption { get; set; }
		public string Text { get; set; }
		public MessageBoxExIcon Icon { get; set; }
		public string SaveResponseText { get; set; } = "Don't ask me this again";
		public bool AllowSaveResponse { get; set; }
		/// <summary>
		/// When set, only this response is remembered.
		/// </summary>
		public string SaveResponseCompare { get; set; }
		public bool UseSavedResponse { get; set; } = true;
		/// <summary>
		/// There is no sound to play here.
		/// </summary>
		public bool PlayAlsertSound { get; set; }
		public bool TopMost { get; set; }

		internal MessageBoxEx(string name)
		{
			this.name = name;
		}

		/// <summary>
		/// The message as RTF; the box shows its plain text.
		/// </summary>
		public string Rtf
		{
			set
			{
				using (RichTextBox rtf = new RichTextBox())
				{
					rtf.Rtf = value;
					Text = rtf.Text;
				}
			}
		}

		public void AddButton(string text, string value)
		{
			buttons.Add(new KeyValuePair<string, string>(text, value));
		}

		public void AddButtons(MessageBoxButtons buttons)
		{
			switch (buttons)
			{
				case MessageBoxButtons.OK:
					AddButton("OK", "OK");
					break;
				case MessageBoxButtons.YesNo:
					AddButton("Yes", "Yes");
					AddButton("No", "No");
					break;
				// This stub sets up only OK and YesNo, and any other MessageBoxButtons value
				// throws NotSupportedException; the MessageBoxExLib library adds buttons for every
				// value of that enum.
				default:
					throw new NotSupportedException("MessageBoxButtons." + buttons);
			}
		}

		public string Show()
		{
			return Show(null);
		}

		/// <summary>
		/// The value of the button clicked; closing the box counts as its last button.
		/// </summary>
		public string Show(IWin32Window owner)
		{
			string response = null;
			if (UseSavedResponse)
				response = MessageBoxExManager.GetSavedResponse(name);
			if (response != null)
				return response;
			using (MessageBoxExForm form = new MessageBoxExForm(this))
			{
				form.StartPosition = owner == null ? FormStartPosition.CenterScreen : FormStartPosition.CenterParent;
				form.ShowInTaskbar = owner == null;
				form.ShowDialog(owner);
				response = form.response;
				if (AllowSaveResponse && form.saveResponseCheckBox.Checked && (SaveResponseCompare == null || SaveResponseCompare == response))
					MessageBoxExManager.SaveResponse(name, response);
			}
			return response;
		}
	}

	internal class MessageBoxExForm : Form
	{
		private PictureBox iconBox;
		private Label textLabel;
		internal CheckBox saveResponseCheckBox;
		internal string response;

		public MessageBoxExForm(MessageBoxEx box)
		{
			InitializeComponent();
			this.Text = box.Caption;
			this.TopMost = box.TopMost;
			textLabel.Text = box.Text;
			if (box.AllowSaveResponse)
				saveResponseCheckBox.Text = box.SaveResponseText;
			else
				saveResponseCheckBox.Visible = false;
			switch (box.Icon)
			{
				case MessageBoxExIcon.Information: iconBox.Image = SystemIcons.Information.ToBitmap(); break;
				case MessageBoxExIcon.Question: iconBox.Image = SystemIcons.Question.ToBitmap(); break;
				case MessageBoxExIcon.Warning: iconBox.Image = SystemIcons.Warning.ToBitmap(); break;
				case MessageBoxExIcon.Error: iconBox.Image = SystemIcons.Error.ToBitmap(); break;
				default: iconBox.Visible = false; break;
			}
			foreach (KeyValuePair<string, string> button in box.buttons)
				addButton(button.Key, button.Value);
			if (box.buttons.Count > 0)
				response = box.buttons[box.buttons.Count - 1].Value;
			layoutBox(box.Icon != MessageBoxExIcon.None, box.AllowSaveResponse);
		}

		private void addButton(string text, string value)
		{
			Button button = new Button();
			button.Text = text;
			button.Tag = value;
			button.UseVisualStyleBackColor = true;
			button.Size = new Size(Math.Max(75, TextRenderer.MeasureText(text, this.Font).Width + 16), 23);
			button.TabIndex = this.Controls.Count;
			button.Click += new EventHandler(button_Click);
			this.Controls.Add(button);
			if (this.AcceptButton == null)
				this.AcceptButton = button;
			this.CancelButton = button;
		}

		private void button_Click(object sender, EventArgs e)
		{
			response = (string)((Button)sender).Tag;
			Close();
		}

		/// <summary>
		/// The text wraps at 400 pixels; the buttons go in a row at the bottom right.
		/// </summary>
		private void layoutBox(bool showIcon, bool showCheckBox)
		{
			int left = showIcon ? iconBox.Right + 12 : 12;
			Size textSize = TextRenderer.MeasureText(textLabel.Text, this.Font, new Size(400, 0), TextFormatFlags.WordBreak);
			textLabel.Location = new Point(left, 12);
			textLabel.Size = new Size(textSize.Width + 4, Math.Max(textSize.Height, showIcon ? 32 : 0));
			if (textLabel.Height == 32)
				textLabel.TextAlign = ContentAlignment.MiddleLeft;
			int bottom = textLabel.Bottom + 16;
			int width = textLabel.Right + 12;
			if (showCheckBox)
			{
				saveResponseCheckBox.Location = new Point(left, bottom - 4);
				bottom = saveResponseCheckBox.Bottom + 12;
				width = Math.Max(width, saveResponseCheckBox.Right + 12);
			}
			int buttonsWidth = 0;
			foreach (Control control in this.Controls)
			{
				if (control is Button)
					buttonsWidth += control.Width + 6;
			}
			width = Math.Max(Math.Max(width, buttonsWidth + 18), 200);
			int x = width - 12 - buttonsWidth + 6;
			foreach (Control control in this.Controls)
			{
				if (control is Button)
				{
					control.Location = new Point(x, bottom);
					x += control.Width + 6;
				}
			}
			this.ClientSize = new Size(width, bottom + 23 + 12);
		}

		private void InitializeComponent()
		{
			this.iconBox = new System.Windows.Forms.PictureBox();
			this.textLabel = new System.Windows.Forms.Label();
			this.saveResponseCheckBox = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this.iconBox)).BeginInit();
			this.SuspendLayout();
			// 
			// iconBox
			// 
			this.iconBox.Location = new System.Drawing.Point(12, 12);
			this.iconBox.Name = "iconBox";
			this.iconBox.Size = new System.Drawing.Size(32, 32);
			this.iconBox.TabStop = false;
			// 
			// textLabel
			// 
			this.textLabel.Location = new System.Drawing.Point(56, 12);
			this.textLabel.Name = "textLabel";
			this.textLabel.Size = new System.Drawing.Size(300, 32);
			this.textLabel.TabIndex = 0;
			// 
			// saveResponseCheckBox
			// 
			this.saveResponseCheckBox.AutoSize = true;
			this.saveResponseCheckBox.Location = new System.Drawing.Point(56, 56);
			this.saveResponseCheckBox.Name = "saveResponseCheckBox";
			this.saveResponseCheckBox.TabIndex = 1;
			this.saveResponseCheckBox.UseVisualStyleBackColor = true;
			// 
			// MessageBoxExForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(368, 110);
			this.Controls.Add(this.iconBox);
			this.Controls.Add(this.textLabel);
			this.Controls.Add(this.saveResponseCheckBox);
			this.Font = System.Drawing.SystemFonts.MessageBoxFont;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MessageBoxExForm";
			this.ShowInTaskbar = false;
			((System.ComponentModel.ISupportInitialize)(this.iconBox)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
