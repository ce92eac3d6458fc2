/*
 * Exercises the cut panel through Host: each test builds fresh hosts, drives the panel by clicks,
 * slider values, raised mouse events and reflective calls, then checks the job strings in
 * api.jobs, the hardware log, the message box texts Host collected and control state. Message
 * boxes are answered with Host.answer, which a test sets before the click that raises the box.
 * Each host is disposed at the end of its using block, and the settings-file test relies on that
 * to read what a closed host left on disk.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CommonTypesParms;
using HardwareManager;
using Xunit;

namespace CutControl.Tests
{
    public class PanelTests
    {
        [Fact]
        public void LoadTakesSpeedRangeFromInstrumentAndSavedSettings()
        {
            using (Host h = new Host(Host.SavedSettings(42, 650), "enhanced"))
            {
                TrackBar speed = Host.Field<TrackBar>(h.panel, "trackBarSpeed");
                Assert.Equal(h.api.hardware.minStageSpeed, speed.Minimum);
                Assert.Equal(h.api.hardware.maxStageSpeed, speed.Maximum);
                Assert.Equal(42, h.api.captureGroup.cutCaptureSettings.UVCuttingSpeed);
                Assert.Equal("UV Cutting Speed: 42 µm/s", Host.Field<Label>(h.panel, "label1").Text);
                Assert.Equal(650, Host.Field<TrackBar>(h.panel, "trackBarUVPower").Value);
                Assert.Equal(650, h.api.captureGroup.cutCaptureSettings.FirmwareUVPowerScale);
                Assert.Equal(1500, h.api.hardware.uvPulseFrequency);
                Assert.True(Host.Field<Button>(h.panel, "buttonCapture1").Enabled);
            }
            // With the argument caps=0 the microdissect button starts disabled.
            using (Host h = new Host("caps=0"))
                Assert.False(Host.Field<Button>(h.panel, "buttonMicrodissect").Enabled);
        }

        [Fact]
        public void UVSettingsFileIsWrittenOnChangeOnlyAndOutOfRangeSpeedFallsBackToMidpoint()
        {
            string folder = Host.SavedSettings(500, 650);
            // The saved speed 500 does not survive loading: the slider comes up at 100.
            using (Host h = new Host(folder, "enhanced"))
                Assert.Equal(100, Host.Field<TrackBar>(h.panel, "trackBarSpeed").Value);
            string file = Path.Combine(folder, "CUTZEROCENTER.xml");
            // Read after the host is disposed, the file already holds the corrected speed 100.
            Assert.Contains("<uvCuttingSpeed>100</uvCuttingSpeed>", File.ReadAllText(file));
            // Backdating the write time lets the next steps tell whether a reopen with nothing
            // changed rewrites the file; the unchanged year afterwards shows it does not.
            File.SetLastWriteTimeUtc(file, new System.DateTime(2020, 1, 1));
            using (Host h = new Host(folder, "enhanced")) { }
            Assert.Equal(2020, File.GetLastWriteTimeUtc(file).Year);
            using (Host h = new Host(folder, "enhanced"))
            {
                // Changing the power is what makes this close write the file, and the following
                // host loads 300 back into FirmwareUVPowerScale.
                Host.Field<TrackBar>(h.panel, "trackBarUVPower").Value = 300;
            }
            Assert.Contains("<uvPower>300</uvPower>", File.ReadAllText(file));
            using (Host h = new Host(folder, "enhanced"))
                Assert.Equal(300, h.api.captureGroup.cutCaptureSettings.FirmwareUVPowerScale);
        }

        [Fact]
        public void SpeedSliderReleaseSetsStageSpeedAndSettings()
        {
            using (Host h = new Host())
            {
                TrackBar speed = Host.Field<TrackBar>(h.panel, "trackBarSpeed");
                speed.Value = 150;
                // The release is simulated by raising OnMouseUp after Value is set; the stage
                // speed and the cut settings then both read 150.
                Host.Raise(speed, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
                Assert.Equal(150, h.api.hardware.cutSpeed);
                Assert.Equal(150, h.api.captureGroup.cutCaptureSettings.UVCuttingSpeed);
            }
        }

        [Fact]
        public void PowerSliderDrivesEnhancedLaserAndIsHiddenAndFixedOtherwise()
        {
            using (Host h = new Host("enhanced"))
            {
                TrackBar power = Host.Field<TrackBar>(h.panel, "trackBarUVPower");
                Assert.True(power.Visible);
                // One slider value feeds both the settings and the hardware output; the label
                // divides it by ten, so 425 reads as 42.5 %.
                power.Value = 425;
                Assert.Equal(425, h.api.captureGroup.cutCaptureSettings.FirmwareUVPowerScale);
                Assert.Equal(425, h.api.hardware.uvOutput);
                Assert.Equal("UV Laser Current: 42.5 %", Host.Field<Label>(h.panel, "UVPowerLabel").Text);
            }
            using (Host h = new Host())
            {
                Assert.False(Host.Field<TrackBar>(h.panel, "trackBarUVPower").Visible);
                Assert.Equal(100, h.api.captureGroup.cutCaptureSettings.FirmwareUVPowerScale);
                Assert.Equal(CaptureGroupManager.CutCaptureSettings.eUVLaserType.ORIGINAL_UV, h.api.captureGroup.cutCaptureSettings.UVLaserType);
            }
        }

        [Fact]
        public void UVCutCutsEachPositionAndShiftsFocusBackForThickSections()
        {
            using (Host h = new Host("enhanced"))
            {
                h.CapOnSlide();
                h.api.hardware.Log.Clear();
                h.Click(h.panel, "buttonCutSolid1");
                Assert.Equal(4, h.Jobs("cut").Count);
                // Selection 10,20-110,100 at zoom 1 and 2 pixels a micron: 5,10-55,50.
                Assert.Equal("cut 0 at 5, 10 - 55, 50 dashes 20/5 speed 100 power 800", h.Jobs("cut")[0]);
                // The focus goes to 995 and back to 1000, with no other SetFocusEx call logged
                // during the four cuts.
                Assert.Equal(new[] { "SetFocusEx(995)", "SetFocusEx(1000)" }, h.api.hardware.Log.Where(l => l.StartsWith("SetFocusEx")));
            }
        }

        [Fact]
        public void UVCutAsksOnZeroPowerAndDicAndStopsAtFirstError()
        {
            using (Host h = new Host("enhanced", "dic"))
            {
                h.CapOnSlide();
                Host.Field<TrackBar>(h.panel, "trackBarUVPower").Value = 0;
                // The zero-power question is answered No, so the run ends with that single box.
                h.answer = DialogResult.No;
                h.Click(h.panel, "buttonCutSolid1");
                Assert.Equal(new[] { "The UV Power Setting is 0, do you want to proceed?" }, h.boxes);
                h.answer = DialogResult.Yes;
                // Answered Yes, the run goes on to a box about the DIC prism, and still no cut job
                // is recorded.
                h.Click(h.panel, "buttonCutSolid1");
                Assert.Contains("DIC prism", h.boxes.Last());
                Assert.Empty(h.Jobs("cut"));
                h.answer = DialogResult.OK;
                Host.Field<TrackBar>(h.panel, "trackBarUVPower").Value = 500;
                h.api.hardware.uvCutInstalled = false;
                // With the UV cut not installed, one cut job is recorded instead of the four seen
                // in the solid-cut test, and the box gives the laser error: the run stops at the
                // first failing position.
                h.Click(h.panel, "buttonCutSolid1");
                Assert.Single(h.Jobs("cut"));
                Assert.Equal("The UV laser cannot be turned on.", h.boxes.Last());
            }
        }

        [Fact]
        public void CaptureGoesOnThroughErrorsShowingEachDistinctErrorOnce()
        {
            using (Host h = new Host())
            {
                // Without a cap on the slide all four capture jobs fail with the same error, yet
                // only one box appears.
                h.Click(h.panel, "buttonCapture1");
                Assert.Equal(4, h.Jobs("capture").Count(j => j.EndsWith("failed: The capture laser is not ready.")));
                Assert.Equal(new[] { "The capture laser is not ready." }, h.boxes);
                h.CapOnSlide();
                h.Click(h.panel, "buttonCapture1");
                // Once the cap is on the slide, the fifth capture job, index 4, succeeds over the
                // same 5, 10 - 55, 50 area as the cut.
                Assert.Equal("capture 0 at 5, 10 - 55, 50 power 55 duration 10", h.Jobs("capture")[4]);
            }
        }

        [Fact]
        public void WithNoCapCaptureDoesNothingWhileCutRunsSolid()
        {
            using (Host h = new Host("caps=0", "key"))
            {
                h.panel.CheckLaserBypassState(default(laserStatus));
                h.Click(h.panel, "buttonSoftBypass");
                // Both item runs report true even though no capture job is queued, and every cut
                // job that is recorded is solid, with dashes 0/0.
                Assert.True(h.panel.CaptureItems(false));
                Assert.True(h.panel.CutItems(false));
                Assert.Empty(h.Jobs("capture"));
                Assert.All(h.Jobs("cut"), j => Assert.Contains("dashes 0/0", j));
            }
        }

        [Fact]
        public void MicrodissectPlacesCapThenRunsBothStepsInLcmFirstOrder()
        {
            using (Host h = new Host())
            {
                // The cap is not on the slide yet, so the first job moves cap 1 there; Distinct
                // keeps first-appearance order, so the expected pair also fixes that capture comes
                // first and nothing else runs.
                h.Click(h.panel, "buttonMicrodissect");
                Assert.StartsWith("move cap 1 to LCMSLIDE 1", h.api.jobs[0]);
                Assert.Equal(new[] { "capture", "cut" }, h.api.jobs.Skip(1).Select(j => j.Split(' ')[0]).Distinct());
                h.api.jobs.Clear();
                h.panel.LcmFirst = false;
                // This run records no move job, and with LcmFirst false the cut jobs come before
                // the captures.
                h.Click(h.panel, "buttonMicrodissect");
                Assert.Equal(new[] { "cut", "capture" }, h.api.jobs.Select(j => j.Split(' ')[0]).Distinct());
                h.api.jobs.Clear();
                h.api.activeCap = 9;
                h.Click(h.panel, "buttonMicrodissect");
                Assert.Empty(h.api.jobs);
            }
        }

        [Fact]
        public void MicrodissectSecondStepRunsOnlyWhenFirstSucceeded()
        {
            using (Host h = new Host("nouv"))
            {
                h.CapOnSlide();
                h.panel.LcmFirst = false;
                // With nouv and the cut first, only one job follows the first entry and no capture
                // runs.
                h.Click(h.panel, "buttonMicrodissect");
                Assert.Single(h.api.jobs.Skip(1));
                Assert.Empty(h.Jobs("capture"));
                h.api.hardware.capWeightFound = false;
                h.panel.LcmFirst = true;
                // Jobs are not cleared, so the single cut job is still the one from the earlier
                // run: with capWeightFound false the capture-first run adds no cut.
                h.Click(h.panel, "buttonMicrodissect");
                Assert.Single(h.Jobs("cut"));
            }
        }

        [Fact]
        public void PlaceCapMovesActiveCapToSlideAtLiveImageOrFails()
        {
            using (Host h = new Host())
            {
                h.Click(h.panel, "buttonMeasurePlaceCap");
                // Placement records one move to 5000, 3000, not the 100, 200 that CapOnSlide uses.
                Assert.Equal(new[] { "move cap 1 to LCMSLIDE 1 at 5000, 3000" }, h.api.jobs);
                Assert.True(h.api.ActiveCapOnSlide());
                h.api.activeCap = 3;
                // For cap 3 PlaceCap returns false and shows the no-data message.
                Assert.False(h.panel.PlaceCap());
                Assert.Equal("No cap or slide data is available.", h.boxes.Single());
            }
        }

        [Fact]
        public void CapToQCMovesEachCapToItsTrayPositionAndRefusesCapsInTray()
        {
            using (Host h = new Host("caps=5"))
            {
                for (int cap = 1; cap <= 5; cap++)
                {
                    h.api.activeCap = cap;
                    h.CapOnSlide();
                    h.Click(h.panel, "buttonCapToQC");
                }
                // The first four caps land in ESTRYSUB positions 1 to 4 in turn; the fifth stays
                // on the slide and its box names position 0.
                Assert.Equal(new[] { 1, 2, 3, 4 }, h.api.container.caps.Take(4).Select(c => c.position));
                Assert.All(h.api.container.caps.Take(4), c => Assert.Equal(containerType.ESTRYSUB, c.type));
                Assert.Equal(containerType.LCMSLIDE, h.api.container.caps[4].type);
                Assert.Equal("Cap 5 cannot be moved to ESTRYSUB 0.", h.boxes.Single());
                h.boxes.Clear();
                h.api.activeCap = 1;
                // Putting cap 1 back in the LCM tray makes QC refuse it with the CAPNOTINLCM
                // message.
                h.api.container.caps[0] = new containerLocation { type = containerType.LCMTRY, position = (int)containerPosition.LCM_A };
                h.Click(h.panel, "buttonCapToQC");
                Assert.Equal(h.api.GetMessage(msgID.CAPNOTINLCM), h.boxes.Single());
            }
        }

        [Fact]
        public void IRTestSpotNeedsReadyLaserAndPulsesWithDiffuserIn()
        {
            using (Host h = new Host())
            {
                h.Click(h.panel, "buttonPulseIR1");
                // Without a cap on the slide the spot is refused with the not-ready box and no
                // pulse is fired.
                Assert.Equal("The capture laser is not ready.", h.boxes.Single());
                Assert.DoesNotContain(h.api.hardware.Log, l => l.StartsWith("PulseIRLaser"));
                h.CapOnSlide();
                h.api.captureGroup.cutCaptureSettings.Setting = CaptureGroupManager.IRLaserSettings.Medium;
                h.Click(h.panel, "buttonPulseIR1");
                // With the Medium setting, the last three log entries are the pulse bracketed by
                // the diffuser moving in and back out.
                Assert.Equal(new[] { "MoveLampDiffuserEx(LAMPDIFFUSERIN)", "PulseIRLaser(70, 20)", "MoveLampDiffuserEx(LAMPDIFFUSEROUT)" },
                             h.api.hardware.Log.Skip(h.api.hardware.Log.Count - 3));
            }
        }

        [Fact]
        public void BypassButtonNeedsTheKey()
        {
            using (Host h = new Host())
            {
                h.Click(h.panel, "buttonSoftBypass");
                Assert.Equal("Lasers cannot be enabled because the hardware bypass key is absent.", h.boxes.Single());
                Assert.False(h.api.hardware.swInterlockBypass);
                h.api.hardware.bypassKeyPresent = true;
                h.Click(h.panel, "buttonSoftBypass");
                Assert.True(h.api.hardware.swInterlockBypass);
                Assert.Equal(Color.Yellow, Host.Field<Button>(h.panel, "buttonSoftBypass").BackColor);
                Assert.Equal("Laser ready to fire. Cap overridden and not detected in beam path.", h.Tip("buttonSoftBypass"));
                h.Click(h.panel, "buttonSoftBypass");
                Assert.False(h.api.hardware.swInterlockBypass);
            }
        }

        [Fact]
        public void LaserBypassStateTable()
        {
            Color[] colours = { Color.Red, Color.Red, Color.Yellow, Color.Green, Color.Orange, Color.Orange, Color.Yellow, Color.Green,
                                Color.Red, Color.Red, Color.Yellow, Color.Green, Color.Yellow, Color.LightGreen, Color.Yellow, Color.Green };
            using (Host h = new Host("key"))
            {
                for (int state = 0; state < 16; state++)
                {
                    h.boxes.Clear();
                    h.api.hardware.Log.Clear();
                    // uvOutput and swInterlockBypass are reset before each state, so the asserts
                    // see only what that one call changed.
                    h.api.hardware.uvOutput = 5;
                    h.api.hardware.swInterlockBypass = true;
                    // Bit 1 is laserOn, 2 capweightFound, 4 bypassInterlock and 8
                    // swInterlockBypass, which is also passed as the second argument. Example,
                    // state 9 (8 + 1): Red, one box, uvOutput zeroed, no StageStopOperation
                    // because state is 8 or more, and swInterlockBypass and _BypassCapWeight both
                    // false since state is below 12.
                    laserStatus s = new laserStatus { bypassInterlock = (state & 4) != 0, capweightFound = (state & 2) != 0, laserOn = (state & 1) != 0, swInterlockBypass = (state & 8) != 0 };
                    // Call finds the non-public three-argument overload, unlike the public
                    // one-argument call in the no-cap test.
                    Host.Call(h.panel, "CheckLaserBypassState", s, (state & 8) != 0, true);
                    Assert.Equal(colours[state], Host.Field<Button>(h.panel, "buttonSoftBypass").BackColor);
                    Assert.Equal(new[] { 1, 5, 8, 9, 10, 11 }.Contains(state), h.boxes.Count == 1);
                    Assert.Equal(state == 1 || state == 5 || state == 9, h.api.hardware.uvOutput == 0);
                    // Below 8, the stage is stopped exactly when no cap weight is found: states 0,
                    // 1, 4 and 5.
                    Assert.Equal(state < 8 && (state & 2) == 0, h.api.hardware.Log.Contains("StageStopOperation()"));
                    Assert.Equal(state < 8 || state >= 12, h.api.hardware.swInterlockBypass);
                    Assert.Equal(state >= 12, Host.Field<bool>(h.panel, "_BypassCapWeight"));
                }
            }
        }

        [Fact]
        public void OptionsOpenOneAtATimeFromButtonRightClickAndContextMenu()
        {
            using (Host h = new Host())
            {
                CreateSpotSizesForm first = h.Options();
                // Asking again while the dialog is open does not add a second one.
                h.panel.DisplayOptions();
                Assert.Single(Application.OpenForms.OfType<CreateSpotSizesForm>());
                first.Close();
                // A right mouse press on panel1 also opens the dialog, as a new instance.
                Host.Raise(Host.Field<Panel>(h.panel, "panel1"), "OnMouseDown", new MouseEventArgs(MouseButtons.Right, 1, 2, 2, 0));
                CreateSpotSizesForm second = Application.OpenForms.OfType<CreateSpotSizesForm>().Single();
                Assert.NotSame(first, second);
                second.Close();
                // The first context menu item opens it a third way; the dialog has five tabs.
                h.panel.ContextMenu.MenuItems[0].PerformClick();
                Assert.Single(Application.OpenForms.OfType<CreateSpotSizesForm>());
                Assert.Equal(5, Host.Field<TabControl>(Application.OpenForms.OfType<CreateSpotSizesForm>().Single(), "tabControl1").TabCount);
            }
        }

        [Fact]
        public void HostCallsUpdateTooltipsAndControl()
        {
            using (Host h = new Host())
            {
                // Before the cap is in view and on the slide, the tooltip lists the placing step;
                // afterwards that step is dropped and LcmFirst false reverses the order.
                Assert.Equal("Place cap, IR Capture, then UV Cut", h.Tip("buttonMicrodissect"));
                h.panel.SetCurrentCapInView(true);
                h.panel.SetCurrentCapOnSlide(true);
                h.panel.LcmFirst = false;
                Assert.Equal("UV Cut, then IR Capture", h.Tip("buttonMicrodissect"));
                h.api.captureGroup.cutCaptureSettings.UVCuttingSpeed = 900;
                h.api.captureGroup.cutCaptureSettings.FirmwareUVPowerScale = 60;
                // UpdateControl pushes the settings back to the controls: speed 900 comes back as
                // slider value 200, and power 60 reaches uvOutput without the enhanced argument.
                h.panel.UpdateControl();
                Assert.Equal(200, Host.Field<TrackBar>(h.panel, "trackBarSpeed").Value);
                Assert.Equal(60, h.api.hardware.uvOutput);
            }
        }

        [Fact]
        public void MirroredAndBackRestoresEveryControlsPlace()
        {
            using (Host h = new Host())
            {
                Control.ControlCollection controls = Host.Field<GroupBox>(h.panel, "groupBox1").Controls;
                int[] before = controls.Cast<Control>().Select(c => c.Left).ToArray();
                h.panel.Mirrored = true;
                // Mirroring reflects each control across a 224-pixel width: a control 50 wide at
                // left 10 moves to 224 - 50 - 10 = 164.
                Assert.Equal(controls.Cast<Control>().Select(c => 224 - c.Width - before[controls.IndexOf(c)]), controls.Cast<Control>().Select(c => c.Left));
                h.panel.Mirrored = false;
                Assert.Equal(before, controls.Cast<Control>().Select(c => c.Left));
            }
        }
    }
}
