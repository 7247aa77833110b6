/*
 * Copies one axis between the primary and secondary addresses named in the ROM definition, byte by
 * byte, as a single undo step. Tag picks the load or rpm axis and the checked radio button picks
 * the direction. Tag must be set before Load, because Load builds the title from it and OK reuses
 * that title as the undo label.
 */
using System;
using System.Windows.Forms;

/// <summary>
/// Copies a scalar from one map set to the other: Tag 1 the load axis (map scalars), Tag 2 the rpm
/// axis (rpm scalars).
/// </summary>
class frmCopyScalar : Form
{
   private EcuDataStore tuneManager;
   private GroupBox groupBox1;
   private RadioButton rbToSecondary;
   private RadioButton rbToPrimary;
   private Button btnOK;
   private Button btnCancel;

   public frmCopyScalar()
   {
      this.InitializeComponent();
   }

   public void Initialize(ref EcuDataStore tuneManager)
   {
      this.tuneManager = tuneManager;
   }

   private void frmCopyScalar_Load(object sender, EventArgs e)
   {
      this.Text = (int)base.Tag == 1 ? "Copy map scalars" : "Copy rpm scalars";
   }

   private void btnOK_Click(object sender, EventArgs e)
   {
      RomDefinition definition = this.tuneManager.Definition;
      bool map = (int)base.Tag == 1;
      // The defaults run primary to secondary; the swap below reverses them when "Secondary to
      // primary" is checked.
      long from = map ? definition.PrimaryLoadAxis : definition.PrimaryRpmAxis;
      long to = map ? definition.SecondaryLoadAxis : definition.SecondaryRpmAxis;
      if (this.rbToPrimary.Checked)
      {
         long primary = from;
         from = to;
         to = primary;
      }
      this.tuneManager.BeginUndoStep(this.Text);
      // One byte per entry, counted by load columns for map scalars and rpm rows otherwise; e.g.
      // 12 rpm rows copy from+0 to from+11 onto to+0 to to+11.
      for (int i = 0; i < (map ? this.tuneManager.GetMaxLoadColumnCount() : this.tuneManager.GetRpmRowCount()); i++)
      {
         this.tuneManager.WriteByte(to + i, this.tuneManager.ReadByte(from + i));
      }
      this.tuneManager.EndUndoStep();
      base.DialogResult = DialogResult.OK;
   }

   private void InitializeComponent()
   {
      this.groupBox1 = new GroupBox();
      this.rbToSecondary = new RadioButton();
      this.rbToPrimary = new RadioButton();
      this.btnOK = new Button();
      this.btnCancel = new Button();
      this.groupBox1.SuspendLayout();
      base.SuspendLayout();
      this.groupBox1.Controls.Add(this.rbToSecondary);
      this.groupBox1.Controls.Add(this.rbToPrimary);
      this.groupBox1.Location = new System.Drawing.Point(12, 12);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.Size = new System.Drawing.Size(200, 72);
      this.groupBox1.Text = "Copy:";
      this.rbToSecondary.AutoSize = true;
      this.rbToSecondary.Checked = true;
      this.rbToSecondary.Location = new System.Drawing.Point(10, 20);
      this.rbToSecondary.Name = "rbToSecondary";
      this.rbToSecondary.Text = "Primary to secondary";
      this.rbToPrimary.AutoSize = true;
      this.rbToPrimary.Location = new System.Drawing.Point(10, 44);
      this.rbToPrimary.Name = "rbToPrimary";
      this.rbToPrimary.Text = "Secondary to primary";
      this.btnOK.Location = new System.Drawing.Point(56, 94);
      this.btnOK.Name = "btnOK";
      this.btnOK.Text = "OK";
      this.btnOK.Click += new EventHandler(this.btnOK_Click);
      this.btnCancel.DialogResult = DialogResult.Cancel;
      this.btnCancel.Location = new System.Drawing.Point(137, 94);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Text = "Cancel";
      base.AcceptButton = this.btnOK;
      base.CancelButton = this.btnCancel;
      base.ClientSize = new System.Drawing.Size(224, 129);
      base.Controls.Add(this.groupBox1);
      base.Controls.Add(this.btnOK);
      base.Controls.Add(this.btnCancel);
      base.FormBorderStyle = FormBorderStyle.FixedDialog;
      base.MaximizeBox = false;
      base.MinimizeBox = false;
      base.Name = "frmCopyScalar";
      base.StartPosition = FormStartPosition.CenterParent;
      base.Load += new EventHandler(this.frmCopyScalar_Load);
      this.groupBox1.ResumeLayout(false);
      this.groupBox1.PerformLayout();
      base.ResumeLayout(false);
   }
}
