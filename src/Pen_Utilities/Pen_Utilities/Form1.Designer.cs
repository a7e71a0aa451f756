namespace Pen_Utilities
{
    partial class Form1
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
            this.PageClean = new System.Windows.Forms.TabPage();
            this.PenList = new System.Windows.Forms.CheckedListBox();
            this.Tabs = new System.Windows.Forms.TabControl();
            this.button1 = new System.Windows.Forms.Button();
            this.PageClean.SuspendLayout();
            this.Tabs.SuspendLayout();
            this.SuspendLayout();
            // 
            // PageClean
            // 
            this.PageClean.Controls.Add(this.button1);
            this.PageClean.Controls.Add(this.PenList);
            this.PageClean.Location = new System.Drawing.Point(4, 22);
            this.PageClean.Name = "PageClean";
            this.PageClean.Padding = new System.Windows.Forms.Padding(3);
            this.PageClean.Size = new System.Drawing.Size(251, 211);
            this.PageClean.TabIndex = 0;
            this.PageClean.Text = "Clean";
            this.PageClean.UseVisualStyleBackColor = true;
            // 
            // PenList
            // 
            this.PenList.FormattingEnabled = true;
            this.PenList.Location = new System.Drawing.Point(7, 7);
            this.PenList.Name = "PenList";
            this.PenList.Size = new System.Drawing.Size(238, 169);
            this.PenList.Sorted = true;
            this.PenList.TabIndex = 0;
            // 
            // Tabs
            // 
            this.Tabs.Controls.Add(this.PageClean);
            this.Tabs.Location = new System.Drawing.Point(13, 13);
            this.Tabs.Name = "Tabs";
            this.Tabs.SelectedIndex = 0;
            this.Tabs.Size = new System.Drawing.Size(259, 237);
            this.Tabs.TabIndex = 1;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(170, 182);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 1;
            this.button1.Text = "Clean";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 262);
            this.Controls.Add(this.Tabs);
            this.Name = "Form1";
            this.Text = "Pen Utilities";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.PageClean.ResumeLayout(false);
            this.Tabs.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TabPage PageClean;
        private System.Windows.Forms.TabControl Tabs;
        private System.Windows.Forms.CheckedListBox PenList;
        private System.Windows.Forms.Button button1;
    }
}
