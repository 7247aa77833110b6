using System;
using System.Collections.Generic;

/// <summary>
/// Communication error messages reported by the emulator and datalogging links, with the time
/// each arrived, for the comm-errors window.
/// </summary>
class SharedState
{
   public List<string> Messages = new List<string>();

   public void AddMessage(string message)
   {
      lock (this.Messages)
      {
         this.Messages.Add(DateTime.Now.ToString("HH:mm:ss") + " " + message);
      }
   }
}
