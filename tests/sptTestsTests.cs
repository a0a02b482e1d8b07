/*
 * Runs sptTests against the stub SldWorks with model text files written to the temp folder. The
 * tests check the timers it reports and what it leaves on each Simulation study.
 */
using System.IO;
using Xunit;

namespace sldBenchmarkTests
{
    public class sptTestsTests
    {
        private static string WriteModel(string name)
        {
            // All three studies have no size, so each gets the default element size of 5 mm and
            // can mesh.
            string path = Path.Combine(Path.GetTempPath(), name + ".SLDPRT");
            File.WriteAllLines(path, new string[] { "Study1", "Study3", "Study9" });
            return path;
        }

        [Theory]
        [InlineData("Carrier")]
        [InlineData("Cavity")]
        [InlineData("Mold")]
        [InlineData("Punch_Holder")]
        public void RunTestTimesModelAndRunsItsStudies(string name)
        {
            SolidWorks.Interop.sldworks.SldWorks sw = new SolidWorks.Interop.sldworks.SldWorks();
            sptTests tests = new sptTests();
            tests.SetSW(sw);

            Assert.True(tests.RunTest(name, WriteModel(name)));
            Assert.True(tests.GetResult(TimerType.IO) > 0);
            Assert.True(tests.GetResult(TimerType.CPU_SIMULATION) > 0);
            // Expected to stay 0, because RunModel never times CPU_RENDER.
            Assert.Equal(0.0, tests.GetResult(TimerType.CPU_RENDER));
            Assert.NotNull(sw.GetAddInObject("CosmosWorks.CosmosWorks"));

            SolidWorks.Interop.cosworks.CWStudyManager studies = sw.Models[0].Simulation.StudyManager;
            foreach (int index in new int[] { 0, 1 })
            {
                Assert.Equal((int)SolidWorks.Interop.cosworks.swsMeshQuality_e.swsMeshQualityHigh, studies.GetStudy(index).Mesh.Quality);
                Assert.Equal("Stress1", studies.GetStudy(index).Results.Plot);
            }
            // Study9 at index 2 is expected to be skipped: its quality stays 0 and no analysis
            // runs on it.
            Assert.Equal(0, studies.GetStudy(2).Mesh.Quality);
            Assert.Null(studies.GetStudy(2).Results);
        }

        [Fact]
        public void RunTestFailsOnMissingOrUnmeshableModelAndIgnoresUnknownName()
        {
            sptTests tests = new sptTests();
            SolidWorks.Interop.sldworks.SldWorks sw = new SolidWorks.Interop.sldworks.SldWorks();
            tests.SetSW(sw);

            // A missing file makes OpenDoc6 return null and add nothing to Models, so sw.Models[0]
            // below is the unmeshable model.
            Assert.False(tests.RunTest("Mold", Path.Combine(Path.GetTempPath(), "missing.SLDPRT")));
            string unmeshable = Path.Combine(Path.GetTempPath(), "Unmeshable.SLDPRT");
            // Element size 0 gives tolerance 0, so CreateMesh returns 1 and RunAnalysis never
            // creates Results.
            File.WriteAllText(unmeshable, "Study1 0");
            Assert.False(tests.RunTest("Punch_Holder", unmeshable));
            Assert.Null(sw.Models[0].Simulation.StudyManager.GetStudy(0).Results);
            Assert.True(tests.RunTest("Cavity", WriteModel("Cavity")));
            double io = tests.GetResult(TimerType.IO);
            // An unknown name is expected to report success while recording no timers, so the IO
            // result from the Cavity run stays unchanged.
            Assert.True(tests.RunTest("Unknown", WriteModel("Cavity")));
            Assert.Equal(io, tests.GetResult(TimerType.IO));
        }
    };
}
