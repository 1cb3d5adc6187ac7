using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Standard input for the Wii Remote stand-in: lines are handed over as a test sends them.
class Remote : TextReader
{
    private static readonly BlockingCollection<string> lines = new BlockingCollection<string>();

    static Remote()
    {
        Console.SetIn(new Remote());
    }

    public static void send(params string[] reports)
    {
        foreach (string report in reports)
            lines.Add(report);
    }

    public override string ReadLine()
    {
        return lines.Take();
    }

    public static void waitFor(Func<bool> condition)
    {
        DateTime end = DateTime.Now.AddSeconds(20);
        while (!condition() && DateTime.Now < end)
        {
            // Pumps window messages so that form updates take effect while polling.
            Application.DoEvents();
            Thread.Sleep(10);
        }
        Assert.True(condition());
    }
}
