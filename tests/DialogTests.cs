using System.Linq;
using System.Windows.Forms;
using CaptureGroupManager;
using HardwareManager;
using SelectROITools;
using Xunit;

namespace CutControl.Tests
{
    public class DialogTests
    {
        [Fact]
        public void MicrodissectTabOrderGoesBackOnOkOnly()
        {
            using (Host h = new Host())
            {
                CreateSpotSizesForm d = h.Options();
                Host.Field<RadioButton>(d, "radioUV").Checked = true;
                // Cancel must not apply the radioUV choice, and neither must Escape below; only OK
                // may.
                h.Click(d, "buttonCancel");
                Assert.True(h.panel.LcmFirst);
                d = h.Options();
                Host.Field<RadioButton>(d, "radioUV").Checked = true;
                Button ok = Host.Field<Button>(d, "buttonOK");
                // 0x100 is the Windows WM_KEYDOWN message, so the OK button receives an Escape key
                // press instead of a click.
                Host.Call(ok, "ProcessKeyMessage", Message.Create(ok.Handle, 0x100, (System.IntPtr)Keys.Escape, System.IntPtr.Zero));
                Assert.True(d.IsDisposed);
                Assert.True(h.panel.LcmFirst);
                d = h.Options();
                Host.Field<RadioButton>(d, "radioUV").Checked = true;
                h.Click(d, "buttonOK");
                Assert.False(h.panel.LcmFirst);
                Assert.Equal("Place cap, UV Cut, then IR Capture", h.Tip("buttonMicrodissect"));
            }
        }

        [Fact]
        public void SpotSizesShowSettingsAndOkSavesThemToSettingsLaserAndRoi()
        {
            using (Host h = new Host())
            {
                CutCaptureSettings ccs = h.api.captureGroup.cutCaptureSettings;
                // Medium is loaded before opening so that the test can show edits to Large leave
                // the loaded size alone.
                ccs.Setting = IRLaserSettings.Medium;
                CreateSpotSizesForm d = h.Options();
                h.Tab(d, "tabPageSpotSizes");
                Assert.Equal(new[] { "10", "70", "35" }, new[] { "textBoxDiamS", "textBoxPowerM", "textBoxDurationL" }.Select(t => Host.Field<TextBox>(d, t).Text));
                Host.Field<RadioButton>(d, "radioButtonL").Checked = true;
                Host.Field<TextBox>(d, "textBoxDiamL").Text = "40";
                // "2O" ends in the letter O, not a zero, so it is not a number; the Medium
                // diameter stays 20 below.
                Host.Field<TextBox>(d, "textBoxDiamM").Text = "2O";
                // With Large selected, slider position 300 gives Large a power of 75 and a
                // duration of 29.
                Host.Field<TrackBar>(d, "trackBarSpotSize").Value = 300;
                Assert.Equal("75", Host.Field<TextBox>(d, "textBoxPowerL").Text);
                Assert.Equal("29", Host.Field<TextBox>(d, "textBoxDurationL").Text);
                h.Click(d, "buttonOK");
                // Switches to Large only to read its record: SpotRadius 20 is half the typed
                // diameter of 40.
                ccs.Setting = IRLaserSettings.Large;
                Assert.Equal(new object[] { 20f, 75, 29 }, new object[] { ccs.SpotRadius, ccs.IRPower, ccs.IRDuration });
                // Row 2 of irSpotParameters is Large.
                Assert.Equal(new[] { 75, 29 }, new[] { h.api.hardware.irSpotParameters[2, 0], h.api.hardware.irSpotParameters[2, 1] });
                UserControlSelectROI1 roi = (UserControlSelectROI1)h.api.userControlSelectROI1;
                // The ROI control still reports Medium, with diameter 20 and power 70, so it was
                // refreshed while the loaded size was Medium.
                Assert.Equal(IRLaserSettings.Medium, roi.spotSize);
                Assert.Equal(new object[] { 20f, 70 }, new object[] { roi.spotDiameter, roi.spotPower });
            }
        }

        [Fact]
        public void SpotSliderMapsThroughLaserLimitsBothWays()
        {
            using (Host h = new Host())
            {
                CreateSpotSizesForm d = h.Options();
                TrackBar bar = Host.Field<TrackBar>(d, "trackBarSpotSize");
                // The top of the slider reaches IRLaser.MaxPower 90 and MaxDuration 45.
                bar.Value = 1000;
                Assert.Equal(new[] { "90", "45" }, new[] { "textBoxPowerS", "textBoxDurationS" }.Select(t => Host.Field<TextBox>(d, t).Text));
                Assert.Equal(294, Host.Call(d, "CalcTrackBarFromValues", 75, 29));
                // Values at or below the bottom of the range map to 0, and values beyond the
                // limits map to 1000.
                Assert.Equal(0, Host.Call(d, "CalcTrackBarFromValues", 40, 2));
                Assert.Equal(1000, Host.Call(d, "CalcTrackBarFromValues", 200, 200));
                Host.Field<TextBox>(d, "textBoxPowerM").Text = "500";
                Host.Field<RadioButton>(d, "radioButtonM").Checked = true;
                // A typed power of 500 is clamped to MaxPower 90 once its size is selected.
                Assert.Equal("90", Host.Field<TextBox>(d, "textBoxPowerM").Text);
            }
        }

        [Fact]
        public void SpotSizesDefaultReloadsInstrumentValuesAndSaveKeepsLoadedSize()
        {
            using (Host h = new Host())
            {
                CutCaptureSettings ccs = h.api.captureGroup.cutCaptureSettings;
                ccs.Setting = IRLaserSettings.Large;
                // A power no instrument default uses, which proves the dialog shows the current
                // settings.
                ccs.IRPower = 12;
                CreateSpotSizesForm d = h.Options();
                h.Tab(d, "tabPageSpotSizes");
                Assert.Equal("12", Host.Field<TextBox>(d, "textBoxPowerL").Text);
                Host.Field<RadioButton>(d, "radioButtonS").Checked = true;
                h.Click(d, "buttonDefault");
                // Default restores Large's instrument power of 85 even though Small is selected.
                Assert.Equal("85", Host.Field<TextBox>(d, "textBoxPowerL").Text);
                h.Click(d, "buttonOK");
                // OK keeps the size that was loaded, not the radio button last chosen.
                Assert.Equal(IRLaserSettings.Large, ccs.Setting);
                Assert.Equal(85, ccs.IRPower);
            }
        }

        [Fact]
        public void TestIRShotFiresSelectedSizeInSerpentineAndMarksLocatedSpot()
        {
            using (Host h = new Host())
            {
                h.CapOnSlide();
                // The IR offset set here is where the test-shot circle is drawn.
                h.api.SetStageOffsets(hardwareMember.IRCap, 300, 200);
                CreateSpotSizesForm d = h.Options();
                h.Tab(d, "tabPageSpotSizes");
                Host.Field<RadioButton>(d, "radioButtonM").Checked = true;
                Host.Field<CheckBox>(d, "checkBoxAutoMove").Checked = true;
                h.api.hardware.Log.Clear();
                for (int shot = 0; shot < 8; shot++)
                    h.Click(d, "buttonIRShot");
                // 70 and 20 are Medium's power and duration.
                Assert.Equal(8, h.api.hardware.Log.Count(l => l == "PulseIRLaser(70, 20)"));
                string[] moves = h.api.hardware.Log.Where(l => l.StartsWith("MoveStageRel")).Select(l => l.Substring(0, l.IndexOf(')') + 1)).ToArray();
                // Eight shots with auto-move give eight stage steps of 20, Medium's diameter: six
                // to the right, one down, then one back to the left.
                Assert.Equal(Enumerable.Repeat("MoveStageRel(20, 0)", 6).Concat(new[] { "MoveStageRel(0, 20)", "MoveStageRel(-20, 0)" }), moves);
                // After eight shots the overlay holds a single circle, of radius 10, Medium's
                // radius.
                Assert.Equal(new[] { "circle 300, 200 r 10" }, h.api.overlay);
                // With no cap weight and no software bypass plus key, CheckLaserStatus fails,
                // PulseIRLaser refuses, and GetMessage falls to its default text.
                h.api.hardware.capWeightFound = false;
                h.Click(d, "buttonIRShot");
                Assert.Equal("The IR shot did not fire at full power.", h.boxes.Single());
            }
        }

        [Fact]
        public void OnlyOneOpenDialogOwnsSpotSizesTab()
        {
            using (Host h = new Host())
            {
                CreateSpotSizesForm first = h.Options();
                // Cleared so that a second dialog can be opened while the first is still open.
                h.panel.OptionsOpened = false;
                CreateSpotSizesForm second = h.Options();
                // The second dialog has one tab fewer than the five that a lone dialog gets below.
                Assert.Equal(4, Host.Field<TabControl>(second, "tabControl1").TabCount);
                h.Click(second, "buttonOK");
                // Closing the second dialog leaves the flag set; only closing the first clears it.
                Assert.True(h.api.IRSpotSizesOptionOpen);
                first.Close();
                Assert.False(h.api.IRSpotSizesOptionOpen);
                Assert.Equal(5, Host.Field<TabControl>(h.Options(), "tabControl1").TabCount);
            }
        }

        [Fact]
        public void UVLocateStoresClickedOffsetAndSwitchesLaser()
        {
            using (Host h = new Host())
            {
                h.CapOnSlide();
                CreateSpotSizesForm d = h.Options();
                h.Tab(d, "tabPageUVLocate");
                h.Click(d, "buttonLocateUV");
                Assert.Contains("ShowUVLaser(True)", h.api.hardware.Log);
                // Locating shows the UV laser and leaves it off afterwards.
                Assert.False(h.api.hardware.uvOn);
                h.api.click = new System.Drawing.Point(210, 120);
                h.Click(d, "buttonOKUV");
                Assert.Equal(new System.Drawing.Point(210, 120), h.api.pixelPositions[hardwareMember.UVCut]);
                CheckBox on = Host.Field<CheckBox>(d, "checkBoxUVPower");
                on.Checked = true;
                Assert.True(h.api.hardware.uvOn);
                Assert.Equal(100, h.api.hardware.uvOutput);
                on.Checked = false;
                Assert.False(h.api.hardware.uvOn);
                Assert.Equal(1000, h.api.hardware.focus);
                // Holding the button turns the laser on and calls FocusParZUV(1): 1000 + 12 =
                // 1012. Releasing it steps back by 12 to 1000.
                Host.Raise(Host.Field<Button>(d, "buttonUVLaser"), "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0));
                Assert.True(h.api.hardware.uvOn);
                Assert.Equal(1012, h.api.hardware.focus);
                Host.Raise(Host.Field<Button>(d, "buttonUVLaser"), "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0));
                Assert.False(h.api.hardware.uvOn);
                Assert.Equal(1000, h.api.hardware.focus);
            }
        }

        [Fact]
        public void UVLocateUsesEnhancedSequenceAndWarnsWithoutUVLaser()
        {
            using (Host h = new Host("enhanced"))
            {
                h.CapOnSlide();
                CreateSpotSizesForm d = h.Options();
                h.Tab(d, "tabPageUVLocate");
                h.Click(d, "buttonLocateUV");
                // The enhanced laser uses EnhancedLaserLocateCut and TurnOnEhancedLaser instead of
                // ShowUVLaser.
                Assert.Contains("EnhancedLaserLocateCut()", h.api.hardware.Log);
                Host.Field<CheckBox>(d, "checkBoxUVPower").Checked = true;
                Assert.Contains("TurnOnEhancedLaser()", h.api.hardware.Log);
                d.Close();
                Assert.False(h.api.hardware.uvOn);
                // With no cap weight, CheckLaserStatus fails, so turning the UV laser on must fail
                // too.
                h.api.hardware.capWeightFound = false;
                d = h.Options();
                h.Tab(d, "tabPageUVLocate");
                Host.Field<CheckBox>(d, "checkBoxUVPower").Checked = true;
                // The check box springs back unchecked, and the message is the
                // UVCut_LaserOnDialogCaption text.
                Assert.False(Host.Field<CheckBox>(d, "checkBoxUVPower").Checked);
                Assert.Equal("The UV laser cannot be turned on.", h.boxes.Single());
            }
            using (Host h = new Host("nouv"))
            {
                CreateSpotSizesForm d = h.Options();
                h.Tab(d, "tabPageUVLocate");
                // Without a UV laser, the tab warns as soon as it opens, and the later locate and
                // power actions send no hardware commands.
                Assert.StartsWith("The UV laser is not installed", h.boxes.Single());
                h.api.hardware.Log.Clear();
                h.Click(d, "buttonLocateUV");
                Host.Field<CheckBox>(d, "checkBoxUVPower").Checked = true;
                Assert.Empty(h.api.hardware.Log);
            }
        }

        [Fact]
        public void IRLocateDrivesLampDiffuserAndBiasAndStoresOffsets()
        {
            using (Host h = new Host())
            {
                h.CapOnSlide();
                CreateSpotSizesForm d = h.Options();
                h.Tab(d, "tabPageIRLocate");
                // 30 is the storedSettings default for IRBias, which is applied as soon as the tab
                // opens.
                Assert.Equal(30, h.api.hardware.irBias);
                h.Click(d, "buttonLampToggle");
                Assert.Equal(0, h.api.hardware.lampOn);
                Host.Raise(Host.Field<CheckBox>(d, "checkBoxLamp"), "OnClick", System.EventArgs.Empty);
                Assert.Equal(1, h.api.hardware.lampOn);
                Host.Field<RadioButton>(d, "radioButtonBottom").Checked = true;
                // Position 2 is LAMPDIFFUSERIN.
                Assert.Equal(2, h.api.hardware.diffuserPosition);
                Host.Field<TextBox>(d, "textBoxBias").Text = "45";
                Assert.Equal(45, h.api.hardware.irBias);
                h.Click(d, "buttonLocateIR");
                Assert.Equal(0, h.api.hardware.lampOn);
                h.Click(d, "buttonRemSetIR");
                Assert.Equal(45, h.api.StoredSettings.Values.IRLocateDefaults.IRBias);
                h.api.click = new System.Drawing.Point(320, 230);
                h.Click(d, "buttonOKIR");
                Assert.Equal(new System.Drawing.Point(320, 230), h.api.pixelPositions[hardwareMember.IRCap]);
                // OK on the IR tab puts back bias 0, diffuser position 2 and the lamp on, and
                // marks the IR spot as located.
                Assert.Equal(new object[] { 0, 2, 1, true }, new object[] { h.api.hardware.irBias, h.api.hardware.diffuserPosition, h.api.hardware.lampOn, h.api.IRLocated });
                h.Tab(d, "tabPageSpotSizes");
                h.Click(d, "buttonIRShot");
                // Radius 5 is Small's, the default size: the expected Small diameter of 10,
                // halved.
                Assert.Equal("circle 320, 230 r 5", h.api.overlay.Last());
                h.Tab(d, "tabPageIRLocate");
                h.Click(d, "buttonAutoLocate");
                // With a bias of 45, AutoLocateIRSpot stores irSpotPixel, (332,248), as the IR
                // offset.
                Assert.Equal(h.api.hardware.irSpotPixel, h.api.pixelPositions[hardwareMember.IRCap]);
                Host.Field<TextBox>(d, "textBoxBias").Text = "0";
                h.Click(d, "buttonAutoLocate");
                // A bias of 0 makes AutoLocateIRSpot fail, and its error text is shown.
                Assert.Contains("the bias is 0", h.boxes.Single());
            }
        }

        [Fact]
        public void SettingsGridChangeSetsStageSpeedAndRefreshesPanel()
        {
            using (Host h = new Host())
            {
                CreateSpotSizesForm d = h.Options();
                h.Tab(d, "tabPageselectSettings");
                PropertyGrid grid = Host.Field<PropertyGrid>(d, "propertyGridSettings");
                Assert.Same(h.api.captureGroup.cutCaptureSettings, grid.SelectedObject);
                h.api.captureGroup.cutCaptureSettings.UVCuttingSpeed = 120;
                // Raising the change event after UVCuttingSpeed is set to 120 pushes 120 to
                // SetStageSpeed and to the panel's speed slider.
                Host.Raise(grid, "OnPropertyValueChanged", new PropertyValueChangedEventArgs(null, 100));
                Assert.Equal(120, h.api.hardware.cutSpeed);
                Assert.Equal(120, Host.Field<TrackBar>(h.panel, "trackBarSpeed").Value);
            }
        }

        [Fact]
        public void OkSavesBiasForAllSizesAndEveryCloseRestoresInstrument()
        {
            using (Host h = new Host())
            {
                CutCaptureSettings ccs = h.api.captureGroup.cutCaptureSettings;
                // A non-default diffuser position, to show that closing restores the state the
                // dialog opened with.
                h.api.hardware.diffuserPosition = 1;
                CreateSpotSizesForm d = h.Options();
                h.Tab(d, "tabPageIRLocate");
                Host.Field<TextBox>(d, "textBoxBias").Text = "44";
                h.Click(d, "buttonLampToggle");
                // Brightness is changed outside the dialog, yet it is expected back at 50, its
                // value when the dialog opened.
                h.api.brightness = 10;
                h.Tab(d, "tabPageUVLocate");
                Host.Field<CheckBox>(d, "checkBoxUVPower").Checked = true;
                h.Click(d, "buttonOK");
                // The single bias of 44 lands in every size's record.
                Assert.All(new[] { IRLaserSettings.Small, IRLaserSettings.Medium, IRLaserSettings.Large }, s => { ccs.Setting = s; Assert.Equal(44, ccs.IRBias); });
                Assert.Equal(new object[] { 1, 50f, 1, false, 0 }, new object[] { h.api.hardware.diffuserPosition, h.api.brightness, h.api.hardware.lampOn, h.api.hardware.uvOn, h.api.hardware.irBias });
            }
        }
    }
}
