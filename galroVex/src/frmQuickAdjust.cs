/*
 * Applies one signed amount to every selected cell of the shown table. Initialize chooses the
 * label, the default amount and whether the amount is a percentage, based on the kind of table and
 * the fuel display mode. SetDirection sets the sign and the title. OK reads the amount, negates it
 * for Decrease and writes each cell back inside one undo step. It uses the store and mode from
 * Initialize and the direction from SetDirection.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Ctrl+= / Ctrl+- in the main window: raises or lowers the selected cells of the shown table
/// (EcuDataStore.SelectedCells) by the adjust amount set in the settings dialog: float_0 degrees
/// for ignition, float_2 for fuel shown raw, float_1 percent for fuel shown as duty or time.
/// </summary>
class frmQuickAdjust : Form
{
   // Methods
   public frmQuickAdjust()
   {
      this.InitializeComponent();
   }

   public void Initialize(ref EcuDataStore tuneManager)
   {
      this.dataStore = tuneManager;
      AppConfig config = this.dataStore.AppSettings;
      this.percent = false;
      // Any table that is not a fuel table takes the ignition amount.
      if (!EcuDataStore.IsFuelTable(this.dataStore.ShownTable))
      {
         this.lblAmount.Text = "Ignition (deg):";
         this.txtbAmount.Text = config.float_0.ToString();
      }
      else if (this.dataStore.GetFuelDisplayMode() == FuelDisplayMode.fuelRaw)
      {
         this.lblAmount.Text = "Fuel value:";
         this.txtbAmount.Text = config.float_2.ToString();
      }
      else
      {
         this.lblAmount.Text = "Fuel (%):";
         this.txtbAmount.Text = config.float_1.ToString();
         this.percent = true;
      }
   }

   public void SetDirection(AdjustDirection direction)
   {
      this.direction = direction;
      this.Text = (direction == AdjustDirection.Increase) ? "Raise selected cells" : "Lower selected cells";
   }

   /// <summary>
   /// All selected cells change in one undo step; a text that is not a number changes nothing.
   /// </summary>
   internal void btnOk_Click(object sender, EventArgs e)
   {
      if (!this.dataStore.IsNumber(this.txtbAmount.Text))
      {
         return;
      }
      double amount = double.Parse(this.txtbAmount.Text);
      if (this.direction == AdjustDirection.Decrease)
      {
         amount = -amount;
      }
      this.dataStore.BeginUndoStep("Quick adjust");
      foreach (Point cell in this.dataStore.SelectedCells)
      {
         double value = this.dataStore.GetShownTableValue((byte)cell.X, (byte)cell.Y);
         // Percent mode scales and the other modes add: 10 raised by 5% gives 10.5, and 20 lowered
         // by 1.5 gives 18.5. Raising and then lowering by 5% does not restore the value, since 10
         // × 1.05 × 0.95 = 9.975.
         value = this.percent ? value * (1.0 + amount / 100.0) : value + amount;
         this.dataStore.SetTableValue(this.dataStore.ShownTable, cell.Y, cell.X, value);
      }
      this.dataStore.EndUndoStep();
      base.DialogResult = DialogResult.OK;
   }

   private void InitializeComponent()
   {
      this.lblAmount = new Label();
      this.txtbAmount = new TextBox();
      this.btnOk = new Button();
      this.btnCancel = new Button();
      base.SuspendLayout();
      this.lblAmount.AutoSize = true;
      this.lblAmount.Location = new Point(12, 15);
      this.lblAmount.Name = "lblAmount";
      this.txtbAmount.Location = new Point(110, 12);
      this.txtbAmount.Name = "txtbAmount";
      this.txtbAmount.Size = new Size(80, 20);
      this.txtbAmount.TabIndex = 0;
      this.btnOk.Location = new Point(34, 45);
      this.btnOk.Name = "btnOk";
      this.btnOk.Size = new Size(75, 23);
      this.btnOk.TabIndex = 1;
      this.btnOk.Text = "OK";
      this.btnOk.Click += new EventHandler(this.btnOk_Click);
      this.btnCancel.DialogResult = DialogResult.Cancel;
      this.btnCancel.Location = new Point(115, 45);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new Size(75, 23);
      this.btnCancel.TabIndex = 2;
      this.btnCancel.Text = "Cancel";
      base.AcceptButton = this.btnOk;
      base.CancelButton = this.btnCancel;
      base.ClientSize = new Size(204, 80);
      base.Controls.Add(this.lblAmount);
      base.Controls.Add(this.txtbAmount);
      base.Controls.Add(this.btnOk);
      base.Controls.Add(this.btnCancel);
      base.FormBorderStyle = FormBorderStyle.FixedDialog;
      base.MaximizeBox = false;
      base.MinimizeBox = false;
      base.Name = "frmQuickAdjust";
      base.ShowInTaskbar = false;
      base.StartPosition = FormStartPosition.CenterParent;
      base.ResumeLayout(false);
      base.PerformLayout();
   }

   // Fields
   private Label lblAmount;
   private TextBox txtbAmount;
   private Button btnOk;
   private Button btnCancel;
   private EcuDataStore dataStore;
   private AdjustDirection direction;
   private bool percent;
}
