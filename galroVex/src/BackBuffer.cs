using System;
using System.Drawing;

/// <summary>
/// Off-screen bitmap the 3D graph draws into before it is copied to the screen in one step.
/// </summary>
class BackBuffer
{
   public bool HasBuffer()
   {
      return this.graphics != null;
   }

   /// <summary>
   /// Makes a new buffer of the given size; a size of zero (a minimized window) leaves no buffer.
   /// The control's Graphics (controlGraphics) is not used: a bitmap made from it stays blank on Mono.
   /// </summary>
   public void Create(Graphics controlGraphics, int width, int height)
   {
      if (this.graphics != null)
      {
         this.graphics.Dispose();
         this.bitmap.Dispose();
         this.graphics = null;
      }
      if (width > 0 && height > 0)
      {
         this.bitmap = new Bitmap(width, height);
         this.graphics = Graphics.FromImage(this.bitmap);
      }
   }

   public void Render(Graphics target)
   {
      target.DrawImageUnscaled(this.bitmap, 0, 0);
   }

   public Graphics GetGraphics()
   {
      return this.graphics;
   }

   // Fields
   private Bitmap bitmap;
   private Graphics graphics;
}
