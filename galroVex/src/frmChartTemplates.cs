/*
 * Initialize fills each of the four combo boxes with the sensor names and selects the stored
 * index; OK copies every selection back into GraphSensors, and Cancel leaves them unchanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The graph template: which sensor (ConfigRecord.Names) each of the graphs window's four graphs
/// shows, kept in AppConfig.GraphSensors.
/// </summary>
class frmChartTemplates : Form
{
   private ComboBox[] lstGraph;
   private Button btnOk;
   private Button btnCancel;
   private AppConfig settingsStore;

   public frmChartTemplates()
   {
      this.InitializeComponent();
   }

   public void Initialize(ref EcuDataStore tuneManager, ref AppConfig appSettings)
   {
      this.settingsStore = appSettings;
      for (int i = 0; i < this.lstGraph.Length; i++)
      {
         this.lstGraph[i].Items.AddRange(ConfigRecord.Names);
         // A stored index of -1 selects nothing; other values must fall within ConfigRecord.Names.
         this.lstGraph[i].SelectedIndex = appSettings.GraphSensors[i];
      }
   }

   private void btnOk_Click(object sender, EventArgs e)
   {
      for (int i = 0; i < this.lstGraph.Length; i++)
      {
         // The OK button carries DialogResult.OK, so the form closes once this handler returns.
         this.settingsStore.GraphSensors[i] = this.lstGraph[i].SelectedIndex;
      }
   }

   private void InitializeComponent()
   {
      this.lstGraph = new ComboBox[4];
      this.btnOk = new Button();
      this.btnCancel = new Button();
      base.SuspendLayout();
      for (int i = 0; i < this.lstGraph.Length; i++)
      {
         Label label = new Label();
         label.Location = new Point(12, 15 + 30 * i);
         label.Size = new Size(60, 20);
         label.Text = "Graph " + (i + 1);
         this.lstGraph[i] = new ComboBox();
         this.lstGraph[i].DropDownStyle = ComboBoxStyle.DropDownList;
         this.lstGraph[i].Location = new Point(80, 12 + 30 * i);
         this.lstGraph[i].Size = new Size(140, 21);
         base.Controls.Add(label);
         base.Controls.Add(this.lstGraph[i]);
      }
      this.btnOk.DialogResult = DialogResult.OK;
      this.btnOk.Location = new Point(64, 135);
      this.btnOk.Name = "btnOk";
      this.btnOk.Text = "OK";
      this.btnOk.Click += new EventHandler(this.btnOk_Click);
      this.btnCancel.DialogResult = DialogResult.Cancel;
      this.btnCancel.Location = new Point(145, 135);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Text = "Cancel";
      base.AcceptButton = this.btnOk;
      base.CancelButton = this.btnCancel;
      base.ClientSize = new Size(235, 170);
      base.Controls.Add(this.btnOk);
      base.Controls.Add(this.btnCancel);
      base.FormBorderStyle = FormBorderStyle.FixedDialog;
      base.Name = "frmChartTemplates";
      base.StartPosition = FormStartPosition.CenterParent;
      this.Text = "Graph templates";
      base.ResumeLayout(false);
   }
}
