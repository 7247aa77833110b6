/*
 * Reads the offset byte as degrees into the spinner and, on OK, writes the spinner's value back as
 * one undo step.
 */
using System;
using System.Windows.Forms;

/// <summary>
/// Ignition sync: the offset, in signed quarter degrees (Definition.IgnitionOffset), that brings
/// the timing the ECU commands in line with the timing light.
/// </summary>
class frmIgnitionSync : Form
{
   private EcuDataStore tuneManager;
   private Label label1;
   private NumericUpDown numOffset;
   private Button btnOK;
   private Button btnCancel;

   public frmIgnitionSync()
   {
      this.InitializeComponent();
   }

   public void Initialize(ref EcuDataStore tuneManager)
   {
      this.tuneManager = tuneManager;
      // The spinner spans -32 to 31.75 in 0.25 steps, the 256 quarter-degree values of a signed
      // byte; a value outside that range would make NumericUpDown throw.
      this.numOffset.Value = (decimal)tuneManager.BitsToDeg(tuneManager.ReadByte(tuneManager.Definition.IgnitionOffset));
   }

   private void btnOK_Click(object sender, EventArgs e)
   {
      this.tuneManager.BeginUndoStep("Ignition sync");
      // Converted back to quarter degrees, e.g. -2.5 deg becomes -10.
      this.tuneManager.WriteByte(this.tuneManager.Definition.IgnitionOffset, this.tuneManager.ValueToDeg((float)this.numOffset.Value));
      this.tuneManager.EndUndoStep();
      base.DialogResult = DialogResult.OK;
   }

   private void InitializeComponent()
   {
      this.label1 = new Label();
      this.numOffset = new NumericUpDown();
      this.btnOK = new Button();
      this.btnCancel = new Button();
      ((System.ComponentModel.ISupportInitialize)this.numOffset).BeginInit();
      base.SuspendLayout();
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(12, 15);
      this.label1.Name = "label1";
      this.label1.Text = "Ignition offset (deg):";
      this.numOffset.DecimalPlaces = 2;
      this.numOffset.Increment = 0.25m;
      this.numOffset.Location = new System.Drawing.Point(130, 12);
      this.numOffset.Maximum = 31.75m;
      this.numOffset.Minimum = -32m;
      this.numOffset.Name = "numOffset";
      this.numOffset.Size = new System.Drawing.Size(80, 20);
      this.btnOK.Location = new System.Drawing.Point(54, 48);
      this.btnOK.Name = "btnOK";
      this.btnOK.Text = "OK";
      this.btnOK.Click += new EventHandler(this.btnOK_Click);
      this.btnCancel.DialogResult = DialogResult.Cancel;
      this.btnCancel.Location = new System.Drawing.Point(135, 48);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Text = "Cancel";
      base.AcceptButton = this.btnOK;
      base.CancelButton = this.btnCancel;
      base.ClientSize = new System.Drawing.Size(224, 84);
      base.Controls.Add(this.label1);
      base.Controls.Add(this.numOffset);
      base.Controls.Add(this.btnOK);
      base.Controls.Add(this.btnCancel);
      base.FormBorderStyle = FormBorderStyle.FixedDialog;
      base.MaximizeBox = false;
      base.MinimizeBox = false;
      base.Name = "frmIgnitionSync";
      base.StartPosition = FormStartPosition.CenterParent;
      this.Text = "Ignition sync";
      ((System.ComponentModel.ISupportInitialize)this.numOffset).EndInit();
      base.ResumeLayout(false);
      base.PerformLayout();
   }
}
