/*
 * Lists the snapshot names from ToolsHelper and restores the selected snapshot by its position in
 * the list.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Lists the snapshots taken this session; Restore brings the chosen one back into the tune.
/// </summary>
class frmQuickSave : Form
{
   private ToolsHelper toolsHelper;
   private EcuDataStore tuneManager;
   private ListBox lstSnapshots;
   private Button btnRestore;

   public frmQuickSave()
   {
      this.InitializeComponent();
   }

   public void Initialize(ref ToolsHelper toolsHelper, ref EcuDataStore tuneManager)
   {
      this.toolsHelper = toolsHelper;
      this.tuneManager = tuneManager;
      this.lstSnapshots.Items.Clear();
      // The list is filled once, so a list index matches the position in SnapshotNames; snapshots
      // taken while the dialog is open are not listed.
      this.lstSnapshots.Items.AddRange(toolsHelper.SnapshotNames.ToArray());
   }

   private void btnRestore_Click(object sender, EventArgs e)
   {
      // With no selection or no loaded tune, nothing happens.
      if (this.lstSnapshots.SelectedIndex >= 0 && this.tuneManager.IsRomLoaded())
      {
         this.toolsHelper.RestoreSnapshot(this.lstSnapshots.SelectedIndex);
      }
   }

   private void InitializeComponent()
   {
      this.lstSnapshots = new ListBox();
      this.btnRestore = new Button();
      this.SuspendLayout();
      // 
      // lstSnapshots
      // 
      this.lstSnapshots.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
      this.lstSnapshots.Location = new Point(8, 8);
      this.lstSnapshots.Name = "lstSnapshots";
      this.lstSnapshots.Size = new Size(264, 186);
      this.lstSnapshots.TabIndex = 0;
      // 
      // btnRestore
      // 
      this.btnRestore.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
      this.btnRestore.Location = new Point(197, 202);
      this.btnRestore.Name = "btnRestore";
      this.btnRestore.Size = new Size(75, 23);
      this.btnRestore.TabIndex = 1;
      this.btnRestore.Text = "Restore";
      this.btnRestore.Click += new EventHandler(this.btnRestore_Click);
      // 
      // frmQuickSave
      // 
      this.ClientSize = new Size(280, 233);
      this.Controls.Add(this.lstSnapshots);
      this.Controls.Add(this.btnRestore);
      this.Name = "frmQuickSave";
      this.Text = "Snapshots";
      this.ResumeLayout(false);
   }
}
