/*
 * Reads FORMAT, an optional -o FOLDER and a list of files from the command line, passes each file
 * to Convert.CreateImage and turns the success count into the exit code.
 */
using System;

namespace BatchImageConverter
{
    static class Program
    {
        /// <summary>
        /// FORMAT FILE... converts each file beside its source; FORMAT -o FOLDER FILE... into FOLDER.
        /// </summary>
        [STAThread]
        public static Int32 Main(String[] args)
        {
            Boolean toFolder = args.Length > 1 && args[1] == "-o";
            // With -o, the files start after FOLDER, so png -o out a.bmp gives first 3.
            Int32 first = toFolder ? 3 : 1;

            // Empty args also land here, because toFolder is false and first is 1, so args[0] is
            // never read.
            if (args.Length <= first)
            {
                Console.Error.WriteLine("usage: BatchImageConverter.exe FORMAT [-o FOLDER] FILE...");
                return 2;
            }

            Convert convert = new Convert();
            Int32 converted = 0;

            for (Int32 n = first; n < args.Length; n++)
            {
                if (toFolder ? convert.CreateImage(args[n], args[2], args[0]) : convert.CreateImage(args[n], args[0]))
                {
                    converted++;
                }
            }

            Console.WriteLine(converted + " of " + (args.Length - first) + " files converted");
            // Any failed file gives 1.
            return converted == args.Length - first ? 0 : 1;
        }
    }
}
