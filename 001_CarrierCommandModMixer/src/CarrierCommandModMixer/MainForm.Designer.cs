namespace CarrierCommandModMixer
{
    partial class MainForm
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.gamePathTextBox = new System.Windows.Forms.TextBox();
            this.detectButton = new System.Windows.Forms.Button();
            this.modsListBox = new System.Windows.Forms.ListBox();
            this.statusLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // gamePathTextBox
            // 
            this.gamePathTextBox.Location = new System.Drawing.Point(12, 14);
            this.gamePathTextBox.Name = "gamePathTextBox";
            this.gamePathTextBox.Size = new System.Drawing.Size(360, 20);
            this.gamePathTextBox.TabIndex = 0;
            // 
            // detectButton
            // 
            this.detectButton.Location = new System.Drawing.Point(378, 12);
            this.detectButton.Name = "detectButton";
            this.detectButton.Size = new System.Drawing.Size(94, 23);
            this.detectButton.TabIndex = 1;
            this.detectButton.Text = "Detect mods";
            this.detectButton.UseVisualStyleBackColor = true;
            this.detectButton.Click += new System.EventHandler(this.detectButton_Click);
            // 
            // modsListBox
            // 
            this.modsListBox.FormattingEnabled = true;
            this.modsListBox.Location = new System.Drawing.Point(12, 41);
            this.modsListBox.Name = "modsListBox";
            this.modsListBox.Size = new System.Drawing.Size(460, 199);
            this.modsListBox.TabIndex = 2;
            // 
            // statusLabel
            // 
            this.statusLabel.AutoSize = true;
            this.statusLabel.Location = new System.Drawing.Point(12, 246);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(0, 13);
            this.statusLabel.TabIndex = 3;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(484, 268);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.modsListBox);
            this.Controls.Add(this.detectButton);
            this.Controls.Add(this.gamePathTextBox);
            this.Name = "MainForm";
            this.Text = "Mod Mixer";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox gamePathTextBox;
        private System.Windows.Forms.Button detectButton;
        private System.Windows.Forms.ListBox modsListBox;
        private System.Windows.Forms.Label statusLabel;
    }
}
