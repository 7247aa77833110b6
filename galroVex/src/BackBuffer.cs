using System;
using System.Drawing;

/// <summary>
/// Off-screen bitmap the 3D graph draws into before it is copied to the screen in one step.
/// </summary>
class BackBuffer
{
   public bool method_0()
   {
      return this.graphics != null;
   }

   /// <summary>
   /// Makes a new buffer of the given size; a size of zero (a minimized window) leaves no buffer.
   /// The control's Graphics (p1) is not used: a bitmap made from it stays blank on Mono.
   /// </summary>
   public void method_1(Graphics p1, int p2, int p3)
   {
      if (this.graphics != null)
      {
         this.graphics.Dispose();
         this.bitmap.Dispose();
         this.graphics = null;
      }
      if (p2 > 0 && p3 > 0)
      {
         this.bitmap = new Bitmap(p2, p3);
         this.graphics = Graphics.FromImage(this.bitmap);
      }
   }

   public void method_2(Graphics p1)
   {
      p1.DrawImageUnscaled(this.bitmap, 0, 0);
   }

   public Graphics method_3()
   {
      return this.graphics;
   }

   // Fields
   private Bitmap bitmap;
   private Graphics graphics;
}
