namespace Tallenor.Chat
{
    using System;
    using System.Windows.Forms;

    public partial class FormConfig : Form
    {
        private System.ComponentModel.IContainer components;
        private PropertyGrid propertyGrid;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.propertyGrid = new PropertyGrid();
            this.SuspendLayout();
            this.propertyGrid.Dock = DockStyle.Fill;
            this.propertyGrid.Location = new System.Drawing.Point(0, 0);
            this.propertyGrid.Name = ResourceStrings.StringTable.GetString(1888);
            this.propertyGrid.Size = new System.Drawing.Size(596, 514);
            this.propertyGrid.TabIndex = 0;
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new System.Drawing.Size(596, 514);
            base.Controls.Add(this.propertyGrid);
            base.Name = ResourceStrings.StringTable.GetString(1918);
            base.FormClosing += new FormClosingEventHandler(this.FormConfig_FormClosing);
            base.Load += new EventHandler(this.FormConfig_Load);
            this.ResumeLayout(false);
        }
    }
}
