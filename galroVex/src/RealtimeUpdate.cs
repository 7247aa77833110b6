/*
 * A single byte value paired with the image address it belongs to.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using galroVex.Data;

struct RealtimeUpdate
{
   public byte Value;
   public long Address;
}
