using System;

namespace DFV_History
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            // Dispose closes the port and the output file at exit.
            using (AppDFVh hAppDFVh1 = new AppDFVh())
            {
                hAppDFVh1.Run();
            }
        }
    }
}
