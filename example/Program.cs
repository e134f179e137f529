/*
 * Command-line demo that prints, for each path given, its absolute form, linked application,
 * symbolic-link state and, where available, video duration and size.
 */
using System;
using System.Diagnostics;
using System.IO;
using com.mivenia.shell;

Trace.Listeners.Add(new ConsoleTraceListener());
foreach (string arg in args)
{
    string path = Path.GetFullPath(arg);
    Console.WriteLine(path);
    Console.WriteLine("  application: " + miveniaShell.GetLinkedApplication(path) + ", linked: " + miveniaShell.IsApplicationLinked(path));
    Console.WriteLine("  symbolic link: " + miveniaShell.IsSymbolicLink(path));
    // If reading video details fails, the error message is printed and the loop moves on to the
    // next argument.
    try
    {
        if (miveniaShell.GetVideoAttributes(new FileInfo(path), out string duration, out string width, out string height))
        {
            Console.WriteLine("  video: " + duration + ", " + width + "x" + height);
        }
    }
    catch (Exception ex)
    {
        Console.WriteLine("  video: " + ex.Message);
    }
}
