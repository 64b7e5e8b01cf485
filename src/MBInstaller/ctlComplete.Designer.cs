namespace MBInstaller
{
    partial class ctlComplete
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ctlComplete));
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.cbStartMenuShort = new System.Windows.Forms.CheckBox();
            this.lblCongrats = new System.Windows.Forms.Label();
            this.cbDesktopShort = new System.Windows.Forms.CheckBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.btnNext = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(186, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(145, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "Finishing the Installation";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(186, 21);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(246, 13);
            this.label2.TabIndex = 5;
            this.label2.Text = "MovieBattles setup is complete. Click Finish to exit.";
            // 
            // cbStartMenuShort
            // 
            this.cbStartMenuShort.AutoSize = true;
            this.cbStartMenuShort.BackColor = System.Drawing.SystemColors.Control;
            this.cbStartMenuShort.Location = new System.Drawing.Point(72, 153);
            this.cbStartMenuShort.Name = "cbStartMenuShort";
            this.cbStartMenuShort.Size = new System.Drawing.Size(272, 17);
            this.cbStartMenuShort.TabIndex = 19;
            this.cbStartMenuShort.Text = "Create a shortcut to MovieBattles on my Start Menu.";
            this.cbStartMenuShort.UseVisualStyleBackColor = false;
            this.cbStartMenuShort.Visible = false;
            // 
            // lblCongrats
            // 
            this.lblCongrats.AutoSize = true;
            this.lblCongrats.BackColor = System.Drawing.SystemColors.Control;
            this.lblCongrats.Location = new System.Drawing.Point(69, 90);
            this.lblCongrats.Name = "lblCongrats";
            this.lblCongrats.Size = new System.Drawing.Size(83, 13);
            this.lblCongrats.TabIndex = 18;
            this.lblCongrats.Text = "Congratulations!";
            // 
            // cbDesktopShort
            // 
            this.cbDesktopShort.AutoSize = true;
            this.cbDesktopShort.BackColor = System.Drawing.SystemColors.Control;
            this.cbDesktopShort.Location = new System.Drawing.Point(72, 130);
            this.cbDesktopShort.Name = "cbDesktopShort";
            this.cbDesktopShort.Size = new System.Drawing.Size(258, 17);
            this.cbDesktopShort.TabIndex = 17;
            this.cbDesktopShort.Text = "Create a shortcut to MovieBattles on my desktop.";
            this.cbDesktopShort.UseVisualStyleBackColor = false;
            this.cbDesktopShort.Visible = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(150, 57);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // btnNext
            // 
            this.btnNext.Location = new System.Drawing.Point(426, 326);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(75, 23);
            this.btnNext.TabIndex = 16;
            this.btnNext.Text = "Finish";
            this.btnNext.UseVisualStyleBackColor = true;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(518, 57);
            this.panel1.TabIndex = 15;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.SystemColors.Control;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(518, 314);
            this.panel2.TabIndex = 34;
            // 
            // ctlComplete
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cbStartMenuShort);
            this.Controls.Add(this.lblCongrats);
            this.Controls.Add(this.cbDesktopShort);
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel2);
            this.Name = "ctlComplete";
            this.Size = new System.Drawing.Size(518, 349);
            this.VisibleChanged += new System.EventHandler(this.ctlComplete_VisibleChanged);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox cbStartMenuShort;
        private System.Windows.Forms.Label lblCongrats;
        private System.Windows.Forms.CheckBox cbDesktopShort;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Button btnNext;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;

    }
}
