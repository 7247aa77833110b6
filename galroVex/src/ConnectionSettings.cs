using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Threading;
using System.Windows.Forms;

/// <summary>
/// The datalogging controller: the ECU link on the datalog port (AppConfig string_1 at int_11 baud,
/// int_12 ms read timeout, int_13 failed polls before Timeout, int_25 samples a second), the log
/// being recorded, the log file open for playback, and the shared link the emulator uses when
/// AppConfig.bool_31 is set.
///
/// ECU link protocol (one command byte, the ECU answers at once; s = 8-bit sum of the bytes before it):
///   44 'D'  -> 10 sensor bytes (ConfigRecord Rpm..LoadColumn), cam and map set (CamAndMapSet:
///              bit 0 high cam, bit 1 secondary maps), s             one sample
///   45 'E'  -> n, n trouble code numbers, s                         trouble codes
///   43 'C'  -> 4F 'O'                                               clear trouble codes
/// Log file: one 19-byte record per sample, TimestampMs (8 bytes, little-endian) then Rpm..CamAndMapSet.
/// </summary>
class ConnectionSettings
{
   private const byte CmdSample = 0x44;
   private const byte CmdCodes = 0x45;
   private const byte CmdClear = 0x43;

   private EcuDataStore store;
   private AppConfig config;
   private EmulatorController emulator;
   private SharedState sharedState;
   private FrmMain mainForm;
   private frmDatalogDebug debugForm;
   private bool debugPolls;

   private SerialPort port;
   private readonly object portLock = new object();
   private volatile bool polling;
   private int linkRequestTick = Environment.TickCount - 10000;
   private System.Windows.Forms.Timer pollTimer = new System.Windows.Forms.Timer();
   private Stopwatch clock = new Stopwatch();
   private bool connected;
   private DataloggingState state = DataloggingState.Disconnected;
   private int failures;
   private long sampleCount;

   private bool recording;
   private long recordStartMs;
   private List<ConfigRecord> recorded;
   private string autoSavePath;
   private int lastAutoSaveTick;

   private List<ConfigRecord> log;
   private string logFileName;
   private int direction;
   private System.Windows.Forms.Timer playTimer = new System.Windows.Forms.Timer();

   /// <summary>
   /// The trouble codes of the last 'E' reply.
   /// </summary>
   internal byte[] TroubleCodes = new byte[0];
   internal bool AutoSaveOnStop;
   internal bool AutoSaveTimed;
   internal int AutoSaveMinutes = 5;
   internal string AutoSaveFolder = Path.Combine(Application.StartupPath, "logs");

   public FormDataLoader WidebandPortList;
   public event Action<DataloggingState, bool> StateChanged;
   public event Action<ConfigRecord> SampleReceived;
   public event Action<long, string> DurationChanged;
   public int PlaybackPosition;

   public ConnectionSettings()
   {
      this.pollTimer.Tick += this.PollTimer_Tick;
      this.playTimer.Tick += this.PlayTimer_Tick;
   }

   public void Initialize(ref EcuDataStore tuneManager, ref AppConfig appSettings, ref EmulatorController emulatorController, ref SharedState sharedState, ref FrmMain mainForm)
   {
      this.store = tuneManager;
      this.config = appSettings;
      this.emulator = emulatorController;
      this.sharedState = sharedState;
      this.mainForm = mainForm;
   }

   #region link

   /// <summary>
   /// Connect/disconnect toggle. After the port opens the state is Link until the ECU answers.
   /// </summary>
   public void ToggleConnection()
   {
      if (this.connected)
      {
         this.Disconnect();
         return;
      }
      if (this.config.bool_27 && !this.AutoScanEcu())
      {
         MessageBox.Show("No ECU found", "Datalogging", MessageBoxButtons.OK, MessageBoxIcon.Hand);
         return;
      }
      try
      {
         this.OpenPort(true);
      }
      catch (Exception)
      {
         this.sharedState.AddMessage("Datalogging - Failed to open port:" + this.config.string_1);
         MessageBox.Show("Failed to open port:" + this.config.string_1, "Datalogging", MessageBoxButtons.OK, MessageBoxIcon.Hand);
         return;
      }
      this.connected = true;
      this.failures = 0;
      this.sampleCount = 0;
      this.clock.Restart();
      this.SetState(DataloggingState.Link);
      this.pollTimer.Interval = 1000 / Math.Max(this.config.int_25, 1);
      this.pollTimer.Start();
   }

   /// <summary>
   /// Disconnects: ends a recording, stops polling and closes the port, unless the emulator still
   /// uses it as its shared link.
   /// </summary>
   public void Disconnect()
   {
      this.pollTimer.Stop();
      if (this.recording)
      {
         this.StopRecording();
      }
      this.connected = false;
      if (!this.emulator.IsVirtualLinkConnected())
      {
         this.ClosePort();
      }
      this.SetState(DataloggingState.Disconnected);
   }

   private void ClosePort()
   {
      lock (this.portLock)
      {
         if (this.port != null)
         {
            this.Log("DT: closing port " + this.port.PortName);
            this.port.Close();
            this.port = null;
         }
      }
   }

   /// <summary>
   /// Opens the datalog port; a failure throws when throwOnError is set.
   /// </summary>
   public void OpenPort(bool throwOnError)
   {
      lock (this.portLock)
      {
         if (this.IsPortOpen())
         {
            return;
         }
         try
         {
            this.Log("DT: opening port " + this.config.string_1);
            this.port = new SerialPort(this.config.string_1, this.config.int_11);
            this.port.ReadTimeout = this.config.int_12;
            this.port.Open();
         }
         catch (Exception ex)
         {
            this.Log("DT: " + ex.Message);
            this.port = null;
            if (throwOnError)
            {
               throw;
            }
         }
      }
   }

   public bool TryOpenPort()
   {
      this.OpenPort(false);
      return this.IsPortOpen();
   }

   public bool IsPortOpen()
   {
      return this.port != null && this.port.IsOpen;
   }

   /// <summary>
   /// Probe: the ECU on the open port answers a sample request.
   /// </summary>
   public bool IsEcuPresent()
   {
      lock (this.portLock)
      {
         try
         {
            this.Exchange(CmdSample, 11);
            return true;
         }
         catch (Exception ex)
         {
            this.Log("DT: probe: " + ex.Message);
            return false;
         }
      }
   }

   /// <summary>
   /// Tries every port Mono lists; the one where the ECU answers ends in AppConfig.string_1.
   /// </summary>
   public bool AutoScanEcu()
   {
      string previous = this.config.string_1;
      foreach (string name in SerialPort.GetPortNames())
      {
         // A port left open by an earlier scan is closed first, so each name is really tried.
         this.ClosePort();
         this.config.string_1 = name;
         this.OpenPort(false);
         if (this.IsPortOpen() && this.IsEcuPresent())
         {
            return true;
         }
      }
      this.ClosePort();
      this.config.string_1 = previous;
      return false;
   }

   /// <summary>
   /// The emulator's traffic runs on this port (shared link) while datalogging is connected.
   /// </summary>
   public bool IsConnected()
   {
      return this.connected;
   }

   /// <summary>
   /// The emulator asks for the link: polling pauses until the link has been quiet for a second.
   /// </summary>
   public void RequestLink(bool p1)
   {
      this.linkRequestTick = Environment.TickCount;
   }

   /// <summary>
   /// The link is granted once no sample exchange is under way.
   /// </summary>
   public bool IsLinkGranted()
   {
      return !this.polling;
   }

   public byte ReadByte()
   {
      lock (this.portLock)
      {
         try
         {
            return (byte)this.port.ReadByte();
         }
         finally
         {
            this.linkRequestTick = Environment.TickCount;
         }
      }
   }

   public int GetReadTimeout()
   {
      return this.port.ReadTimeout;
   }

   public void SetReadTimeout(int timeout)
   {
      this.port.ReadTimeout = timeout;
   }

   public void ReadBlock(byte[] data, int count)
   {
      lock (this.portLock)
      {
         try
         {
            this.ReadExact(data, 0, count);
         }
         finally
         {
            this.linkRequestTick = Environment.TickCount;
         }
      }
   }

   public void DiscardBuffers()
   {
      lock (this.portLock)
      {
         this.port.DiscardInBuffer();
         this.port.DiscardOutBuffer();
      }
   }

   public void WriteByte(byte value)
   {
      this.Write(new byte[] { value }, 0, 1);
   }

   public void Write(byte[] data, int offset, int count)
   {
      lock (this.portLock)
      {
         this.port.Write(data, offset, count);
         this.linkRequestTick = Environment.TickCount;
      }
   }

   /// <summary>
   /// Attaches the debug window; debugPolls also logs every sample exchange.
   /// </summary>
   public void SetDatalogForm(ref frmDatalogDebug datalogDebugForm, bool debugPolls)
   {
      this.debugForm = datalogDebugForm;
      this.debugPolls = debugPolls;
   }

   private void Log(string message)
   {
      if (this.debugForm != null && !this.debugForm.IsDisposed)
      {
         this.debugForm.textBox1.AppendText(message + Environment.NewLine);
      }
   }

   private void ReadExact(byte[] data, int offset, int count)
   {
      while (count > 0)
      {
         int n = this.port.Read(data, offset, count);
         offset += n;
         count -= n;
      }
   }

   /// <summary>
   /// Sends a command byte and reads a reply of count bytes and its sum.
   /// </summary>
   private byte[] Exchange(byte command, int count)
   {
      this.port.Write(new byte[] { command }, 0, 1);
      byte[] reply = new byte[count + 1];
      this.ReadExact(reply, 0, count + 1);
      this.CheckSum(reply);
      if (this.debugPolls)
      {
         this.Log("DT: " + (char)command + " " + BitConverter.ToString(reply));
      }
      return reply;
   }

   private void CheckSum(byte[] reply)
   {
      byte sum = 0;
      for (int i = 0; i < reply.Length - 1; i++)
      {
         sum += reply[i];
      }
      if (sum != reply[reply.Length - 1])
      {
         throw new IOException("Bad checksum");
      }
   }

   #endregion

   #region live data

   private void PollTimer_Tick(object sender, EventArgs e)
   {
      if (!Monitor.TryEnter(this.portLock))
      {
         return;
      }
      ConfigRecord record;
      try
      {
         if (Environment.TickCount - this.linkRequestTick < 1000)
         {
            return;
         }
         this.polling = true;
         long index = this.sampleCount++;
         record = new ConfigRecord(this.Exchange(CmdSample, 11), index, this.clock.ElapsedMilliseconds);
         // The trouble codes are read with the first sample and then about once a second.
         if (index % Math.Max(this.config.int_25, 1) == 0)
         {
            this.ReadCodes();
         }
      }
      catch (Exception ex)
      {
         this.PollFailed(ex.Message);
         return;
      }
      finally
      {
         this.polling = false;
         Monitor.Exit(this.portLock);
      }
      this.failures = 0;
      if (this.state == DataloggingState.Timeout)
      {
         this.SetState(this.recording ? DataloggingState.Recording : DataloggingState.Connected);
      }
      if (this.state == DataloggingState.Link)
      {
         this.SetState(DataloggingState.Connected);
         if (this.config.bool_8)
         {
            this.ToggleRecording();
         }
      }
      if (this.recording)
      {
         ConfigRecord copy = record;
         copy.SampleIndex = this.recorded.Count;
         copy.TimestampMs = record.TimestampMs - this.recordStartMs;
         this.recorded.Add(copy);
         if (this.AutoSaveTimed && Environment.TickCount - this.lastAutoSaveTick > this.AutoSaveMinutes * 60000)
         {
            this.SaveLog(this.autoSavePath);
            this.lastAutoSaveTick = Environment.TickCount;
         }
      }
      this.mainForm.PostLiveData(ref record);
      // While a log is open the windows show the log, not the live data.
      if (this.log == null && this.SampleReceived != null)
      {
         this.SampleReceived(record);
      }
   }

   private void PollFailed(string message)
   {
      this.sharedState.AddMessage("Datalogging - " + message);
      this.Log("DT: " + message);
      try
      {
         this.port.DiscardInBuffer();
      }
      catch (Exception)
      {
      }
      this.failures++;
      if (this.failures == this.config.int_13)
      {
         this.SetState(DataloggingState.Timeout);
      }
   }

   private void ReadCodes()
   {
      this.port.Write(new byte[] { CmdCodes }, 0, 1);
      byte[] reply = new byte[1];
      this.ReadExact(reply, 0, 1);
      Array.Resize(ref reply, reply[0] + 2);
      this.ReadExact(reply, 1, reply.Length - 1);
      this.CheckSum(reply);
      byte[] codes = new byte[reply[0]];
      Array.Copy(reply, 1, codes, 0, codes.Length);
      this.TroubleCodes = codes;
   }

   public bool HasTroubleCodes()
   {
      return this.TroubleCodes.Length > 0;
   }

   /// <summary>
   /// Clears the ECU's trouble codes and reads them back.
   /// </summary>
   public void ClearTroubleCodes()
   {
      lock (this.portLock)
      {
         try
         {
            this.port.Write(new byte[] { CmdClear }, 0, 1);
            if (this.port.ReadByte() != 'O')
            {
               throw new IOException("Clear codes refused");
            }
            this.ReadCodes();
         }
         catch (Exception ex)
         {
            this.sharedState.AddMessage("Datalogging - " + ex.Message);
            MessageBox.Show("Clearing the trouble codes failed: " + ex.Message, "Datalogging");
         }
      }
   }

   private void SetState(DataloggingState newState)
   {
      this.state = newState;
      if (this.StateChanged != null)
      {
         this.StateChanged(newState, this.connected);
      }
   }

   #endregion

   #region recording and log files

   /// <summary>
   /// Record toggle while connected.
   /// </summary>
   public void ToggleRecording()
   {
      if (this.recording)
      {
         this.StopRecording();
         return;
      }
      this.recorded = new List<ConfigRecord>();
      this.recordStartMs = this.clock.ElapsedMilliseconds;
      this.recording = true;
      this.autoSavePath = Path.Combine(this.AutoSaveFolder, "log_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".dlg");
      this.lastAutoSaveTick = Environment.TickCount;
      this.SetState(DataloggingState.Recording);
   }

   private void StopRecording()
   {
      this.recording = false;
      this.SetState(DataloggingState.Connected);
      if ((this.AutoSaveOnStop || this.AutoSaveTimed) && this.recorded.Count > 0)
      {
         this.SaveLog(this.autoSavePath);
      }
      if (this.config.bool_26 && this.recorded.Count > 0)
      {
         this.OpenLog(this.recorded, "Recording");
      }
   }

   public bool CanSaveLog()
   {
      return !this.recording && this.recorded != null && this.recorded.Count > 0;
   }

   public void ShowSaveLogDialog()
   {
      if (!this.CanSaveLog())
      {
         return;
      }
      SaveFileDialog dialog = new SaveFileDialog();
      dialog.Filter = "Datalog (*.dlg)|*.dlg";
      dialog.FileName = this.config.bool_13 ? "log_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".dlg" : "log.dlg";
      if (dialog.ShowDialog() == DialogResult.OK)
      {
         this.SaveLog(dialog.FileName);
      }
      dialog.Dispose();
   }

   /// <summary>
   /// Writes the last recording to a log file.
   /// </summary>
   internal void SaveLog(string path)
   {
      Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
      using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
      {
         foreach (ConfigRecord record in this.recorded)
         {
            writer.Write(record.TimestampMs);
            writer.Write(record.Bytes());
            writer.Write(record.CamAndMapSet);
         }
      }
   }

   public void ShowOpenLogDialog()
   {
      OpenFileDialog dialog = new OpenFileDialog();
      dialog.Filter = "Datalog (*.dlg)|*.dlg|All files (*.*)|*.*";
      if (dialog.ShowDialog() == DialogResult.OK)
      {
         this.OpenLog(dialog.FileName);
      }
      dialog.Dispose();
   }

   internal void OpenLog(string path)
   {
      List<ConfigRecord> records = new List<ConfigRecord>();
      using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
      {
         while (reader.BaseStream.Length - reader.BaseStream.Position >= 19)
         {
            long timestamp = reader.ReadInt64();
            records.Add(new ConfigRecord(reader.ReadBytes(11), records.Count, timestamp));
         }
      }
      if (records.Count == 0)
      {
         MessageBox.Show("No datalog records in " + path, "Datalogging");
         return;
      }
      this.OpenLog(records, path);
   }

   private void OpenLog(List<ConfigRecord> records, string fileName)
   {
      if (this.log != null)
      {
         this.CloseLog();
      }
      this.log = records;
      this.logFileName = fileName;
      if (this.DurationChanged != null)
      {
         this.DurationChanged(records.Count - 1, this.GetDurationText());
      }
      this.StopPlayback();
      if (this.config.bool_7)
      {
         this.PlayForward();
      }
   }

   public bool IsLogOpen()
   {
      return this.log != null;
   }

   public string GetLogFileName()
   {
      return Path.GetFileName(this.logFileName);
   }

   public string GetDurationText()
   {
      if (this.log == null)
      {
         return string.Empty;
      }
      return TimeSpan.FromMilliseconds(this.log[this.log.Count - 1].TimestampMs).ToString(@"hh\:mm\:ss\.fff");
   }

   /// <summary>
   /// Writes the open log as a comma-separated table: every sensor, or the minimal table's
   /// rpm, load, throttle, air/fuel ratio and column when AppConfig.GetLoggingTable() asks for it.
   /// </summary>
   public void ShowExportLogDialog()
   {
      SaveFileDialog dialog = new SaveFileDialog();
      dialog.Filter = "Comma separated values (*.csv)|*.csv";
      dialog.FileName = Path.GetFileNameWithoutExtension(this.logFileName) + ".csv";
      if (dialog.ShowDialog() == DialogResult.OK)
      {
         this.ExportLog(dialog.FileName);
      }
      dialog.Dispose();
   }

   internal void ExportLog(string path)
   {
      int[] columns = this.config.GetLoggingTable() == DataloggingTable.tableMinimal ? new int[] { 0, 4, 3, 10, 9 } : new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
      using (StreamWriter writer = new StreamWriter(path))
      {
         StringBuilder line = new StringBuilder("Time (ms)");
         foreach (int i in columns)
         {
            line.Append("," + ConfigRecord.Names[i]);
         }
         writer.WriteLine(line);
         foreach (ConfigRecord record in this.log)
         {
            line = new StringBuilder(record.TimestampMs.ToString());
            foreach (int i in columns)
            {
               line.Append("," + record.Value(i, this.store).ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            writer.WriteLine(line);
         }
      }
   }

   #endregion

   #region playback

   public void PlayForward()
   {
      this.Play(1, DataloggingState.Playing);
   }

   public void PlayReverse()
   {
      this.Play(-1, DataloggingState.PlayingR);
   }

   private void Play(int step, DataloggingState playState)
   {
      if (this.log == null)
      {
         return;
      }
      this.direction = step;
      this.playTimer.Interval = 1;
      this.playTimer.Start();
      this.SetState(playState);
   }

   private void PlayTimer_Tick(object sender, EventArgs e)
   {
      int next = this.PlaybackPosition + this.direction;
      if (next < 0 || next >= this.log.Count)
      {
         this.PausePlayback();
         return;
      }
      this.playTimer.Interval = (int)Math.Max(1, Math.Abs(this.log[next].TimestampMs - this.log[this.PlaybackPosition].TimestampMs));
      this.SeekTo(next);
   }

   public void PausePlayback()
   {
      if (this.log == null)
      {
         return;
      }
      this.playTimer.Stop();
      this.SetState(DataloggingState.Pause);
   }

   public void StopPlayback()
   {
      if (this.log == null)
      {
         return;
      }
      this.playTimer.Stop();
      this.SeekTo(0);
      this.SetState(DataloggingState.Stop);
   }

   /// <summary>
   /// Step: pauses and shows the next sample.
   /// </summary>
   public void StepForward()
   {
      this.PausePlayback();
      if (this.log != null && this.PlaybackPosition < this.log.Count - 1)
      {
         this.SeekTo(this.PlaybackPosition + 1);
      }
   }

   public void SeekTo(int position)
   {
      this.PlaybackPosition = position;
      if (this.SampleReceived != null)
      {
         this.SampleReceived(this.log[position]);
      }
   }

   public void CloseLog()
   {
      this.playTimer.Stop();
      this.log = null;
      this.logFileName = null;
      this.PlaybackPosition = 0;
      if (this.DurationChanged != null)
      {
         this.DurationChanged(0, string.Empty);
      }
      this.SetState(this.recording ? DataloggingState.Recording : this.connected ? DataloggingState.Connected : DataloggingState.Disconnected);
   }

   #endregion

   #region auto-save

   public bool IsAutoSaveOnStop()
   {
      return this.AutoSaveOnStop;
   }

   public bool IsAutoSaveTimed()
   {
      return this.AutoSaveTimed;
   }

   /// <summary>
   /// Switches both auto-save modes on or off.
   /// </summary>
   public void SetAutoSave(bool enabled)
   {
      this.AutoSaveOnStop = enabled;
      this.AutoSaveTimed = enabled;
   }

   #endregion

}
