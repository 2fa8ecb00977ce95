/*
 * Checks the form without a device: the port list matches SerialPort.GetPortNames, a failed open
 * stays on the Port page with a status message, and page changes follow hand-driven OnTick1 calls.
 */
using System.IO.Ports;
using System.Linq;
using DFV_History;
using Xunit;

public class TitleFormTests
{
    [Fact]
    public void WindowListsPortsAndKeepsPortPageOnOpenError()
    {
        using (AppDFVh app = new AppDFVh())
        using (TitleForm form = new TitleForm(app))
        {
            app.hTitleForm1 = form;
            Assert.Equal(SerialPort.GetPortNames(),
                form.comboBoxPort1.Items.Cast<ComboboxItem>().Select(item => item.Value));
            form.Show();
            // Opening this path throws, so the handler must return before switching tabs.
            form.comboBoxPort1.Text = "/nonexistent/ttyDFV";
            form.buttonOpen1.PerformClick();
            Assert.Same(form.tabPage1, form.tabControl1.SelectedTab);
            Assert.NotEqual("", form.toolStripStatusLabel1.Text);
        }
    }

    [Fact]
    public void MonitorShowsLineThenStoppedPage()
    {
        using (AppDFVh app = new AppDFVh())
        using (TitleForm form = new TitleForm(app))
        {
            app.hTitleForm1 = form;
            // Setting the line directly and ticking by hand needs no port or timer: after 30 ticks
            // the Run page shows it with only Stop enabled, and after 60 the Stopped page shows
            // the output path.
            app.LineMonitor1 = "1,2,3";
            for (int i = 0; i < 30; i++) app.OnTick1();
            Assert.Equal("1,2,3", form.textBoxRun1.Text);
            Assert.True(form.buttonStop3.Enabled);
            Assert.False(form.buttonStart2.Enabled);
            for (int i = 0; i < 30; i++) app.OnTick1();
            Assert.Same(form.tabPage3, form.tabControl1.SelectedTab);
            Assert.Equal("Stopped", form.toolStripStatusLabel1.Text);
            Assert.Equal(app.PathToWrite, form.textBoxFname1.Text);
            // Further ticks on the Stopped page must not throw.
            for (int i = 0; i < 20; i++) app.OnTick1();
        }
    }
}
