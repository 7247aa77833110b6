/*
 * Initialize lists the map files by name without extension; OK closes the current tune through
 * CloseRom and then hands the chosen file's bytes to update_rom with false.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

/// <summary>
/// Starts a new, untitled tune from one of the base maps (the .bin files in the basemaps folder
/// beside the program).
/// </summary>
class frmBaseMap : Form
{
   private EcuDataStore tuneManager;
   private ListBox lstBaseMaps;
   private Button btnOk;
   private Button btnCancel;

   public static string BaseMapFolder
   {
      get { return Path.Combine(Application.StartupPath, "basemaps"); }
   }

   public frmBaseMap()
   {
      this.InitializeComponent();
   }

   public void Initialize(ref EcuDataStore tuneManager)
   {
      this.tuneManager = tuneManager;
      this.lstBaseMaps.Items.Clear();
      // A missing folder leaves the list empty.
      if (Directory.Exists(BaseMapFolder))
      {
         foreach (string file in Directory.GetFiles(BaseMapFolder, "*.bin"))
         {
            this.lstBaseMaps.Items.Add(Path.GetFileNameWithoutExtension(file));
         }
      }
   }

   private void btnOk_Click(object sender, EventArgs e)
   {
      // With no map picked, or when CloseRom returns false, the dialog stays open and the current
      // tune is kept.
      if (this.lstBaseMaps.SelectedItem == null || !this.tuneManager.CloseRom())
      {
         return;
      }
      // The listed name gets its ".bin" back to rebuild the path in the same folder.
      this.tuneManager.update_rom(File.ReadAllBytes(Path.Combine(BaseMapFolder, this.lstBaseMaps.SelectedItem + ".bin")), false);
      this.DialogResult = DialogResult.OK;
   }

   private void InitializeComponent()
   {
      this.lstBaseMaps = new ListBox();
      this.btnOk = new Button();
      this.btnCancel = new Button();
      this.SuspendLayout();
      // 
      // lstBaseMaps
      // 
      this.lstBaseMaps.Location = new Point(8, 8);
      this.lstBaseMaps.Name = "lstBaseMaps";
      this.lstBaseMaps.Size = new Size(264, 160);
      this.lstBaseMaps.TabIndex = 0;
      // 
      // btnOk
      // 
      this.btnOk.Location = new Point(116, 176);
      this.btnOk.Name = "btnOk";
      this.btnOk.Size = new Size(75, 23);
      this.btnOk.TabIndex = 1;
      this.btnOk.Text = "OK";
      this.btnOk.Click += new EventHandler(this.btnOk_Click);
      // 
      // btnCancel
      // 
      this.btnCancel.DialogResult = DialogResult.Cancel;
      this.btnCancel.Location = new Point(197, 176);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new Size(75, 23);
      this.btnCancel.TabIndex = 2;
      this.btnCancel.Text = "Cancel";
      // 
      // frmBaseMap
      // 
      this.AcceptButton = this.btnOk;
      this.CancelButton = this.btnCancel;
      this.ClientSize = new Size(280, 207);
      this.Controls.Add(this.lstBaseMaps);
      this.Controls.Add(this.btnOk);
      this.Controls.Add(this.btnCancel);
      this.FormBorderStyle = FormBorderStyle.FixedDialog;
      this.Name = "frmBaseMap";
      this.StartPosition = FormStartPosition.CenterParent;
      this.Text = "New from base map";
      this.ResumeLayout(false);
   }
}
