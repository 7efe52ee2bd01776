/*
 * Shows a ToubaoConfig for editing, where a property grid edits the object directly. The minimum
 * extcredits amount and its type are edited in separate controls instead. Load copies those two
 * values into the controls and fills the type list from plugin.Config.ExtcreditsType. FormClosing
 * writes them back, so those two values change only when the form closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Tallenor.Yule
{
    public class Form骰宝 : Form
    {
        YulePlugin plugin;
        ToubaoConfig toubaoConfig;

        IContainer components;
        TabControl tabControl;
        TabPage tabPageSettings;
        PropertyGrid propertyGrid;
        ComboBox extcredits;
        NumericUpDown extcreditsValue;
        Label labelMinExtcredits;
        TabPage tabPageHelp;
        TextBox textBoxHelp;

        public Form骰宝()
        {
            InitializeComponent();
        }

        public Form骰宝(YulePlugin plugin, ToubaoConfig toubaoConfig) : this()
        {
            this.plugin = plugin;
            this.toubaoConfig = toubaoConfig;
        }

        void Form骰宝_Load(object sender, EventArgs e)
        {
            propertyGrid.SelectedObject = toubaoConfig;
            // NumericUpDown throws when Value falls outside its range, which InitializeComponent
            // sets to 0 through 10000000.
            extcreditsValue.Value = toubaoConfig.MinExtcredits;
            extcredits.Items.AddRange(plugin.Config.ExtcreditsType.ToArray());

            // The stored type is selected only when it indexes an existing entry; otherwise
            // nothing is selected, and closing then stores -1.
            if (extcredits.Items.Count > toubaoConfig.MinExtcreditsType)
            {
                extcredits.SelectedIndex = toubaoConfig.MinExtcreditsType;
            }
        }

        void Form骰宝_FormClosing(object sender, FormClosingEventArgs e)
        {
            toubaoConfig.MinExtcredits = (int)extcreditsValue.Value;
            toubaoConfig.MinExtcreditsType = extcredits.SelectedIndex;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Form骰宝));
            tabControl = new TabControl();
            tabPageSettings = new TabPage();
            tabPageHelp = new TabPage();
            propertyGrid = new PropertyGrid();
            extcredits = new ComboBox();
            extcreditsValue = new NumericUpDown();
            labelMinExtcredits = new Label();
            textBoxHelp = new TextBox();
            tabControl.SuspendLayout();
            tabPageSettings.SuspendLayout();
            tabPageHelp.SuspendLayout();
            ((ISupportInitialize)extcreditsValue).BeginInit();
            SuspendLayout();

            tabControl.Controls.Add(tabPageSettings);
            tabControl.Controls.Add(tabPageHelp);
            tabControl.Dock = DockStyle.Fill;
            tabControl.Location = new Point(0, 0);
            tabControl.Name = StringResources.StringTable.DecodeString(11482);
            tabControl.SelectedIndex = 0;
            tabControl.Size = new Size(883, 544);
            tabControl.TabIndex = 58;

            tabPageSettings.Controls.Add(propertyGrid);
            tabPageSettings.Controls.Add(extcredits);
            tabPageSettings.Controls.Add(extcreditsValue);
            tabPageSettings.Controls.Add(labelMinExtcredits);
            tabPageSettings.Location = new Point(4, 22);
            tabPageSettings.Name = StringResources.StringTable.DecodeString(11508);
            tabPageSettings.Padding = new Padding(3);
            tabPageSettings.Size = new Size(875, 518);
            tabPageSettings.TabIndex = 0;
            tabPageSettings.Text = StringResources.StringTable.DecodeString(8890);
            tabPageSettings.UseVisualStyleBackColor = true;

            tabPageHelp.Controls.Add(textBoxHelp);
            tabPageHelp.Location = new Point(4, 22);
            tabPageHelp.Name = StringResources.StringTable.DecodeString(12024);
            tabPageHelp.Padding = new Padding(3);
            tabPageHelp.Size = new Size(875, 518);
            tabPageHelp.TabIndex = 1;
            tabPageHelp.Text = StringResources.StringTable.DecodeString(8930);
            tabPageHelp.UseVisualStyleBackColor = true;

            propertyGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            propertyGrid.Location = new Point(-3, 38);
            propertyGrid.Name = StringResources.StringTable.DecodeString(14210);
            propertyGrid.Size = new Size(881, 487);
            propertyGrid.TabIndex = 61;

            extcredits.DropDownStyle = ComboBoxStyle.DropDownList;
            extcredits.FormattingEnabled = true;
            extcredits.Location = new Point(164, 6);
            extcredits.Name = StringResources.StringTable.DecodeString(9988);
            extcredits.Size = new Size(95, 20);
            extcredits.TabIndex = 60;

            extcreditsValue.Location = new Point(104, 6);
            extcreditsValue.Maximum = new decimal(new int[] { 10000000, 0, 0, 0 });
            extcreditsValue.Name = StringResources.StringTable.DecodeString(10032);
            extcreditsValue.Size = new Size(54, 21);
            extcreditsValue.TabIndex = 59;

            labelMinExtcredits.AutoSize = true;
            labelMinExtcredits.Location = new Point(9, 11);
            labelMinExtcredits.Name = StringResources.StringTable.DecodeString(9944);
            labelMinExtcredits.Size = new Size(89, 12);
            labelMinExtcredits.TabIndex = 58;
            labelMinExtcredits.Text = StringResources.StringTable.DecodeString(14558);

            textBoxHelp.Dock = DockStyle.Fill;
            textBoxHelp.Location = new Point(3, 3);
            textBoxHelp.Multiline = true;
            textBoxHelp.Name = StringResources.StringTable.DecodeString(13580);
            textBoxHelp.ReadOnly = true;
            textBoxHelp.Size = new Size(869, 512);
            textBoxHelp.TabIndex = 0;
            textBoxHelp.Text = resources.GetString(StringResources.StringTable.DecodeString(14256));

            AutoScaleDimensions = new SizeF(6f, 12f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(883, 544);
            Controls.Add(tabControl);
            Name = StringResources.StringTable.DecodeString(14576);
            Text = StringResources.StringTable.DecodeString(14592);
            FormClosing += new FormClosingEventHandler(Form骰宝_FormClosing);
            Load += new EventHandler(Form骰宝_Load);
            tabControl.ResumeLayout(false);
            tabPageSettings.ResumeLayout(false);
            tabPageSettings.PerformLayout();
            tabPageHelp.ResumeLayout(false);
            tabPageHelp.PerformLayout();
            ((ISupportInitialize)extcreditsValue).EndInit();
            ResumeLayout(false);
        }
    }
}
