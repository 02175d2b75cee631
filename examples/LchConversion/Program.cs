// Example of Selvera.Destiny.LchConversion: generates the .lch images of every job folder under
// the folder given on the command line and lists the files written.
using System;
using System.IO;
using Selvera.Destiny.LchConversion;

static class Program
{
    static int Main(string[] args)
    {
        string root = args.Length > 0 ? args[0] : "sample";
        bool ok = new ImageGenerator(root, "regions.csv", "sampleXYZ.txt").Generate();
        Console.WriteLine("Generate: {0}", ok);
        foreach (string file in Directory.GetFiles(root, "*.lch", SearchOption.AllDirectories))
            Console.WriteLine("{0}  {1} bytes", file, new FileInfo(file).Length);
        return ok ? 0 : 1;
    }
}
