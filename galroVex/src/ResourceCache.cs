using System.Drawing;
using System.IO;
using System.Windows.Forms;

/// <summary>
/// Keeps the places of the tool strips in settings\toolstrips.cfg, one "name=x,y" line each, and
/// gives them back when the main window starts.
/// </summary>
class ResourceCache
{
   public static string FileName
   {
      get { return Path.Combine(Path.Combine(Application.StartupPath, "settings"), "toolstrips.cfg"); }
   }

   public void SaveLocation(string name, Point location)
   {
      Directory.CreateDirectory(Path.GetDirectoryName(FileName));
      string[] lines = File.Exists(FileName) ? File.ReadAllLines(FileName) : new string[0];
      string line = name + "=" + location.X + "," + location.Y;
      int at = System.Array.FindIndex(lines, delegate (string l) { return l.StartsWith(name + "="); });
      if (at < 0)
      {
         System.Array.Resize(ref lines, lines.Length + 1);
         at = lines.Length - 1;
      }
      lines[at] = line;
      File.WriteAllLines(FileName, lines);
   }

   /// <summary>The place saved for a tool strip, or the given place when none is saved.</summary>
   public Point LoadLocation(string name, Point location)
   {
      string line = File.Exists(FileName) ? System.Array.Find(File.ReadAllLines(FileName), delegate (string l) { return l.StartsWith(name + "="); }) : null;
      if (line != null)
      {
         string[] xy = line.Substring(name.Length + 1).Split(',');
         location = new Point(int.Parse(xy[0]), int.Parse(xy[1]));
      }
      return location;
   }
}
