using System;
using System.IO.Ports;

/// <summary>
/// The serial link to the chip burner on AppConfig.BurnerPort. The chip holds the 32768-byte image in
/// 128 blocks of 256 bytes. Read block n: 'R' n, answered by the 256 bytes and their 8-bit sum. Write
/// block n: 'W' n, the 256 bytes and their sum, answered by 'O'. The port is open only during an
/// operation.
/// </summary>
class DatalogController
{
   private AppConfig config;

   private SharedState sharedState;

   private SerialPort serialPort;

   public DatalogController(ref EcuDataStore tuneManager, ref AppConfig appSettings, ref ConnectionSettings viewController, ref FrmMain mainForm, ref SharedState sharedState)
   {
      this.config = appSettings;
      this.sharedState = sharedState;
   }

   /// <summary>
   /// Writes the image block by block, reporting percent done to progress. False after the first
   /// failed block.
   /// </summary>
   public bool WriteChip(byte[] image, Action<int> progress)
   {
      if (!this.OpenPort())
      {
         return false;
      }
      byte[] txBuffer = new byte[259];
      txBuffer[0] = 87;
      try
      {
         for (int block = 0; block < 128; block++)
         {
            progress(block * 100 / 128);
            txBuffer[1] = (byte)block;
            Array.Copy(image, block * 256, txBuffer, 2, 256);
            txBuffer[258] = this.Sum(txBuffer, 2, 256);
            this.serialPort.Write(txBuffer, 0, 259);
            if (this.serialPort.ReadByte() != 79)
            {
               throw new Exception("block " + block + " not written");
            }
         }
         return true;
      }
      catch (Exception ex)
      {
         this.sharedState.AddMessage("Burner Notification - Write failed: " + ex.Message);
         return false;
      }
      finally
      {
         this.Disconnect();
      }
   }

   /// <summary>
   /// Reads the whole chip, reporting percent done to progress. Null after the first failed block.
   /// </summary>
   public byte[] ReadChip(Action<int> progress)
   {
      if (!this.OpenPort())
      {
         return null;
      }
      byte[] image = new byte[32768];
      byte[] rxBuffer = new byte[257];
      try
      {
         for (int block = 0; block < 128; block++)
         {
            progress(block * 100 / 128);
            this.serialPort.Write(new byte[] { 82, (byte)block }, 0, 2);
            for (int count = 0; count < 257; )
            {
               count += this.serialPort.Read(rxBuffer, count, 257 - count);
            }
            if (this.Sum(rxBuffer, 0, 256) != rxBuffer[256])
            {
               throw new Exception("block " + block + " checksum error");
            }
            Array.Copy(rxBuffer, 0, image, block * 256, 256);
         }
         return image;
      }
      catch (Exception ex)
      {
         this.sharedState.AddMessage("Burner Notification - Read failed: " + ex.Message);
         return null;
      }
      finally
      {
         this.Disconnect();
      }
   }

   private bool OpenPort()
   {
      try
      {
         this.serialPort = new SerialPort(this.config.BurnerPort, 115200);
         this.serialPort.ReadTimeout = 2000;
         this.serialPort.Open();
         return true;
      }
      catch
      {
         this.sharedState.AddMessage("Burner Notification - Failed to open port:" + this.config.BurnerPort);
         return false;
      }
   }

   private void Disconnect()
   {
      this.serialPort.Close();
      this.serialPort.Dispose();
      this.serialPort = null;
   }

   private byte Sum(byte[] data, int start, int count)
   {
      byte sum = 0;
      for (int i = start; i < start + count; i++)
      {
         sum += data[i];
      }
      return sum;
   }
}
