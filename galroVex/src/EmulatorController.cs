/*
 * Drives a serial-connected ROM emulator for an ECU tune: it finds the device, opens either its
 * own SerialPort or, when config.bool_31 is set, the shared connection, and moves the
 * EcuDataStore.RomSize image to and from the device. Downloads, full uploads, calibration-region
 * uploads and single-byte realtime writes each run on a BackgroundWorker, while the UI thread
 * waits in Application.DoEvents loops; the busy flag keeps these from overlapping. SetConnected,
 * SetBusy and SetState report every change through StateChanged. All traffic goes through Write,
 * WriteByte, serial_read_byte, ReadBlock and DiscardBuffers, which pick one of the two links and,
 * on a connected shared link, first wait until RequestLink is granted. Encrypted modes build
 * packets with a random nonce, Encrypt and an additive Sum byte, and a reply byte of 79 counts as
 * acknowledgement. txBuffer, rxBuffer, buff and checksum are shared fields, so two commands must
 * not run at once.
 */
using galroVex.Data;
using galroVex.LicenseWebSrv;
using galroVex.Properties;
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO.Ports;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Text;
using System.Windows.Forms;

internal partial class EmulatorController
{
	/// <summary>
	/// Static source for the two-byte nonces in each encrypted packet and for the eight random
	/// bytes InitializeSerial writes to a blank device.
	/// </summary>
	private static readonly RandomNumberGenerator secureRandom = RandomNumberGenerator.Create();

	/// <summary>
	/// The loaded tune. Uploads read it byte by byte with ReadByte, and a completed download
	/// replaces it through update_rom.
	/// </summary>
	private EcuDataStore ecuData;

	/// <summary>
	/// Shared link that takes the place of serialPort in every transport helper whenever
	/// config.bool_31 is set.
	/// </summary>
	private ConnectionSettings connection;

	private AppConfig config;

	/// <summary>
	/// Written only through SetConnected, so each change also raises StateChanged.
	/// </summary>
	private bool connected;

	/// <summary>
	/// Keeps operations from overlapping. Public entry points spin on GetBusy before setting it,
	/// and completion handlers or the caller clear it.
	/// </summary>
	private bool busy;

	/// <summary>
	/// While true, downloadWorker_RunWorkerCompleted leaves buff, busy and the worker for the
	/// caller instead of loading the image into the tune.
	/// </summary>
	private bool readbackOnly;

	/// <summary>
	/// Snapshot of realtimeQueue.Count taken by the realtime worker and passed to every
	/// StateChanged call.
	/// </summary>
	private int queuedUpdates;

	/// <summary>
	/// Receive buffer the size of the whole image, filled by emu_get_rom directly or through
	/// CopyToBuffer, and set back to null once a transfer ends.
	/// </summary>
	private byte[] buff;

	public string emulatorId = "";

	/// <summary>
	/// Every 5 ms this checks whether queued realtime writes are waiting and starts the realtime
	/// worker if so.
	/// </summary>
	private System.Timers.Timer realtimeTimer = new System.Timers.Timer(5.0);

	/// <summary>
	/// Every 100 ms this checks that the open COM port is still listed by the system.
	/// </summary>
	private System.Timers.Timer portWatchTimer = new System.Timers.Timer(100.0);

	/// <summary>
	/// Outgoing packet buffer. Each command allocates it at the size that command needs, so a
	/// command must not be interleaved with another.
	/// </summary>
	private byte[] txBuffer;

	/// <summary>
	/// Reply buffer, reallocated per command like txBuffer.
	/// </summary>
	private byte[] rxBuffer;

	/// <summary>
	/// The eight serial bytes exactly as the device sent them. SetVendorId and ResetOstrich2 send
	/// them back.
	/// </summary>
	public byte[] rawSerial = new byte[8];

	/// <summary>
	/// Copy of rawSerial. ReadSerial decrypts it in place for every mode except Demon, and
	/// VerifyLicense formats it as 16 hex digits.
	/// </summary>
	public byte[] serialNumber = new byte[8];

	/// <summary>
	/// Running 8-bit additive checksum. It wraps at 256, so 200 plus 100 leaves 44.
	/// </summary>
	private byte checksum;

	/// <summary>
	/// Eight-byte key that GetKey returns for Ostrich_1_2 and CobraRTP. Encrypt, Decrypt and
	/// GetSeed walk all eight bytes.
	/// </summary>
	private byte[] ostrichKey = new byte[]
	{
		0,
		0,
		0,
		0,
		0,
		0,
		0,
		0
	};

	/// <summary>
	/// Eight-byte key that GetKey returns for Demon mode.
	/// </summary>
	private byte[] demonKey = new byte[]
	{
		0,
		0,
		0,
		0,
		0,
		0,
		0,
		0
	};

	/// <summary>
	/// When set, the realtime worker starts UploadCalibration as it finishes, and UploadCalibration
	/// skips its progress form. The calibration completion handler clears it.
	/// </summary>
	private bool calibrationPending;

	/// <summary>
	/// True while the calibration worker runs.
	/// </summary>
	private bool calibrationUploading;

	public int firmwareMajor;

	public int firmwareMinor;

	/// <summary>
	/// Set by DetectEmulator from the first reply byte (10 gives ostrich_1, 20 gives CobraRTP) or
	/// to demon. Get_rom reads it to decide on the KOEO warning.
	/// </summary>
	public EmulatorMoatesType moatesType;

	/// <summary>
	/// ReadSerial sets this to 1 as soon as its request is written. SetState and the Demon transfer
	/// paths compare it with 1.
	/// </summary>
	public int vendorId;

	/// <summary>
	/// Set by the detection and vendor-id paths. SetState combines it with vendorId for the
	/// licensed flag in CobraRTP and Demon modes.
	/// </summary>
	public bool isLicensed;

	/// <summary>
	/// Connection state recorded when the system suspends and cleared on resume.
	/// </summary>
	private bool connectedBeforeSuspend;

	private SerialPort serialPort;

	private EmulatorState state;

	private FrmMain mainForm;

	/// <summary>
	/// Reference to this instance, kept as a field so it can be passed by ref to the progress
	/// form's Initialize.
	/// </summary>
	private EmulatorController self;

	/// <summary>
	/// Collects notification strings through AddMessage.
	/// </summary>
	private SharedState sharedState;

	/// <summary>
	/// Each worker is created for one operation and disposed either by its completion handler or,
	/// in readback mode, by the caller.
	/// </summary>
	private BackgroundWorker uploadWorker;

	private BackgroundWorker downloadWorker;

	private BackgroundWorker realtimeWorker;

	private BackgroundWorker calibrationWorker;

	private BackgroundWorker scanWorker;

	/// <summary>
	/// Written by scanWorker_DoWork and returned by AutoScanEmulator once the scan worker stops.
	/// </summary>
	private bool scanFound;

	/// <summary>
	/// Pending single-byte writes, created on the first QueueRealtimeUpdate. Enqueue, Dequeue and
	/// Clear all lock on the queue object itself.
	/// </summary>
	private System.Collections.Generic.Queue<RealtimeUpdate> realtimeQueue;

	/// <summary>
	/// Progress window, shown when config.bool_5 is set and closed by the completion handlers.
	/// </summary>
	private frmEmulatorProgress progressForm;

	/// <summary>
	/// When set, Log appends each message to its textBox1.
	/// </summary>
	private frmDatalogDebug debugForm;

	private EmulatorController.EmulatorEventHandler stateChangedHandler;

	private EmulatorController.EmulatorStateHandler progressHandler;

	public bool showErrors;

	/// <summary>
	/// WinForms timer used by WaitForBytes. Its Tick can fire only while that thread pumps
	/// messages, which the wait loop does.
	/// </summary>
	private System.Windows.Forms.Timer chunkTimer;

	/// <summary>
	/// While true, realtimeTimer_Elapsed returns at once and the realtime completion handler keeps
	/// the packet buffers. The upload completion handler clears it.
	/// </summary>
	private bool realtimePaused;

	/// <summary>
	/// Set by chunkTimer_Tick and polled by WaitForBytes.
	/// </summary>
	private bool chunkTimedOut;

	private LicenseWebSrv licenseService;

	/// <summary>
	/// The Synchronized accessors lock the instance while handlers are combined or removed.
	/// Subscribers receive the state, the queued-update count and the licensed flag.
	/// </summary>
	public event EmulatorController.EmulatorEventHandler StateChanged
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			this.stateChangedHandler = (EmulatorController.EmulatorEventHandler)Delegate.Combine(this.stateChangedHandler, value);
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			this.stateChangedHandler = (EmulatorController.EmulatorEventHandler)Delegate.Remove(this.stateChangedHandler, value);
		}
	}

	/// <summary>
	/// Receives percentages from 0 to 100 forwarded by the download, upload and calibration
	/// ProgressChanged handlers.
	/// </summary>
	public event EmulatorController.EmulatorStateHandler Progress
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			this.progressHandler = (EmulatorController.EmulatorStateHandler)Delegate.Combine(this.progressHandler, value);
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			this.progressHandler = (EmulatorController.EmulatorStateHandler)Delegate.Remove(this.progressHandler, value);
		}
	}

	/// <summary>
	/// Stores the shared objects and wires both timer handlers without starting either timer. It
	/// also subscribes to system power events and starts in the Disconnected state.
	/// </summary>
	internal EmulatorController(ref EcuDataStore rm, ref AppConfig cfg, ref ConnectionSettings dt, ref FrmMain frmM, ref SharedState cm)
	{
		this.config = cfg;
		this.connection = dt;
		this.ecuData = rm;
		this.mainForm = frmM;
		this.sharedState = cm;
		this.realtimeTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.realtimeTimer_Elapsed);
		this.portWatchTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.portWatchTimer_Elapsed);
		// PowerModeChanged is a static event, so the subscription keeps this controller reachable
		// while it stays attached.
		SystemEvents.PowerModeChanged += new PowerModeChangedEventHandler(this.OnPowerModeChanged);
		this.self = this;
		this.SetState(EmulatorState.Disconnected);
	}

	/// <summary>
	/// On suspend it records whether the device was connected, lets ConnectEmulator drop an open
	/// connection, stops the port watch and disconnects again. On resume it only clears the
	/// recorded flag.
	/// </summary>
	private void OnPowerModeChanged(object sender, PowerModeChangedEventArgs e)
	{
		if (e.Mode == PowerModes.Suspend)
		{
			if (this.config.bool_0)
			{
				Trace.Write("EMU: Supsend detected and logging is connected: " + this.GetConnected().ToString());
				Trace.WriteLine("");
			}
			this.connectedBeforeSuspend = this.GetConnected();
			if (this.GetConnected())
			{
				// On a connected controller ConnectEmulator goes through TryConnect into
				// Disconnect, so this call closes the link rather than opening it.
				this.ConnectEmulator(true);
			}
			this.portWatchTimer.Stop();
			this.Disconnect();
			return;
		}
		if (e.Mode == PowerModes.Resume)
		{
			this.connectedBeforeSuspend = false;
		}
	}

	/// <summary>
	/// Runs on a thread-pool thread. The timer is stopped first and restarted only when the current
	/// port name is still listed. If the port has vanished, for example because a USB adapter was
	/// unplugged, the port is closed and the timer stays stopped.
	/// </summary>
	private void portWatchTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
	{
		if (this.config.bool_31)
		{
			// On the shared link the watch returns without stopping the timer, so it keeps ticking
			// and doing nothing.
			return;
		}
		this.portWatchTimer.Stop();
		string[] portNames = SerialPort.GetPortNames();
		for (int i = 0; i < portNames.Length; i++)
		{
			if (this.serialPort != null && this.serialPort.PortName == portNames[i])
			{
				this.portWatchTimer.Start();
				return;
			}
		}
		try
		{
			// The empty catch absorbs any exception from Close, including the case where
			// serialPort is null.
			this.serialPort.Close();
		}
		catch (Exception)
		{
		}
		this.Disconnect();
	}

	/// <summary>
	/// Acts as a toggle: when disconnected it connects, first auto-scanning for the port when
	/// config.bool_34 is set; when connected, TryConnect disconnects. The flag is kept in
	/// showErrors for OpenPort and the scan failure message.
	/// </summary>
	public void ConnectEmulator(bool showErrorMessages)
	{
		this.showErrors = showErrorMessages;
		GC.Collect();
		if (!this.GetConnected())
		{
			if (this.config.bool_34)
			{
				// Cleared so a true result left over from an earlier scan cannot count for this
				// one.
				this.scanFound = false;
				if (this.AutoScanEmulator())
				{
					// Connects only when the scan found a device; the scan has already written the
					// port name into config.string_2.
					this.TryConnect();
				}
			}
			else
			{
				this.TryConnect();
			}
			return;
		}
		if (this.GetConnected())
		{
			this.TryConnect();
		}
	}

	/// <summary>
	/// Also a toggle. It first stops any running worker, then opens and probes the device when
	/// disconnected, or disconnects when connected. The return value is the resulting connected
	/// state.
	/// </summary>
	public bool TryConnect()
	{
		// Turns off WinForms cross-thread checks for the whole process. Worker threads here write
		// to controls such as debugForm's text box and the main form.
		Control.CheckForIllegalCrossThreadCalls = false;
		if (this.GetBusy())
		{
			if (this.downloadWorker != null)
			{
				if (this.downloadWorker.IsBusy)
				{
					// CancelAsync only sets CancellationPending. The workers here check it once
					// before their loops, so the wait below can last until the running transfer
					// ends.
					this.downloadWorker.CancelAsync();
				}
				while (this.downloadWorker.IsBusy)
				{
					Application.DoEvents();
				}
			}
			if (this.realtimeWorker != null)
			{
				if (this.realtimeWorker.IsBusy)
				{
					this.realtimeWorker.CancelAsync();
				}
				while (this.realtimeWorker.IsBusy)
				{
					Application.DoEvents();
				}
			}
			if (this.uploadWorker != null)
			{
				if (this.uploadWorker.IsBusy)
				{
					this.uploadWorker.CancelAsync();
				}
				while (this.uploadWorker.IsBusy)
				{
					Application.DoEvents();
				}
			}
			if (this.calibrationWorker != null)
			{
				if (this.calibrationWorker.IsBusy)
				{
					this.calibrationWorker.CancelAsync();
				}
				while (this.calibrationWorker.IsBusy)
				{
					Application.DoEvents();
				}
			}
		}
		if (!this.GetConnected())
		{
			bool connected = this.OpenPort();
			if (connected)
			{
				// Demon and datalogDemon connections are not probed here. Every other mode must
				// answer DetectEmulator with its full retry count, or the port is closed again.
				if (this.config.emulatorMode_0 != EmulatorMode.Demon && this.config.dataloggingMode_0 != DataloggingMode.datalogDemon && !this.IsEmulatorPresent())
				{
					this.Disconnect();
					connected = false;
				}
				// With config.bool_33 set and a tune loaded, connecting pushes the whole image to
				// the device at once. With config.bool_32 set, the realtime timer starts polling
				// the queue.
				if (this.config.bool_33 && this.ecuData.IsRomLoaded())
				{
					this.UploadData();
				}
				if (this.config.bool_32)
				{
					this.realtimeTimer.Start();
				}
			}
			if (connected)
			{
				if (this.config.emulatorMode_0 != EmulatorMode.Demon && this.config.dataloggingMode_0 != DataloggingMode.datalogDemon)
				{
					// The port watch is not started in the Demon modes.
					this.portWatchTimer.Start();
				}
			}
			return connected;
		}
		if (this.GetConnected())
		{
			if (this.config.emulatorMode_0 != EmulatorMode.Demon && this.config.dataloggingMode_0 != DataloggingMode.datalogDemon)
			{
				this.portWatchTimer.Stop();
			}
			return this.Disconnect();
		}
		this.SetConnected(false);
		return false;
	}

	/// <summary>
	/// Closes an open connection and disposes the progress form if there is one.
	/// </summary>
	public void DisposeConnection()
	{
		if (this.GetConnected())
		{
			this.Disconnect();
		}
		if (this.progressForm != null)
		{
			this.progressForm.Dispose();
		}
	}

	/// <summary>
	/// Returns false on every path, which TryConnect passes on as the new connected state.
	/// </summary>
	public bool Disconnect()
	{
		if (!this.config.bool_31 && this.serialPort != null)
		{
			try
			{
				if (this.serialPort != null)
				{
					// The port object is closed, disposed and dropped only when it is open; a
					// closed port stays in the field for OpenPort to replace.
					if (this.serialPort.IsOpen)
					{
						if (this.serialPort.IsOpen)
						{
							this.serialPort.Close();
						}
						this.serialPort.Dispose();
						this.serialPort = null;
					}
				}
			}
			catch
			{
			}
			this.SetConnected(false);
			return false;
		}
		// On the shared link, only this controller's connected state changes here.
		if (this.config.bool_31)
		{
			this.SetConnected(false);
			if (!this.connection.IsConnected())
			{
				this.connection.Disconnect();
			}
			return false;
		}
		this.SetConnected(false);
		return false;
	}

	/// <summary>
	/// On the shared link nothing is opened here. The connected flag mirrors the link state
	/// reported by IsPortOpen.
	/// </summary>
	public bool OpenPort()
	{
		if (this.config.bool_31)
		{
			// Opens the shared connection only when IsPortOpen reports it closed.
			if (!this.connection.IsPortOpen())
			{
				try
				{
					this.Log("Emu: Opening dt port");
					this.connection.OpenPort(true);
					this.SetConnected(true);
				}
				catch (Exception)
				{
					// A failure is reported to the log, to a message box when showErrors is set,
					// and to the shared message list.
					this.Log("Emu: Failed to open port:" + this.config.string_2);
					if (this.showErrors)
					{
						MessageBox.Show("Failed to open port:" + this.config.string_2, "Emulator Notification", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}
					this.sharedState.AddMessage("Emulator Notification - Failed to open port:" + this.config.string_2);
					this.SetConnected(false);
					return false;
				}
			}
			this.Log("Emu: dt port:" + this.connection.IsPortOpen().ToString());
			this.SetConnected(this.connection.IsPortOpen());
			return this.connection.IsPortOpen();
		}
		// An already-open port is reused. Otherwise a new port is built from config.string_2
		// (name), int_19 (baud) and int_20 (read timeout in ms).
		if (this.serialPort != null)
		{
			if (this.serialPort.IsOpen)
			{
				this.SetConnected(true);
				return true;
			}
		}
		this.serialPort = new SerialPort(this.config.string_2, this.config.int_19);
		this.serialPort.ReadTimeout = this.config.int_20;
		this.serialPort.ReadBufferSize = 4352;
		// WriteByte sends each byte as a one-character string, so this encoding decides what goes
		// on the wire.
		this.serialPort.Encoding = Encoding.Default;
		try
		{
			this.serialPort.Open();
			this.SetConnected(true);
			return true;
		}
		catch
		{
			if (this.showErrors)
			{
				MessageBox.Show("Failed to open port:" + this.config.string_2, "Emulator Notification", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			this.sharedState.AddMessage("Emulator Notification - Failed to open port:" + this.config.string_2);
			this.SetConnected(false);
			return false;
		}
	}

	/// <summary>
	/// Writes to Trace when config.bool_0 is set and appends to the debug window when one is
	/// attached. It is also called from worker threads, which write the text box directly.
	/// </summary>
	private void Log(string message)
	{
		if (this.config.bool_0)
		{
			Trace.WriteLine("EMU: " + message);
			Trace.Flush();
		}
		if (this.debugForm != null)
		{
			// The whole text is rebuilt on each call, so its cost grows with the log length.
			this.debugForm.textBox1.Text = this.debugForm.textBox1.Text + message + Environment.NewLine;
		}
	}

	public void SetDatalogForm(ref frmDatalogDebug form)
	{
		this.debugForm = form;
	}

	public bool GetConnected()
	{
		return this.connected;
	}

	/// <summary>
	/// Raises StateChanged on every call, even when the value does not change.
	/// </summary>
	public void SetConnected(bool value)
	{
		this.connected = value;
		if (this.connected)
		{
			this.SetState(EmulatorState.Connected);
			return;
		}
		this.SetState(EmulatorState.Disconnected);
	}

	/// <summary>
	/// True only for an open shared link. The transport helpers use it to decide whether to wait
	/// for the link to be granted.
	/// </summary>
	public bool IsVirtualLinkConnected()
	{
		return this.GetConnected() && this.config.bool_31;
	}

	public bool GetBusy()
	{
		return this.busy;
	}

	/// <summary>
	/// Busy is not a state of its own. The call re-announces Connected or Disconnected, which
	/// replaces a transfer state such as Downloading_data.
	/// </summary>
	public void SetBusy(bool value)
	{
		this.busy = value;
		if (this.GetConnected())
		{
			this.SetState(EmulatorState.Connected);
			return;
		}
		this.SetState(EmulatorState.Disconnected);
	}

	public EmulatorState GetState()
	{
		return this.state;
	}

	/// <summary>
	/// The licensed flag is true for modes other than CobraRTP and Demon. For those two it needs
	/// isLicensed and vendorId 1, so CobraRTP with vendorId 0 reports false.
	/// </summary>
	public void SetState(EmulatorState newState)
	{
		bool licensed = true;
		if (this.config.emulatorMode_0 == EmulatorMode.CobraRTP || this.config.emulatorMode_0 == EmulatorMode.Demon)
		{
			licensed = (this.isLicensed && this.vendorId == 1);
		}
		this.state = newState;
		if (this.stateChangedHandler != null)
		{
			this.stateChangedHandler(this.state, this.queuedUpdates, licensed);
		}
	}

	/// <summary>
	/// Waits for count bytes to be buffered on the own port, pumping messages while it waits. A
	/// fresh timer whose interval equals ReadTimeout ends the wait with a TimeoutException; with
	/// ReadTimeout 500, for example, a 4096-byte block must arrive within about 500 ms.
	/// </summary>
	private bool WaitForBytes(int count)
	{
		this.chunkTimer = new System.Windows.Forms.Timer();
		// Each call builds a new timer and attaches a new Tick handler; the timer is stopped on
		// both exits.
		this.chunkTimer.Interval = this.serialPort.ReadTimeout;
		this.chunkTimer.Tick += new System.EventHandler(this.chunkTimer_Tick);
		this.chunkTimedOut = false;
		this.chunkTimer.Start();
		while (this.serialPort.BytesToRead < count)
		{
			if (this.chunkTimedOut)
			{
				this.chunkTimer.Stop();
				throw new TimeoutException("Chunk timeout");
			}
			Application.DoEvents();
		}
		this.chunkTimer.Stop();
		return true;
	}

	private void chunkTimer_Tick(object sender, System.EventArgs e)
	{
		this.chunkTimedOut = true;
	}

	/// <summary>
	/// Downloads the device image into the tune. In order it closes the current tune, warns on
	/// Ostrich hardware, makes sure a connection exists, takes busy, waits for the shared link,
	/// probes the device and starts the worker. The completion handler loads the result.
	/// </summary>
	public void Get_rom()
	{
		// Closing the tune asks about unsaved edits first; Cancel keeps them and stops here.
		if (!this.ecuData.CloseRom())
		{
			return;
		}
		// In these modes the user must confirm key-on engine-off first; Cancel leaves everything
		// untouched.
		if (this.config.emulatorMode_0 == EmulatorMode.Ostrich_1_2 || this.config.emulatorMode_0 == EmulatorMode.const_2 || (this.config.emulatorMode_0 == EmulatorMode.CobraRTP && this.moatesType == EmulatorMoatesType.ostrich_1))
		{
			DialogResult dialogResult = MessageBox.Show(string.Concat(new string[]
			{
				"Is Key On Engine Off(KOEO)?",
				Environment.NewLine,
				"Download from ",
				this.config.emulatorMode_0.ToString(),
				" will cause LIMP MODE!"
			}), "Emulator", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
			if (dialogResult != DialogResult.OK)
			{
				return;
			}
		}
		if (!this.GetConnected())
		{
			this.ConnectEmulator(true);
			// A connect attempt that fails ends the download before busy is taken.
			if (!this.GetConnected())
			{
				this.SetConnected(false);
				return;
			}
		}
		// Busy is taken before the probe so other operations wait while the device is being
		// checked.
		this.SetBusy(true);
		if (this.IsVirtualLinkConnected())
		{
			if (this.connection.IsConnected())
			{
				this.connection.RequestLink(true);
				// Requests the shared link and pumps messages until IsLinkGranted reports it granted.
				// The request is repeated on every pass.
				while (!this.connection.IsLinkGranted())
				{
					Application.DoEvents();
					this.connection.RequestLink(true);
				}
			}
		}
		// A failed probe clears both busy and the connected state.
		if (!this.IsEmulatorPresent())
		{
			this.SetBusy(false);
			this.SetConnected(false);
			return;
		}
		if (this.config.bool_5)
		{
			this.progressForm = new frmEmulatorProgress();
			this.progressForm.MdiParent = this.mainForm;
			this.progressForm.MSG.Text = "Dowloading data from emulator......";
			this.progressForm.Show();
			this.progressForm.Initialize(ref this.self);
		}
		// Sized to the whole image; emu_get_rom writes into it directly.
		this.buff = new byte[EcuDataStore.RomSize];
		this.downloadWorker = new BackgroundWorker();
		this.downloadWorker.WorkerSupportsCancellation = true;
		this.downloadWorker.WorkerReportsProgress = true;
		this.downloadWorker.DoWork += new DoWorkEventHandler(this.emu_get_rom);
		this.downloadWorker.ProgressChanged += new ProgressChangedEventHandler(this.downloadWorker_ProgressChanged);
		this.downloadWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.downloadWorker_RunWorkerCompleted);
		this.downloadWorker.RunWorkerAsync();
	}

	/// <summary>
	/// Runs once the worker stops. On the own port it restores the read timeout from config.int_20
	/// and sets a 300 ms write timeout.
	/// </summary>
	private void downloadWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
	{
		if (this.serialPort != null)
		{
			this.serialPort.ReadTimeout = this.config.int_20;
			this.serialPort.WriteTimeout = 300;
		}
		if (this.progressForm != null)
		{
			this.progressForm.Close();
			this.progressForm.Dispose();
			this.progressForm = null;
		}
		this.txBuffer = null;
		this.rxBuffer = null;
		// With readbackOnly set (upload stage 1 and DownloadAndVerify), the buffer stays in buff
		// for the caller, and busy and the worker are left for the caller to clear. The tune is
		// replaced only when emu_get_rom read the whole image (its Result is set then).
		if (!this.readbackOnly)
		{
			this.SetBusy(false);
			if (e.Error == null && e.Result != null)
			{
				this.ecuData.update_rom(this.buff, false);
			}
			this.buff = null;
			this.downloadWorker.Dispose();
			this.downloadWorker = null;
			// With the Locked feature enabled, the loaded tune is also saved to settings\dt.cal
			// under the startup path.
			if (this.ecuData.class6_0.IsFeatureEnabled(FeatureFlag.Locked))
			{
				if (this.ecuData.IsRomLoaded())
				{
					this.ecuData.WriteCalFile(Application.StartupPath + "\\settings\\dt.cal");
				}
			}
		}
	}

	/// <summary>
	/// Downloads 32768 bytes into buff. galroVex_ISR reads 256-byte blocks with a running additive
	/// checksum. Demon and CobraRTP read encrypted 4096-byte blocks. Any other mode breaks out at
	/// once. The retry count resets only after a good ISR block.
	/// </summary>
	private void emu_get_rom(object sender, DoWorkEventArgs e)
	{
		// Demon mode sends the vendor id before reading. If the device is still not licensed, the
		// main form is disabled from this worker thread.
		if (this.config.emulatorMode_0 == EmulatorMode.Demon)
		{
			if (this.vendorId != 1)
			{
				this.SetVendorId();
				this.method_34();
			}
			if (!this.isLicensed)
			{
				this.mainForm.Enabled = false;
			}
		}
		// Counts consecutive failed block attempts against the limit in config.int_21.
		int retries = 0;
		this.txBuffer = new byte[8];
		this.rxBuffer = new byte[257];
		// UploadData stage 1 has already set Sending_data, and that state is kept.
		if (this.GetState() != EmulatorState.Sending_data)
		{
			this.SetState(EmulatorState.Downloading_data);
		}
		if (!this.downloadWorker.CancellationPending)
		{
			long address = 0L;
			long lastIndex = 0L;
			bool failed = false;
			bool completed = false;
			if (this.config.bool_0)
			{
				Trace.WriteLine("EMU: Start get rom");
			}
			while (true)
			{
				// Stale bytes from a failed pass are discarded at the top of every pass.
				// DiscardBuffers throws outside any try here, which ends the worker with e.Error,
				// so the tune is not replaced.
				this.DiscardBuffers();
				// With config.int_21 at 0, the first pass already matches and the download fails
				// before reading anything.
				if (retries == this.config.int_21)
				{
					failed = true;
					break;
				}
				if (address >= EcuDataStore.RomSize)
				{
					completed = true;
					break;
				}
				// Progress is the share of the image read so far; address 8192 of 32768 reports
				// 25.
				this.downloadWorker.ReportProgress((int)((double)address / EcuDataStore.RomSize * 100.0));
				if (this.config.emulatorMode_0 == EmulatorMode.galroVex_ISR)
				{
					this.ResetChecksum();
					// Three-byte read request: command 130 and the address. The reply is 256 data
					// bytes followed by one checksum byte.
					this.txBuffer[0] = 130;
					// The address goes in high byte then low byte, split by HighByte and
					// LowByte.
					this.txBuffer[1] = this.ecuData.HighByte(address);
					this.txBuffer[2] = this.ecuData.LowByte(address);
					try
					{
						if (this.config.bool_0)
						{
							Trace.WriteLine("EMU: galroVex_ISR: Write command, address: " + this.txBuffer[1].ToString("X2") + this.txBuffer[2].ToString("X2"));
						}
						this.Write(this.txBuffer, 0, 3);
						for (int i = 0; i < 256; i++)
						{
							this.buff[(int)(address + i)] = this.serial_read_byte();
							// Every received byte is added to the running 8-bit sum, which is
							// compared with the device's trailing byte.
							this.AddToChecksum(this.buff[(int)(address + i)]);
							lastIndex = i;
						}
						byte ecuChecksum = this.serial_read_byte();
						if (this.GetChecksum() != ecuChecksum)
						{
							if (this.config.bool_0)
							{
								Trace.WriteLine("EMU: galroVex_ISR: Checksum failed, ecu_chksum: " + ecuChecksum.ToString() + ", local_chksum: " + this.GetChecksum().ToString());
							}
							this.DiscardBuffers();
							this.sharedState.AddMessage("Emulator Notification - " + this.config.emulatorMode_0.ToString() + " BlockChecksum error: Ecu:" + ecuChecksum.ToString() + " Sw:" + this.GetChecksum().ToString());
							this.SetState(EmulatorState.Error_detected);
							// On a mismatch the address is not advanced, so the same 256 bytes are
							// requested again.
							lastIndex = 0L;
							retries++;
							continue;
						}
						if (this.config.bool_0)
						{
							Trace.WriteLine("EMU: galroVex_ISR: checksum ok");
						}
						// lastIndex ends at 255, so the address moves on by 256, from 256 to 512
						// for example.
						address += lastIndex;
						address += 1L;
						lastIndex = 0L;
						retries = 0;
						continue;
					}
					catch (Exception ex)
					{
						if (this.config.bool_0)
						{
							Trace.WriteLine("EMU: galroVex_ISR: Exception: " + ex.Message);
						}
						this.DiscardBuffers();
						// DetectEmulator(false) probes up to three times; a notification is added
						// only when that probe fails.
						if (!this.DetectEmulator(false))
						{
							if (this.config.bool_0)
							{
								Trace.WriteLine("EMU: galroVex_ISR: Check emulator failed");
							}
							this.sharedState.AddMessage("Emulator Notification - " + this.config.emulatorMode_0.ToString() + " error: " + ex.Message);
						}
						lastIndex = 0L;
						retries++;
						continue;
					}
				}
				if (this.config.emulatorMode_0 == EmulatorMode.Demon)
				{
					if (this.vendorId != 1)
					{
						if (this.vendorId == 0)
						{
							// A vendorId of 0 throws, which ends the worker with e.Error. Any
							// other value other than 1 leaves the loop with neither flag set, so
							// no message appears and the tune stays as it was.
							throw new Exception("Why demon unencrypted?");
						}
						break;
					}
					if (!this.isLicensed)
					{
						MessageBox.Show("Demon not licensed", "galroVex", MessageBoxButtons.OK, MessageBoxIcon.Hand);
						break;
					}
					this.ResetChecksum();
					byte[] nonce = new byte[2];
					byte[] block = new byte[4096];
					// The two random nonce bytes fill packet slots 3 and 4 and are encrypted
					// together with slots 5 and 6.
					secureRandom.GetBytes(nonce);
					this.txBuffer = new byte[8];
					this.txBuffer[0] = 90;
					this.txBuffer[1] = 82;
					this.txBuffer[2] = 16;
					this.txBuffer[3] = nonce[0];
					this.txBuffer[4] = nonce[1];
					this.txBuffer[5] = 0;
					// The block is addressed at the image offset plus 32768, and only its HighByte
					// is sent.
					this.txBuffer[6] = this.ecuData.HighByte(32768L + address);
					// Encrypt covers slots 3 to 6 and returns the last cipher byte, which becomes
					// the chain seed for decrypting the reply block.
					byte seed = this.Encrypt(this.txBuffer, 3, 7);
					// Slot 7 is still 0 when Sum runs over all eight slots, so the checksum covers
					// slots 0 to 6.
					this.txBuffer[7] = this.Sum(this.txBuffer, 0, 8);
					try
					{
						this.Write(this.txBuffer, 0, 8);
						this.ReadBlock(block, 4096);
						// The checksum is taken over the received cipher bytes, before decryption.
						this.ComputeChecksum(block, 4096);
						byte ecuChecksum = this.serial_read_byte();
						if (this.GetChecksum() != ecuChecksum)
						{
							this.sharedState.AddMessage("Emulator Notification - " + this.config.emulatorMode_0.ToString() + " BlockChecksum error: Ecu=" + ecuChecksum.ToString() + " Sw:" + this.GetChecksum().ToString());
							this.SetState(EmulatorState.Error_detected);
							lastIndex = 0L;
							retries++;
							continue;
						}
						// The block is decrypted only after its checksum matches, continuing the
						// chain from the request's last cipher byte.
						this.DecryptWithSeed(seed, block, 0, 4096);
						this.CopyToBuffer(block, (int)address, 4096);
						address += 4096L;
						lastIndex = 0L;
						continue;
					}
					catch (Exception ex)
					{
						Trace.WriteLine("EMU: " + ex.Message + " bytes read: ");
						lastIndex = 0L;
						retries++;
						continue;
					}
				}
				// For other modes the loop ends with neither flag set, so e.Result stays null and
				// the completion handler leaves the tune unchanged.
				if (this.config.emulatorMode_0 != EmulatorMode.CobraRTP)
				{
					break;
				}
				// CobraRTP uses the same read packet as Demon, with no vendor or licence check
				// inside the loop.
				this.rxBuffer = new byte[4097];
				this.ResetChecksum();
				byte[] cobraNonce = new byte[2];
				byte[] cobraBlock = new byte[4096];
				secureRandom.GetBytes(cobraNonce);
				this.txBuffer = new byte[8];
				this.txBuffer[0] = 90;
				this.txBuffer[1] = 82;
				this.txBuffer[2] = 16;
				this.txBuffer[3] = cobraNonce[0];
				this.txBuffer[4] = cobraNonce[1];
				this.txBuffer[5] = 0;
				this.txBuffer[6] = this.ecuData.HighByte(32768L + address);
				byte cobraSeed = this.Encrypt(this.txBuffer, 3, 7);
				this.txBuffer[7] = this.Sum(this.txBuffer, 0, 8);
				try
				{
					this.Write(this.txBuffer, 0, 8);
					this.ReadBlock(cobraBlock, 4096);
					this.ComputeChecksum(cobraBlock, 4096);
					byte ecuChecksum = this.serial_read_byte();
					if (this.GetChecksum() != ecuChecksum)
					{
						this.sharedState.AddMessage("Emulator Notification - " + this.config.emulatorMode_0.ToString() + " BlockChecksum error: Ecu=" + ecuChecksum.ToString() + " Sw:" + this.GetChecksum().ToString());
						this.SetState(EmulatorState.Error_detected);
						lastIndex = 0L;
						retries++;
					}
					else
					{
						this.DecryptWithSeed(cobraSeed, cobraBlock, 0, 4096);
						this.CopyToBuffer(cobraBlock, (int)address, 4096);
						address += 4096L;
						lastIndex = 0L;
					}
				}
				catch (Exception)
				{
					lastIndex = 0L;
					retries++;
				}
			}
			// After int_21 failed attempts the user is told and the device is probed. If the probe
			// fails too, queued realtime writes are dropped and the link is closed.
			if (failed)
			{
				if (this.config.bool_0)
				{
					Trace.WriteLine("EMU: Get rom failed");
				}
				MessageBox.Show(string.Concat(new object[]
				{
					"GetRom failed after ",
					this.config.int_21,
					" times on Emulator:",
					this.config.emulatorMode_0.ToString()
				}), "Emulator Notification", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				this.sharedState.AddMessage(string.Concat(new object[]
				{
					"Emulator Notification - GetRom failed after ",
					this.config.int_21,
					" times. See CommError Window, Emulator:",
					this.config.emulatorMode_0.ToString()
				}));
				if (!this.DetectEmulator(false))
				{
					if (this.realtimeQueue != null)
					{
						lock (this.realtimeQueue)
						{
							this.realtimeQueue.Clear();
						}
					}
					this.Disconnect();
					this.SetConnected(false);
				}
			}
			else if (completed)
			{
				// A non-null Result is what tells the completion handler to load buff into the
				// tune.
				e.Result = true;
				if (this.config.bool_0)
				{
					Trace.WriteLine("EMU: Get rom succes");
				}
				if (this.config.emulatorMode_0 == EmulatorMode.const_2)
				{
					this.txBuffer[0] = 86;
					this.txBuffer[1] = 86;
					try
					{
						this.Write(this.txBuffer, 0, 2);
						this.serial_read_byte();
						this.serial_read_byte();
						this.serial_read_byte();
						this.DiscardBuffers();
					}
					catch (Exception)
					{
						this.DiscardBuffers();
					}
				}
			}
		}
		// Progress reaches 100 on every exit, including failure.
		this.downloadWorker.ReportProgress(100);
		this.txBuffer = null;
		this.rxBuffer = null;
	}

	/// <summary>
	/// Forwards worker progress to Progress subscribers on the thread that started the worker.
	/// </summary>
	private void downloadWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
	{
		if (this.progressHandler != null)
		{
			this.progressHandler(e.ProgressPercentage);
		}
	}

	/// <summary>
	/// Waits for any other operation, then uploads the whole image. For galroVex_ISR there is first a
	/// readback (stage 1) into buff, with the same worker setup as a download.
	/// </summary>
	public void UploadData()
	{
		// Waits, pumping messages, until no other operation holds busy, then takes it.
		while (this.GetBusy())
		{
			Application.DoEvents();
		}
		this.SetBusy(true);
		if (this.IsVirtualLinkConnected())
		{
			if (this.connection.IsConnected())
			{
				this.connection.RequestLink(true);
				while (!this.connection.IsLinkGranted())
				{
					Application.DoEvents();
					this.connection.RequestLink(true);
				}
			}
		}
		if (!this.IsEmulatorPresent())
		{
			this.SetBusy(false);
			this.SetConnected(false);
			return;
		}
		if (this.config.emulatorMode_0 == EmulatorMode.galroVex_ISR)
		{
			if (this.config.bool_5)
			{
				this.progressForm = new frmEmulatorProgress();
				this.progressForm.MdiParent = this.mainForm;
				this.progressForm.MSG.Text = "Uploading data to emulator(Stage 1)......";
				this.progressForm.Show();
				this.progressForm.Initialize(ref this.self);
			}
			this.SetState(EmulatorState.Sending_data);
			// Stage 1 runs the download worker in readback mode, so its completion handler leaves
			// buff and busy untouched and the tune is not replaced.
			this.readbackOnly = true;
			this.buff = new byte[EcuDataStore.RomSize];
			this.downloadWorker = new BackgroundWorker();
			this.downloadWorker.WorkerSupportsCancellation = true;
			this.downloadWorker.WorkerReportsProgress = true;
			this.downloadWorker.DoWork += new DoWorkEventHandler(this.emu_get_rom);
			this.downloadWorker.ProgressChanged += new ProgressChangedEventHandler(this.downloadWorker_ProgressChanged);
			this.downloadWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.downloadWorker_RunWorkerCompleted);
			this.downloadWorker.RunWorkerAsync();
			// The UI thread pumps messages here until stage 1 ends.
			while (this.downloadWorker.IsBusy)
			{
				Application.DoEvents();
			}
			// Disposed here because the completion handler skips disposal in readback mode.
			this.downloadWorker.Dispose();
			this.downloadWorker = null;
			if (this.progressForm != null)
			{
				this.progressForm.Dispose();
				this.progressForm = null;
			}
		}
		if (this.config.bool_5)
		{
			this.progressForm = new frmEmulatorProgress();
			this.progressForm.MdiParent = this.mainForm;
			if (this.config.emulatorMode_0 == EmulatorMode.galroVex_ISR)
			{
				this.progressForm.MSG.Text = "Uploading data to emulator(Stage 2)......";
			}
			else
			{
				this.progressForm.MSG.Text = "Uploading data to emulator......";
			}
			this.progressForm.Show();
			this.progressForm.Initialize(ref this.self);
		}
		// Stage 2 (or the only stage in other modes) runs on a new upload worker; its completion
		// handler releases busy.
		this.uploadWorker = new BackgroundWorker();
		this.uploadWorker.WorkerReportsProgress = true;
		this.uploadWorker.WorkerSupportsCancellation = true;
		this.uploadWorker.DoWork += new DoWorkEventHandler(this.uploadWorker_DoWork);
		this.uploadWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.uploadWorker_RunWorkerCompleted);
		this.uploadWorker.ProgressChanged += new ProgressChangedEventHandler(this.uploadWorker_ProgressChanged);
		this.uploadWorker.RunWorkerAsync();
	}

	private void uploadWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
	{
		if (this.progressHandler != null)
		{
			this.progressHandler(e.ProgressPercentage);
		}
	}

	/// <summary>
	/// Clears busy, readback mode and all buffers, reports Connected, forces a generation-2
	/// collection and lets realtime updates resume.
	/// </summary>
	private void uploadWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
	{
		this.SetBusy(false);
		this.readbackOnly = false;
		this.SetState(EmulatorState.Connected);
		if (this.uploadWorker != null)
		{
			this.uploadWorker.Dispose();
			this.uploadWorker = null;
		}
		if (this.progressForm != null)
		{
			this.progressForm.Close();
			this.progressForm.Dispose();
			this.progressForm = null;
		}
		this.txBuffer = null;
		this.rxBuffer = null;
		this.buff = null;
		GC.Collect(2, GCCollectionMode.Forced);
		this.realtimePaused = false;
	}

	private void uploadWorker_DoWork(object sender, DoWorkEventArgs e)
	{
		// As in emu_get_rom, a Demon gets its vendor id set before the first encrypted packet.
		if (this.config.emulatorMode_0 == EmulatorMode.Demon && this.vendorId != 1)
		{
			this.SetVendorId();
			this.method_34();
		}
		int retries = 0;
		// The buffer size depends on the mode; the Demon and CobraRTP branches replace it with a
		// 4104-byte packet for each block.
		if (this.config.emulatorMode_0 == EmulatorMode.DemonOLD)
		{
			this.txBuffer = new byte[4102];
		}
		else
		{
			this.txBuffer = new byte[261];
		}
		if (this.uploadWorker.CancellationPending)
		{
			return;
		}
		long address = 0L;
		retries = 0;
		bool done = false;
		// The loop stops when retries reaches config.int_21; with 0 it never runs and the upload
		// is reported as failed.
		while (retries != this.config.int_21)
		{
			if (address >= EcuDataStore.RomSize)
			{
				if (this.config.emulatorMode_0 == EmulatorMode.const_2)
				{
					this.txBuffer[0] = 86;
					this.txBuffer[1] = 86;
					try
					{
						this.Write(this.txBuffer, 0, 2);
						this.serial_read_byte();
						this.serial_read_byte();
						this.serial_read_byte();
						this.DiscardBuffers();
					}
					catch (Exception)
					{
						this.DiscardBuffers();
					}
				}
				done = true;
				break;
			}
			// Progress is the share of the image sent, 4096 bytes per acknowledged block.
			this.uploadWorker.ReportProgress((int)((double)address / EcuDataStore.RomSize * 100.0));
			if (this.config.emulatorMode_0 == EmulatorMode.Demon)
			{
				if (this.vendorId != 1)
				{
					if (this.vendorId == 0)
					{
						throw new Exception("Why demon unencrypted?");
					}
					done = true;
					break;
				}
				if (!this.isLicensed)
				{
					MessageBox.Show("Demon not licensed", "galroVex", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					done = true;
					break;
				}
				byte[] nonce = new byte[2];
				secureRandom.GetBytes(nonce);
				// 4104 bytes: seven header bytes, 4096 data bytes and one checksum byte.
				this.txBuffer = new byte[4104];
				this.txBuffer[0] = 90;
				this.txBuffer[1] = 87;
				this.txBuffer[2] = 16;
				this.txBuffer[3] = nonce[0];
				this.txBuffer[4] = nonce[1];
				this.txBuffer[5] = 0;
				// As in the download, only the HighByte of the offset plus 32768 is sent.
				this.txBuffer[6] = this.ecuData.HighByte(32768L + address);
				for (int i = 0; i < 4096; i++)
				{
					this.txBuffer[7 + i] = this.ecuData.ReadByte(address + i);
				}
				// Encryption runs from the nonce through the last data byte, each cipher byte
				// chaining into the next. The checksum byte then sums everything before it.
				this.Encrypt(this.txBuffer, 3, 4103);
				this.txBuffer[4103] = this.Sum(this.txBuffer, 0, 4103);
				try
				{
					this.Write(this.txBuffer, 0, 4104);
					// Reply 79 acknowledges the block and moves on by 4096; eight acknowledgements
					// cover a 32768-byte image. Any other reply resends the same block with a
					// fresh nonce.
					if (this.serial_read_byte() == 79)
					{
						address += 4095L;
						address += 1L;
						continue;
					}
					retries++;
				}
				catch (Exception ex)
				{
					retries++;
					this.sharedState.AddMessage(ex.Message);
					this.sharedState.AddMessage("Emulator Notification - Uploading error " + ex.Message + "retry: " + retries.ToString());
				}
				continue;
			}
			if (this.config.emulatorMode_0 != EmulatorMode.CobraRTP)
			{
				done = true;
				break;
			}
			byte[] cobraNonce = new byte[2];
			secureRandom.GetBytes(cobraNonce);
			this.txBuffer = new byte[4104];
			this.txBuffer[0] = 90;
			this.txBuffer[1] = 87;
			this.txBuffer[2] = 16;
			this.txBuffer[3] = cobraNonce[0];
			this.txBuffer[4] = cobraNonce[1];
			this.txBuffer[5] = 0;
			this.txBuffer[6] = this.ecuData.HighByte(32768L + address);
			for (int j = 0; j < 4096; j++)
			{
				this.txBuffer[7 + j] = this.ecuData.ReadByte(address + j);
			}
			this.Encrypt(this.txBuffer, 3, 4103);
			this.txBuffer[4103] = this.Sum(this.txBuffer, 0, 4103);
			try
			{
				this.Write(this.txBuffer, 0, 4104);
				if (this.serial_read_byte() != 79)
				{
					retries++;
				}
				else
				{
					address += 4095L;
					address += 1L;
				}
			}
			catch (Exception ex)
			{
				retries++;
				this.sharedState.AddMessage("Emulator Notification - Uploading error " + ex.Message + "retry: " + retries.ToString());
			}
		}
		// A completed run reports 100. Otherwise the user is told and, if the device no longer
		// answers, queued realtime writes are dropped and the link is closed.
		if (done)
		{
			this.uploadWorker.ReportProgress(100);
			return;
		}
		MessageBox.Show("Uploading failed after " + this.config.int_21.ToString() + " on Emulator:" + this.config.emulatorMode_0.ToString(), "Emulator Notification", MessageBoxButtons.OK, MessageBoxIcon.Hand);
		this.sharedState.AddMessage("Emulator Notification - Uploading failed after " + this.config.int_21.ToString() + " on Emulator:" + this.config.emulatorMode_0.ToString());
		if (!this.DetectEmulator(false))
		{
			if (this.realtimeQueue != null)
			{
				lock (this.realtimeQueue)
				{
					this.realtimeQueue.Clear();
				}
			}
			this.Disconnect();
		}
	}

	/// <summary>
	/// Releases busy. The packet buffers are kept while realtime is paused.
	/// </summary>
	private void realtimeWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
	{
		this.SetBusy(false);
		if (!this.realtimePaused)
		{
			this.txBuffer = null;
			this.rxBuffer = null;
			GC.Collect(3, GCCollectionMode.Optimized);
		}
	}

	/// <summary>
	/// Queues one byte write for the device, but only while connected and with config.bool_32 set,
	/// and restarts the realtime timer.
	/// </summary>
	public void QueueRealtimeUpdate(long address, byte value)
	{
		if (this.GetConnected())
		{
			if (this.config.bool_32)
			{
				RealtimeUpdate update = default(RealtimeUpdate);
				update.Address = address;
				update.Value = value;
				if (this.realtimeQueue == null)
				{
					// The queue is created on first use; later access locks on it.
					this.realtimeQueue = new System.Collections.Generic.Queue<RealtimeUpdate>();
				}
				lock (this.realtimeQueue)
				{
					this.realtimeQueue.Enqueue(update);
				}
				this.realtimeTimer.Start();
			}
		}
	}

	/// <summary>
	/// Runs on a thread-pool thread. With queued writes and nothing else busy, it takes busy, waits
	/// for the shared link and starts the worker.
	/// </summary>
	private void realtimeTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
	{
		if (this.realtimePaused)
		{
			return;
		}
		if (this.realtimeQueue == null)
		{
			this.realtimeTimer.Stop();
			return;
		}
		if (this.realtimeQueue.Count > 0 && this.config.bool_32 && !this.realtimePaused)
		{
			// The timer is stopped before busy is checked. If another operation holds busy, the
			// queued writes wait until the next QueueRealtimeUpdate restarts the timer.
			this.realtimeTimer.Stop();
			if (this.realtimeWorker == null)
			{
				// The realtime worker is created once and reused for later runs.
				this.realtimeWorker = new BackgroundWorker();
				this.realtimeWorker.WorkerReportsProgress = true;
				this.realtimeWorker.WorkerSupportsCancellation = true;
				this.realtimeWorker.DoWork += new DoWorkEventHandler(this.realtimeWorker_DoWork);
				this.realtimeWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.realtimeWorker_RunWorkerCompleted);
			}
			if (!this.realtimeWorker.IsBusy && !this.GetBusy())
			{
				this.SetBusy(true);
				if (this.IsVirtualLinkConnected() && this.connection.IsConnected())
				{
					this.connection.RequestLink(true);
					while (!this.connection.IsLinkGranted())
					{
						Application.DoEvents();
						this.connection.RequestLink(true);
					}
				}
				this.txBuffer = new byte[6];
				this.realtimeWorker.RunWorkerAsync();
			}
		}
	}

	/// <summary>
	/// Drains the realtime queue one byte at a time until it is empty, a send fails for good, or
	/// the mode has no realtime write. It then hands over to a pending calibration upload.
	/// </summary>
	private void realtimeWorker_DoWork(object sender, DoWorkEventArgs e)
	{
		if (this.config.emulatorMode_0 == EmulatorMode.Demon && this.vendorId != 1)
		{
			this.SetVendorId();
			this.method_34();
			// For Demon, sending the vendor id here also marks the device licensed.
			this.isLicensed = true;
		}
		int retries = 0;
		int lastReported = 0;
		this.SetState(EmulatorState.Realtime);
		if (!this.realtimeWorker.CancellationPending)
		{
			retries = 0;
			while (true)
			{
				lock (this.realtimeQueue)
				{
					// The count is read under the lock, and the loop ends once it reaches 0.
					this.queuedUpdates = this.realtimeQueue.Count;
				}
				if (this.queuedUpdates == 0)
				{
					break;
				}
				// StateChanged is raised only when the count crosses a multiple of ten: 25 reports
				// once, and the next report comes at 19.
				if (this.queuedUpdates / 10 != lastReported)
				{
					lastReported = this.queuedUpdates / 10;
					if (this.stateChangedHandler != null)
					{
						this.stateChangedHandler(EmulatorState.Realtime, this.queuedUpdates, false);
					}
				}
				// galroVex_ISR has no realtime write here. Its queue is left as it is.
				if (this.config.emulatorMode_0 == EmulatorMode.galroVex_ISR)
				{
					break;
				}
				bool sent = false;
				if (this.config.emulatorMode_0 == EmulatorMode.Demon)
				{
					if (this.vendorId != 1)
					{
						break;
					}
					if (!this.isLicensed)
					{
						MessageBox.Show("Demon not licensed or vendor not galroVex", "galroVex", MessageBoxButtons.OK, MessageBoxIcon.Hand);
						break;
					}
					RealtimeUpdate update;
					lock (this.realtimeQueue)
					{
						update = this.realtimeQueue.Dequeue();
					}
					// retries carries over between updates and resets to 0 only after an
					// acknowledged write.
					while (retries != this.config.int_21)
					{
						this.txBuffer = new byte[8];
						// Eight-byte write packet: command 87, count 1, two zero bytes, the
						// address plus 32768 as high and low bytes, and the value. Bytes 2 to 6
						// are encrypted, and byte 7 is the sum of the bytes before it.
						this.txBuffer[0] = 87;
						this.txBuffer[1] = 1;
						this.txBuffer[2] = 0;
						this.txBuffer[3] = 0;
						this.txBuffer[4] = this.ecuData.HighByte(32768L + update.Address);
						this.txBuffer[5] = this.ecuData.LowByte(32768L + update.Address);
						this.txBuffer[6] = update.Value;
						this.Encrypt(this.txBuffer, 2, 7);
						this.txBuffer[7] = this.Sum(this.txBuffer, 0, 8);
						try
						{
							this.Write(this.txBuffer, 0, 8);
							// Reply 79 confirms the write. Any other reply logs the address in hex
							// and retries the same update.
							if (this.serial_read_byte() == 79)
							{
								this.DiscardBuffers();
								retries = 0;
								sent = true;
								break;
							}
							this.DiscardBuffers();
							this.sharedState.AddMessage("Emulator Notification - Realtime update checksum error @" + string.Format("{0:x2}", update.Address));
							retries++;
						}
						catch (Exception ex)
						{
							this.DiscardBuffers();
							this.sharedState.AddMessage("Emulator Notification - Realtime update error detected(" + ex.Message + ") on emulator:" + this.config.emulatorMode_0.ToString() + " retrying");
							retries++;
						}
					}
					if (sent)
					{
						continue;
					}
					// After int_21 failed tries the dequeued update is lost. If the device stops
					// answering, the rest of the queue is dropped and the link is closed.
					MessageBox.Show("Realtime update failed on Emulator:" + this.config.emulatorMode_0.ToString(), "Emulator Notification", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					this.sharedState.AddMessage("Emulator Notification - Realtime update failed on emulator:" + this.config.emulatorMode_0.ToString());
					if (!this.DetectEmulator(false))
					{
						lock (this.realtimeQueue)
						{
							this.realtimeQueue.Clear();
						}
						this.Disconnect();
						this.SetConnected(false);
					}
					break;
				}
				if (this.config.emulatorMode_0 != EmulatorMode.CobraRTP)
				{
					break;
				}
				RealtimeUpdate cobraUpdate;
				lock (this.realtimeQueue)
				{
					cobraUpdate = this.realtimeQueue.Dequeue();
				}
				while (retries != this.config.int_21)
				{
					this.txBuffer = new byte[8];
					this.txBuffer[0] = 87;
					this.txBuffer[1] = 1;
					this.txBuffer[2] = 0;
					this.txBuffer[3] = 0;
					this.txBuffer[4] = this.ecuData.HighByte(32768L + cobraUpdate.Address);
					this.txBuffer[5] = this.ecuData.LowByte(32768L + cobraUpdate.Address);
					this.txBuffer[6] = cobraUpdate.Value;
					this.Encrypt(this.txBuffer, 2, 7);
					this.txBuffer[7] = this.Sum(this.txBuffer, 0, 8);
					try
					{
						this.Write(this.txBuffer, 0, 8);
						if (this.serial_read_byte() == 79)
						{
							this.DiscardBuffers();
							retries = 0;
							sent = true;
							break;
						}
						this.DiscardBuffers();
						this.sharedState.AddMessage("Emulator Notification - Realtime update checksum error @" + string.Format("{0:x2}", cobraUpdate.Address));
						retries++;
					}
					catch (Exception ex)
					{
						this.DiscardBuffers();
						this.sharedState.AddMessage("Emulator Notification - Realtime update error detected(" + ex.Message + ") on emulator:" + this.config.emulatorMode_0.ToString() + " retrying");
						retries++;
					}
				}
				if (sent)
				{
					continue;
				}
				MessageBox.Show("Realtime update failed on Emulator:" + this.config.emulatorMode_0.ToString(), "Emulator Notification", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				this.sharedState.AddMessage("Emulator Notification - Realtime update failed on emulator:" + this.config.emulatorMode_0.ToString());
				// In CobraRTP mode the device is re-probed with IsEmulatorPresent, which shows its
				// own message box, and only the connected state is cleared.
				if (!this.IsEmulatorPresent())
				{
					this.SetConnected(false);
				}
				break;
			}
		}
		// With a calibration upload pending, busy is released and UploadCalibration is started
		// from this worker thread.
		this.queuedUpdates = 0;
		if (this.calibrationPending)
		{
			this.SetBusy(false);
			this.UploadCalibration();
		}
	}

	/// <summary>
	/// Uploads only the calibration region, from Definition.CalibrationStart to the end of the 32 KB image,
	/// in chunks of up to 256 bytes.
	/// </summary>
	public void UploadCalibration()
	{
		while (this.GetBusy())
		{
			Application.DoEvents();
		}
		this.SetBusy(true);
		if (this.IsVirtualLinkConnected() && this.connection.IsConnected())
		{
			this.connection.RequestLink(true);
			while (!this.connection.IsLinkGranted())
			{
				Application.DoEvents();
				this.connection.RequestLink(true);
			}
		}
		if (!this.IsEmulatorPresent())
		{
			this.SetBusy(false);
			this.SetConnected(false);
			return;
		}
		// A calibration queued from the realtime path runs without a progress window.
		if (this.config.bool_5 && !this.calibrationPending)
		{
			this.progressForm = new frmEmulatorProgress();
			this.progressForm.MdiParent = this.mainForm;
			this.progressForm.MSG.Text = "Uploading calibration to emulator......";
			this.progressForm.Show();
			this.progressForm.Initialize(ref this.self);
		}
		// Calling SetBusy again re-announces the state before the worker starts.
		this.SetBusy(true);
		this.calibrationWorker = new BackgroundWorker();
		this.calibrationWorker.WorkerReportsProgress = true;
		this.calibrationWorker.WorkerSupportsCancellation = true;
		this.calibrationWorker.DoWork += new DoWorkEventHandler(this.calibrationWorker_DoWork);
		this.calibrationWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.calibrationWorker_RunWorkerCompleted);
		this.calibrationWorker.ProgressChanged += new ProgressChangedEventHandler(this.calibrationWorker_ProgressChanged);
		this.calibrationUploading = true;
		this.calibrationWorker.RunWorkerAsync();
	}

	private void calibrationWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
	{
		if (this.progressHandler != null)
		{
			this.progressHandler(e.ProgressPercentage);
		}
	}

	/// <summary>
	/// Clears busy, the calibration and readback flags and the buffers, then disposes the worker
	/// and the progress window.
	/// </summary>
	private void calibrationWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
	{
		this.SetBusy(false);
		this.calibrationUploading = false;
		this.readbackOnly = false;
		this.SetState(EmulatorState.Connected);
		this.calibrationWorker.Dispose();
		this.calibrationWorker = null;
		if (this.progressForm != null)
		{
			this.progressForm.Close();
			this.progressForm.Dispose();
			this.progressForm = null;
		}
		if (this.calibrationPending)
		{
			this.calibrationPending = false;
		}
		this.txBuffer = null;
		this.rxBuffer = null;
		this.buff = null;
		GC.Collect(6);
	}

	private void calibrationWorker_DoWork(object sender, DoWorkEventArgs e)
	{
		// As in emu_get_rom, a Demon gets its vendor id set before the first encrypted packet.
		if (this.config.emulatorMode_0 == EmulatorMode.Demon && this.vendorId != 1)
		{
			this.SetVendorId();
			this.method_34();
		}
		int retries = 0;
		if (!this.calibrationWorker.CancellationPending)
		{
			// The upload starts at the tune definition's CalibrationStart and runs to the end of
			// the image.
			long address = this.ecuData.Definition.CalibrationStart;
			retries = 0;
			bool failed = false;
			while (true)
			{
				// SetBusy runs on every pass, so StateChanged fires for each chunk.
				this.SetBusy(true);
				this.DiscardBuffers();
				if (retries == this.config.int_21)
				{
					failed = true;
					break;
				}
				if (address >= EcuDataStore.RomSize)
				{
					if (this.config.emulatorMode_0 == EmulatorMode.const_2)
					{
						this.txBuffer[0] = 86;
						this.txBuffer[1] = 86;
						try
						{
							this.Write(this.txBuffer, 0, 2);
							this.serial_read_byte();
							this.serial_read_byte();
							this.serial_read_byte();
							this.DiscardBuffers();
						}
						catch (Exception)
						{
							this.DiscardBuffers();
						}
					}
					break;
				}
				// Progress is measured over the calibration region only. With a start of 24576 and
				// the address at 28672, it reports 50.
				this.calibrationWorker.ReportProgress((int)((double)(address - this.ecuData.Definition.CalibrationStart) / (EcuDataStore.RomSize - this.ecuData.Definition.CalibrationStart) * 100.0));
				if (this.config.emulatorMode_0 == EmulatorMode.Demon)
				{
					if (this.vendorId != 1 || !this.isLicensed)
					{
						MessageBox.Show("Demon not licensed", "galroVex", MessageBoxButtons.OK, MessageBoxIcon.Hand);
						break;
					}
					byte[] nonce = new byte[2];
					secureRandom.GetBytes(nonce);
					this.txBuffer = new byte[263];
					this.txBuffer[0] = 87;
					// The chunk is what remains of the 32768 bytes, capped at 256. Byte 1 carries
					// the count, except that a full 256 is sent as 0 because it does not fit a
					// byte; at address 32700 the chunk and byte 1 are both 68.
					long chunk = 32768L - address;
					if (chunk > 256L)
					{
						chunk = 256L;
						this.txBuffer[1] = 0;
					}
					else
					{
						this.txBuffer[1] = (byte)chunk;
					}
					this.txBuffer[2] = nonce[0];
					this.txBuffer[3] = nonce[1];
					// Chunks can start anywhere, so both address bytes are sent.
					this.txBuffer[4] = this.ecuData.HighByte(32768L + address);
					this.txBuffer[5] = this.ecuData.LowByte(32768L + address);
					for (int i = 0; i < chunk; i++)
					{
						this.txBuffer[6 + i] = this.ecuData.ReadByte(address + i);
					}
					// Encryption covers the nonce, the address and the data (bytes 2 to chunk+5).
					// The checksum goes at chunk+6, so a full chunk fills all 263 bytes.
					this.Encrypt(this.txBuffer, 2, (int)(chunk + 6L));
					this.txBuffer[(int)(chunk + 6L)] = this.Sum(this.txBuffer, 0, (int)chunk + 6);
					try
					{
						this.Write(this.txBuffer, 0, (int)chunk + 6 + 1);
						// Reply 79 advances by the chunk size. Anything else resends the same
						// chunk.
						if (this.serial_read_byte() != 79)
						{
							retries++;
						}
						else
						{
							address += chunk;
						}
					}
					catch (Exception ex)
					{
						retries++;
						this.sharedState.AddMessage("Emulator Notification - Uploading error " + ex.Message + "retry: " + retries.ToString());
					}
					continue;
				}
				if (this.config.emulatorMode_0 != EmulatorMode.CobraRTP)
				{
					break;
				}
				byte[] cobraNonce = new byte[2];
				secureRandom.GetBytes(cobraNonce);
				this.txBuffer = new byte[263];
				this.txBuffer[0] = 87;
				long cobraChunk = 32768L - address;
				if (cobraChunk > 256L)
				{
					cobraChunk = 256L;
					this.txBuffer[1] = 0;
				}
				else
				{
					this.txBuffer[1] = (byte)cobraChunk;
				}
				this.txBuffer[2] = cobraNonce[0];
				this.txBuffer[3] = cobraNonce[1];
				this.txBuffer[4] = this.ecuData.HighByte(32768L + address);
				this.txBuffer[5] = this.ecuData.LowByte(32768L + address);
				for (int j = 0; j < cobraChunk; j++)
				{
					this.txBuffer[6 + j] = this.ecuData.ReadByte(address + j);
				}
				this.Encrypt(this.txBuffer, 2, (int)(cobraChunk + 6L));
				this.txBuffer[(int)(cobraChunk + 6L)] = this.Sum(this.txBuffer, 0, (int)cobraChunk + 6);
				try
				{
					this.Write(this.txBuffer, 0, (int)cobraChunk + 6 + 1);
					if (this.serial_read_byte() != 79)
					{
						retries++;
					}
					else
					{
						address += cobraChunk;
					}
				}
				catch (Exception ex)
				{
					retries++;
					this.sharedState.AddMessage("Emulator Notification - Uploading error " + ex.Message + "retry: " + retries.ToString());
				}
			}
			// The same recovery as a failed full upload: tell the user, re-probe, and if there is
			// no answer drop queued realtime writes and close the link.
			if (failed)
			{
				MessageBox.Show("Uploading failed after " + this.config.int_21.ToString() + " on Emulator:" + this.config.emulatorMode_0.ToString(), "Emulator Notification", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				this.sharedState.AddMessage("Emulator Notification - Uploading failed after " + this.config.int_21.ToString() + " on Emulator:" + this.config.emulatorMode_0.ToString());
				if (!this.DetectEmulator(false))
				{
					if (this.realtimeQueue != null)
					{
						lock (this.realtimeQueue)
						{
							this.realtimeQueue.Clear();
						}
					}
					this.Disconnect();
				}
			}
		}
		this.calibrationWorker.ReportProgress(100);
	}

	/// <summary>
	/// Reads the device image into buff in readback mode while pumping messages, then compares it
	/// byte by byte with the loaded tune. The first difference ends the comparison.
	/// </summary>
	public void DownloadAndVerify()
	{
		while (this.GetBusy())
		{
			Application.DoEvents();
		}
		this.SetBusy(true);
		if (this.IsVirtualLinkConnected())
		{
			if (this.connection.IsConnected())
			{
				this.connection.RequestLink(true);
				while (!this.connection.IsLinkGranted())
				{
					Application.DoEvents();
					this.connection.RequestLink(true);
				}
			}
		}
		if (!this.IsEmulatorPresent())
		{
			MessageBox.Show("Can't find emulator:" + this.config.emulatorMode_0.ToString(), "Emulator Notification", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			this.SetBusy(false);
			this.SetConnected(false);
			return;
		}
		if (this.config.bool_5)
		{
			this.progressForm = new frmEmulatorProgress();
			this.progressForm.MdiParent = this.mainForm;
			this.progressForm.MSG.Text = "Downloading data from emulator......";
			this.progressForm.Show();
			this.progressForm.Initialize(ref this.self);
		}
		this.SetState(EmulatorState.Downloading_data);
		// Readback mode keeps the completion handler from replacing the tune, so this method
		// disposes the worker and clears busy and readbackOnly itself.
		this.readbackOnly = true;
		this.buff = new byte[EcuDataStore.RomSize];
		this.downloadWorker = new BackgroundWorker();
		this.downloadWorker.WorkerSupportsCancellation = true;
		this.downloadWorker.WorkerReportsProgress = true;
		this.downloadWorker.DoWork += new DoWorkEventHandler(this.emu_get_rom);
		this.downloadWorker.ProgressChanged += new ProgressChangedEventHandler(this.downloadWorker_ProgressChanged);
		this.downloadWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.downloadWorker_RunWorkerCompleted);
		this.downloadWorker.RunWorkerAsync();
		while (this.downloadWorker.IsBusy)
		{
			Application.DoEvents();
		}
		this.downloadWorker.Dispose();
		this.downloadWorker = null;
		if (this.progressForm != null)
		{
			this.progressForm.Dispose();
			this.progressForm = null;
		}
		bool verified = true;
		// If the download failed part way, buff still holds zeros past the last good block, and
		// the comparison fails there.
		for (int i = 0; i < EcuDataStore.RomSize; i++)
		{
			if (this.buff[i] != this.ecuData.ReadByte(i))
			{
				verified = false;
				break;
			}
		}
		if (verified)
		{
			MessageBox.Show("Rom verified", "Emulator", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
		}
		else
		{
			MessageBox.Show("Rom did not verify!", "Emulator", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
		}
		this.buff = null;
		this.readbackOnly = false;
		GC.Collect(3);
		this.SetState(EmulatorState.Connected);
		this.SetBusy(false);
	}

	/// <summary>
	/// Ostrich_1_2 and CobraRTP share one key, and Demon uses another. Any other mode in AppSettings
	/// throws, so encryption is only valid in those three modes.
	/// </summary>
	public byte[] GetKey()
	{
		if (this.ecuData.AppSettings.emulatorMode_0 != EmulatorMode.Ostrich_1_2)
		{
			if (this.ecuData.AppSettings.emulatorMode_0 != EmulatorMode.CobraRTP)
			{
				if (this.ecuData.AppSettings.emulatorMode_0 != EmulatorMode.Demon)
				{
					throw new Exception("No vendor");
				}
				return this.demonKey;
			}
		}
		return this.ostrichKey;
	}

	/// <summary>
	/// Encrypts data[start..end) in place. Each byte is XORed with the chain value (GetSeed at
	/// first), then with key indexes 0 to 7 in order: even indexes are added mod 256, odd ones
	/// XORed. The resulting cipher byte becomes the next chain value, and the last one is returned.
	/// </summary>
	private byte Encrypt(byte[] data, int start, int end)
	{
		byte b = this.GetSeed();
		for (int i = start; i < end; i++)
		{
			data[i] ^= b;
			for (int j = 0; j <= 7; j++)
			{
				if (j == 0 || j == 2 || j == 4 || j == 6)
				{
					data[i] += this.GetKey()[j];
				}
				else
				{
					data[i] ^= this.GetKey()[j];
				}
			}
			b = data[i];
		}
		return b;
	}

	/// <summary>
	/// Inverse of Encrypt with the chain starting at GetSeed. Key steps are undone from index 7
	/// down to 0 (subtracting even indexes, XORing odd ones), then the previous cipher byte, kept
	/// in b2, is XORed out.
	/// </summary>
	private byte[] Decrypt(byte[] data, int start, int end)
	{
		byte b = this.GetSeed();
		byte b2 = 0;
		for (int i = start; i < end; i++)
		{
			b2 = data[i];
			for (int j = 7; j >= 0; j--)
			{
				if (j == 0 || j == 2 || j == 4 || j == 6)
				{
					data[i] -= this.GetKey()[j];
				}
				else
				{
					data[i] ^= this.GetKey()[j];
				}
			}
			data[i] ^= b;
			b = b2;
		}
		return data;
	}

	/// <summary>
	/// Same inverse as Decrypt, but the chain starts at the given seed. emu_get_rom passes the last
	/// cipher byte of its request, so the reply block continues the request's chain.
	/// </summary>
	private byte[] DecryptWithSeed(byte seed, byte[] data, int start, int end)
	{
		byte b = seed;
		byte b2 = 0;
		for (int i = start; i < end; i++)
		{
			b2 = data[i];
			for (int j = 7; j >= 0; j--)
			{
				if (j == 0 || j == 2 || j == 4 || j == 6)
				{
					data[i] -= this.GetKey()[j];
				}
				else
				{
					data[i] ^= this.GetKey()[j];
				}
			}
			data[i] ^= b;
			b = b2;
		}
		return data;
	}

	/// <summary>
	/// 90 plus every key byte, summed mod 256. It starts the chain in Encrypt and Decrypt.
	/// </summary>
	private byte GetSeed()
	{
		byte b = 90;
		for (int i = 0; i < this.GetKey().Length; i++)
		{
			b += this.GetKey()[i];
		}
		return b;
	}

	/// <summary>
	/// Turns each pair of hex digits into one character code, so "3031" gives "01". The ref string
	/// is consumed, leaving the caller's variable empty, and an odd-length input throws on its last
	/// digit.
	/// </summary>
	public string HexStringToText(ref string hex)
	{
		string text = "";
		string text2 = "";
		while (hex.Length > 0)
		{
			text = Convert.ToChar(Convert.ToUInt32(hex.Substring(0, 2), 16)).ToString();
			text2 += text;
			hex = hex.Substring(2, hex.Length - 2);
		}
		return text2;
	}

	/// <summary>
	/// Parses pairs of hex digits into bytes, so "0AFF" gives 10 and 255. The length is half the
	/// UTF-8 byte count, which drops a trailing odd digit. The ref string is consumed pair by pair.
	/// </summary>
	public byte[] HexStringToBytes(ref string hex)
	{
		byte[] array = new byte[Encoding.UTF8.GetByteCount(hex) / 2];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = (byte)int.Parse(hex.Substring(0, 2).ToString(), global::System.Globalization.NumberStyles.HexNumber);
			hex = hex.Substring(2, hex.Length - 2);
		}
		return array;
	}

	/// <summary>
	/// Sends command 78 with sub-command 1, the eight raw serial bytes and a Sum byte. It needs
	/// rawSerial from an earlier ReadSerial. On reply 79 it restores the read timeout and reads the
	/// serial again; after int_21 failures it shows an error and returns false.
	/// </summary>
	public bool SetVendorId()
	{
		int retries = 0;
		this.txBuffer = new byte[11];
		this.rxBuffer = new byte[1];
		this.txBuffer[0] = 78;
		this.txBuffer[1] = 1;
		for (int i = 0; i < 8; i++)
		{
			this.txBuffer[2 + i] = this.rawSerial[i];
		}
		this.txBuffer[10] = this.Sum(this.txBuffer, 0, 10);
		while (retries != this.config.int_21)
		{
			try
			{
				this.Write(this.txBuffer, 0, 11);
				int timeout = this.GetReadTimeout();
				// The reply can take up to 5000 ms.
				this.SetReadTimeout(5000);
				for (int j = 0; j < 1; j++)
				{
					this.rxBuffer[j] = this.serial_read_byte();
				}
				if (this.rxBuffer[0] == 79)
				{
					this.SetReadTimeout(timeout);
					this.ReadSerial();
					return true;
				}
				retries++;
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
				retries++;
			}
		}
		MessageBox.Show("Error setting vendor id");
		return false;
	}

	/// <summary>
	/// Outside Demon mode it first prepares a blank serial, then reads the serial, sets the vendor
	/// id, reports the device licensed and makes sure the registry vendor value exists. The result
	/// depends on vendorId alone.
	/// </summary>
	public bool VerifyLicense()
	{
		if (this.config.emulatorMode_0 != EmulatorMode.Demon)
		{
			this.InitializeSerial();
		}
		this.ReadSerial();
		this.SetVendorId();
		if (this.config.emulatorMode_0 != EmulatorMode.Demon)
		{
			string text = string.Empty;
			for (int i = 0; i < 8; i++)
			{
				// Formats the decrypted serial as 16 upper-case hex digits.
				text += this.self.serialNumber[i].ToString("X2");
			}
			this.method_34();
			this.isLicensed = true;
			string name = "HKEY_LOCAL_MACHINE";
			string text2 = "Software\\galroVex";
			string text3 = name + "\\" + text2;
			string text4 = "galrovex";
			new RegistryPermission(RegistryPermissionAccess.Write, "HKEY_LOCAL_MACHINE\\Software\\Software\\galroVex\\").Assert();
			if (Registry.LocalMachine.OpenSubKey("Software\\galroVex") == null)
			{
				Registry.LocalMachine.CreateSubKey("Software\\galroVex");
			}
			try
			{
				// Registry.GetValue returns null when the value is missing, and ToString on null
				// throws, so the catch stores the default "galrovex".
				text4 = Registry.GetValue(text3, "vendor", null).ToString();
			}
			catch (Exception)
			{
				Registry.SetValue(text3, "vendor", "galrovex", RegistryValueKind.String);
			}
			this.licenseService = new LicenseWebSrv();
			this.licenseService.Timeout = 1;
			try
			{
				if (this.ecuData.class6_0.IsFeatureEnabled(FeatureFlag.const_1) || this.ecuData.class6_0.IsFeatureEnabled(FeatureFlag.const_2) || this.ecuData.class6_0.IsFeatureEnabled(FeatureFlag.const_3))
				{
					if (!this.isLicensed)
					{
						if (this.licenseService.RegisterLicense(this.ecuData.class6_0.string_4, this.ecuData.class6_0.string_6, this.ecuData.class6_0.string_5, this.ecuData.class6_0.string_1, text, text4))
						{
							MessageBox.Show("License requested for serial: " + text + ". You will get an notification email shortly");
							this.DisposeConnection();
						}
						else
						{
							MessageBox.Show("Error", "galroVex", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						}
					}
				}
			}
			catch
			{
				MessageBox.Show("Problem with the webservice or internet connection", "galroVex", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			this.SetState(EmulatorState.Connected);
		}
		if (this.vendorId != 1)
		{
			MessageBox.Show("Vendor ID not galrovex");
			return false;
		}
		return true;
	}

	/// <summary>
	/// Sends the same 11-byte frame as SetVendorId with sub-command 0. A reply other than 79
	/// returns false at once; only exceptions are retried.
	/// </summary>
	public bool ResetOstrich2()
	{
		int retries = 0;
		this.ReadSerial();
		retries = 0;
		this.txBuffer = new byte[11];
		this.rxBuffer = new byte[1];
		this.txBuffer[0] = 78;
		this.txBuffer[1] = 0;
		for (int i = 0; i < 8; i++)
		{
			this.txBuffer[2 + i] = this.rawSerial[i];
		}
		this.txBuffer[10] = this.Sum(this.txBuffer, 0, 10);
		while (retries != this.config.int_21)
		{
			try
			{
				this.Write(this.txBuffer, 0, 11);
				int timeout = this.GetReadTimeout();
				this.SetReadTimeout(5000);
				for (int j = 0; j < 1; j++)
				{
					this.rxBuffer[j] = this.serial_read_byte();
				}
				if (this.rxBuffer[0] != 79)
				{
					return false;
				}
				this.SetReadTimeout(timeout);
				this.ReadSerial();
				if (this.vendorId == 0)
				{
					this.method_34();
					this.isLicensed = true;
					return true;
				}
				return false;
			}
			catch
			{
				retries++;
			}
		}
		MessageBox.Show("Error reset ostrich 2");
		return false;
	}

	/// <summary>
	/// Sends the three-byte serial request, then reads eight serial bytes and one trailing byte
	/// that is discarded. The copy is decrypted in place except in Demon mode. After int_21
	/// failures it throws, and the exception reaches callers such as VerifyLicense.
	/// </summary>
	private void ReadSerial()
	{
		int retries = 0;
		this.txBuffer = new byte[3];
		this.rxBuffer = new byte[10];
		this.txBuffer[0] = 78;
		this.txBuffer[1] = 83;
		this.txBuffer[2] = 161;
		while (retries != this.config.int_21)
		{
			try
			{
				this.Write(this.txBuffer, 0, 3);
				// vendorId becomes 1 as soon as the request is written, before any reply byte
				// arrives.
				this.vendorId = 1;
				for (int i = 0; i < 8; i++)
				{
					this.rawSerial[i] = this.serial_read_byte();
					this.serialNumber[i] = this.rawSerial[i];
				}
				this.serial_read_byte();
				if (this.config.emulatorMode_0 != EmulatorMode.Demon)
				{
					this.Decrypt(this.serialNumber, 0, 8);
				}
				return;
			}
			catch
			{
				retries++;
			}
		}
		throw new Exception("Error get serial");
	}

	private byte[] CreateRandomBytes()
	{
		byte[] array = new byte[8];
		secureRandom.GetBytes(array);
		return array;
	}

	/// <summary>
	/// When the first two serial bytes are both 255, eight random bytes are encrypted and written
	/// with command 78 and sub-command 110. A retry happens only when the write or read throws.
	/// </summary>
	private bool InitializeSerial()
	{
		int retries = 0;
		this.ReadSerial();
		if (this.rawSerial[0] == 255 && this.rawSerial[1] == 255)
		{
			byte[] array = this.CreateRandomBytes();
			this.Encrypt(array, 0, 8);
			this.txBuffer = new byte[11];
			this.rxBuffer = new byte[1];
			this.txBuffer[0] = 78;
			this.txBuffer[1] = 110;
			for (int i = 0; i < 8; i++)
			{
				this.txBuffer[2 + i] = array[i];
			}
			this.txBuffer[10] = this.Sum(this.txBuffer, 0, 10);
			while (retries != this.config.int_21)
			{
				try
				{
					this.Write(this.txBuffer, 0, 11);
					for (int j = 0; j < 1; j++)
					{
						this.rxBuffer[j] = this.serial_read_byte();
					}
					if (this.rxBuffer[0] == 79)
					{
						return true;
					}
				}
				catch
				{
					retries++;
					continue;
				}
				return true;
			}
			MessageBox.Show("MSG S01");
			return false;
		}
		return true;
	}

	/// <summary>
	/// Runs the port scan on a worker and pumps messages until it stops, so the UI stays responsive
	/// while the caller waits.
	/// </summary>
	public bool AutoScanEmulator()
	{
		this.Log("Emulator auto-scan started");
		this.scanWorker = new BackgroundWorker();
		this.scanWorker.DoWork += new DoWorkEventHandler(this.scanWorker_DoWork);
		this.scanWorker.WorkerReportsProgress = false;
		this.scanWorker.WorkerSupportsCancellation = false;
		this.scanWorker.RunWorkerAsync();
		while (this.scanWorker.IsBusy)
		{
			Application.DoEvents();
		}
		return this.scanFound;
	}

	/// <summary>
	/// On the shared link the scan is left to the connection. Otherwise the cached port number from
	/// settings is tried first, then COM1 to COM29 in order. On a hit, config.string_2 gets the
	/// port name and the port is closed for OpenPort to reopen.
	/// </summary>
	public void scanWorker_DoWork(object sender, DoWorkEventArgs e)
	{
		if (this.config.bool_31)
		{
			this.scanFound = this.connection.AutoScanEcu();
			return;
		}
		this.Log("Port scan thread");
		this.scanFound = false;
		int portNumber = 1;
		string[] portNames = SerialPort.GetPortNames();
		try
		{
			this.Log("Try Cached port");
			if (Settings.Default.emuCommCache != 0)
			{
				portNumber = Settings.Default.emuCommCache;
				this.scanFound = false;
				this.Log("Cached port:" + Settings.Default.emuCommCache.ToString());
				if (this.serialPort != null)
				{
					if (this.serialPort.IsOpen)
					{
						this.serialPort.Close();
					}
					this.serialPort.Dispose();
					this.serialPort = null;
				}
				// The cached number is tried only if the system still lists that COM name.
				bool cachedPortListed = false;
				for (int i = 0; i < portNames.Length; i++)
				{
					if (portNames[i] == "COM" + portNumber.ToString())
					{
						cachedPortListed = true;
					}
				}
				if (cachedPortListed)
				{
					this.serialPort = new SerialPort("COM" + portNumber.ToString(), this.config.int_19);
					this.serialPort.ReadTimeout = this.config.int_20;
					this.serialPort.ReadBufferSize = 4352;
					this.serialPort.Encoding = Encoding.Default;
					this.serialPort.Open();
					this.Log("Cached port opened succesfully");
					if (this.DetectEmulator(false))
					{
						this.serialPort.Close();
						this.config.string_2 = "COM" + portNumber.ToString();
						this.scanFound = true;
						this.Log("Emulator found");
						return;
					}
					this.Log("Emulator not found on Cached port:" + Settings.Default.emuCommCache.ToString());
				}
			}
		}
		catch (Exception ex)
		{
			// Any failure on the cached port, such as the port being in use, falls through to the
			// full scan.
			this.Log("Cached port failed with " + ex.Message);
		}
		portNumber = 1;
		this.scanFound = false;
		while (true)
		{
			try
			{
				// The scan stops at 30, so a device on COM30 or higher is not found.
				if (portNumber == 30)
				{
					this.Log("Port Scan Failed at port 30");
					this.scanFound = false;
					if (this.serialPort != null && this.serialPort.IsOpen)
					{
						this.serialPort.Close();
					}
					if (this.showErrors)
					{
						MessageBox.Show("Can't dectect \"" + this.config.emulatorMode_0.ToString() + " with autoscan try advance settings", "Emulator Notification", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}
					this.sharedState.AddMessage("Emulator Notification - Can't dectect \"" + this.config.emulatorMode_0.ToString() + " with autoscan try advance settings");
					break;
				}
				string portName = "COM" + portNumber.ToString();
				bool portListed = false;
				for (int j = 0; j < portNames.Length; j++)
				{
					if (portNames[j] == portName)
					{
						portListed = true;
					}
				}
				if (!portListed)
				{
					portNumber++;
					continue;
				}
				if (this.serialPort != null && this.serialPort.IsOpen)
				{
					this.serialPort.Close();
				}
				if (this.serialPort != null)
				{
					this.serialPort.Dispose();
					this.serialPort = null;
				}
				this.serialPort = new SerialPort("COM" + portNumber.ToString(), this.config.int_19);
				this.serialPort.ReadTimeout = this.config.int_20;
				this.serialPort.Encoding = Encoding.Default;
				this.Log("Opening port: " + portNumber.ToString());
				this.serialPort.Open();
				this.Log("Port: " + portNumber.ToString() + " open");
				// Each candidate gets DetectEmulator(false), which means three probe attempts and
				// no message box.
				bool found = this.DetectEmulator(false);
				this.Log("Check emulator=" + found.ToString());
				if (!found)
				{
					portNumber++;
					continue;
				}
				this.Log("Emulator found on port: " + portNumber.ToString());
				this.serialPort.Close();
				this.config.string_2 = "COM" + portNumber.ToString();
				if (this.config.emulatorMode_0 == EmulatorMode.Demon && this.config.bool_31)
				{
					Settings.Default.dtCommCache = portNumber;
					this.config.string_1 = "COM" + portNumber.ToString();
				}
				// The hit is cached so the next scan tries this port first.
				Settings.Default.emuCommCache = portNumber;
				this.scanFound = true;
			}
			catch (Exception)
			{
				// A port that fails to open is skipped and the next number is tried.
				portNumber++;
				continue;
			}
			break;
		}
	}

	/// <summary>
	/// Probes with the full int_21 retry count and a message box on failure.
	/// </summary>
	public bool IsEmulatorPresent()
	{
		return this.DetectEmulator(true);
	}

	/// <summary>
	/// Probes the device for the configured mode and returns true once it answers as expected. The
	/// own port must already be open. The limit is config.int_21 with showMessage and 3 without;
	/// stale bytes are discarded before every attempt.
	/// </summary>
	public bool DetectEmulator(bool showMessage)
	{
		if (!this.config.bool_31)
		{
			if (this.serialPort == null)
			{
				return false;
			}
			if (!this.serialPort.IsOpen)
			{
				return false;
			}
		}
		int maxRetries = this.config.int_21;
		if (!showMessage)
		{
			maxRetries = 3;
		}
		int retries = 0;
		this.txBuffer = new byte[5];
		this.rxBuffer = new byte[3];
		if (this.serialPort != null)
		{
			this.Log("Emu: Baud: " + this.serialPort.BaudRate.ToString());
		}
		while (true)
		{
			this.DiscardBuffers();
			if (retries == maxRetries)
			{
				this.Log("Emu: Can't dectect \"" + this.config.emulatorMode_0.ToString() + "\" on port: " + this.config.string_2.ToString());
				this.sharedState.AddMessage("Emulator Notification - Can't dectect \"" + this.config.emulatorMode_0.ToString() + "\" on port: " + this.config.string_2.ToString());
				if (showMessage)
				{
					MessageBox.Show("Can't dectect \"" + this.config.emulatorMode_0.ToString() + "\" on port: " + this.config.string_2.ToString(), "Emulator Notification", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return false;
				}
				return false;
			}
			switch (this.config.emulatorMode_0)
			{
			case EmulatorMode.galroVex_ISR:
			{
				try
				{
					// A single probe byte. The galroVex_ISR device must answer 205.
					this.WriteByte(16);
					byte reply = this.serial_read_byte();
					if (reply == 205)
					{
						return true;
					}
					this.Log("EMU: Test_EMU replied: " + reply.ToString("X2"));
					retries++;
				}
				catch (Exception ex)
				{
					this.DiscardBuffers();
					this.Log("Serial Port error: " + ex.Message);
					retries++;
				}
				continue;
			}
			case EmulatorMode.const_2:
			{
				// Sends 86, 86 and reads three bytes. The device is accepted when the third byte
				// is 49 or 50.
				this.txBuffer[0] = 86;
				this.txBuffer[1] = 86;
				try
				{
					this.Write(this.txBuffer, 0, 2);
					for (int i = 0; i < 3; i++)
					{
						this.rxBuffer[i] = this.serial_read_byte();
					}
				}
				catch (Exception ex)
				{
					this.DiscardBuffers();
					this.Log("Serial Port error: " + ex.Message);
					retries++;
					continue;
				}
				if (this.rxBuffer[2] == 49)
				{
					return true;
				}
				if (this.rxBuffer[2] == 50)
				{
					return true;
				}
				this.Log("Romulator indentifier not found, reply is: " + this.rxBuffer[2].ToString("X2"));
				retries++;
				continue;
			}
			case EmulatorMode.DemonOLD:
			{
				// A baud other than 921600 or 115200 is only logged as a warning.
				if (this.serialPort.BaudRate != 921600 && this.serialPort.BaudRate != 115200)
				{
					this.Log("Warning baud is not ostrich compatible");
				}
				this.txBuffer[0] = 86;
				this.txBuffer[1] = 86;
				try
				{
					this.Write(this.txBuffer, 0, 2);
					for (int i = 0; i < 3; i++)
					{
						this.rxBuffer[i] = this.serial_read_byte();
					}
				}
				catch (Exception ex)
				{
					this.Log("Serial Port error: " + ex.Message);
					this.DiscardBuffers();
					retries++;
					continue;
				}
				// Accepted when the first reply byte is 11. The reply also supplies the firmware
				// numbers and the id character.
				if (this.rxBuffer[0] == 11)
				{
					this.firmwareMajor = this.rxBuffer[0];
					this.emulatorId = char.ConvertFromUtf32(this.rxBuffer[2]);
					this.firmwareMinor = this.rxBuffer[1];
					return true;
				}
				this.Log("Demon OLD indentifier not found, reply is: " + this.rxBuffer[2].ToString("X2"));
				retries++;
				continue;
			}
			case EmulatorMode.CobraRTP:
			{
				if (this.serialPort.BaudRate != 921600)
				{
					this.Log("Warning baud is not ostrich compatible");
				}
				this.txBuffer[0] = 86;
				this.txBuffer[1] = 86;
				try
				{
					this.Write(this.txBuffer, 0, 2);
					for (int i = 0; i < 3; i++)
					{
						this.rxBuffer[i] = this.serial_read_byte();
					}
				}
				catch (Exception ex)
				{
					this.DiscardBuffers();
					this.Log("Serial Port error: " + ex.Message);
				}
				// Accepted when the third byte is 79. The first byte then selects the hardware
				// type, 10 for ostrich_1 and 20 for CobraRTP.
				if (this.rxBuffer[2] == 79)
				{
					this.firmwareMajor = this.rxBuffer[0];
					this.emulatorId = char.ConvertFromUtf32(this.rxBuffer[2]);
					if (this.rxBuffer[0] == 10)
					{
						this.moatesType = EmulatorMoatesType.ostrich_1;
					}
					else if (this.rxBuffer[0] == 20)
					{
						this.moatesType = EmulatorMoatesType.CobraRTP;
					}
					this.firmwareMinor = this.rxBuffer[1];
					this.txBuffer[0] = 66;
					this.txBuffer[1] = 82;
					this.txBuffer[2] = 82;
					this.txBuffer[3] = 230;
					try
					{
						// A 0 reply to this four-byte command goes straight to the firmware check;
						// any other reply falls through to a second command that must return 79.
						this.Write(this.txBuffer, 0, 4);
						this.rxBuffer[0] = this.serial_read_byte();
						if (this.rxBuffer[0] == 0)
						{
							// Firmware must be at least minor 15 on ostrich_1 or minor 4 on
							// CobraRTP. Version 20.03, for example, gets the upgrade message and
							// false.
							if ((this.moatesType == EmulatorMoatesType.ostrich_1 && this.firmwareMinor >= 15) || (this.moatesType == EmulatorMoatesType.CobraRTP && this.firmwareMinor >= 4))
							{
								this.method_34();
								this.isLicensed = true;
								return true;
							}
							MessageBox.Show("Please use an galroVex compatible firmware" + Environment.NewLine + "Ostrich 1:10.15 or higher" + Environment.NewLine + "Ostrich 2:20.04 or higher", "galroVex");
							return false;
						}
					}
					catch
					{
						retries++;
						continue;
					}
					this.txBuffer[0] = 66;
					this.txBuffer[1] = 83;
					this.txBuffer[2] = 0;
					this.txBuffer[3] = 149;
					try
					{
						this.Write(this.txBuffer, 0, 4);
						this.rxBuffer[0] = this.serial_read_byte();
						if (this.rxBuffer[0] != 79)
						{
							retries++;
							continue;
						}
						if ((this.moatesType == EmulatorMoatesType.ostrich_1 && this.firmwareMinor >= 15) || (this.moatesType == EmulatorMoatesType.CobraRTP && this.firmwareMinor >= 4))
						{
							this.method_34();
							this.isLicensed = true;
							return true;
						}
						MessageBox.Show("Please use an galroVex compatible firmware" + Environment.NewLine + "Ostrich 1:10.15 or higher" + Environment.NewLine + "Ostrich 2:20.04 or higher", "galroVex");
						return false;
					}
					catch
					{
						retries++;
						continue;
					}
				}
				this.Log("OstrichECT indentifier not found, reply is: " + this.rxBuffer[2].ToString("X2"));
				retries++;
				continue;
			}
			case EmulatorMode.Demon:
			{
				this.txBuffer[0] = 86;
				this.txBuffer[1] = 86;
				try
				{
					this.Write(this.txBuffer, 0, 2);
					for (int i = 0; i < 3; i++)
					{
						this.rxBuffer[i] = this.serial_read_byte();
					}
				}
				catch (Exception ex)
				{
					this.Log("Emu: Demon indentifier not found. Port Error: " + ex.Message);
					retries++;
					continue;
				}
				// Accepted as a Demon when the third byte is 68; the bank setup below must then
				// pass.
				if (this.rxBuffer[2] != 68)
				{
					this.Log("Emu: Demon indentifier not found, reply is: " + this.rxBuffer[2].ToString("X2"));
					retries++;
					continue;
				}
				this.moatesType = EmulatorMoatesType.demon;
				this.Log("Emu: Demon found");
				this.Log("Emu: galroVex will check demon r/w bank and emulation bank setup");
				this.firmwareMajor = this.rxBuffer[0];
				this.emulatorId = char.ConvertFromUtf32(this.rxBuffer[2]);
				this.firmwareMinor = this.rxBuffer[1];
				this.txBuffer = new byte[4];
				this.rxBuffer = new byte[3];
				bool portError = false;
				// Bank-setup loop sharing the outer retry count. Each check that fails sends a
				// corrective command and, on reply 79, starts the checks again from the top; a
				// reply of 99 costs a retry. When the retries run out, the method returns false
				// directly, and a port error goes back to the outer loop instead.
				while (retries != maxRetries)
				{
					this.txBuffer[0] = 66;
					this.txBuffer[1] = 82;
					this.txBuffer[2] = 82;
					this.txBuffer[3] = 230;
					try
					{
						this.Write(this.txBuffer, 0, 4);
						this.rxBuffer[0] = this.serial_read_byte();
						this.Log("Emu: 'B'+'R'+'R': " + this.rxBuffer[0].ToString());
					}
					catch
					{
						retries++;
						portError = true;
						break;
					}
					// The first check must return 0, the next two must return 1. Only when the
					// last one returns 1 is the Demon reported as passed and licensed.
					if (this.rxBuffer[0] != 0)
					{
						this.Log("Emu: *err* 'B'+'R'+'R': " + this.rxBuffer[0].ToString());
						this.txBuffer[0] = 66;
						this.txBuffer[1] = 82;
						this.txBuffer[2] = 0;
						this.txBuffer[3] = 148;
						try
						{
							this.Write(this.txBuffer, 0, 4);
							this.rxBuffer[0] = this.serial_read_byte();
						}
						catch
						{
							retries++;
							portError = true;
							break;
						}
						if (this.rxBuffer[0] != 79)
						{
							this.Log("Emu: *err* 'B'+'R'+n+CS: " + this.rxBuffer[0].ToString());
							retries++;
							continue;
						}
						this.Log("Emu: 'B'+'R'+n+CS: 'O'");
						continue;
					}
					this.txBuffer[0] = 66;
					this.txBuffer[1] = 69;
					this.txBuffer[2] = 82;
					this.txBuffer[3] = 217;
					try
					{
						this.Write(this.txBuffer, 0, 4);
						this.rxBuffer[0] = this.serial_read_byte();
					}
					catch
					{
						retries++;
						portError = true;
						break;
					}
					if (this.rxBuffer[0] == 99)
					{
						this.Log("Emu: *err* 'B'+'E'+'R'+CS: " + this.rxBuffer[0].ToString());
						retries++;
						continue;
					}
					if (this.rxBuffer[0] != 1)
					{
						this.Log("Emu: *err* 'B'+'E'+'R'+CS: " + this.rxBuffer[0].ToString());
						this.txBuffer[0] = 66;
						this.txBuffer[1] = 83;
						this.txBuffer[2] = 1;
						this.txBuffer[3] = 150;
						try
						{
							this.Write(this.txBuffer, 0, 4);
							this.rxBuffer[0] = this.serial_read_byte();
						}
						catch
						{
							retries++;
							portError = true;
							break;
						}
						if (this.rxBuffer[0] == 99)
						{
							this.Log("Emu: *err* 'B'+'S'+0x01+CS: " + this.rxBuffer[0].ToString());
							retries++;
							continue;
						}
						if (this.rxBuffer[0] == 79)
						{
							this.Log("Emu: 'B'+'S'+0x01+CS: 'O'");
							continue;
						}
						this.Log("Emu: *err* 'B'+'S'+0x01+CS: " + this.rxBuffer[0].ToString());
						retries++;
						continue;
					}
					this.Log("Emu: 'B'+'E'+'R'+CS: " + this.rxBuffer[0].ToString());
					this.txBuffer[0] = 66;
					this.txBuffer[1] = 69;
					this.txBuffer[2] = 83;
					this.txBuffer[3] = 218;
					try
					{
						this.Write(this.txBuffer, 0, 4);
						this.rxBuffer[0] = this.serial_read_byte();
					}
					catch
					{
						retries++;
						portError = true;
						break;
					}
					if (this.rxBuffer[0] == 99)
					{
						this.Log("Emu: *err* 'B'+'E'+'S'+CS: " + this.rxBuffer[0].ToString());
						retries++;
						continue;
					}
					if (this.rxBuffer[0] == 1)
					{
						this.Log("Emu: 'B'+'E'+'S'+CS: " + this.rxBuffer[0].ToString());
						this.Log("Emu: Demon passed 'B'+'R'+'R', 'B'+'E'+'R', 'B'+'E'+'S'");
						this.method_34();
						this.isLicensed = true;
						return true;
					}
					this.Log("Emu: *err* 'B'+'E'+'S'+CS: " + this.rxBuffer[0].ToString());
					this.txBuffer[0] = 66;
					this.txBuffer[1] = 69;
					this.txBuffer[2] = 1;
					this.txBuffer[3] = 136;
					try
					{
						this.Write(this.txBuffer, 0, 4);
						this.rxBuffer[0] = this.serial_read_byte();
					}
					catch
					{
						retries++;
						portError = true;
						break;
					}
					if (this.rxBuffer[0] == 99)
					{
						this.Log("Emu: *err* 'B'+'E'+0x01+CS: " + this.rxBuffer[0].ToString());
						retries++;
					}
					else if (this.rxBuffer[0] == 79)
					{
						this.Log("Emu: 'B'+'E'+0x01+CS: 'O'");
					}
					else
					{
						this.Log("Emu: *err* 'B'+'E'+0x01+CS: " + this.rxBuffer[0].ToString());
						retries++;
					}
				}
				if (portError)
				{
					continue;
				}
				if (showMessage)
				{
					MessageBox.Show("Can't dectect \"" + this.config.emulatorMode_0.ToString() + "\" on port: " + this.config.string_2.ToString(), "Emulator Notification", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					this.sharedState.AddMessage("Emulator Notification - Can't dectect \"" + this.config.emulatorMode_0.ToString() + "\" on port: " + this.config.string_2.ToString());
					return false;
				}
				return false;
			}
			case EmulatorMode.Ostrich_1_2:
			{
				if (this.serialPort.BaudRate != 921600 && this.serialPort.BaudRate != 115200)
				{
					this.Log("Warning baud is not ostrich compatible");
				}
				this.txBuffer[0] = 86;
				this.txBuffer[1] = 86;
				try
				{
					this.Write(this.txBuffer, 0, 2);
					for (int i = 0; i < 3; i++)
					{
						this.rxBuffer[i] = this.serial_read_byte();
					}
				}
				catch (Exception ex)
				{
					// If the probe throws, the baud is switched with a three-byte command:
					// directly at 115200, or after reopening at 115200 from 920000 or 921600. A
					// reply of 79 reopens the port at the configured baud, and the next pass
					// probes again.
					this.DiscardBuffers();
					this.Log("Serial Port error: " + ex.Message);
					this.txBuffer[0] = 83;
					if (this.serialPort.BaudRate == 115200)
					{
						this.txBuffer[1] = 7;
						this.txBuffer[2] = 90;
					}
					else if (this.serialPort.BaudRate == 920000 || this.serialPort.BaudRate == 921600)
					{
						try
						{
							this.serialPort.Close();
							this.serialPort = new SerialPort(this.config.string_2, 115200);
							this.serialPort.ReadTimeout = this.config.int_20;
							this.serialPort.Encoding = Encoding.Default;
							this.serialPort.Open();
							this.txBuffer[1] = 0;
							this.txBuffer[2] = 83;
						}
						catch (Exception reopenEx)
						{
							this.Log(reopenEx.Message);
							retries++;
							continue;
						}
					}
					try
					{
						this.Write(this.txBuffer, 0, 3);
						this.rxBuffer[0] = this.serial_read_byte();
						if (this.rxBuffer[0] == 79)
						{
							this.serialPort.Close();
							this.serialPort = new SerialPort(this.config.string_2, this.config.int_19);
							this.serialPort.ReadTimeout = this.config.int_20;
							this.serialPort.Encoding = Encoding.Default;
							this.serialPort.Open();
						}
						else
						{
							retries++;
						}
					}
					catch
					{
						retries++;
					}
					continue;
				}
				// Accepted when the third byte is 79, with the same type and firmware rules as
				// CobraRTP. Older firmware still returns true here and only leaves isLicensed
				// unset.
				if (this.rxBuffer[2] == 79)
				{
					this.firmwareMajor = this.rxBuffer[0];
					this.emulatorId = char.ConvertFromUtf32(this.rxBuffer[2]);
					this.firmwareMinor = this.rxBuffer[1];
					if (this.rxBuffer[0] == 10)
					{
						this.moatesType = EmulatorMoatesType.ostrich_1;
					}
					else if (this.rxBuffer[0] == 20)
					{
						this.moatesType = EmulatorMoatesType.CobraRTP;
					}
					this.rxBuffer = new byte[3];
					this.txBuffer[0] = 66;
					this.txBuffer[1] = 82;
					this.txBuffer[2] = 82;
					this.txBuffer[3] = 230;
					try
					{
						this.Write(this.txBuffer, 0, 4);
						this.rxBuffer[0] = this.serial_read_byte();
						if (this.rxBuffer[0] == 0)
						{
							if ((this.moatesType == EmulatorMoatesType.ostrich_1 && this.firmwareMinor >= 15) || (this.moatesType == EmulatorMoatesType.CobraRTP && this.firmwareMinor >= 4))
							{
								this.method_34();
								this.isLicensed = true;
							}
							return true;
						}
					}
					catch
					{
						retries++;
						continue;
					}
					this.txBuffer[0] = 66;
					this.txBuffer[1] = 83;
					this.txBuffer[2] = 0;
					this.txBuffer[3] = 149;
					try
					{
						this.Write(this.txBuffer, 0, 4);
						this.rxBuffer[0] = this.serial_read_byte();
						if (this.rxBuffer[0] == 79)
						{
							if ((this.moatesType == EmulatorMoatesType.ostrich_1 && this.firmwareMinor >= 15) || (this.moatesType == EmulatorMoatesType.CobraRTP && this.firmwareMinor >= 4))
							{
								this.method_34();
							}
							// Success through the second command also returns true, with
							// isLicensed left as it was.
							return true;
						}
						retries++;
						continue;
					}
					catch
					{
						retries++;
						continue;
					}
				}
				this.Log("Ostrich_1_2 indentifier not found, reply is: " + this.rxBuffer[2].ToString("X2"));
				retries++;
				continue;
			}
			// Any other mode is not probed and counts as absent.
			default:
				return false;
			}
		}
	}

	private byte GetChecksum()
	{
		return this.checksum;
	}

	private void ResetChecksum()
	{
		this.checksum = 0;
	}

	private void AddToChecksum(byte value)
	{
		this.checksum += value;
	}

	/// <summary>
	/// Replaces the running checksum with the 8-bit sum of the first count bytes.
	/// </summary>
	private void ComputeChecksum(byte[] data, int count)
	{
		this.checksum = 0;
		for (int i = 0; i < count; i++)
		{
			this.checksum += data[i];
		}
	}

	/// <summary>
	/// Copies count bytes into buff starting at offset; buff must hold offset plus count bytes.
	/// </summary>
	private void CopyToBuffer(byte[] data, int offset, int count)
	{
		for (int i = 0; i < count; i++)
		{
			this.buff[offset + i] = data[i];
		}
	}

	/// <summary>
	/// Adds data[0] through data[count-1] mod 256; every caller here passes 0 as start.
	/// </summary>
	private byte Sum(byte[] data, int start, int count)
	{
		byte sum = 0;
		for (int i = 0; i < count; i++)
		{
			sum += data[i];
		}
		return sum;
	}

	/// <summary>
	/// On the shared link the link is requested first when connected, and the timeout is set on the
	/// connection. Otherwise it is set on the own port.
	/// </summary>
	private void SetReadTimeout(int timeout)
	{
		if (this.config.bool_31)
		{
			if (this.IsVirtualLinkConnected() && this.connection.IsConnected())
			{
				this.connection.RequestLink(true);
				while (!this.connection.IsLinkGranted())
				{
					Application.DoEvents();
					this.connection.RequestLink(true);
				}
			}
			this.connection.SetReadTimeout(timeout);
			return;
		}
		this.serialPort.ReadTimeout = timeout;
	}

	private int GetReadTimeout()
	{
		if (this.config.bool_31)
		{
			return this.connection.GetReadTimeout();
		}
		return this.serialPort.ReadTimeout;
	}

	/// <summary>
	/// On the own port the byte goes out as a one-character string through the port's Encoding.
	/// </summary>
	private void WriteByte(byte value)
	{
		if (this.config.bool_31)
		{
			if (this.IsVirtualLinkConnected() && this.connection.IsConnected())
			{
				this.connection.RequestLink(true);
				while (!this.connection.IsLinkGranted())
				{
					Application.DoEvents();
					this.connection.RequestLink(true);
				}
			}
			this.connection.WriteByte(value);
			return;
		}
		this.serialPort.Write(((char)value).ToString());
	}

	/// <summary>
	/// Every write on a connected shared link waits, pumping messages, until the link is granted.
	/// </summary>
	private void Write(byte[] data, int offset, int count)
	{
		if (this.config.bool_31)
		{
			if (this.IsVirtualLinkConnected() && this.connection.IsConnected())
			{
				this.connection.RequestLink(true);
				while (!this.connection.IsLinkGranted())
				{
					Application.DoEvents();
					this.connection.RequestLink(true);
				}
			}
			this.connection.Write(data, offset, count);
			return;
		}
		this.serialPort.Write(data, offset, count);
	}

	/// <summary>
	/// On the own port, ReadByte blocks up to ReadTimeout and throws TimeoutException. Callers
	/// count that as a failed attempt.
	/// </summary>
	private byte serial_read_byte()
	{
		if (this.config.bool_31)
		{
			if (this.IsVirtualLinkConnected() && this.connection.IsConnected())
			{
				this.connection.RequestLink(true);
				while (!this.connection.IsLinkGranted())
				{
					Application.DoEvents();
					this.connection.RequestLink(true);
				}
			}
			return this.connection.ReadByte();
		}
		return (byte)this.serialPort.ReadByte();
	}

	/// <summary>
	/// Any failure while discarding on the own port, including a null port, is rethrown as a plain
	/// Exception.
	/// </summary>
	private void DiscardBuffers()
	{
		if (this.config.bool_31)
		{
			this.connection.DiscardBuffers();
			return;
		}
		try
		{
			this.serialPort.DiscardInBuffer();
			this.serialPort.DiscardOutBuffer();
		}
		catch
		{
			throw new Exception("Emulator SP.Discard failed");
		}
	}

	/// <summary>
	/// On the own port it waits for all count bytes to be buffered before reading them in one call,
	/// so a slow block ends in WaitForBytes's timeout.
	/// </summary>
	private void ReadBlock(byte[] data, int count)
	{
		if (this.config.bool_31)
		{
			if (this.IsVirtualLinkConnected() && this.connection.IsConnected())
			{
				this.connection.RequestLink(true);
				while (!this.connection.IsLinkGranted())
				{
					Application.DoEvents();
					this.connection.RequestLink(true);
				}
			}
			this.connection.ReadBlock(data, count);
			return;
		}
		this.WaitForBytes(count);
		this.serialPort.Read(data, 0, count);
	}

	/// <summary>
	/// Called where the device has passed a check (firmware, bank set-up, vendor id or reset),
	/// from workers too. It records what the device reported; the callers set isLicensed.
	/// </summary>
	private void method_34()
	{
		this.Log("Emu: " + this.config.emulatorMode_0.ToString() + " passed, id " + this.emulatorId + ", firmware " + this.firmwareMajor.ToString() + "." + this.firmwareMinor.ToString() + ", vendor " + this.vendorId.ToString());
	}

	/// <summary>
	/// Receives a progress percentage from 0 to 100.
	/// </summary>
	public delegate void EmulatorStateHandler(int progress);

	/// <summary>
	/// Receives the new state, the number of queued realtime writes and whether the device counts
	/// as licensed.
	/// </summary>
	public delegate void EmulatorEventHandler(EmulatorState state, int queuedUpdates, bool licensed);
}
