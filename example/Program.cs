using System;
using System.IO;
using Calbetro.DocumentConverter;

namespace Calbetro.DocumentConverter.Example
{
    /// <summary>
    /// Converts one file as a caller would: dotnet run --project example -- &lt;input&gt; &lt;output&gt;.
    /// The extension of the input names its format.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 2) {
                Console.Error.WriteLine("usage: dotnet run --project example -- <input> <output>");
                return 2;
            }
            try {
                var source = new MemoryStream(File.ReadAllBytes(args[0]));
                var result = DocumentConverters.Instance.Convert(source, Path.GetExtension(args[0]));
                File.WriteAllBytes(args[1], result.ToArray());
                return 0;
            } catch (Exception error) {
                Console.Error.WriteLine(error.Message);
                return 1;
            }
        }
    }
}
