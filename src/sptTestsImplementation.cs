/*
 * Opens a benchmark model and times each stage of working on it. The four public entry points all
 * pass their path to RunModel. RunModel opens the file silently, rebuilds it, redraws it and runs
 * Simulate, wrapping each stage in Time. Each Time call appends one sptTestResults, holding the
 * timer type and the elapsed seconds, to lastResults. A complete run therefore adds four entries
 * in the order IO, CPU, GRAPHICS, CPU_SIMULATION.
 */
using System;
using System.Diagnostics;

namespace sldBenchmarkTests
{
    internal partial class sptTestsImplementation
    {
        public static void Carrier(string path)
        {
            RunModel(path);
        }

        public static void Cavity(string path)
        {
            RunModel(path);
        }

        public static void Mold(string path)
        {
            RunModel(path);
        }

        public static void Punch_Holder(string path)
        {
            RunModel(path);
        }

        private static void RunModel(string path)
        {
            int errors = 0, warnings = 0;
            // Only the extension picks the type, ignoring case: "a.sldasm" opens as an assembly,
            // while "a.SLDPRT" or any other name opens as a part.
            int type = path.EndsWith(".SLDASM", StringComparison.OrdinalIgnoreCase) ? (int)SolidWorks.Interop.swconst.swDocumentTypes_e.swDocASSEMBLY : (int)SolidWorks.Interop.swconst.swDocumentTypes_e.swDocPART;
            SolidWorks.Interop.sldworks.IModelDoc2 sldModel = null;

            Time(TimerType.IO, () => sldModel = swApp.OpenDoc6(path, type, (int)SolidWorks.Interop.swconst.swOpenDocOptions_e.swOpenDocOptions_Silent, "", ref errors, ref warnings));
            if (sldModel == null)
            {
                // The IO entry from this call is already recorded when this throws.
                throw new Exception("Cannot open " + path + ": error " + errors);
            }

            Time(TimerType.CPU, () => sldModel.ForceRebuild3(false));
            Time(TimerType.GRAPHICS, () => sldModel.GraphicsRedraw2());
            bool simulated = false;
            Time(TimerType.CPU_SIMULATION, () => simulated = Simulate());
            // Closing comes before the check below, so a model whose simulation failed is still
            // closed before the exception.
            swApp.CloseDoc(sldModel.GetTitle());
            if (!simulated)
            {
                throw new Exception("Cannot simulate " + path);
            }
        }

        private static void Time(TimerType type, Action action)
        {
            Stopwatch watch = Stopwatch.StartNew();
            // If the action throws, the exception propagates and no result is added for this
            // timer.
            action();
            lastResults.Add(new sptTestResults(type, watch.Elapsed.TotalSeconds));
        }
    };

    /// <summary>
    /// Pairs one timer type with its elapsed time in seconds.
    /// </summary>
    public class sptTestResults
    {
        public sptTestResults(TimerType type, double time)
        {
            Type = type;
            Time = time;
        }

        public TimerType Type
        {
            set
            {
                type_ = value;
            }
            get
            {
                return type_;
            }
        }

        public double Time
        {
            set
            {
                time_ = value;
            }
            get
            {
                return time_;
            }
        }

        private TimerType type_;
        private double time_;
    };

    public class sptTestMessage
    {
        public void Show(string text)
        {
            Console.WriteLine(text);
        }
    };
}
