// Stand-in for the host application's API (P3API.P3api) and its ContainerManager, Container,
// SelectROITools and CommonTypesParms libraries: the host program is not rebuilt. The video
// selection, mouse click and zoom are fields that the host's video area (or a test) sets; caps,
// offsets, overlay marks and every cut and capture job are kept here and written to the console.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CaptureGroupManager;
using CommonTypesParms;
using ContainerManager;
using HardwareManager;

namespace CommonTypesParms
{
    public enum msgID { NOCDATA, NOCAPLOCINFO, CAPNOTINLCM, CAPLASINOTREADY, UVCut_LaserOnDialogCaption, UVShowFailed, IRshotNotat100per }
    public enum userControlClicks { CUTSETTNG, CMDMOVCON, ARROW, CutOptionsOpened, OpenCutSettingsSaveOptionsDialog, RaiseAllDisplayedSettingsChanged }
    public enum userControlTypes { MICRODISSECT, CARTRIDGE, LAB, CutControl, SettingsForm }
    public enum containerType { LCMTRY, LCMSLIDE, ESTRYSUB }
    public enum containerPosition { NONE, ES_TRY_A, ES_TRY_B, ES_TRY_C, ES_TRY_D, LCM_A, LCM_B, LCM_C, LCM_D }
    public enum materialType { membrane, glass, visiumTP }
    public enum lcmCutMode { CUTMODES_STAND }

    public struct containerLocation
    {
        public containerType type;
        public int position;
        public float x, y;
    }
}

namespace Container
{
    public class container
    {
        public containerType Type;
        public int Number;
    }
}

namespace ContainerManager
{
    public class containerManager
    {
        /// <summary>Where each cap is; cap n is caps[n - 1].</summary>
        public List<containerLocation> caps = new List<containerLocation>();

        public int GetTotalCapLocations()
        {
            return caps.Count;
        }

        public Container.container GetLCMContainer(int slideNumber)
        {
            return new Container.container { Type = containerType.LCMSLIDE, Number = slideNumber };
        }
    }
}

namespace SelectROITools
{
    public class UserControlSelectROI1 : UserControl
    {
        private P3API.P3api api;
        public IRLaserSettings spotSize;
        public float spotDiameter;
        public int spotPower, spotDuration;

        public UserControlSelectROI1(P3API.P3api api)
        {
            this.api = api;
        }

        /// <summary>Reads the current IR spot settings back from the cut and capture settings.</summary>
        public void UpdateIRSpotSettings()
        {
            CutCaptureSettings ccs = api.captureGroup.cutCaptureSettings;
            spotSize = ccs.Setting;
            spotDiameter = ccs.SpotRadius * 2;
            spotPower = ccs.IRPower;
            spotDuration = ccs.IRDuration;
            Console.WriteLine("roi: UpdateIRSpotSettings(" + spotSize + ", " + spotDiameter + ", " + spotPower + ", " + spotDuration + ")");
        }
    }
}

namespace P3API
{
    public class storedSettings
    {
        public class irLocateDefaults { public int IRBias = 30; }
        public class values { public irLocateDefaults IRLocateDefaults = new irLocateDefaults(); }
        public values Values = new values();
    }

    public class P3api
    {
        public hardwareManager hardware = new hardwareManager();
        public captureGroupManager captureGroup;
        public containerManager container = new containerManager();
        public storedSettings StoredSettings = new storedSettings();
        public UserControl userControlSelectROI1;
        public bool IRSpotSizesOptionOpen, IRLocated, dicEnabled;
        public int activeCap = 1, activeSlide = 1;
        public materialType activeSlideType = materialType.membrane;
        public lcmCutMode cutCaptureMode;
        public float brightness = 50;

        // Set by the host's video area: selection rectangle, last click and zoom.
        public Rectangle selection;
        public Point click;
        public int clickButton;
        public float zoomFactor = 1, zoomX, zoomY, videoWidth = 640, videoHeight = 480;

        public List<string> overlay = new List<string>();
        public Dictionary<hardwareMember, Point> pixelPositions = new Dictionary<hardwareMember, Point>();
        public List<string> jobs = new List<string>();

        public P3api(bool enhancedLaser, int caps)
        {
            hardware.uvEnhancedLaser = enhancedLaser;
            captureGroup = new captureGroupManager(enhancedLaser);
            captureGroup.ReadInstrumentSettingsFromXML();
            for (int i = 0; i < caps; i++)
                container.caps.Add(new containerLocation { type = containerType.LCMTRY, position = (int)containerPosition.LCM_A + i });
            userControlSelectROI1 = new SelectROITools.UserControlSelectROI1(this);
        }

        private void Say(string line)
        {
            Console.WriteLine("host: " + line);
        }

        public string GetMessage(msgID id)
        {
            switch (id)
            {
                case msgID.NOCDATA: return "No cap or slide data is available.";
                case msgID.NOCAPLOCINFO: return "The cap's location is not known.";
                case msgID.CAPNOTINLCM: return "The cap is still in the cap tray: place it on the slide first.";
                case msgID.CAPLASINOTREADY: return "The capture laser is not ready.";
                case msgID.UVCut_LaserOnDialogCaption: return "The UV laser cannot be turned on.";
                case msgID.UVShowFailed: return "The UV laser spot could not be shown.";
                default: return "The IR shot did not fire at full power.";
            }
        }

        public void NotifyParentForm(userControlClicks click, userControlTypes type, object arg, string text = null)
        {
            Say("NotifyParentForm(" + click + ", " + type + ")");
        }

        public void UpdateStatusBarLog(string text, object a = null, object b = null, object c = null)
        {
            Say("status: " + text);
        }

        public void WriteToLog(string text)
        {
            Say("log: " + text);
        }

        public void UpdateOverview()
        {
            Say("UpdateOverview()");
        }

        public bool IsDicEnabled()
        {
            return dicEnabled;
        }

        public materialType GetActiveSlidesType()
        {
            return activeSlideType;
        }

        public void SetCutCaptureMode(lcmCutMode mode, int arg)
        {
            cutCaptureMode = mode;
        }

        public void GetVideoSelectionPoints(out int x1, out int y1, out int x2, out int y2)
        {
            x1 = selection.Left;
            y1 = selection.Top;
            x2 = selection.Right;
            y2 = selection.Bottom;
        }

        public void GetNextMouseClick(ref int x, ref int y, ref int button)
        {
            x = click.X;
            y = click.Y;
            button = clickButton;
        }

        public void GetZoomFactor(out float factor, out float x, out float y, out float videoX, out float videoY)
        {
            factor = zoomFactor;
            x = zoomX;
            y = zoomY;
            videoX = videoWidth;
            videoY = videoHeight;
        }

        public void GetBrightnessRange(ref float low, ref float high, ref float current, ref bool auto, ref float step)
        {
            low = 0;
            high = 100;
            current = brightness;
            auto = false;
            step = 1;
        }

        public void SetBrightness(float value)
        {
            brightness = value;
            Say("SetBrightness(" + value + ")");
        }

        public void MoveLampDiffuser(int position, bool wait)
        {
            hardware.MoveLampDiffuserEx((diffPosition)position);
        }

        public void ChangeFocus(float delta)
        {
            hardware.SetFocusEx(hardware.focus + delta, false, false);
        }

        public void SetUVLaser(bool on, int power)
        {
            hardware.SetUVSettings(on ? power : 0);
        }

        public void SetStageOffsets(hardwareMember member, int x, int y)
        {
            pixelPositions[member] = new Point(x, y);
            Say("SetStageOffsets(" + member + ", " + x + ", " + y + ")");
        }

        public void GetPixelPosition(hardwareMember member, ref int x, ref int y)
        {
            Point p;
            if (pixelPositions.TryGetValue(member, out p))
            {
                x = p.X;
                y = p.Y;
            }
        }

        public void SaveDefaultsForIRLocate(int bias)
        {
            StoredSettings.Values.IRLocateDefaults.IRBias = bias;
            Say("SaveDefaultsForIRLocate(" + bias + ")");
        }

        public bool AutoLocateIRSpot(int bias, bool showDialog, ref string error)
        {
            if (bias <= 0)
            {
                error = "No IR spot found: the bias is 0.";
                return false;
            }
            IRLocated = true;
            SetStageOffsets(hardwareMember.IRCap, hardware.irSpotPixel.X, hardware.irSpotPixel.Y);
            return true;
        }

        private void Mark(string mark)
        {
            overlay.Add(mark);
            Say("overlay: " + mark);
        }

        public void ClearOverlay()
        {
            overlay.Clear();
        }

        public void DrawCircleOnOverlay(int x, int y, Color color, int radius)
        {
            Mark("circle " + x + ", " + y + " r " + radius);
        }

        public void DrawSpotLocationIR(int x, int y)
        {
            Mark("IR spot " + x + ", " + y);
        }

        public void DrawSpotLocationUV(int x, int y)
        {
            Mark("UV spot " + x + ", " + y);
        }

        public void UpdateOverlay()
        {
            Say("UpdateOverlay(" + string.Join("; ", overlay) + ")");
        }

        public bool GetCapSlideInfo(out int capIdx, out int slideNumber)
        {
            capIdx = activeCap;
            slideNumber = activeSlide;
            return capIdx >= 1 && capIdx <= container.caps.Count;
        }

        public bool GetCapSlideInfoMicron(out int capIdx, out int slideNumber, out float x, out float y, out int xPixel, out int yPixel)
        {
            x = hardware.stageX;
            y = hardware.stageY;
            xPixel = (int)(videoWidth / 2);
            yPixel = (int)(videoHeight / 2);
            return GetCapSlideInfo(out capIdx, out slideNumber);
        }

        public bool ActiveCapOnSlide()
        {
            int capIdx, slide;
            return GetCapSlideInfo(out capIdx, out slide) && container.caps[capIdx - 1].type == containerType.LCMSLIDE;
        }

        public bool GetCapLocationInfo(string name, int capIdx, containerType type, out containerLocation location)
        {
            location = default(containerLocation);
            if (capIdx < 1 || capIdx > container.caps.Count)
                return false;
            location = container.caps[capIdx - 1];
            return true;
        }

        public bool MoveContainer(int capIdx, int position, containerType type, float x, float y, out string error)
        {
            error = "";
            if (capIdx < 1 || capIdx > container.caps.Count || position < 1)
            {
                error = "Cap " + capIdx + " cannot be moved to " + type + " " + position + ".";
                Say("MoveContainer failed: " + error);
                return false;
            }
            container.caps[capIdx - 1] = new containerLocation { type = type, position = position, x = x, y = y };
            hardware.capInView = hardware.capWeightFound = (type == containerType.LCMSLIDE);
            return Record("move cap " + capIdx + " to " + type + " " + position + " at " + x + ", " + y, error);
        }

        /// <summary>Records a job, with its error when it failed, and says whether it succeeded.</summary>
        private bool Record(string job, string error)
        {
            jobs.Add(job + (error == "" ? "" : " failed: " + error));
            Say(jobs[jobs.Count - 1]);
            return error == "";
        }

        public bool CaptureItems(int position, bool all, float x1, float y1, float x2, float y2, bool suppressWarning, out int count, out string error)
        {
            laserStatus status;
            count = 0;
            error = hardware.CheckLaserStatus(hardwareType.CAPTURE, out status) ? "" : GetMessage(msgID.CAPLASINOTREADY);
            CutCaptureSettings ccs = captureGroup.cutCaptureSettings;
            if (error == "")
                count = 1;
            return Record("capture " + position + " at " + x1 + ", " + y1 + " - " + x2 + ", " + y2 + " power " + ccs.IRPower + " duration " + ccs.IRDuration, error);
        }

        public bool CutItems(int position, float x1, float y1, float x2, float y2, float dashedLength, float dashedSkip, int speed, int power,
                             float micronPerPixel, float zoomX, float zoomY, bool suppressWarning, out int jobId, out string error)
        {
            laserStatus status;
            jobId = jobs.Count;
            error = hardware.CheckLaserStatus(hardwareType.UVCut, out status) ? "" : GetMessage(msgID.UVCut_LaserOnDialogCaption);
            return Record("cut " + position + " at " + x1 + ", " + y1 + " - " + x2 + ", " + y2 + " dashes " + dashedLength + "/" + dashedSkip + " speed " + speed + " power " + power, error);
        }
    }
}
