/*
 * Runs named benchmark tests against a SolidWorks session for COM callers. SetSW stores the
 * application object in a static field of sptTestsImplementation, which the test code reads.
 * RunTest finds a test by exact name, clears the shared results list and calls the test's delegate
 * with the file path. GetResult then scans that list for a timer type. Simulate loads the
 * simulation add-in if needed, then meshes, analyses and plots stress for each of four motion
 * studies in turn.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace sldBenchmarkTests
{
    internal partial class sptTestsImplementation
    {
        /// <summary>
        /// Static, so every sptTests instance and every test share the one application object set
        /// through SwApp.
        /// </summary>
        private static SolidWorks.Interop.sldworks.SldWorks swApp;
        /// <summary>
        /// Shared by all tests: RunTest clears it before each matched test, and GetResult reads
        /// whatever entries it holds afterwards.
        /// </summary>
        private static List<sptTestResults> lastResults = new List<sptTestResults>();

        /// <summary>
        /// Returns false only when mesh creation reports a nonzero code. A missing add-in,
        /// document, extension or study falls through to true.
        /// </summary>
        public static bool Simulate()
        {
            sptTestMessage message = new sptTestMessage();

            // Incremented once per study, so the four studies show 196, 197, 198 and 199.
            int stNumber = 196;

            SolidWorks.Interop.sldworks.IModelDoc2 sldModel = (SolidWorks.Interop.sldworks.IModelDoc2)swApp.ActiveDoc;
            SolidWorks.Interop.cosworks.ICwAddincallback cosWorks = (SolidWorks.Interop.cosworks.ICwAddincallback)swApp.GetAddInObject("CosmosWorks.CosmosWorks");

            // When the add-in object is not available, its DLL is loaded from the Simulation
            // folder beside the executable and the lookup is retried. If it is still null, nothing
            // runs.
            if (cosWorks == null)
            {
                string filePath = swApp.GetExecutablePath() + @"\Simulation\cosworks.dll";
                swApp.LoadAddIn(filePath);
                cosWorks = (SolidWorks.Interop.cosworks.ICwAddincallback)swApp.GetAddInObject("CosmosWorks.CosmosWorks");
            }

            if (cosWorks != null)
            {
                SolidWorks.Interop.sldworks.IModelDocExtension sldModelExtension = null;
                if (sldModel != null)
                {
                    sldModelExtension = sldModel.Extension;
                }
                if (sldModelExtension != null)
                {
                    SolidWorks.Interop.swmotionstudy.MotionStudyManager motionStudyManager = (SolidWorks.Interop.swmotionstudy.MotionStudyManager)sldModelExtension.GetMotionStudyManager();

                    // The motion studies are activated by these fixed names, but the simulation
                    // study used below is whichever one the simulation document reports as active.
                    List<string> studies = new List<string>() { "Study1", "Study2", "Study3", "Study4" };

                    foreach (string study in studies)
                    {
                        message.Show(stNumber.ToString());
                        stNumber = stNumber + 1;

                        if (motionStudyManager != null)
                        {
                            motionStudyManager.ActivateMotionStudy(study);
                        }

                        SolidWorks.Interop.cosworks.CWModelDoc cwModel = cosWorks.CosmosWorks.ActiveDoc;

                        SolidWorks.Interop.cosworks.CWStudyManager cwStudyManager = null;
                        if (cwModel != null)
                        {
                            cwStudyManager = cwModel.StudyManager;
                        }

                        if (cwStudyManager != null)
                        {
                            // The study is fetched by the active study id, not by the name from
                            // the loop.
                            int activeStudyId = cwStudyManager.ActiveStudy;
                            SolidWorks.Interop.cosworks.CWStudy cwStudy = cwStudyManager.GetStudy(activeStudyId);
                            if (cwStudy != null)
                            {
                                SolidWorks.Interop.cosworks.ICWMesh cwMesh = cwStudy.Mesh;
                                // Quality is set on the mesh object before the default size is
                                // queried and the mesh is created.
                                cwMesh.Quality = (int)SolidWorks.Interop.cosworks.swsMeshQuality_e.swsMeshQualityHigh;

                                if (cwStudy != null)
                                {
                                    double elementSize = 0, tolerance = 0;
                                    // The default element size and tolerance, in millimetres, are
                                    // passed unchanged to CreateMesh.
                                    cwMesh.GetDefaultElementSizeAndTolerance((int)SolidWorks.Interop.cosworks.swsLinearUnit_e.swsLinearUnitMillimeters, ref elementSize, ref tolerance);

                                    int ret = cwStudy.CreateMesh((int)SolidWorks.Interop.cosworks.swsLinearUnit_e.swsLinearUnitMillimeters, elementSize, tolerance);
                                    // A nonzero result ends Simulate at once, so later studies in
                                    // the list are skipped.
                                    if (ret != 0)
                                    {
                                        return false;
                                    }
                                    // ret is reused as the error argument of GetMinMaxStress, so
                                    // this analysis result is not inspected.
                                    ret = cwStudy.RunAnalysis();

                                    SolidWorks.Interop.cosworks.ICWResults cwResults = cwStudy.Results;
                                    if (cwResults != null)
                                    {
                                        cwResults.GetMinMaxStress(0, 0, 1, null, 0, ref ret);
                                        cwResults.ActivatePlot("Stress1");
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return true;
        }

        public static List<sptTestResults> GetLastResults()
        {
            return lastResults;
        }

        public static void ResetLastResults()
        {
            lastResults.Clear();
        }

        public static SolidWorks.Interop.sldworks.SldWorks SwApp
        {
            set
            { 
                swApp = value; 
            }
            get
            { 
                return swApp; 
            }
        }
    };

    /// <summary>
    /// With no class interface generated, COM clients reach this object only through
    /// IBenchmarkTests.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("A9AE631B-1908-4b40-B2F5-764874FEE476")]
    public class sptTests : IBenchmarkTests
    {
        private List<sptTest> tests_;

        public sptTests()
        {
            tests_ = new List<sptTest>();

            // RunTest matches these names with ordinal, case-sensitive string equality.
            tests_.Add(new sptTest("Carrier", new sptTest.TestFunc(sptTestsImplementation.Carrier)));
            tests_.Add(new sptTest("Cavity", new sptTest.TestFunc(sptTestsImplementation.Cavity)));
            tests_.Add(new sptTest("Mold", new sptTest.TestFunc(sptTestsImplementation.Mold)));
            tests_.Add(new sptTest("Punch_Holder", new sptTest.TestFunc(sptTestsImplementation.Punch_Holder)));
        }

        public void SetSW(object SW)
        {
            sptTestsImplementation.SwApp = (SolidWorks.Interop.sldworks.SldWorks)SW;
        }

        /// <summary>
        /// Returns true even when no test has this name; false only when the test delegate throws.
        /// An unknown name also leaves earlier results in place, because the reset happens only on
        /// a match.
        /// </summary>
        public bool RunTest([MarshalAs(UnmanagedType.LPWStr)] string name, [MarshalAs(UnmanagedType.LPWStr)] string filePath)
        {
            try
            {
                foreach (sptTest test in tests_)
                {
                    if (test.Name == name)
                    {
                        // Clearing first means GetResult sees only entries produced by this test
                        // run.
                        sptTestsImplementation.ResetLastResults();
                        test.Func(filePath);
                        break;
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the Time of the first entry with a matching type, or 0.0 when none exists.
        /// </summary>
        public double GetResult(TimerType type)
        {
            double time = 0.0;
            foreach (sptTestResults results in sptTestsImplementation.GetLastResults())
            {
                if (results.Type == type)
                {
                    time = results.Time;
                    break;
                }
            }
            return time;
        }
    }

    public class sptTest
    {
        /// <summary>
        /// Receives the file path passed to RunTest.
        /// </summary>
        public delegate void TestFunc(string path);

        public sptTest(string name, TestFunc func)
        {
            Name = name;
            Func = func;
        }

        public string Name
        {
            set 
            { 
                name_ = value; 
            }
            get 
            { 
                return name_; 
            }
        }

        public TestFunc Func
        {
            set
            { 
                func_ = value; 
            }
            get
            { 
                return func_; 
            }
        }

        private string name_;
        private TestFunc func_;
    };

    [Guid("82B6F87B-3911-4ebe-B604-CCD08922F229")]
    public enum TimerType
    {
        /// <summary>
        /// These explicit values keep the numbering fixed for COM callers that pass the type as an
        /// integer.
        /// </summary>
        GRAPHICS = 0,
        IO = 1,
        CPU = 2,
        CPU_RENDER = 3,
        CPU_SIMULATION = 4
    };

    [Guid("E6FBAEDE-C12E-4def-9A43-5800D9D86AC9")]
    public interface IBenchmarkTests
    {
        void SetSW(object SW);
        bool RunTest(string name, string filePath);
        double GetResult(TimerType type);
    };
}
