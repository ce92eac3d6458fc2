using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using FileManager;
using Xunit;

namespace CutControl.Tests
{
    public class PanelTests
    {
        private static string SavedSettings(int speed, float power)
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            using (StreamWriter w = new StreamWriter(Path.Combine(folder, "CUTZEROCENTER.xml")))
                new XmlSerializer(typeof(laserSerializer)).Serialize(w, new laserSerializer { uvCuttingSpeed = speed, uvPower = power, uvPulseFrequency = 1500 });
            return folder;
        }

        [Fact]
        public void LoadTakesSpeedRangeFromInstrumentAndSavedSettings()
        {
            using (Host h = new Host(SavedSettings(42, 650), "enhanced"))
            {
                TrackBar speed = Host.Field<TrackBar>(h.panel, "trackBarSpeed");
                Assert.Equal(h.api.hardware.minStageSpeed, speed.Minimum);
                Assert.Equal(h.api.hardware.maxStageSpeed, speed.Maximum);
                Assert.Equal(42, speed.Value);
                Assert.Equal(650, Host.Field<TrackBar>(h.panel, "trackBarUVPower").Value);
                Assert.Equal(650, h.api.captureGroup.cutCaptureSettings.FirmwareUVPowerScale);
                Assert.Equal(1500, h.api.hardware.uvPulseFrequency);
            }
        }
    }
}
