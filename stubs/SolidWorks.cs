// A plain stand-in for SolidWorks and its Simulation (CosmosWorks) add-in, which are not rebuilt here:
// only the members that src/ calls. A model file is a text file naming the model's Simulation studies, one a line,
// each optionally followed by its mesh's default element size in mm (5 if none; 0 fails to mesh).
using System.Collections.Generic;
using System.IO;

namespace SolidWorks.Interop.swconst
{
    public enum swDocumentTypes_e { swDocPART = 1, swDocASSEMBLY = 2 };
    public enum swOpenDocOptions_e { swOpenDocOptions_Silent = 1 };
}

namespace SolidWorks.Interop.sldworks
{
    public class SldWorks
    {
        public List<IModelDoc2> Models = new List<IModelDoc2>();
        private List<IModelDoc2> open_ = new List<IModelDoc2>();
        private cosworks.ICwAddincallback addIn_;

        public object ActiveDoc
        {
            get
            {
                return open_.Count > 0 ? open_[open_.Count - 1] : null;
            }
        }

        /// <summary>
        /// Returns this program's own base folder, unlike SolidWorks, which returns the folder it
        /// is installed in.
        /// </summary>
        public string GetExecutablePath()
        {
            return System.AppContext.BaseDirectory;
        }

        public int LoadAddIn(string FileName)
        {
            if (FileName != GetExecutablePath() + @"\Simulation\cosworks.dll")
            {
                return 1;
            }
            addIn_ = new cosworks.ICwAddincallback(this);
            return 0;
        }

        public object GetAddInObject(string ProgId)
        {
            return ProgId == "CosmosWorks.CosmosWorks" ? addIn_ : null;
        }

        public IModelDoc2 OpenDoc6(string FileName, int Type, int Options, string Configuration, ref int Errors, ref int Warnings)
        {
            if (!File.Exists(FileName))
            {
                Errors = 2;
                return null;
            }
            IModelDoc2 model = new IModelDoc2(FileName);
            Models.Add(model);
            open_.Add(model);
            return model;
        }

        public void CloseDoc(string Name)
        {
            open_.RemoveAll(model => model.GetTitle() == Name);
        }
    };

    public class IModelDoc2
    {
        private string title_;

        public IModelDoc2(string path)
        {
            title_ = Path.GetFileName(path);
            Simulation = new cosworks.CWModelDoc(File.ReadAllLines(path));
        }

        public cosworks.CWModelDoc Simulation;

        public IModelDocExtension Extension
        {
            get
            {
                return new IModelDocExtension(Simulation.StudyManager);
            }
        }

        public string GetTitle()
        {
            return title_;
        }

        /// <summary>
        /// Always returns true without rebuilding anything, unlike SolidWorks, which rebuilds the
        /// model's features.
        /// </summary>
        public bool ForceRebuild3(bool TopOnly)
        {
            return true;
        }

        /// <summary>
        /// Empty here, unlike SolidWorks, which redraws the model in its graphics window.
        /// </summary>
        public void GraphicsRedraw2()
        {
        }
    };

    public class IModelDocExtension
    {
        private cosworks.CWStudyManager studies_;

        public IModelDocExtension(cosworks.CWStudyManager studies)
        {
            studies_ = studies;
        }

        public object GetMotionStudyManager()
        {
            return new swmotionstudy.MotionStudyManager(studies_);
        }
    };
}

namespace SolidWorks.Interop.swmotionstudy
{
    public class MotionStudyManager
    {
        private cosworks.CWStudyManager studies_;

        public MotionStudyManager(cosworks.CWStudyManager studies)
        {
            studies_ = studies;
        }

        public bool ActivateMotionStudy(string Name)
        {
            studies_.ActiveStudy = studies_.Studies.FindIndex(study => study.Name == Name);
            return studies_.ActiveStudy >= 0;
        }
    };
}

namespace SolidWorks.Interop.cosworks
{
    public enum swsMeshQuality_e { swsMeshQualityHigh = 1 };
    public enum swsLinearUnit_e { swsLinearUnitMillimeters = 0 };

    public class ICwAddincallback
    {
        private sldworks.SldWorks swApp_;

        public ICwAddincallback(sldworks.SldWorks swApp)
        {
            swApp_ = swApp;
        }

        public ICwAddincallback CosmosWorks
        {
            get
            {
                return this;
            }
        }

        public CWModelDoc ActiveDoc
        {
            get
            {
                sldworks.IModelDoc2 model = (sldworks.IModelDoc2)swApp_.ActiveDoc;
                return model != null ? model.Simulation : null;
            }
        }
    };

    public class CWModelDoc
    {
        public CWModelDoc(string[] studyLines)
        {
            StudyManager = new CWStudyManager();
            foreach (string line in studyLines)
            {
                string[] parts = line.Split(' ');
                CWStudy study = new CWStudy(parts[0]);
                if (parts.Length > 1)
                {
                    study.Mesh.ElementSize = double.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture);
                }
                StudyManager.Studies.Add(study);
            }
        }

        public CWStudyManager StudyManager;
    };

    public class CWStudyManager
    {
        public List<CWStudy> Studies = new List<CWStudy>();
        public int ActiveStudy = -1;

        public CWStudy GetStudy(int Index)
        {
            return Index >= 0 && Index < Studies.Count ? Studies[Index] : null;
        }
    };

    public class CWStudy
    {
        private bool meshed_;

        public CWStudy(string name)
        {
            Name = name;
        }

        public string Name;
        public ICWMesh Mesh = new ICWMesh();
        public ICWResults Results;

        /// <summary>
        /// Unlike Simulation, which builds a mesh, this only records whether ElementSize and
        /// Tolerance are both positive; a model line with size 0 gets tolerance 0/20 = 0 and
        /// returns 1.
        /// </summary>
        public int CreateMesh(int Units, double ElementSize, double Tolerance)
        {
            meshed_ = ElementSize > 0 && Tolerance > 0;
            return meshed_ ? 0 : 1;
        }

        public int RunAnalysis()
        {
            if (!meshed_)
            {
                return 1;
            }
            Results = new ICWResults();
            return 0;
        }
    };

    public class ICWMesh
    {
        public int Quality;
        public double ElementSize = 5.0;

        public void GetDefaultElementSizeAndTolerance(int Units, ref double ElementSize, ref double Tolerance)
        {
            ElementSize = this.ElementSize;
            Tolerance = ElementSize / 20;
        }
    };

    public class ICWResults
    {
        public string Plot;

        /// <summary>
        /// Always returns null with ErrorCode 0, unlike Simulation, which returns the minimum and
        /// maximum stress values.
        /// </summary>
        public object GetMinMaxStress(int ComponentType, int NodeOrElem, int PlotStep, object Reference, int Units, ref int ErrorCode)
        {
            ErrorCode = 0;
            return null;
        }

        public void ActivatePlot(string Name)
        {
            Plot = Name;
        }
    };
}
