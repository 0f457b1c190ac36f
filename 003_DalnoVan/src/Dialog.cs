/*
 * Shows a small fixed-size window, centred on screen, with no control box and no taskbar button.
 * Its public progressBar lets the updater set the download progress from another thread.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
namespace DalnoVan
{
	public class Dialog : System.Windows.Forms.Form
	{

		private System.ComponentModel.Container components = null;
		public System.Windows.Forms.ProgressBar progressBar;

		public Dialog()
		{
			InitializeComponent();
			
			this.ControlBox = false;
		}
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		private void InitializeComponent()
		{
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(9, 12);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(344, 15);
            this.progressBar.TabIndex = 0;
            // 
            // Dialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(362, 36);
            this.Controls.Add(this.progressBar);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "Dialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Updating DalnoVan";
            this.ResumeLayout(false);

        }
	}
}
