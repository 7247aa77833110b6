using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using galroVex.Data;

struct ConfigRecord
{
   public byte byte_4;
   public byte byte_9;
   public long SampleIndex;
   public long TimestampMs;
}
