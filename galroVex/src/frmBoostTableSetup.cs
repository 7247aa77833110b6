/*
 * Initialize checks the radio button matching the stored byte, and OK writes the index of the
 * checked button back as a single undo step.
 */
using System;
using System.Windows.Forms;

/// <summary>
/// Boost tables: which tables the ECU uses, as the byte at Definition.BoostTables. The values are
/// those of the table choice in AppConfig.SetTableSet: 0 NA, 1 1.7 bar, 2 2.5 bar, 3 3 bar.
/// </summary>
class frmBoostTableSetup : Form
{
   private EcuDataStore tuneManager;
   private RadioButton[] choices;
   private GroupBox groupBox1;
   private RadioButton rbNA;
   private RadioButton rb17bar;
   private RadioButton rb25bar;
   private RadioButton rb3bar;
   private Button btnOK;
   private Button btnCancel;

   public frmBoostTableSetup()
   {
      this.InitializeComponent();
      // The array order matches the byte values, so a button's index here is the byte that gets
      // written.
      this.choices = new RadioButton[] { this.rbNA, this.rb17bar, this.rb25bar, this.rb3bar };
   }

   public void Initialize(ref EcuDataStore tuneManager)
   {
      this.tuneManager = tuneManager;
      // Bytes above 3 show as the 3 bar choice; a stored 5 checks rb3bar.
      this.choices[Math.Min((int)tuneManager.ReadByte(tuneManager.Definition.BoostTables), 3)].Checked = true;
   }

   private void btnOK_Click(object sender, EventArgs e)
   {
      this.tuneManager.BeginUndoStep("Boost tables");
      this.tuneManager.WriteByte(this.tuneManager.Definition.BoostTables, (byte)Array.FindIndex(this.choices, delegate (RadioButton rb) { return rb.Checked; }));
      // Closing the step right after the write lets one undo revert the choice.
      this.tuneManager.EndUndoStep();
      base.DialogResult = DialogResult.OK;
   }

   private void InitializeComponent()
   {
      this.groupBox1 = new GroupBox();
      this.rbNA = new RadioButton();
      this.rb17bar = new RadioButton();
      this.rb25bar = new RadioButton();
      this.rb3bar = new RadioButton();
      this.btnOK = new Button();
      this.btnCancel = new Button();
      this.groupBox1.SuspendLayout();
      base.SuspendLayout();
      this.groupBox1.Controls.Add(this.rbNA);
      this.groupBox1.Controls.Add(this.rb17bar);
      this.groupBox1.Controls.Add(this.rb25bar);
      this.groupBox1.Controls.Add(this.rb3bar);
      this.groupBox1.Location = new System.Drawing.Point(12, 12);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.Size = new System.Drawing.Size(200, 120);
      this.groupBox1.Text = "Tables used by the ECU:";
      this.rbNA.AutoSize = true;
      this.rbNA.Location = new System.Drawing.Point(10, 20);
      this.rbNA.Name = "rbNA";
      this.rbNA.Text = "NA (12 load columns)";
      this.rb17bar.AutoSize = true;
      this.rb17bar.Location = new System.Drawing.Point(10, 44);
      this.rb17bar.Name = "rb17bar";
      this.rb17bar.Text = "1.7 bar (16 load columns)";
      this.rb25bar.AutoSize = true;
      this.rb25bar.Location = new System.Drawing.Point(10, 68);
      this.rb25bar.Name = "rb25bar";
      this.rb25bar.Text = "2.5 bar (20 load columns)";
      this.rb3bar.AutoSize = true;
      this.rb3bar.Location = new System.Drawing.Point(10, 92);
      this.rb3bar.Name = "rb3bar";
      this.rb3bar.Text = "3 bar (24 load columns)";
      this.btnOK.Location = new System.Drawing.Point(56, 142);
      this.btnOK.Name = "btnOK";
      this.btnOK.Text = "OK";
      this.btnOK.Click += new EventHandler(this.btnOK_Click);
      this.btnCancel.DialogResult = DialogResult.Cancel;
      this.btnCancel.Location = new System.Drawing.Point(137, 142);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Text = "Cancel";
      base.AcceptButton = this.btnOK;
      base.CancelButton = this.btnCancel;
      base.ClientSize = new System.Drawing.Size(224, 177);
      base.Controls.Add(this.groupBox1);
      base.Controls.Add(this.btnOK);
      base.Controls.Add(this.btnCancel);
      base.FormBorderStyle = FormBorderStyle.FixedDialog;
      base.MaximizeBox = false;
      base.MinimizeBox = false;
      base.Name = "frmBoostTableSetup";
      base.StartPosition = FormStartPosition.CenterParent;
      this.Text = "Boost tables";
      this.groupBox1.ResumeLayout(false);
      this.groupBox1.PerformLayout();
      base.ResumeLayout(false);
   }
}
