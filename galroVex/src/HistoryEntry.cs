/*
 * One line of undo or redo history: a step's position in its list and its label.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using galroVex.Data;

class HistoryEntry
{
   public int Index;
   public string Label;
}
