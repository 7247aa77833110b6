using System.Drawing;

namespace galroVex.Properties
{
    /// <summary>
    /// The datalogging connect and disconnect button images. The art is a blank placeholder of
    /// tool strip size.
    /// </summary>
    internal class Resources
    {
        public static Image DataloggingConnect()
        {
            return new Bitmap(16, 16);
        }

        public static Image DataloggingDisconnect()
        {
            return new Bitmap(16, 16);
        }
    }
}
