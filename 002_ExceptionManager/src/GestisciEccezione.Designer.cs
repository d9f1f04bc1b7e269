namespace ExceptionManager
{
    partial class GestisciEccezione
    {
        /// <summary>
        /// Variabile di progettazione necessaria.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Pulire le risorse in uso.
        /// </summary>
        /// <param name="disposing">ha valore true se le risorse gestite devono essere eliminate, false in caso contrario.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Codice generato da Progettazione Windows Form

        /// <summary>
        /// Metodo necessario per il supporto della finestra di progettazione. Non modificare
        /// il contenuto del metodo con l'editor di codice.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GestisciEccezione));
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.boxMessaggio = new System.Windows.Forms.TextBox();
            this.buttonStack = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.boxCommento = new System.Windows.Forms.RichTextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.boxSocietà = new System.Windows.Forms.TextBox();
            this.labelMail = new System.Windows.Forms.Label();
            this.boxMail = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.buttonSalva = new System.Windows.Forms.Button();
            this.buttonInvia = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Image = global::ExceptionManager.Properties.Resources.error1;
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Name = "pictureBox1";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // boxMessaggio
            // 
            resources.ApplyResources(this.boxMessaggio, "boxMessaggio");
            this.boxMessaggio.Multiline = true;
            this.boxMessaggio.ReadOnly = true;
            this.boxMessaggio.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.boxMessaggio.Name = "boxMessaggio";
            // 
            // buttonStack
            // 
            resources.ApplyResources(this.buttonStack, "buttonStack");
            this.buttonStack.UseVisualStyleBackColor = true;
            this.buttonStack.Click += new System.EventHandler(this.buttonStack_Click);
            this.buttonStack.Name = "buttonStack";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // boxCommento
            // 
            resources.ApplyResources(this.boxCommento, "boxCommento");
            this.boxCommento.Name = "boxCommento";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // boxSocietà
            // 
            resources.ApplyResources(this.boxSocietà, "boxSocietà");
            this.boxSocietà.Name = "boxSocietà";
            // 
            // labelMail
            // 
            resources.ApplyResources(this.labelMail, "labelMail");
            this.labelMail.Name = "labelMail";
            // 
            // boxMail
            // 
            resources.ApplyResources(this.boxMail, "boxMail");
            this.boxMail.Name = "boxMail";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // progressBar1
            // 
            resources.ApplyResources(this.progressBar1, "progressBar1");
            this.progressBar1.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.progressBar1.Name = "progressBar1";
            // 
            // buttonSalva
            // 
            resources.ApplyResources(this.buttonSalva, "buttonSalva");
            this.buttonSalva.Image = global::ExceptionManager.Properties.Resources.save_img;
            this.buttonSalva.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.buttonSalva.UseVisualStyleBackColor = true;
            this.buttonSalva.Click += new System.EventHandler(this.buttonSalva_Click);
            this.buttonSalva.Name = "buttonSalva";
            // 
            // buttonInvia
            // 
            resources.ApplyResources(this.buttonInvia, "buttonInvia");
            this.buttonInvia.Image = global::ExceptionManager.Properties.Resources.Mail;
            this.buttonInvia.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.buttonInvia.UseVisualStyleBackColor = true;
            this.buttonInvia.Click += new System.EventHandler(this.buttonInvia_Click);
            this.buttonInvia.Name = "buttonInvia";
            // 
            // GestisciEccezione
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Gainsboro;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.boxMessaggio);
            this.Controls.Add(this.buttonStack);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.boxCommento);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.boxSocietà);
            this.Controls.Add(this.labelMail);
            this.Controls.Add(this.boxMail);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.buttonSalva);
            this.Controls.Add(this.buttonInvia);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GestisciEccezione";
            this.ShowIcon = false;
            this.Load += new System.EventHandler(this.GestisciEccezione_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox boxMessaggio;
        private System.Windows.Forms.Button buttonStack;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.RichTextBox boxCommento;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox boxSocietà;
        private System.Windows.Forms.Label labelMail;
        private System.Windows.Forms.TextBox boxMail;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Button buttonSalva;
        private System.Windows.Forms.Button buttonInvia;
    }
}
