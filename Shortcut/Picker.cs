/*
 * Shows a fixed dialog with one check box for each processor the machine reports. The constructor
 * checks boxes from a mask, and ProcessorAffinity rebuilds the mask from whichever boxes are
 * checked. OK and Cancel close the dialog with the matching DialogResult.
 */
namespace ProcessorAffinityManager
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Dialog with a check box for each processor. ProcessorAffinity is the mask of the checked
    /// boxes: bit i-1 stands for processor i.
    /// </summary>
    public class Picker
        : Form
    {
        // Windows Form Components
        private CheckBox[] ProcessorCheckBoxes;
        private FlowLayoutPanel ProcessorsPanel;
        private Button PickerOkButton;
        private Button PickerCancelButton;

        public Picker()
            : this(0)
        {
        }

        public Picker(int processorAffinity)
        {
            InitializeComponent();

            // Mask bits beyond the processor count are ignored. With 4 processors, mask 0x13
            // checks boxes 1 and 2 only.
            for (int i = 1; i <= ProcessorCheckBoxes.Length; ++i)
            {
                ProcessorCheckBoxes[i - 1].Checked = (processorAffinity & (1 << (i - 1))) != 0;
            }
        }

        public int ProcessorAffinity
        {
            get
            {
                int affinity = 0;
                for (int i = 1; i <= ProcessorCheckBoxes.Length; ++i)
                {
                    if (ProcessorCheckBoxes[i - 1].Checked)
                    {
                        // Checking processors 1 and 3 gives 1 | 4 = 5.
                        affinity |= 1 << (i - 1);
                    }
                }

                return affinity;
            }
        }

        // Generated Win-Form Code ///////////////////////////////////////////
        private void InitializeComponent()
        {
            this.ProcessorsPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.ProcessorCheckBoxes = new System.Windows.Forms.CheckBox[Environment.ProcessorCount];
            this.PickerOkButton = new System.Windows.Forms.Button();
            this.PickerCancelButton = new System.Windows.Forms.Button();
            this.ProcessorsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // ProcessorsPanel
            // 
            this.ProcessorsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ProcessorsPanel.AutoScroll = true;
            this.ProcessorsPanel.Location = new System.Drawing.Point(8, 8);
            this.ProcessorsPanel.Name = "ProcessorsPanel";
            this.ProcessorsPanel.Size = new System.Drawing.Size(268, 118);
            this.ProcessorsPanel.TabIndex = 0;
            // 
            // ProcessorCheckBoxes
            // 
            for (int i = 1; i <= this.ProcessorCheckBoxes.Length; ++i)
            {
                this.ProcessorCheckBoxes[i - 1] = new System.Windows.Forms.CheckBox();
                this.ProcessorCheckBoxes[i - 1].Name = "ProcessorCheckBox" + i.ToString();
                this.ProcessorCheckBoxes[i - 1].Size = new System.Drawing.Size(120, 17);
                this.ProcessorCheckBoxes[i - 1].TabIndex = i - 1;
                this.ProcessorCheckBoxes[i - 1].Text = "Processor " + i.ToString();
                this.ProcessorCheckBoxes[i - 1].UseVisualStyleBackColor = true;
                this.ProcessorsPanel.Controls.Add(this.ProcessorCheckBoxes[i - 1]);
            }
            // 
            // PickerOkButton
            // 
            this.PickerOkButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.PickerOkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.PickerOkButton.Location = new System.Drawing.Point(120, 132);
            this.PickerOkButton.Name = "PickerOkButton";
            this.PickerOkButton.Size = new System.Drawing.Size(75, 23);
            this.PickerOkButton.TabIndex = 1;
            this.PickerOkButton.Text = "OK";
            this.PickerOkButton.UseVisualStyleBackColor = true;
            // 
            // PickerCancelButton
            // 
            this.PickerCancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.PickerCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.PickerCancelButton.Location = new System.Drawing.Point(201, 132);
            this.PickerCancelButton.Name = "PickerCancelButton";
            this.PickerCancelButton.Size = new System.Drawing.Size(75, 23);
            this.PickerCancelButton.TabIndex = 2;
            this.PickerCancelButton.Text = "Cancel";
            this.PickerCancelButton.UseVisualStyleBackColor = true;
            // 
            // Picker
            // 
            this.AcceptButton = this.PickerOkButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.PickerCancelButton;
            this.ClientSize = new System.Drawing.Size(284, 163);
            this.Controls.Add(this.ProcessorsPanel);
            this.Controls.Add(this.PickerOkButton);
            this.Controls.Add(this.PickerCancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Picker";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Pick Processors";
            this.ProcessorsPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
