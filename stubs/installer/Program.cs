// Stand-in for the product's installer: the real one can't be had here. It installs nothing;
// it appends a line saying that it ran to ProductSetup.log in the temp folder and exits 0.
using System;
using System.IO;

internal static class Program
{
    private static int Main()
    {
        File.AppendAllText(Path.Combine(Path.GetTempPath(), "ProductSetup.log"),
            DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " ran " + typeof(Program).Assembly.Location + Environment.NewLine);
        return 0;
    }
}
