using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using galroVex.Data;

class ctrlAdvTable : UserControl
{
   public delegate void CellValidatingHandler(DataGridViewCellValidatingEventArgs e);
   public delegate void CellValueNeededHandler(DataGridViewCellValueEventArgs e);
   public delegate void CellValuePushedHandler(DataGridViewCellValueEventArgs e);
   public event ctrlAdvTable.CellValueNeededHandler Event_0;
   public event ctrlAdvTable.CellValuePushedHandler Event_1;
   public event ctrlAdvTable.CellValidatingHandler Event_2;
   public event ctrlAdvTable.SelectionChangedHandler Event_3;
   public event ctrlAdvTable.GraphRequestedHandler GraphRequested;
   public delegate void GraphRequestedHandler(ctrlAdvGraph graph);
   public DataGridView grid;
   public int int_2;
   public void method_1(ref EcuDataStore dataStore)
   {
   }
   public void method_17(bool p1)
   {
   }
   public void method_19(bool p1)
   {
   }
   public void method_21(bool p1)
   {
   }
   public void method_23(bool p1)
   {
   }
   public void method_25(galroVex.Data.Sensors p1)
   {
   }
   public void method_26()
   {
   }
   public void method_28()
   {
   }
   public void method_4(int p1)
   {
   }
   public void method_6(int p1)
   {
   }
   public void ResetTable()
   {
   }
   public delegate void SelectionChangedHandler(DataGridViewSelectedCellCollection selectedCells);
   public void SetAutoResize(bool p1)
   {
   }
   public void SetIncrementAmount(double p1)
   {
   }
   public void SetMergeColumns(bool p1)
   {
   }
   public void SetMergeRows(bool p1)
   {
   }
   public string[] string_1;
}
