// mmc.exe of the MMC 3.0 stand-in: mmc.exe <snap-in assembly> [--select <Root/Child/...>]
using System;
using System.Windows.Forms;
using Microsoft.ManagementConsole.Host;

static class Program
{
    [STAThread]
    static int Main(string[] args)
    {
        if (args.Length != 1 && !(args.Length == 3 && args[1] == "--select"))
        {
            Console.Error.WriteLine("usage: mmc.exe <snap-in assembly> [--select <Root/Child/...>]");
            return 2;
        }
        Application.EnableVisualStyles();
        ConsoleWindow window = new ConsoleWindow(args[0]);
        if (args.Length == 3)
            window.Shown += (sender, e) => window.SelectNode(args[2]);
        Application.Run(window);
        return 0;
    }
}
