/*
 * Presents a three-page window for picking a serial port, running, and closing, and hands every
 * action to the AppDFVh instance given to the constructor. Open must succeed before the 100 ms
 * timer starts, so OnTick1 is only driven once a port is open. Start and Stop are created
 * disabled, and Open disables itself after success. Close calls CloseAll and then stops the timer.
 */
using System;
using System.IO.Ports;
using System.Drawing;
using System.Windows.Forms;

namespace DFV_History
{
    public class TitleForm : Form
    {
        protected AppDFVh hAppDFVh1;

        public TitleForm(AppDFVh hAppDFVh0)
        {
            hAppDFVh1 = hAppDFVh0;
            InitializeComponent();
            // Each port name is both the shown text and the value, so picking an item and typing
            // the same name give the same string.
            foreach (string name in SerialPort.GetPortNames())
            {
                comboBoxPort1.Items.Add(new ComboboxItem { Text = name, Value = name });
            }
        }

        private void buttonOpen1_Click(object sender, EventArgs e)
        {
            ComboboxItem item = comboBoxPort1.SelectedItem as ComboboxItem;
            // With no list item chosen, the typed text is used, so a path absent from the list can
            // still be opened.
            string name = item != null ? item.Value : comboBoxPort1.Text;
            if (name == "")
            {
                toolStripStatusLabel1.Text = "No port name";
                return;
            }
            // A failed open leaves the Port page shown and the Open button enabled, with the
            // exception message in the status bar.
            try
            {
                hAppDFVh1.OpenPort(name);
            }
            catch (Exception ex)
            {
                toolStripStatusLabel1.Text = ex.Message;
                return;
            }
            tabControl1.SelectedTab = tabPage2;
            // PathToWrite is one file a run, so the port is opened once.
            buttonOpen1.Enabled = false;
            timer1.Start();
        }

        private void buttonStart2_Click(object sender, EventArgs e)
        {
            hAppDFVh1.hSerialPort1.Test1();
        }

        private void buttonStop3_Click(object sender, EventArgs e)
        {
            hAppDFVh1.hSerialPort1.SendArray(new byte[] { 0x1B });
        }

        private void buttonClose4_Click(object sender, EventArgs e)
        {
            hAppDFVh1.CloseAll();
            timer1.Stop();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            hAppDFVh1.OnTick1();
        }

        /// <summary>
        /// Start and Stop begin disabled here; PerformClick on them has no effect until something
        /// enables them.
        /// </summary>
        private void InitializeComponent()
        {
            statusStrip1 = new StatusStrip();
            toolStripProgressBar1 = new ToolStripProgressBar();
            toolStripStatusLabel1 = new ToolStripStatusLabel();
            tabControl1 = new TabControl();
            tabPage1 = new TabPage();
            comboBoxPort1 = new ComboBox();
            buttonOpen1 = new Button();
            tabPage2 = new TabPage();
            buttonStart2 = new Button();
            buttonStop3 = new Button();
            textBoxRun1 = new TextBox();
            tabPage3 = new TabPage();
            textBoxFname1 = new TextBox();
            buttonClose4 = new Button();
            timer1 = new Timer();
            statusStrip1.Items.AddRange(new ToolStripItem[] {
            toolStripProgressBar1,
            toolStripStatusLabel1});
            tabControl1.Controls.Add(tabPage1);
            tabControl1.Controls.Add(tabPage2);
            tabControl1.Controls.Add(tabPage3);
            tabControl1.Dock = DockStyle.Fill;
            tabPage1.Controls.Add(comboBoxPort1);
            tabPage1.Controls.Add(buttonOpen1);
            tabPage1.Text = "Port";
            comboBoxPort1.Location = new Point(12, 12);
            comboBoxPort1.Size = new Size(200, 21);
            buttonOpen1.Location = new Point(230, 10);
            buttonOpen1.Text = "Open";
            buttonOpen1.Click += new EventHandler(buttonOpen1_Click);
            tabPage2.Controls.Add(buttonStart2);
            tabPage2.Controls.Add(buttonStop3);
            tabPage2.Controls.Add(textBoxRun1);
            tabPage2.Text = "Run";
            buttonStart2.Enabled = false;
            buttonStart2.Location = new Point(12, 10);
            buttonStart2.Text = "Start";
            buttonStart2.Click += new EventHandler(buttonStart2_Click);
            buttonStop3.Enabled = false;
            buttonStop3.Location = new Point(100, 10);
            buttonStop3.Text = "Stop";
            buttonStop3.Click += new EventHandler(buttonStop3_Click);
            textBoxRun1.Location = new Point(12, 45);
            textBoxRun1.ReadOnly = true;
            textBoxRun1.Size = new Size(400, 20);
            tabPage3.Controls.Add(textBoxFname1);
            tabPage3.Controls.Add(buttonClose4);
            tabPage3.Text = "Stopped";
            textBoxFname1.Location = new Point(12, 12);
            textBoxFname1.ReadOnly = true;
            textBoxFname1.Size = new Size(400, 20);
            buttonClose4.Location = new Point(12, 45);
            buttonClose4.Text = "Close";
            buttonClose4.Click += new EventHandler(buttonClose4_Click);
            timer1.Interval = 100;
            timer1.Tick += new EventHandler(timer1_Tick);
            ClientSize = new Size(440, 160);
            Controls.Add(tabControl1);
            Controls.Add(statusStrip1);
            Text = "DFV History";
        }

        public StatusStrip statusStrip1;
        public ToolStripProgressBar toolStripProgressBar1;
        public ToolStripStatusLabel toolStripStatusLabel1;
        public TabControl tabControl1;
        public TabPage tabPage1;
        public ComboBox comboBoxPort1;
        public Button buttonOpen1;
        public TabPage tabPage2;
        public Button buttonStart2;
        public Button buttonStop3;
        public TextBox textBoxRun1;
        public TabPage tabPage3;
        public TextBox textBoxFname1;
        public Button buttonClose4;
        public Timer timer1;
    }
}
