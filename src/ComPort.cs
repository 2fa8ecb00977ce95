/*
 * Wraps SerialPort so that every received byte is passed, in arrival order, to an AppDFVh
 * instance. The constructor subscribes DataReceivedHandler1 to DataReceived; on Mono, Open starts
 * a polling thread that calls the same handler. The handler drains the waiting bytes and hands
 * them one at a time to ByteFromSerial, on whichever thread invoked it. SendArray and Test1 write
 * bytes out through the base stream.
 */
using System;
using System.Text;
using System.Threading;
using System.Runtime.InteropServices;
using System.IO.Ports;

namespace DFV_History
{

    /// <summary>
    /// ToString returns Text, so a ComboBox shows Text while Value carries the data behind the
    /// entry.
    /// </summary>
    public class ComboboxItem
    {
        public string Text;
        public string Value;

        public override string ToString()
        {
            return Text;
        }
    }

    public class ComPort : SerialPort
    {
        protected AppDFVh hAppDFVh1;
        protected byte[] buffer;
        /// <summary>
        /// default(CancellationToken) can never be cancelled, so writes using it end only by
        /// completing or failing.
        /// </summary>
        public static CancellationToken CancelationToken1 = default(CancellationToken);
        protected CancellationToken CancellationToken1;

        public ComPort(AppDFVh hAppDFVh0)
        {
            bool bConstructed = false;
            try
            {
                hAppDFVh1 = hAppDFVh0;
                buffer = new byte[10];
                Encoding = new UTF8Encoding();

                DataReceived +=
                        new SerialDataReceivedEventHandler(DataReceivedHandler1);
                bConstructed = true;

            }
            finally
            {
                // If anything above threw, the partly built port is disposed before the exception
                // leaves the constructor.
                if (! bConstructed)
                {
                    base.Dispose(true);
                }
            }
        }
        private void DisposeManaged()
    {


    }

    /// <summary>
    /// Mono declares DataReceived but never raises it, so there a background thread polls the open
    /// port and calls DataReceivedHandler1 itself; on .NET the event does it.
    /// </summary>
    public new void Open()
    {
        base.Open();
        if (Type.GetType("Mono.Runtime") != null)
        {
            // Sleeps 10 ms while idle and ends when IsOpen turns false or the closing port throws;
            // as a background thread it does not keep the process alive.
            Thread t = new Thread(() =>
            {
                try
                {
                    while (IsOpen)
                    {
                        if (BytesToRead > 0)
                        {
                            // Passes this as sender because the static handler takes the port from
                            // it; the event args are never read.
                            DataReceivedHandler1(this, null);
                        }
                        else
                        {
                            Thread.Sleep(10);
                        }
                    }
                }
                catch (InvalidOperationException)
                {
                }
                catch (System.IO.IOException)
                {
                }
            });
            t.IsBackground = true;
            t.Start();
        }
    }

    public void Test1()
    {
        byte[] bytArr = new byte[12] {
                 0X41, 0X42, 0X43,
                 0X81, 0XFD, 0X0D,
                 0X02, 0X01, 0X00,
                 0X01, 0x0A, 0x0C };
        BaseStream.WriteAsync(bytArr, 0, bytArr.Length, CancelationToken1);

    }
    public void SendArray(byte[] output1)
    {
        BaseStream.WriteAsync(output1, 0, output1.Length, CancelationToken1);
    }


    public static void DataReceivedHandler1(
                    object sender,
                    SerialDataReceivedEventArgs e)
    {
        int i;
        int j;
        // Being static, the handler reaches the owning AppDFVh only through the sender's field.
        ComPort sp = (ComPort)sender;

        i = sp.BytesToRead;
        byte[] byt = new byte[i];


        // Read can return fewer bytes than requested, so only the returned count is forwarded: if
        // BytesToRead is 5 and Read returns 3, byt[0] to byt[2] go out.
        i = sp.Read(byt, 0, i);
        j = 0;

        // The guard keeps a zero count from forwarding byt[0].
        if (0 < i) do
        {
            sp.hAppDFVh1.ByteFromSerial(byt[j]);
            j = j + 1;
        } while (j < i);

    }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    DisposeManaged();
                }
                finally
                {
                    // The finally makes base disposal, which closes the port, run even if
                    // DisposeManaged throws.
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }

        }

    }


}
