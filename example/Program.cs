using System;

namespace sldBenchmarkTests
{
    // Does the benchmark host's part: runs each NAME MODEL pair of arguments and prints its timers.
    internal class Program
    {
        /// <summary>
        /// Each NAME MODEL argument pair is one test run.
        /// </summary>
        private static void Main(string[] args)
        {
            sptTests tests = new sptTests();
            tests.SetSW(new SolidWorks.Interop.sldworks.SldWorks());

            // The i + 1 bound drops a trailing name that has no model path.
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                Console.WriteLine(args[i] + (tests.RunTest(args[i], args[i + 1]) ? " ran" : " failed"));
                foreach (TimerType type in Enum.GetValues(typeof(TimerType)))
                {
                    Console.WriteLine("  " + type + ": " + tests.GetResult(type));
                }
            }
        }
    };
}
