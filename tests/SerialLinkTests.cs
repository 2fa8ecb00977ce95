/*
 * Plays a device on one end of a socat pty pair while the form opens the other end. The tests
 * check that received bytes reach the output file unchanged and that Start and Stop write their
 * frames to the port. Each test builds a fresh pair, app and form in the constructor, and Dispose
 * tears them down and deletes the output file. Tests run one at a time across the assembly.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Threading;
using DFV_History;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The device is played on the far end (B) of a socat pty pair; the form opens the near end (A).
public class SerialLinkTests : IDisposable
{
    string a = Path.GetTempPath() + Guid.NewGuid() + "A";
    string b = Path.GetTempPath() + Guid.NewGuid() + "B";
    Process socat;
    SerialPort device;
    AppDFVh app = new AppDFVh();
    TitleForm form;

    public SerialLinkTests()
    {
        socat = Process.Start("socat", "pty,raw,echo=0,link=" + a + " pty,raw,echo=0,link=" + b);
        // Waits up to 100 × 50 ms = 5 s for both links to appear; if they never do, the test goes
        // on and Open fails.
        for (int i = 0; i < 100 && !(File.Exists(a) && File.Exists(b)); i++) Thread.Sleep(50);
        device = new SerialPort(b) { ReadTimeout = 5000 };
        device.Open();
        form = new TitleForm(app);
        app.hTitleForm1 = form;
        form.Show();
        // No item is selected, so the Open handler takes this typed path.
        form.comboBoxPort1.Text = a;
        form.buttonOpen1.PerformClick();
        Assert.Same(form.tabPage2, form.tabControl1.SelectedTab);
    }

    public void Dispose()
    {
        form.Dispose();
        app.Dispose();
        device.Close();
        socat.Kill();
        File.Delete(app.PathToWrite);
    }

    void WaitForLine(string line)
    {
        // Polls up to 500 × 10 ms = 5 s, then asserts so a missing line reports the last value
        // seen.
        for (int i = 0; i < 500 && app.LineMonitor1 != line; i++) Thread.Sleep(10);
        Assert.Equal(line, app.LineMonitor1);
    }

    byte[] Received(int count)
    {
        byte[] got = new byte[count];
        // Read may return fewer bytes than asked, so chunks are added until count arrive; each
        // Read throws after the 5 s ReadTimeout.
        for (int n = 0; n < count; ) n += device.Read(got, n, count - n);
        return got;
    }

    [Fact]
    public void RecordsEveryByteAndTheNewestLine()
    {
        byte[] sent = Encoding.ASCII.GetBytes("1,10\r\n2,20\n");
        device.Write(sent, 0, sent.Length);
        WaitForLine("2,20");
        app.CloseAll();
        // Both the \r\n and the bare \n endings must appear in the file exactly as sent.
        Assert.Equal(sent, File.ReadAllBytes(app.PathToWrite));
    }

    [Fact]
    public void StartAndStopSendTheirFrames()
    {
        // Without these ticks Start stays disabled and PerformClick would send nothing.
        for (int i = 0; i < 30; i++) app.OnTick1();
        form.buttonStart2.PerformClick();
        Assert.Equal(new byte[] { 0x41, 0x42, 0x43, 0x81, 0xFD, 0x0D, 0x02, 0x01, 0x00, 0x01, 0x0A, 0x0C },
            Received(12));
        device.Write("1,10\r\n");
        WaitForLine("1,10");
        // Ticks after the line arrives are what enable Stop before it is clicked.
        for (int i = 0; i < 30; i++) app.OnTick1();
        form.buttonStop3.PerformClick();
        Assert.Equal(new byte[] { 0x1B }, Received(1));
    }
}
