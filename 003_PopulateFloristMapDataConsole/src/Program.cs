using System;

namespace PopulateFloristMapDataConsole
{
    /// <summary>
    /// Start of the console: PopulateFloristMapDataConsole.exe &lt;mode&gt; [reverify]
    /// </summary>
    class Program
    {
        /// <summary>
        /// The first argument is the mode as DoWork.Mode takes it: 1 the shop-only florists, 2 all
        /// florists, 3 the address zones, any other value (or none) the zones and then all florists.
        /// The word reverify sets ReverifyDir, so every florist's coordinates are cleared and
        /// verified again.
        /// </summary>
        static void Main(string[] args)
        {
            int mode = 0;
            if (args.Length > 0)
            {
                int.TryParse(args[0], out mode);
            }

            DoWork work = new DoWork();
            work.Mode = mode;
            work.ReverifyDir = Array.Exists(args, arg => string.Equals(arg, "reverify", StringComparison.OrdinalIgnoreCase));
            work.DoWorkConstructor();
        }
    }
}
