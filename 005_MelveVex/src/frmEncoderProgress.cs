/*
 * Shows a small window, centered on screen, that is filled by one progress bar and has no control
 * box or minimize and maximize buttons. Callers set the title and the bar's minimum, maximum and
 * current value through setters that pass each value straight to the form or the bar.
 */
using System.Windows.Forms;

namespace MelveVex
{
    public class frmProgress : Form
    {
        private ProgressBar pBar;

        private System.ComponentModel.Container components;

        #region Class Declaration
        public frmProgress()
        {
            this.InitializeComponent();
        }

        #endregion
        public void SetCaption(string value)
        {
            this.Text = value;
        }
        public void SetMin(int value)
        {
            this.pBar.Minimum = value;
        }
        public void SetMax(int value)
        {
            this.pBar.Maximum = value;
        }
        public void SetCur(int value)
        {
            // ProgressBar rejects a value outside Minimum to Maximum with
            // ArgumentOutOfRangeException, so set the range before the current value.
            this.pBar.Value = value;
        }

        #region Windows Form Designer generated code
        private void DisposeComponents()
        {
            if (this.components != null)
            {
                this.components.Dispose();
            }
        }

        private void InitializeComponent()
        {
            this.pBar = new ProgressBar();
            this.SuspendLayout();
            this.pBar.Dock = DockStyle.Fill;
            this.pBar.Location = new System.Drawing.Point(0, 0);
            this.pBar.Name = "pBar";
            this.pBar.Size = new System.Drawing.Size(474, 32);
            this.pBar.TabIndex = 0;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(474, 32);
            this.ControlBox = false;
            this.Controls.Add(this.pBar);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmEncoderProgress";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "CalneRen Korean SMPTE Encoder";
            this.ResumeLayout(false);
        }
        #endregion
        #region Dispose material
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.DisposeComponents();
                }
                finally
                {
                    // Running this in finally means the base form is still disposed if disposing
                    // the components container throws.
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
        #endregion
    }
}
