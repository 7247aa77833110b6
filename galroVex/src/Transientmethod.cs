/*
 * Holds a text, a caption and an index as plain public fields, with no behavior.
 */
using System;
using System.Windows.Forms;
using galroVex.Data;

class Transientmethod
{

    public string Text;
    public string Caption;
    public int Index;


}
