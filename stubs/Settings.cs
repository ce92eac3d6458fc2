// Stand-in for the host application's CaptureGroupManager and FileManager libraries: a small
// working replacement for the cut and capture settings, the instrument settings file and the
// settings folder, holding only what the panel and the options dialog use.
using System;
using System.IO;
using System.Xml;

namespace CaptureGroupManager
{
    public enum IRLaserSettings { Small, Medium, Large }

    public class CutCaptureSettings
    {
        public enum eUVLaserType { ORIGINAL_UV, ENHANCED_UV }

        // One record a size: radius, IR spot radius, power, duration and bias.
        private float[] spotRadius = new float[3], irSpotRadius = new float[3];
        private int[] irPower = new int[3], irDuration = new int[3], irBias = new int[3];

        public IRLaserSettings Setting { get; set; }
        public float SpotRadius { get { return spotRadius[(int)Setting]; } set { spotRadius[(int)Setting] = value; } }
        public float IRSpotRadius { get { return irSpotRadius[(int)Setting]; } set { irSpotRadius[(int)Setting] = value; } }
        public int IRPower { get { return irPower[(int)Setting]; } set { irPower[(int)Setting] = value; } }
        public int IRDuration { get { return irDuration[(int)Setting]; } set { irDuration[(int)Setting] = value; } }
        public int IRBias { get { return irBias[(int)Setting]; } set { irBias[(int)Setting] = value; } }

        public int UVCuttingSpeed { get; set; } = 100;
        public int uvPulseFrequency { get; set; } = 1000;
        public int FirmwareUVPowerScale { get; set; } = 800;
        public int MinCutSpeed { get; set; }
        public int MaxCutSpeed { get; set; }
        public float DashedCutLength { get; set; } = 20;
        public float DashedSkipLength { get; set; } = 5;
        public eUVLaserType UVLaserType { get; set; }
    }

    public class EnhCutCaptureSettings : CutCaptureSettings
    {
        public float UVSectionThickness { get; set; } = 50;
    }

    public class captureGroupManager
    {
        public CutCaptureSettings cutCaptureSettings;

        public captureGroupManager(bool enhancedLaser)
        {
            cutCaptureSettings = enhancedLaser ? new EnhCutCaptureSettings() : new CutCaptureSettings();
        }

        public CutCaptureSettings GetActiveCaptureGroup()
        {
            return cutCaptureSettings;
        }

        /// <summary>Reads the three spot sizes' defaults from InstrumentSettings.xml beside this assembly.</summary>
        public void ReadInstrumentSettingsFromXML()
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(Path.Combine(Path.GetDirectoryName(new Uri(typeof(captureGroupManager).Assembly.CodeBase).LocalPath), "InstrumentSettings.xml"));
            IRLaserSettings selected = cutCaptureSettings.Setting;
            foreach (XmlElement spot in doc.SelectNodes("/InstrumentSettings/IRSpot"))
            {
                cutCaptureSettings.Setting = (IRLaserSettings)Enum.Parse(typeof(IRLaserSettings), spot.GetAttribute("Size"));
                cutCaptureSettings.SpotRadius = cutCaptureSettings.IRSpotRadius = float.Parse(spot.GetAttribute("Diameter")) / 2f;
                cutCaptureSettings.IRPower = int.Parse(spot.GetAttribute("Power"));
                cutCaptureSettings.IRDuration = int.Parse(spot.GetAttribute("Duration"));
                cutCaptureSettings.IRBias = int.Parse(spot.GetAttribute("Bias"));
            }
            cutCaptureSettings.Setting = selected;
        }
    }
}

namespace FileManager
{
    public enum XMLFile { CUTZEROCENTER }

    public class fileManager
    {
        /// <summary>The folder of the host's settings files; the host may set it.</summary>
        public string SettingsFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CutControlStandIn");

        public string GetXMLFilename(XMLFile file, bool defaults)
        {
            Directory.CreateDirectory(SettingsFolder);
            return Path.Combine(SettingsFolder, file + ".xml");
        }
    }

    public class laserSerializer
    {
        public int uvCuttingSpeed;
        public float uvPower;
        public int uvPulseFrequency;
    }
}
