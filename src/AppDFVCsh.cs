/*
 * Records a serial device's byte stream to a temporary CSV file and shows its latest text line in
 * a WinForms window. Run shows the form, and OpenPort opens the port and the file. From then on,
 * the port's thread pushes every byte into ByteFromSerial, which writes the byte to the file and
 * builds lines. OnTick1 updates form controls: it shows the last completed line and, every 30
 * ticks, judges from whether new text appeared that logging is running or has gone quiet. CloseAll
 * or Dispose closes the port and the file.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace DFV_History
{

/// <summary>
/// C runtime entry points that write the capture byte by byte through a FILE pointer held as an
/// IntPtr.
/// </summary>
internal static class NativeMethods
{
    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
    public static extern int fclose(IntPtr stream);

    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr fopen(string filename, string mode);

    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
    public static extern int fputc(int c, IntPtr stream);
}

public class AppDFVh  : IDisposable
{



    public TitleForm hTitleForm1;
    
    public  ComPort hSerialPort1;

    /// <summary>
    /// Line being built from incoming bytes; it starts null, and appending a char to null yields a
    /// one-character string.
    /// </summary>
    public String LineMonitor;
    /// <summary>
    /// Last non-empty completed line, passed from the serial thread to OnTick1.
    /// </summary>
    public String LineMonitor1;
    public String PathToWrite;

    /// <summary>
    /// Set by OnTick1 when data stops after having flowed; until CloseAll clears it, the stopped
    /// display repeats on every tick.
    /// </summary>
    public bool bStopping;

        public int ProgressMax;
        protected  bool bPortInit;
        protected int tick;
        /// <summary>
        /// Starts true, so a quiet first window enables Start rather than signalling a stop.
        /// </summary>
        protected bool isStopped;
        /// <summary>
        /// Set when OnTick1 shows a changed line and cleared at each 30-tick check, so it records
        /// whether the last window brought new text.
        /// </summary>
        protected bool isData;

        /// <summary>
        /// IntPtr.Zero means no file is open, and ByteFromSerial then skips writing.
        /// </summary>
        protected IntPtr pFileToWrite;

    public AppDFVh()
    {
        isStopped = true;
        isData = false;
        bStopping = false;
        ProgressMax = 10;
        tick = 0;

        bPortInit = false;

            pFileToWrite = IntPtr.Zero;
            Guid g = Guid.NewGuid();
        // A fresh GUID gives each instance a distinct file name in the temp folder.
        PathToWrite = System.IO.Path.GetTempPath() + g.ToString() + ".csv";
        LineMonitor1 = "";
        hSerialPort1 = new ComPort(this);

        }
    private void ClosePortAndFile() 
    {
            if (bPortInit)
            {
                bPortInit = false;
                hSerialPort1.Close();
            }

            {
                var hFile = pFileToWrite;

                if (hFile != IntPtr.Zero)
                {

                    NativeMethods.fclose(hFile);
                    // Zeroing the handle makes a repeated close do nothing and stops further fputc
                    // calls.
                    pFileToWrite = IntPtr.Zero;

                }

            }

        }

        public void CloseAll()
        {
            bStopping = false;

            if (bPortInit)
            {
                bPortInit = false;


                    hSerialPort1.Close();
                }
                {

                    // The file is closed whether or not the port was open.
                    var hFile = pFileToWrite;

                    if (hFile != IntPtr.Zero)
                    {

                        NativeMethods.fclose(hFile);
                        pFileToWrite = IntPtr.Zero;

                    }
                }

        }

        public void OpenPort(string name)
        {
            hSerialPort1.PortName = name;
            hSerialPort1.Open();
            bPortInit = true;
            // Binary mode writes CR and LF unchanged; if fopen fails it returns a null pointer,
            // and bytes are then not recorded.
            pFileToWrite = NativeMethods.fopen(PathToWrite, "wb");
        }

        // Runs on the serial port's thread.
        public void ByteFromSerial(byte b)
        {
            if (pFileToWrite != IntPtr.Zero)
            {
                NativeMethods.fputc(b, pFileToWrite);
            }
            // With CRLF, the second byte finds LineMonitor empty and leaves LineMonitor1
            // unchanged.
            if ((b == 0x0D) || (b == 0x0A))
            {
                // OnTick1 takes an empty LineMonitor1 as no data.
                if (!String.IsNullOrEmpty(LineMonitor))
                {
                    LineMonitor1 = LineMonitor;
                }
                LineMonitor = "";
            }
            else
            {
                // Each byte becomes one char, so a multi-byte UTF-8 sequence shows as several
                // characters.
                LineMonitor += (char)b;
            }
        }

        public void Run()
    {

        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);

        TitleForm dlg = new TitleForm(this);
        // The form is stored before Application.Run blocks, so OnTick1 can reach its controls.
        hTitleForm1 = dlg;
        Application.Run(dlg);
    }

    public void OnTick1()
    {

            tick = tick + 1;
            // With ProgressMax 10 the bar cycles 0 to 9; after a stop it cycles 0 to 79.
            hTitleForm1.toolStripProgressBar1.Value = tick % ProgressMax;

            // On ticks 30, 60, 90 and so on, the window since the previous check is judged.
            if((tick % 30) == 0)
            {
                if(isData == false)
                {
                    // Going from running to quiet requests the stopped display; staying quiet only
                    // re-enables Start.
                    if (isStopped== false)
                    {
                        bStopping = true;
                    } else
                    {
                        hTitleForm1.buttonStart2.Enabled = true;
                    }
                    isStopped = true;
                    hTitleForm1.buttonStop3.Enabled = false;

                } else
                {
                    hTitleForm1.buttonStart2.Enabled = false;
                    hTitleForm1.buttonStop3.Enabled = true;
                    isStopped = false;
                }
            isData = false;
            }

            // Only a changed, non-empty line counts as data, so the same line arriving again does
            // not keep the state running.
            if ((hTitleForm1.textBoxRun1.Text != LineMonitor1) && ( LineMonitor1 != ""))
            {
                hTitleForm1.textBoxRun1.Text = LineMonitor1;
                isData = true;
            }
            else if (bStopping && isStopped)
            {

                // Runs on ticks without a new line while stopped: switches to the result tab and
                // shows the file path.
                hTitleForm1.tabControl1.SelectedTab = hTitleForm1.tabPage3;
                hTitleForm1.toolStripStatusLabel1.Text = "Stopped";
                hTitleForm1.textBoxFname1.Text = PathToWrite;
                ProgressMax = 80;
            }
        }



        protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            ClosePortAndFile();
        }

    }
    public void Dispose()
        {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
    }
}
