/*
 * Implements a Windows Forms control for a laser microdissection panel. It has buttons to place a
 * cap, run IR capture, run UV cut, run both in either order, send the cap to QC and toggle an
 * interlock bypass, plus trackbars for UV cutting speed and UV laser current. On Load it gets a
 * P3api object from the parent form by reflection, reads speed, power and pulse frequency from an
 * XML file, fits the speed to the stage speed range and copies everything into
 * api.captureGroup.cutCaptureSettings. Dispose writes changed values back to the file. The bypass
 * path runs CheckTargetState, then SendBypassState, then CheckLaserBypassState, which turns four
 * status flags into a state index that sets the button colour and tooltip and can switch off UV
 * output or stop the stage.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.IO;
using System.Reflection;
using System.Threading;
using P3API;
using CommonTypesParms;
using HardwareManager;
using Container;
using CaptureGroupManager;
using FileManager;

namespace CutControl
{
    /// <summary>
    /// Summary description for UserControlCut.
    /// </summary>
    public class UserControlCut : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Section thickness threshold. CutItems moves focus before a cut, and back after it, only
        /// when UVSectionThickness is strictly greater than this value, so a thickness of exactly
        /// 25 leaves focus alone.
        /// </summary>
        private const int minimumUVSectionThickness = 25;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button buttonCutSolid1;
        private System.Windows.Forms.Button buttonMeasurePlaceCap;
        private System.Windows.Forms.Button buttonCapture1;
        private System.Windows.Forms.Button buttonPulseIR1;
        private System.Windows.Forms.Button buttonMicrodissect;
        private System.Windows.Forms.ContextMenu contextMenu1;
        private System.Windows.Forms.MenuItem menuItem1;
        private Button buttonSoftBypass;
        /// <summary>
        /// Set by GetParentsApiInterface during Load and null until then. Many handlers check it
        /// before touching hardware or settings.
        /// </summary>
        protected P3API.P3api api = null;
        private Label label1;
        private Button button1;
        private Label label2;
        /// <summary>
        /// Holds the resource image shown on buttonMicrodissect when LcmFirst is true. Load fills
        /// it before it first sets LcmFirst.
        /// </summary>
        private Image lcmFirstImage;
        /// <summary>
        /// Holds the alternate button image taken from pictureBoxCutFirst's resource. The LcmFirst
        /// setter shows it when the order is cut first.
        /// </summary>
        private Image cutFirstImage;
        /// <summary>
        /// Cursor that ALLControls_MouseMove assigns on every mouse move over the wired controls.
        /// Nothing in this class changes it from Cursors.Default.
        /// </summary>
        private Cursor thisControlsCursor = Cursors.Default;
        private PictureBox pictureBoxCutFirst;

        //speed trackbar control vars
        private int minStageSpeed = 1;
        /// <summary>
        /// The defaults of 1 and 20 for min and max stay in effect only when api is null at Load.
        /// Otherwise GetStageSpeedRange replaces both, and they then bound trackBarSpeed and the
        /// loaded cutting speed.
        /// </summary>
        private int maxStageSpeed = 20;
        private Label sliderMin;
        private Label sliderMax;
        private TrackBar trackBarSpeed;
        private Button buttonCapToQC;
        /// <summary>
        /// Hidden picture box used only to hold the bypass-off image that SetBypassButton copies
        /// onto buttonSoftBypass.
        /// </summary>
        private PictureBox pictureBoxLaserNP;
        /// <summary>
        /// Hidden picture box used only to hold the bypass-on image that SetBypassButton copies
        /// onto buttonSoftBypass.
        /// </summary>
        private PictureBox pictureBoxLaserPR;
        private Label label3;
        private Label label4;
        private Label UVPowerLabel;
        /// <summary>
        /// Range 0 to 1000 in tenths of a percent. updateUVPowerLabel divides by 10 for display,
        /// and the raw value is sent to SetUVSettings and FirmwareUVPowerScale.
        /// </summary>
        private TrackBar trackBarUVPower;
		
        private IContainer components;
        /// <summary>
        /// Holds the values last read from the XML file. SaveUVSettingsToXML compares the current
        /// fields against it and writes only when one of them differs.
        /// </summary>
        FileManager.laserSerializer laser = new FileManager.laserSerializer();  // Restore other setting
        /// <summary>
        /// Replaced by the XML value at Load, then forced into the stage speed range. Later it
        /// follows trackBarSpeed and cutCaptureSettings.UVCuttingSpeed.
        /// </summary>
        private int uvCuttingSpeed = 100;
        private float uvLaserPower = 800;  // 80% of full power, in tenths of a percent.  Extending lifetime of crappy laser.
        /// <summary>
        /// Loaded from XML, copied into cutCaptureSettings at Load and sent to the enhanced laser
        /// by Load and UpdateControl.
        /// </summary>
        private int uvPulseFrequency = 1000;
        /// <summary>
        /// Decides the order in buttonMicrodissect_Click: true runs IR capture and then UV cut,
        /// false runs UV cut and then capture.
        /// </summary>
        protected bool _LcmFirst = true;

        public bool autoCapPlacements = false;

        public int numCapPlacements = 1;

        /// <summary>
        /// Keeps DisplayOptions from opening a second options form. DisplayOptions sets it to true
        /// and no code in this class sets it back, so clearing it goes through the public
        /// OptionsOpened setter.
        /// </summary>
        private bool _OptionsOpened = false;

        /// <summary>
        /// Mirrored state. RTLMirror reads it to pick the reflection direction.
        /// </summary>
        private bool _RTL = false;

        /// <summary>
        /// Makes RTLMirror record the original X positions only once. Each later toggle is then
        /// computed from the unmirrored layout and not from positions that were already mirrored.
        /// </summary>
        private bool firstTime = true;

        /// <summary>
        /// Original X positions of groupBox1's children, stored in the order of groupBox1.Controls.
        /// The second pass in RTLMirror relies on that same order to match each entry with its
        /// control.
        /// </summary>
        private int[] originalX = new int[25];


        /// <summary>
        /// Builds only the designer controls. The api, stage ranges and saved laser settings are
        /// brought in later by UserControlCut_Load.
        /// </summary>
        public UserControlCut()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();			
        }
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Settings are saved only on explicit disposal when components exists.
            // SaveUVSettingsToXML reads api.hardware, so it depends on Load having set api first.
            if( disposing && components != null )
            {
                //Save the UVCuttingConfiguration
                SaveUVSettingsToXML();     
                                
                components.Dispose();
            }
            base.Dispose( disposing );
        }



        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
		private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(UserControlCut));
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.buttonCutSolid1 = new System.Windows.Forms.Button();
            this.buttonMeasurePlaceCap = new System.Windows.Forms.Button();
            this.buttonCapture1 = new System.Windows.Forms.Button();
            this.buttonPulseIR1 = new System.Windows.Forms.Button();
            this.buttonSoftBypass = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.trackBarSpeed = new System.Windows.Forms.TrackBar();
            this.buttonCapToQC = new System.Windows.Forms.Button();
            this.trackBarUVPower = new System.Windows.Forms.TrackBar();
            this.buttonMicrodissect = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.UVPowerLabel = new System.Windows.Forms.Label();
            this.sliderMax = new System.Windows.Forms.Label();
            this.sliderMin = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.contextMenu1 = new System.Windows.Forms.ContextMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.pictureBoxCutFirst = new System.Windows.Forms.PictureBox();
            this.pictureBoxLaserNP = new System.Windows.Forms.PictureBox();
            this.pictureBoxLaserPR = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarSpeed)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarUVPower)).BeginInit();
            this.panel1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonCutSolid1
            // 
            this.buttonCutSolid1.BackColor = System.Drawing.Color.LightGray;
            this.buttonCutSolid1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonCutSolid1.BackgroundImage")));
            this.buttonCutSolid1.Image = ((System.Drawing.Image)(resources.GetObject("buttonCutSolid1.Image")));
            this.buttonCutSolid1.Location = new System.Drawing.Point(13, 106);
            this.buttonCutSolid1.Name = "buttonCutSolid1";
            this.buttonCutSolid1.Size = new System.Drawing.Size(38, 38);
            this.buttonCutSolid1.TabIndex = 12;
            this.toolTip1.SetToolTip(this.buttonCutSolid1, "UV Cut only");
            this.buttonCutSolid1.Click += new System.EventHandler(this.buttonCutSolid1_Click);
            this.buttonCutSolid1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ALLControls_MouseMove);
            // 
            // buttonMeasurePlaceCap
            // 
            this.buttonMeasurePlaceCap.BackColor = System.Drawing.Color.LightGray;
            this.buttonMeasurePlaceCap.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonMeasurePlaceCap.BackgroundImage")));
            this.buttonMeasurePlaceCap.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonMeasurePlaceCap.Image = ((System.Drawing.Image)(resources.GetObject("buttonMeasurePlaceCap.Image")));
            this.buttonMeasurePlaceCap.Location = new System.Drawing.Point(13, 22);
            this.buttonMeasurePlaceCap.Name = "buttonMeasurePlaceCap";
            this.buttonMeasurePlaceCap.Size = new System.Drawing.Size(38, 38);
            this.buttonMeasurePlaceCap.TabIndex = 22;
            this.toolTip1.SetToolTip(this.buttonMeasurePlaceCap, "Place cap on live image location");
            this.buttonMeasurePlaceCap.Click += new System.EventHandler(this.buttonMeasurePlaceCap_Click);
            this.buttonMeasurePlaceCap.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ALLControls_MouseMove);
            // 
            // buttonCapture1
            // 
            this.buttonCapture1.BackColor = System.Drawing.Color.LightGray;
            this.buttonCapture1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonCapture1.BackgroundImage")));
            this.buttonCapture1.Image = ((System.Drawing.Image)(resources.GetObject("buttonCapture1.Image")));
            this.buttonCapture1.Location = new System.Drawing.Point(13, 64);
            this.buttonCapture1.Name = "buttonCapture1";
            this.buttonCapture1.Size = new System.Drawing.Size(38, 38);
            this.buttonCapture1.TabIndex = 23;
            this.toolTip1.SetToolTip(this.buttonCapture1, "IR Capture only");
            this.buttonCapture1.Click += new System.EventHandler(this.buttonCapture1_Click);
            this.buttonCapture1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ALLControls_MouseMove);
            // 
            // buttonPulseIR1
            // 
            this.buttonPulseIR1.BackColor = System.Drawing.Color.LightGray;
            this.buttonPulseIR1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonPulseIR1.BackgroundImage")));
            this.buttonPulseIR1.Image = ((System.Drawing.Image)(resources.GetObject("buttonPulseIR1.Image")));
            this.buttonPulseIR1.Location = new System.Drawing.Point(176, 32);
            this.buttonPulseIR1.Name = "buttonPulseIR1";
            this.buttonPulseIR1.Size = new System.Drawing.Size(38, 38);
            this.buttonPulseIR1.TabIndex = 24;
            this.toolTip1.SetToolTip(this.buttonPulseIR1, "IR Capture test spot");
            this.buttonPulseIR1.Click += new System.EventHandler(this.buttonPulseIR1_Click);
            this.buttonPulseIR1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ALLControls_MouseMove);
            // 
            // buttonSoftBypass
            // 
            this.buttonSoftBypass.BackColor = System.Drawing.Color.LightGreen;
            this.buttonSoftBypass.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonSoftBypass.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.buttonSoftBypass.Location = new System.Drawing.Point(120, 32);
            this.buttonSoftBypass.Name = "buttonSoftBypass";
            this.buttonSoftBypass.Size = new System.Drawing.Size(38, 38);
            this.buttonSoftBypass.TabIndex = 81;
            this.buttonSoftBypass.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.toolTip1.SetToolTip(this.buttonSoftBypass, "Override capweight detection");
            this.buttonSoftBypass.Click += new System.EventHandler(this.buttonSoftBypass_Click);
            this.buttonSoftBypass.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ALLControls_MouseMove);
            // 
            // button1
            // 
            this.button1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("button1.BackgroundImage")));
            this.button1.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.button1.Image = ((System.Drawing.Image)(resources.GetObject("button1.Image")));
            this.button1.Location = new System.Drawing.Point(200, 8);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(19, 19);
            this.button1.TabIndex = 97;
            this.toolTip1.SetToolTip(this.button1, "Open Microdissect Options dialog");
            this.button1.Click += new System.EventHandler(this.button1_Click);
            this.button1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ALLControls_MouseMove);
            // 
            // trackBarSpeed
            // 
            this.trackBarSpeed.Location = new System.Drawing.Point(64, 88);
            this.trackBarSpeed.Name = "trackBarSpeed";
            this.trackBarSpeed.Size = new System.Drawing.Size(144, 45);
            this.trackBarSpeed.TabIndex = 103;
            this.toolTip1.SetToolTip(this.trackBarSpeed, "UV cutting speed (microns/s)");
            this.trackBarSpeed.KeyUp += new System.Windows.Forms.KeyEventHandler(this.trackBarSpeed_KeyUp);
            this.trackBarSpeed.MouseUp += new System.Windows.Forms.MouseEventHandler(this.trackBarSpeed_MouseUp);
            this.trackBarSpeed.MouseMove += new System.Windows.Forms.MouseEventHandler(this.trackBarSpeed_MouseMove);
            // 
            // buttonCapToQC
            // 
            this.buttonCapToQC.BackColor = System.Drawing.Color.LightGray;
            this.buttonCapToQC.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonCapToQC.BackgroundImage")));
            this.buttonCapToQC.Image = ((System.Drawing.Image)(resources.GetObject("buttonCapToQC.Image")));
            this.buttonCapToQC.Location = new System.Drawing.Point(13, 148);
            this.buttonCapToQC.Name = "buttonCapToQC";
            this.buttonCapToQC.Size = new System.Drawing.Size(38, 38);
            this.buttonCapToQC.TabIndex = 104;
            this.toolTip1.SetToolTip(this.buttonCapToQC, "Move cap to QC station");
            this.buttonCapToQC.Click += new System.EventHandler(this.buttonCapToQC_Click);
            // 
            // trackBarUVPower
            // 
            this.trackBarUVPower.Location = new System.Drawing.Point(64, 154);
            this.trackBarUVPower.Maximum = 1000;
            this.trackBarUVPower.Name = "trackBarUVPower";
            this.trackBarUVPower.Size = new System.Drawing.Size(144, 45);
            this.trackBarUVPower.TabIndex = 108;
            this.trackBarUVPower.TickFrequency = 0;
            this.toolTip1.SetToolTip(this.trackBarUVPower, "UV Laser Current, %");
            this.trackBarUVPower.KeyUp += new System.Windows.Forms.KeyEventHandler(this.trackBarUVPowerKeyUp);
            this.trackBarUVPower.MouseUp += new System.Windows.Forms.MouseEventHandler(this.trackBarUVPowerMouseUp);
            this.trackBarUVPower.ValueChanged += new System.EventHandler(this.trackBarUVPower_ValueChanged);
            this.trackBarUVPower.MouseMove += new System.Windows.Forms.MouseEventHandler(this.trackBarUVPowerMouseMove);
            // 
            // buttonMicrodissect
            // 
            this.buttonMicrodissect.BackColor = System.Drawing.Color.LightGray;
            this.buttonMicrodissect.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonMicrodissect.BackgroundImage")));
            this.buttonMicrodissect.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonMicrodissect.Image = ((System.Drawing.Image)(resources.GetObject("buttonMicrodissect.Image")));
            this.buttonMicrodissect.Location = new System.Drawing.Point(64, 32);
            this.buttonMicrodissect.Name = "buttonMicrodissect";
            this.buttonMicrodissect.Size = new System.Drawing.Size(38, 38);
            this.buttonMicrodissect.TabIndex = 25;
            this.buttonMicrodissect.Click += new System.EventHandler(this.buttonMicrodissect_Click);
            this.buttonMicrodissect.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ALLControls_MouseMove);
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.groupBox1);
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(240, 224);
            this.panel1.TabIndex = 1;
            this.panel1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ALLControls_MouseMove);
            this.panel1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseDown);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.UVPowerLabel);
            this.groupBox1.Controls.Add(this.trackBarUVPower);
            this.groupBox1.Controls.Add(this.buttonCapToQC);
            this.groupBox1.Controls.Add(this.sliderMax);
            this.groupBox1.Controls.Add(this.sliderMin);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.button1);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.buttonSoftBypass);
            this.groupBox1.Controls.Add(this.buttonMicrodissect);
            this.groupBox1.Controls.Add(this.buttonPulseIR1);
            this.groupBox1.Controls.Add(this.buttonCapture1);
            this.groupBox1.Controls.Add(this.buttonMeasurePlaceCap);
            this.groupBox1.Controls.Add(this.trackBarSpeed);
            this.groupBox1.Controls.Add(this.buttonCutSolid1);
            this.groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox1.ForeColor = System.Drawing.Color.Black;
            this.groupBox1.Location = new System.Drawing.Point(8, 5);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(224, 208);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Microdissect";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(181)))), ((int)(((byte)(190)))), ((int)(((byte)(193)))));
            this.label3.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.25F);
            this.label3.ForeColor = System.Drawing.Color.Black;
            this.label3.Location = new System.Drawing.Point(184, 186);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(29, 14);
            this.label3.TabIndex = 107;
            this.label3.Text = "100.0";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(181)))), ((int)(((byte)(190)))), ((int)(((byte)(193)))));
            this.label4.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.25F);
            this.label4.Location = new System.Drawing.Point(74, 186);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(18, 14);
            this.label4.TabIndex = 106;
            this.label4.Text = "0.0";
            // 
            // UVPowerLabel
            // 
            this.UVPowerLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.UVPowerLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.25F);
            this.UVPowerLabel.Location = new System.Drawing.Point(64, 139);
            this.UVPowerLabel.Name = "UVPowerLabel";
            this.UVPowerLabel.Size = new System.Drawing.Size(152, 16);
            this.UVPowerLabel.TabIndex = 105;
            this.UVPowerLabel.Text = "UV Laser Current";
            // 
            // sliderMax
            // 
            this.sliderMax.AutoSize = true;
            this.sliderMax.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(181)))), ((int)(((byte)(190)))), ((int)(((byte)(193)))));
            this.sliderMax.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.sliderMax.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.25F);
            this.sliderMax.ForeColor = System.Drawing.Color.Black;
            this.sliderMax.Location = new System.Drawing.Point(184, 120);
            this.sliderMax.Name = "sliderMax";
            this.sliderMax.Size = new System.Drawing.Size(20, 14);
            this.sliderMax.TabIndex = 101;
            this.sliderMax.Text = "100";
            // 
            // sliderMin
            // 
            this.sliderMin.AutoSize = true;
            this.sliderMin.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(181)))), ((int)(((byte)(190)))), ((int)(((byte)(193)))));
            this.sliderMin.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.sliderMin.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.25F);
            this.sliderMin.Location = new System.Drawing.Point(72, 120);
            this.sliderMin.Name = "sliderMin";
            this.sliderMin.Size = new System.Drawing.Size(9, 14);
            this.sliderMin.TabIndex = 100;
            this.sliderMin.Text = "0";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.label2.Location = new System.Drawing.Point(104, 16);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(66, 15);
            this.label2.TabIndex = 99;
            this.label2.Text = "Laser Bypass";
            // 
            // label1
            // 
            this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.25F);
            this.label1.Location = new System.Drawing.Point(64, 73);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(152, 16);
            this.label1.TabIndex = 82;
            this.label1.Text = "UV Cutting Speed";
            this.label1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ALLControls_MouseMove);
            // 
            // contextMenu1
            // 
            this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem1});
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 0;
            this.menuItem1.Text = "Options";
            this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
            // 
            // pictureBoxCutFirst
            // 
            this.pictureBoxCutFirst.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxCutFirst.Image")));
            this.pictureBoxCutFirst.Location = new System.Drawing.Point(208, 264);
            this.pictureBoxCutFirst.Name = "pictureBoxCutFirst";
            this.pictureBoxCutFirst.Size = new System.Drawing.Size(40, 32);
            this.pictureBoxCutFirst.TabIndex = 2;
            this.pictureBoxCutFirst.TabStop = false;
            // 
            // pictureBoxLaserNP
            // 
            this.pictureBoxLaserNP.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxLaserNP.Image")));
            this.pictureBoxLaserNP.Location = new System.Drawing.Point(256, 272);
            this.pictureBoxLaserNP.Name = "pictureBoxLaserNP";
            this.pictureBoxLaserNP.Size = new System.Drawing.Size(26, 26);
            this.pictureBoxLaserNP.TabIndex = 106;
            this.pictureBoxLaserNP.TabStop = false;
            this.pictureBoxLaserNP.Visible = false;
            // 
            // pictureBoxLaserPR
            // 
            this.pictureBoxLaserPR.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxLaserPR.Image")));
            this.pictureBoxLaserPR.Location = new System.Drawing.Point(256, 240);
            this.pictureBoxLaserPR.Name = "pictureBoxLaserPR";
            this.pictureBoxLaserPR.Size = new System.Drawing.Size(26, 26);
            this.pictureBoxLaserPR.TabIndex = 105;
            this.pictureBoxLaserPR.TabStop = false;
            this.pictureBoxLaserPR.Visible = false;
            // 
            // UserControlCut
            // 
            this.Controls.Add(this.pictureBoxLaserNP);
            this.Controls.Add(this.pictureBoxLaserPR);
            this.Controls.Add(this.pictureBoxCutFirst);
            this.Controls.Add(this.panel1);
            this.ContextMenu = this.contextMenu1;
            this.Name = "UserControlCut";
            this.Size = new System.Drawing.Size(304, 320);
            this.Load += new System.EventHandler(this.UserControlCut_Load);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.UserControlCut_MouseDown);
            ((System.ComponentModel.ISupportInitialize)(this.trackBarSpeed)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarUVPower)).EndInit();
            this.panel1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// The setter does more than store the flag: it rebuilds the combo tooltip and swaps the
        /// button image. It should therefore be assigned only after lcmFirstImage and cutFirstImage
        /// are loaded, as Load does.
        /// </summary>
        public bool LcmFirst
        {
            get { return _LcmFirst; }
            set 
            { 
                _LcmFirst = value;
                SetComboTooltip();
                this.buttonMicrodissect.Image = _LcmFirst ? lcmFirstImage : cutFirstImage; 
            }
        }

        public bool OptionsOpened
        {
            get { return _OptionsOpened; }
            set 
            { 
                _OptionsOpened = value; 
            }
        }

        /// <summary>
        /// Looks up a method called GetApiInterface on the parent form's runtime type, invokes it
        /// with one argument and casts the result to P3api. GetMethod with only a name finds public
        /// methods, and the flags are passed to Invoke. If no such method exists, api stays null.
        /// ParentForm must already be set when this runs.
        /// </summary>
        protected void GetParentsApiInterface()
        {
            Type parentType = ParentForm.GetType();
            BindingFlags flags = (BindingFlags.DeclaredOnly |
                                  BindingFlags.Public |
                                  BindingFlags.NonPublic |
                                  BindingFlags.Static);
            MethodInfo methodInfo = parentType.GetMethod("GetApiInterface");
            object[] parameter = { 1 };
            // When the lookup finds nothing, api keeps its previous value, which is null at Load.
            if (methodInfo != null)
            {
                api = (P3api)methodInfo.Invoke(ParentForm, flags, null,
                                               parameter, null);
            }
        }

        /// <summary>
        /// Copies the speed and pulse frequency back from cutCaptureSettings, sends the frequency
        /// to the enhanced laser and fits the speed into the trackbar range. It then sets the power
        /// trackbar, pushes the power out through trackBarUVPowerMouseUp and checks the bypass
        /// state again. CaptureItems and CutItems call it after each run.
        /// </summary>
        public void UpdateControl()
        {
            UpdateLine();
            this.uvCuttingSpeed = api.captureGroup.cutCaptureSettings.UVCuttingSpeed;
            this.uvPulseFrequency = api.captureGroup.cutCaptureSettings.uvPulseFrequency;
            api.hardware.EnhancedLaserSetPulseFrequency(uvPulseFrequency);

            // Clamps the speed to the trackbar limits so the assignment below cannot throw. For
            // example, with limits of 1 to 20, a stored 25 becomes 20 and a stored 0 becomes 1.
            this.uvCuttingSpeed = (this.uvCuttingSpeed > this.trackBarSpeed.Maximum) ? this.trackBarSpeed.Maximum : ((this.uvCuttingSpeed < trackBarSpeed.Minimum) ? trackBarSpeed.Minimum : this.uvCuttingSpeed);
            this.trackBarSpeed.Value = this.uvCuttingSpeed;
            updateUVCuttingSpeedLabel();
            
            // TrackBar.Value throws if the stored scale is outside 0 to 1000. ValueChanged fires
            // only when the number actually changes.
            trackBarUVPower.Value = this.api.captureGroup.cutCaptureSettings.FirmwareUVPowerScale;

            // Called directly so the power reaches hardware and the parent form even when the
            // value above was already equal and ValueChanged did not fire.
            trackBarUVPowerMouseUp(null, null);

            // Runs the bypass and laser state check again with the current bypass flag, which
            // updates the button colour and tooltip.
            CheckTargetState(this.BypassCapWeight);
        }

        /// <summary>
        /// this is for displaying options dialog
        /// </summary>
        public void DisplayOptions()
        {
            // Allows one options form at a time: returns while OptionsOpened is set.
            if (OptionsOpened == true)
                return;

            if (api != null)
            {
                // The form gets both the api and this control. It is shown modeless, so this
                // method returns at once instead of waiting for it to close.
                CreateSpotSizesForm form = new CreateSpotSizesForm(api,this);
                OptionsOpened = true;
                form.Show();
                object o = api.captureGroup.cutCaptureSettings;
                api.NotifyParentForm(userControlClicks.CUTSETTNG, userControlTypes.MICRODISSECT, o, "Cut and Capture Settings");
            }
        }
 
        /// <summary>
        /// Returns true without moving anything when no cap locations exist. It returns false,
        /// skipping the sleep, when the cap and slide info cannot be read. A failed move sets
        /// success to false but still updates the overview and sleeps.
        /// </summary>
        public bool PlaceCap()
        {
            bool success = true;

            if (api != null)
            {
                int capIdx;
                int slideNumber;
                float xInMicrons, yInMicrons;
                int xinPixel, yinPixel;
                string error;
                // Caps are counted across the whole container manager. Zero means there is nothing
                // to place.
                bool capsExist = api.container.GetTotalCapLocations() > 0;

                if (!capsExist)
                    return true;

                //Get Cap and Slide Info
                if (!api.GetCapSlideInfoMicron(out capIdx, out slideNumber, out xInMicrons, out yInMicrons, out xinPixel, out yinPixel))
                {
                    System.Windows.Forms.MessageBox.Show(api.GetMessage(msgID.NOCDATA));
                    return false;
                }

                // The LCM container for the active slide. Its Type is passed to MoveContainer
                // together with the micron coordinates from GetCapSlideInfoMicron.
                Container.container c = api.container.GetLCMContainer(slideNumber);

                //Move cap to LCM Tray Subslide (center).
                if (!api.MoveContainer(capIdx, slideNumber, c.Type, xInMicrons, yInMicrons, out error))
                {
                    //We fail, need to update the overview to reflect true state after attempt.
                    api.NotifyParentForm(userControlClicks.CMDMOVCON, userControlTypes.CARTRIDGE, 0);
                    // The parent is notified and the overview refreshed on both the failure and
                    // success branches, so the display follows the hardware whatever the move
                    // result.
                    api.UpdateOverview();

                    //Let the user know that we failed.
                    System.Windows.Forms.MessageBox.Show(error);
                    success = false;
                }
                else
                {
                    //update the overview so it reflects true state.
                    api.NotifyParentForm(userControlClicks.CMDMOVCON, userControlTypes.CARTRIDGE, 0);
                    api.UpdateOverview();
                }

                // Sets the parent's drawing tool back to the arrow after a placement attempt.
                SelectDrawingTool(userControlClicks.ARROW);
            }

            //sleep for 2 seconds -- to give settling time for cap after motion is completed.
            // so that image does not appear blurred.
            System.Threading.Thread.Sleep(2000);

            return success;
        }

        /// <summary>
        /// Moves the active cap from its LCM position to the ES tray slot that matches its cap
        /// index. It returns early, after showing a message where one applies, when there are no
        /// caps, no cap or slide info, no location info, or a position in the LCM_A to LCM_D range.
        /// </summary>
        public void OffloadCap()
        {
            if (api != null)
            {
                // Do nothing if tray has no cap
                bool capsExist = api.container.GetTotalCapLocations() > 0;
                if (!capsExist)
                    return;

                //Get the active slide and cap index.
                int capIdx;
                int slideNumber;
                string error;
                if (!api.GetCapSlideInfo(out capIdx, out slideNumber))
                {
                    System.Windows.Forms.MessageBox.Show(api.GetMessage(msgID.NOCDATA));
                    return;
                }

                //Check to see if the cap is currently in LCM
                containerLocation cl = new containerLocation();
                // The location query passes an empty string and the LCM tray container type. A
                // false result stops the offload.
                if (!api.GetCapLocationInfo("", capIdx, containerType.LCMTRY, out cl))
                {
                    System.Windows.Forms.MessageBox.Show(api.GetMessage(msgID.NOCAPLOCINFO));
                    return;
                }

                //if it is raise an error.
                if (cl.position >= (int)containerPosition.LCM_A && cl.position <= (int)containerPosition.LCM_D)
                {
                    // Positions from LCM_A to LCM_D end the offload here with the CAPNOTINLCM
                    // message.
                    System.Windows.Forms.MessageBox.Show(api.GetMessage(msgID.CAPNOTINLCM));
                    return;
                }

                //Determine the ES Slide tray postion.
                int trayIdx = 0;
                // Maps cap indexes 1 to 4 onto ES_TRY_A to ES_TRY_D. For example, capIdx 3 gives
                // ES_TRY_C. Any other index leaves trayIdx at 0.
                switch (capIdx)
                {
                    case 1: trayIdx = (int)containerPosition.ES_TRY_A;
                        break;
                    case 2: trayIdx = (int)containerPosition.ES_TRY_B;
                        break;
                    case 3: trayIdx = (int)containerPosition.ES_TRY_C;
                        break;
                    case 4: trayIdx = (int)containerPosition.ES_TRY_D;
                        break;
                }

                //move cap to ES tray position.
                if (!api.MoveContainer(capIdx, trayIdx, containerType.ESTRYSUB, 0, 0, out error))
                {
                    //We fail, need to update the overview to reflect true state after attempt.
                    api.NotifyParentForm(userControlClicks.CMDMOVCON, userControlTypes.LAB, 0);
                    // The overview is refreshed after both a failed and a successful move, here
                    // with the LAB control type.
                    api.UpdateOverview();

                    //Let the user know that we failed.
                    System.Windows.Forms.MessageBox.Show(error);
                }
                else
                {
                    //update the overview so it reflects true state.
                    api.NotifyParentForm(userControlClicks.CMDMOVCON, userControlTypes.LAB, 0);
                    api.UpdateOverview();
                }

                // Sets the parent's drawing tool back to the arrow whatever the move result.
                SelectDrawingTool(userControlClicks.ARROW);
            }
        }

        /// <summary>
        /// Returns true when no cap is loaded. Otherwise it turns the video selection rectangle
        /// into stage coordinates and asks the api to capture at each index below ES_TRY_D. It
        /// continues past failures, and the result is false if any index failed with a non-empty
        /// error.
        /// </summary>
        public bool CaptureItems(bool suppress2ndWarnDlg)
        {
            bool success = false;

            //Do nothing if tray has no cap
            bool capsExist = api.container.GetTotalCapLocations() > 0;
            if (!capsExist)
                return true;

            string error = "";
            api.UpdateStatusBarLog("Start capturing...", null, null, null);

            int n = 0;

            int iX1, iY1, iX2, iY2;
            float _zF, _zoomX, _zoomY, _vx, _vy;

            if (api != null)
            {
                api.GetVideoSelectionPoints(out iX1, out iY1, out iX2, out iY2);
                api.GetZoomFactor(out _zF, out _zoomX, out _zoomY, out _vx, out _vy);
                // Converts video pixels using the zoom factor. For example, zF 2 and
                // MicronToPixel(1) of 4 give 0.5, so iX1 = 100 with zoomX = 30 gives x = 80.
                float pixelpermicron = _zF / api.hardware.MicronToPixel(1);

                api.captureGroup.GetActiveCaptureGroup();

                // Change Bypass button color to Red if override enabled.
                if (this.api.hardware.swInterlockBypass)
                {
                    this.buttonSoftBypass.BackColor = Color.Red;
                }
                // Set focus away from Button control so that "Keyboard Interface" will not be
                // permanently disabled after clicking the Button.
                this.buttonCapture1.Focus();

                string lastCaptError = "";
                // A failure with a message at any position makes the whole capture fail.
                success = true;
                // Every index is tried. A failure does not stop the loop, unlike the loop in
                // CutItems.
                for (int i = 0; i < (int)containerPosition.ES_TRY_D /*4*/; i++)
                {
                    // The corners do not depend on i, so every index gets the same rectangle.
                    float _x1 = ((iX1 * pixelpermicron) + _zoomX);
                    float _y1 = ((iY1 * pixelpermicron) + _zoomY);
                    float _x2 = ((iX2 * pixelpermicron) + _zoomX);
                    float _y2 = ((iY2 * pixelpermicron) + _zoomY);

                    if (!api.CaptureItems(i, false, _x1, _y1, _x2, _y2, suppress2ndWarnDlg, out n, out error))
                    {
                        // A failure with an empty error string is ignored: it is not logged and
                        // success stays true.
                        if (error != "")
                        {
                            api.UpdateStatusBarLog(error, null, null, null);
                            // The dialog appears only when the text differs from the previous
                            // error, so the same error repeated at several indexes pops up once
                            // and is logged each time.
                            if (lastCaptError != error)
                            {
                                MessageBox.Show(error);
                            }
                            lastCaptError = error;
                            success = false;
                        }
                    }
                }

                // Puts the api back in standard mode, then re-syncs the sliders and bypass state
                // and resets the drawing tool.
                api.SetCutCaptureMode(lcmCutMode.CUTMODES_STAND, 0);
                UpdateControl();
                SelectDrawingTool(userControlClicks.ARROW);
            }

            // The completion line is logged only when no index failed with a message.
            if (success)
                api.UpdateStatusBarLog("Capture completed.", null, null, null);
            
            return success;
        }

        /// <summary>
        /// Same coordinate path as CaptureItems, but it also passes dashed lengths, speed, power
        /// scale, micron-per-pixel and zoom to the api. success is reset at each index and the loop
        /// stops at the first failure that has a message. For enhanced settings, focus is shifted
        /// for the cut and restored afterwards.
        /// </summary>
        public bool CutItems(bool suppress2ndWarnDlg)
        {
            bool success = false;
            int jobid;
            string error = "";
            api.UpdateStatusBarLog("Start cutting...", null, null, null);

            int iX1, iY1, iX2, iY2;

            float zF;
            float pixelPerMicron;
            float zoomX, zoomY, videoX, videoY;
            float micronPerPixel;

            if (api != null)
            {
                api.GetVideoSelectionPoints(out iX1, out iY1, out iX2, out iY2);
                api.GetZoomFactor(out zF, out zoomX, out zoomY, out videoX, out videoY);
                pixelPerMicron = zF / api.hardware.MicronToPixel(1);
                // pixelPerMicron and micronPerPixel are reciprocals of each other. The second one
                // goes to api.CutItems along with the raw zoom offsets.
                micronPerPixel = api.hardware.MicronToPixel(1) / zF;

                api.captureGroup.GetActiveCaptureGroup();

                // Change Bypass button color to Red if override enabled.
                if (this.api.hardware.swInterlockBypass)
                {
                    this.buttonSoftBypass.BackColor = Color.Red;
                }
                // Set focus away from Button control so that "Keyboard Interface" will not be
                // permanently disabled after clicking the Button.
                this.buttonCutSolid1.Focus();

                // Manage Focus plane when ES Cut is being performed.
                // Must set focus so cut can be observed in video.
                if (api.captureGroup.cutCaptureSettings.GetType() == typeof(EnhCutCaptureSettings))
                {
                    // The shift is used only when the settings object's exact runtime type is
                    // EnhCutCaptureSettings, because GetType() equality does not match subclasses.
                    float[] focusDoF;
                    this.api.hardware.GetFocusDoF(out focusDoF);
                    var sectionThickness = ((EnhCutCaptureSettings)api.captureGroup.cutCaptureSettings).UVSectionThickness;
                    // Moves focus by minus the thickness divided by the depth of field of the
                    // current objective. For example, a thickness of 30 with a DoF of 5 moves
                    // focus by -6, and the block after the loop moves it by +6.
                    if (sectionThickness > minimumUVSectionThickness) this.api.ChangeFocus(-sectionThickness / focusDoF[(int)api.hardware.CurrentObjective]);
                }

                string lastCutError = "";
                for (int i = 0; i < (int)containerPosition.ES_TRY_D /*4*/; i++)
                {    
                    // Reset at each index, so only the final outcome decides the result. A failure
                    // with an empty error leaves it true.
                    success = true;

                    materialType mat = api.GetActiveSlidesType();
                    // With no cap loaded the material is treated as visiumTP, which sets the
                    // dashed cut and skip lengths to zero below.
                    if (api.container.GetTotalCapLocations() == 0)
                        mat = materialType.visiumTP;

                    float dashedLen = (mat == materialType.visiumTP) ? 0 : api.captureGroup.cutCaptureSettings.DashedCutLength;
                    float dashedSkip = (mat == materialType.visiumTP) ? 0 : api.captureGroup.cutCaptureSettings.DashedSkipLength;

                    float _x1 = (iX1 * pixelPerMicron) + zoomX;
                    float _y1 = (iY1 * pixelPerMicron) + zoomY;
                    float _x2 = (iX2 * pixelPerMicron) + zoomX;
                    float _y2 = (iY2 * pixelPerMicron) + zoomY;
                    // Read again from the settings at each index, so a speed changed elsewhere
                    // during the loop takes effect for the next index.
                    uvCuttingSpeed = api.captureGroup.cutCaptureSettings.UVCuttingSpeed;

                    if (!api.CutItems(i, _x1, _y1, _x2, _y2, dashedLen, dashedSkip, uvCuttingSpeed,
                                                api.captureGroup.cutCaptureSettings.FirmwareUVPowerScale,
                                                micronPerPixel, zoomX, zoomY, suppress2ndWarnDlg, out jobid, out error))
                    {
                        if (error != "")
                        {
                            api.UpdateStatusBarLog(error, null, null, null);
                            if (lastCutError != error)
                            {
                                MessageBox.Show(error);
                            }
                            lastCutError = error;
                            success = false;
                            // Stops at the first failure that has a message. The remaining indexes
                            // are not cut.
                            break;
                        }
                    }
                }
				
				// Runs whether or not the loop broke early, so the mode, controls and drawing tool
				// are reset after any outcome.
				api.SetCutCaptureMode(lcmCutMode.CUTMODES_STAND, 0);
                UpdateControl();
                SelectDrawingTool(userControlClicks.ARROW);

                // Manage Focus plane when ES Cut is being performed.
                // Restore focus to normal position since no capture is to be done by this cut.
                if (api.captureGroup.cutCaptureSettings.GetType() == typeof(EnhCutCaptureSettings))
                {
                    float[] focusDoF;
                    this.api.hardware.GetFocusDoF(out focusDoF);
                    var sectionThickness = ((EnhCutCaptureSettings)api.captureGroup.cutCaptureSettings).UVSectionThickness;
                    // Applies the opposite sign of the earlier shift under the same conditions,
                    // which brings focus back if the settings and objective have not changed in
                    // between.
                    if (sectionThickness > minimumUVSectionThickness) this.api.ChangeFocus(sectionThickness / focusDoF[(int)api.hardware.CurrentObjective]);
                }
            }

            // Checks the last error text, not success, so any run that did not end on an error
            // with a message is logged as completed.
            if (error == "")
                api.UpdateStatusBarLog("Cutting completed.", null, null, null);

            return success;
        }


        // Build a Prompt to allow the user to proceed with UV Cut/Capture, with a zero UV Laser Power setting.
        private DialogResult PromptProceedOnZeroPower()
        {
            // Shown modal to this control. Only a Yes answer lets the cut or combined action
            // continue.
            string Msg = "The UV Power Setting is 0, do you want to proceed?";
            string Title = "UV Power Setting";
            System.Windows.Forms.MessageBoxButtons buttons = MessageBoxButtons.YesNo;
            return MessageBox.Show(this, Msg, Title, buttons);
        }

        // Handle the "Cut" button push.
        private void buttonCutSolid1_Click(object sender, System.EventArgs e)
        {
            // If UV Laser Power is 0, do not proceed without user notification.
            if (this.trackBarUVPower.Value == 0)
            {
                // Both the cut button and the combined button ask for confirmation when the power
                // trackbar is at 0.
                DialogResult result = PromptProceedOnZeroPower();
                if (result != DialogResult.Yes)
                {
                    return;
                }
            }

            if( api != null )
            {
                // When DIC is enabled, the user has to confirm with OK before the cut starts.
                if (api.IsDicEnabled() && !confirmCuttingWithDic()) return;
            }

            // false keeps the second warning dialog enabled, since this cut is not chained after a
            // capture.
            CutItems(false);
        }

        private void LoadUVSettingsFromXML()
        {
            // Any read or parse failure is swallowed, and the field defaults stay.
            string fileName = api.hardware.fileMgr.GetXMLFilename(XMLFile.CUTZEROCENTER, false);

            try
            {
                // The file name comes from the file manager's CUTZEROCENTER entry. laser is
                // replaced only if deserialization succeeds, and the fields are copied only after
                // that.
                using (FileStream uvStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(laserSerializer));
                    laser = (laserSerializer)serializer.Deserialize(uvStream);
                }
                this.uvCuttingSpeed = laser.uvCuttingSpeed;
                this.uvLaserPower = laser.uvPower;
                this.uvPulseFrequency = laser.uvPulseFrequency;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Writes the current speed, power and frequency only when they differ from the values last
        /// read into laser. Any exception, including one during the write, shows a message that
        /// names the path.
        /// </summary>
        private void SaveUVSettingsToXML()
        {
            string fullPath = api.hardware.fileMgr.GetXMLFilename(XMLFile.CUTZEROCENTER, false);

            try
            {
                if (laser != null)
                {
                    if (laser.uvCuttingSpeed != this.uvCuttingSpeed || 
                        laser.uvPower != this.uvLaserPower ||
                        laser.uvPulseFrequency != this.uvPulseFrequency)
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(laserSerializer));
                        // The values to save are captured here before the reload below.
                        laserSerializer saveLaser = new laserSerializer();

                        saveLaser.uvCuttingSpeed = this.uvCuttingSpeed;
                        saveLaser.uvPower = this.uvLaserPower;
                        saveLaser.uvPulseFrequency = this.uvPulseFrequency;

                        // The reload overwrites laser and, if the read succeeds, the three fields
                        // with the file's values. saveLaser was filled first, so the file still
                        // gets the new values.
                        LoadUVSettingsFromXML();

                        using (System.IO.TextWriter writer = new StreamWriter(fullPath))
                        {
                            serializer.Serialize(writer, saveLaser);
                            writer.Close();
                        }
                    }
                }
            }
            catch
            {
                MessageBox.Show("Cannot save laser settings to " + fullPath + ".\nPlease make sure file is not write-protected.", "Laser Settings");
            }
        }




        /// <summary>
        /// The order matters. The api is fetched first, then the stage speed range, then the XML
        /// settings, which are checked against that range. The speed trackbar limits are set before
        /// its value, the power control is configured for the laser type, and the images are loaded
        /// before LcmFirst is set.
        /// </summary>
        private void UserControlCut_Load(object sender, System.EventArgs e)
        {
            GetParentsApiInterface();

            if (api != null)
            {
                // We can use pos3 since ES uses Y. The idea is to get 3 slide cutting speed
                api.hardware.GetStageSpeedRange(stageMoveType.POS3, out minStageSpeed, out maxStageSpeed);
            }

            // Runs after the range is known so the loaded speed can be checked. For example, with
            // a range of 1 to 20 a stored 100 is out of range and becomes (int)(0.5 * 21) = 10.
            LoadUVSettingsFromXML();
            
            // load UV cutting speed defaults from the object (if available)
            api.captureGroup.cutCaptureSettings.MaxCutSpeed = maxStageSpeed;
            api.captureGroup.cutCaptureSettings.MinCutSpeed = minStageSpeed;
            if ((uvCuttingSpeed > maxStageSpeed) || (uvCuttingSpeed < minStageSpeed))
                uvCuttingSpeed = (int)(0.5 * (minStageSpeed + maxStageSpeed));

            api.captureGroup.cutCaptureSettings.UVCuttingSpeed = uvCuttingSpeed;
            api.captureGroup.cutCaptureSettings.uvPulseFrequency = uvPulseFrequency;

            // Minimum and Maximum are set before Value, and the clamp above keeps uvCuttingSpeed
            // inside them, so the assignment to Value does not throw.
            trackBarSpeed.Minimum = minStageSpeed;
            trackBarSpeed.Maximum = maxStageSpeed;
            // Integer division: any maximum below 2000 gives a tick frequency of 0.
            trackBarSpeed.TickFrequency = maxStageSpeed / 2000;
            trackBarSpeed.Value = uvCuttingSpeed;
            this.sliderMin.Text = minStageSpeed.ToString();
            this.sliderMax.Text = maxStageSpeed.ToString();

            // Without the enhanced laser the speed widgets are moved and enlarged, the power
            // widgets are hidden, and power is fixed at 100.
            if (!api.hardware.uvEnhancedLaser)
            {
                label1.Font = new Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                label1.Location = new System.Drawing.Point(99, 96);

                sliderMin.Font = new Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                sliderMin.Location = new System.Drawing.Point(83, 141);

                sliderMax.Font = new Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                sliderMax.Location = new System.Drawing.Point(193, 141);

                trackBarSpeed.Location = new System.Drawing.Point(72, 112);

                trackBarUVPower.Visible = false;
                label3.Visible = false;
                label4.Visible = false;
                UVPowerLabel.Visible = false;

                // Changing from the initial 0 raises ValueChanged, which sends 100 to
                // SetUVSettings and the settings object through trackBarUVPowerMouseUp.
                trackBarUVPower.Value = 100;

            }
            else
            {
                api.hardware.EnhancedLaserSetPulseFrequency(uvPulseFrequency);
                // The power loaded from XML is used directly as the trackbar value (0 to 1000).
                trackBarUVPower.Value = (int)uvLaserPower;
                updateUVPowerLabel();
            }

            // The settings object gets the trackbar value actually in use: 100 on the original
            // laser, or the loaded power on the enhanced one.
            api.captureGroup.cutCaptureSettings.FirmwareUVPowerScale = trackBarUVPower.Value;
            api.captureGroup.cutCaptureSettings.UVLaserType = (api.hardware.uvEnhancedLaser) ? CaptureGroupManager.CutCaptureSettings.eUVLaserType.ENHANCED_UV : CaptureGroupManager.CutCaptureSettings.eUVLaserType.ORIGINAL_UV;

            // Called with null arguments only to fill in the speed label text. The cursor handler
            // does not read its arguments.
            trackBarSpeed_MouseMove(null, null);
            
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(UserControlCut));
            lcmFirstImage = ((Image)(resources.GetObject("buttonMicrodissect.Image")));
            cutFirstImage = ((Image)(resources.GetObject("pictureBoxCutFirst.Image")));
            // Assigned only after both images are loaded, so the setter puts a real image on
            // buttonMicrodissect and sets its tooltip.
            LcmFirst = true;

            // The colour starts as red before the first state check, which then recolours the
            // button for the actual laser state.
            BypassColor = Color.Red;
            CheckTargetState(false);

            if (api != null)
            {
                // Disable features requiring cap if it is not loaded
                bool capsExist = api.container.GetTotalCapLocations() > 0;
                if (!capsExist)
                {
                    // Buttons are only disabled here when no cap is present. None of them are
                    // re-enabled in this method.
                    this.buttonCapToQC.Enabled = capsExist;
                    this.buttonMeasurePlaceCap.Enabled = capsExist;
                    this.buttonPulseIR1.Enabled = capsExist;
                    this.buttonCapture1.Enabled = capsExist;
                    this.buttonMicrodissect.Enabled = capsExist;
                }
            }
            
        }

        /// <summary>
        /// Sends the current cut and capture settings to the parent form under the CARTRIDGE
        /// control type.
        /// </summary>
        private void buttonSettings_Click(object sender, EventArgs e)
        {
            if (api != null)
            {
                object o = this.api.captureGroup.cutCaptureSettings;
                api.NotifyParentForm(userControlClicks.CUTSETTNG, userControlTypes.CARTRIDGE, o, "Cut and Capture Settings");

                UpdateLine();
            }
        }

        private void UpdateLine()
        {
  
        }

        /// <summary>
        /// Tells the parent form to select the given drawing tool for the microdissect control.
        /// </summary>
        private void SelectDrawingTool(userControlClicks userclick)
        {
            api.NotifyParentForm(userclick, userControlTypes.MICRODISSECT, null);
        }
       
        private void pictureBoxLine_Click(object sender, System.EventArgs e)
        {
            
        }

        /// <summary>
        /// Commits the speed when the slider is released: it sets the hardware CUTSPEED stage
        /// speed, updates the settings object and notifies the parent. Moving the slider without
        /// releasing it only updates the label.
        /// </summary>
        private void trackBarSpeed_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (api != null)
            {
                uvCuttingSpeed = trackBarSpeed.Value;
                api.hardware.SetStageSpeed(stageMoveType.CUTSPEED, uvCuttingSpeed);
                api.captureGroup.cutCaptureSettings.UVCuttingSpeed = uvCuttingSpeed;
                object o = this.api.captureGroup.cutCaptureSettings;
                api.NotifyParentForm(userControlClicks.CUTSETTNG, userControlTypes.CARTRIDGE, o, "Cut and Capture Settings");
            }
        }

        /// <summary>
        /// PlaceCap already resets the drawing tool on its api path. This second reset also runs
        /// when PlaceCap returns early.
        /// </summary>
        private void buttonMeasurePlaceCap_Click(object sender, System.EventArgs e)
        {
            PlaceCap();

            SelectDrawingTool(userControlClicks.ARROW);
        }

        private void buttonCapture1_Click(object sender, System.EventArgs e)
        {
            // false keeps the second warning dialog enabled for a standalone capture.
            CaptureItems(false);
        }

        /// <summary>
        /// Fires one IR test pulse with the power and duration from the settings. It returns with a
        /// message if the capture laser status check fails, and handles the lamp diffuser around
        /// the pulse depending on wayPtInterrupt.
        /// </summary>
        private void buttonPulseIR1_Click(object sender, System.EventArgs e)
        {
            if (api != null)
            {
                // If the laser isn't ready then don't do anything.
                laserStatus stat;
                bool cstat = api.hardware.CheckLaserStatus(hardwareType.CAPTURE, out stat);
                if (cstat == false)
                {
                    // Show the status message.
                    string error = api.GetMessage(msgID.CAPLASINOTREADY);
                    api.UpdateStatusBarLog(error, null, null, null);
                    System.Windows.Forms.MessageBox.Show(error);
                    return;
                }

                // Move lamp diffuser in to avoid reflection from the inverted microscope
                // also avoid "blink".
                int currObjective;
                int currDiffState, wayPtInterrupt;
                api.hardware.GetLampPwrOnDiff(out currObjective, out currDiffState, out wayPtInterrupt);
                // Only a value of 2 moves the diffuser in before the pulse. DoEvents and a 100 ms
                // sleep follow so the move can take place before firing.
                if (wayPtInterrupt == 2)
                {
                    api.hardware.MoveLampDiffuserEx(diffPosition.LAMPDIFFUSERIN);
                    Application.DoEvents();
                    Thread.Sleep(100);
                }

                api.hardware.PulseIRLaser(api.captureGroup.cutCaptureSettings.IRPower, api.captureGroup.cutCaptureSettings.IRDuration);
                Thread.Sleep(50);
                // After the pulse and a 50 ms pause, the Z stage offsets are set to zero.
                api.SetStageOffsets(HardwareManager.hardwareMember.STAGE_ZZ, 0,0);

                // restore previous diffuser position.
                if (wayPtInterrupt == 2)
                {
                    api.hardware.MoveLampDiffuserEx(diffPosition.LAMPDIFFUSEROUT);
                }
                else if (wayPtInterrupt == 1)
                {
                    api.hardware.MoveLampDiffuserEx(diffPosition.LAMPDIFFUSERIN);
                }
                else if (wayPtInterrupt == 0)
                {
                    api.hardware.MoveLampDiffuserEx(diffPosition.LAMPDIFFUSERCAPT);
                }
            }
        }

        private void radioButtonGlass_CheckedChanged(object sender, EventArgs e)
        {
        }

        private void radioButtonMembrane_CheckedChanged(object sender, EventArgs e)
        {
        }

        private void radioButtonGlass_Click(object sender, EventArgs e)
        {
        }

        private void radioButtonMembrane_Click(object sender, EventArgs e)
        {
        }

        private void menuItem1_Click(object sender, EventArgs e)
        {
            if (api != null)
            {
                // DisplayOptions has its own api check and single-instance guard.
                DisplayOptions();
            }
        }

        private void UserControlCut_MouseDown(object sender, MouseEventArgs e)
        {
        }

        private void panel1_MouseDown(object sender, MouseEventArgs e)
        {
            // A right click on the panel opens the options form, the same as the context menu item
            // and button1.
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                DisplayOptions();
            }        
        }

        public bool Mirrored
        {
            // Expose to users of this class that the panel is mirrored or not
            get { return _RTL; }
            // Setting the value, even to the same one, moves every control in the group box again.
            set 
            {
                _RTL = value;
                RTLMirror();
            }

        }

        /// <summary>
        /// Reflects each child of groupBox1 horizontally inside the group box width when mirrored,
        /// and puts each one back at its recorded X when not. The first call records the originals.
        /// </summary>
        private void RTLMirror()
        {
            // Move the panel out of view when mirroring and
            // restore it back in when un-mirroring
            int idx = 0;

            uint groupboxleft;
            int sign, furthest, newleft;

            // Record position of all the controls in the group box
            // for when Mirrored() is called to toggle the control between RTL and LTR mode
            if (firstTime)
            {
                // Records the positions on the first call only, whichever direction that call is
                // for.
                foreach (Control c in groupBox1.Controls)
                {
                    // originalX holds 25 entries. More than 25 group box children would throw here.
                    originalX[idx] = c.Location.X;   // Save x pos of all the controls.
                    ++idx;
                }
                firstTime = false;
            }

            // This adjusts x pos of controls in its inner group box.
            groupboxleft = ((_RTL) ? (uint)groupBox1.Width : (uint)0);

            // sign is -1 in RTL mode to reflect around the group box width, and 1 otherwise.
            sign = ((_RTL) ? -1 : 1);          // signum

            // Determine where (furthest away from left edge) does this control extends to?
            if (sign > 0)
            {
                furthest = 0;                   // For left edge of a control, this is the straight line
            }
            else
            {
                // In RTL mode the control's width is added so that its right edge, not its left,
                // lands at the mirrored spot.
                furthest = 1;                   // For right edge of a control, this distance has to be added.
            }

            idx = 0;            // Restore index back to 0 to do second walkthrough

            // Tell all the controls where in the panel they should be residing
            foreach (Control c in groupBox1.Controls)
            {
                // For example, with a group box 224 wide and a control at X 13 that is 38 wide,
                // RTL gives 224 - (13 + 38) = 173 and LTR gives 0 + 13 = 13.
                newleft = (int)groupboxleft + sign * ((originalX[idx]) + (c.Width * furthest));
                c.Location = new Point(newleft, c.Location.Y);
                ++idx;
            }

        }

        /// <summary>
        /// Returns true only when the user clicks OK on the warning dialog.
        /// </summary>
        private bool confirmCuttingWithDic()
        {
            string msg = "Reminder: For optimal UV cutting, remove the DIC prism from beneath the objective before proceeding.\n";
            msg += "\nClick OK to proceed or Cancel to abort.";

            if (MessageBox.Show(msg, "Differential Interference Contrast (DIC) Enabled",
                MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
                return true;

            return false;
        }

        /// <summary>
        /// The combined action. After the zero-power and DIC checks it notifies the parent, places
        /// a cap if needed, and then runs capture and cut in the order LcmFirst sets. The second
        /// step runs only if the first one returns true.
        /// </summary>
        private void buttonMicrodissect_Click(object sender, EventArgs e)
        {
            // If UV Laser Power is 0, do not proceed without user notification.
            if (this.trackBarUVPower.Value == 0)
            {
                DialogResult result = PromptProceedOnZeroPower();
                if (result != DialogResult.Yes)
                {
                    return;
                }
            }

            if (api != null)
            {
                if (api.IsDicEnabled() && !confirmCuttingWithDic()) return;

                object o2 = api.captureGroup.cutCaptureSettings;
                api.NotifyParentForm(userControlClicks.CUTSETTNG, userControlTypes.MICRODISSECT, o2, "Cut and Capture Settings");

                // A cap is placed when the api reports no active cap on the slide or the stage cap
                // is not in view. A failed placement stops the action.
                if (!api.ActiveCapOnSlide() || !api.hardware.GetStageCapInView())
                {
                    bool success = this.PlaceCap();
                    if (!success) return;
                }

                bool cstat;
                if (LcmFirst)
                {
                    // The second step passes true to suppress the repeated warning dialog, since
                    // the user already saw it in the first step.
                    cstat = CaptureItems(false);
                    if (cstat)
                        CutItems(true);
                }
                else
                {
                    cstat = CutItems(false);
                    if (cstat)
                        CaptureItems(true);
                }
            }
        }

        private void buttonSoftBypass_Click(object sender, EventArgs e)
        {
            // Requests the opposite of the current bypass flag. The state check may refuse the
            // change.
            CheckTargetState(!BypassCapWeight);
        }

        /// <summary>
        /// Reads the UV cut laser status when that instrument is found, and the capture laser
        /// status otherwise. The bypass is sent to hardware when it is being turned off, or turned
        /// on while the hardware key is present. The result then goes through the state check with
        /// changeState true.
        /// </summary>
        private bool CheckTargetState(bool newBypass)
        {

            laserStatus lstatus;
            if (api.hardware.FindInstrument(hardwareType.UVCUT))
            {
                api.hardware.CheckLaserStatus(hardwareType.UVCUT, out lstatus);
            }
            else
            {
                api.hardware.CheckLaserStatus(hardwareType.CAPTURE, out lstatus);
            }
            // For example, a request to turn bypass on without the key skips this block. The state
            // index then falls in 8 to 11, which forces the bypass back off.
            if( (!newBypass) || (newBypass && (lstatus.bypassInterlock == true)) )
            {
                SendBypassState(newBypass);
                lstatus.swInterlockBypass = newBypass;
            }

            return CheckLaserBypassState(lstatus, newBypass, true);
        }

        public bool SetCurrentCapInView(bool inView)
        {
            // Only the tooltip uses this flag, so setting it always returns true.
            CurrentCapInView = inView;
            SetComboTooltip();
            return true;
        }

        public bool SetCurrentCapOnSlide(bool onSlide)
        {
            CurrentCapOnSlide = onSlide;
            SetComboTooltip();
            return true;
        }

        /// <summary>
        /// Adds "Place cap, " to the front of the combo button tooltip when either cap flag is
        /// false. The rest of the text follows the capture/cut order.
        /// </summary>
        private void SetComboTooltip()
        {
            // Update the combo button tooltip based on mode and state of stage and device
            string tooltip = "";

            // Warn if the case is not there
            if (!CurrentCapInView || !CurrentCapOnSlide)
                tooltip = "Place cap, ";

            if (_LcmFirst)
                toolTip1.SetToolTip(this.buttonMicrodissect, tooltip + "IR Capture, then UV Cut");
            else
                toolTip1.SetToolTip(this.buttonMicrodissect, tooltip + "UV Cut, then IR Capture");

        }

        /// <summary>
        /// Public entry point that checks again using the current bypass flag and always updates
        /// the GUI and hardware.
        /// </summary>
        public bool CheckLaserBypassState(laserStatus lstatus)
        {
            return CheckLaserBypassState(lstatus, BypassCapWeight, true);
        }

        /// <summary>
        /// Packs bypass, hardware key, cap detected and laser on into a 4-bit index that picks a
        /// status message, colour and optional error. Indexes 1, 5 and 9 can switch off UV output,
        /// and 8 to 11 force bypass off. It returns true in every case.
        /// </summary>
        private bool CheckLaserBypassState(laserStatus lstatus, bool bypass, bool changeState)
        {
            // Called by Timer.Tick to check and update state of Laser in GUI
            // Update state based on rules below:
            // swInterlockBypass: Bypass                :TTTTFFFF
            // cap key:           bypassInterlock       :TTFFTTFF
            // cap in beam:       capweightFound        :TFTFTFTF
            //                                          ========
            // result:  0000      Disabled              :00000000 OFF
            // result:  0001      Disabled              :00000001 OFF **********
            // result:  0010      Ready to Fire         :00000010 READYYELLOW
            // result:  0011      Ready to Fire         :00000011 FIRERED

            // result:  0100      Disabled              :00000100 OFF******
            // result:  0101      Disabled              :00000101 OFF      OFF
            // result:  0110      Ready to Fire         :00000110 READYRED
            // result:  0111      Ready to Fire         :00000111 FIRE

            // result:  1000      Disabled              :00001000 OFF
            // result:  1001      Disabled              :00001001 OFF     
            // result:  1010      Ready to Fire         :00001010 READYYELLOW
            // result:  1011      Ready to Fire         :00001011 FIRED

            // result:  1100      Ready to Fire         :00001100 READYYELLOW
            // result:  1101      Firing                :00001101 FIRE
            // result:  1110      Ready to Fire         :00001110 READYRED
            // result:  1111      Firing                :00001111 FIRE
            
            //This function is called asynch from the timer thread... if we don't secure it
            //We can get in a deadlock with the lamp power and laser power thread that may call this also.
            //We add an asynch monitor to just make sure we are not in a situation where multiple threads
            //could cause a deadlock.
            lock (cutLock)
            {
                bool result = true;
                bool newbypass = bypass;
                string error = "";
                string statusmsg = "";
                int stateIdx = 0;

                // For example, bypass on, key present, no cap and laser on give 8 + 4 + 0 + 1 =
                // 13, which is the firing state with a light green button.
                stateIdx |= (bypass) ? 0x8 : 0;
                stateIdx |= (lstatus.bypassInterlock) ? 0x4 : 0;
                stateIdx |= (lstatus.capweightFound) ? 0x2 : 0;
                stateIdx |= (lstatus.laserOn) ? 0x1 : 0;

                switch (stateIdx)
                {
                    // Cap out of beam path and override off.
                    case 0: statusmsg = "Laser disabled because cap is out of beam path and override is off.";
                        BypassColor = Color.Red;
                        break;
                    case 1: statusmsg = "Laser disabled because cap is out of beam path and override is off.";
                        BypassColor = Color.Red;
                        error = "Lasers have been disabled because cap is out of beam path and override is off.  Change cap placement or enable override to continue.";
                        // Shutoff outputs/laser because it's assumed laser is transitioning from ready state.
                        if (changeState) api.hardware.SetUVSettings(0);
                        break;
                    case 2: statusmsg = "Laser ready to fire. Cap detected in beam path.";
                        BypassColor = Color.Yellow;
                        break;
                    case 3: statusmsg = "Laser is firing. Cap detected in beam path.";
                        BypassColor = Color.Green;
                        break;

                    // Override on and cap out of beam path.
                    case 4: statusmsg = "Laser disabled because cap is out of beam path and override is off.";
                        BypassColor = Color.Orange;
                        break;
                    case 5: statusmsg = "Laser disabled because cap is out of beam path and override is off.";
                        error = "Lasers have been disabled because cap is out of beam path and override is off.  Change cap placement or enable override to continue.";
                        BypassColor = Color.Orange;
                        // Shutoff outputs/laser because it's assumed laser is transitioning from ready state.
                        if (changeState) api.hardware.SetUVSettings(0);
                        break;
                    case 6: statusmsg = "Laser ready to fire. Cap detected in beam path.";
                        BypassColor = Color.Yellow;
                        break;
                    case 7: statusmsg = "Laser is firing. Cap detected in beam path.";
                        BypassColor = Color.Green;
                        break;

                    // No key and override state allowed.
                    case 8: statusmsg = "Laser disabled because cap is out of beam path and override is off.";
                        error = "Lasers cannot be enabled because the hardware bypass key is absent.";
                        BypassColor = Color.Red;
                        newbypass = false;
                        // No state change
                        break;
                    case 9: statusmsg = "Laser disabled because cap is out of beam path and override is off.";
                        error = "Lasers cannot be enabled because the hardware bypass key is absent.";
                        BypassColor = Color.Red;
                        // Shutoff outputs/laser because override button has been unchecked, transitioning from ready state.
                        if (changeState)
                        {
                            newbypass = false;
                            api.hardware.SetUVSettings(0);
                        }
                        break;
                    case 10: statusmsg = "Laser ready to fire. Cap detected in beam path.";
                        error = "Cap interlock cannot be bypassed because the hardware key is not detected.";
                        BypassColor = Color.Yellow;
                        newbypass = false;
                        break;
                    case 11: statusmsg = "Laser is firing. Cap detected in beam path.";
                        error = "Cap interlock cannot be bypassed because the hardware key is not detected.";
                        BypassColor = Color.Green;
                        newbypass = false;
                        break;

                    // Keyed and override
                    case 12: statusmsg = "Laser ready to fire. Cap overridden and not detected in beam path.";
                        BypassColor = Color.Yellow;
                        break;
                    case 13: statusmsg = "Laser is firing.  Cap overridden and not detected in beam path.";
                        BypassColor = Color.LightGreen;
                        break;
                    case 14: statusmsg = "Laser ready to fire.  Cap overridden but detected in beam path.";
                        BypassColor = Color.Yellow;
                        break;
                    case 15: statusmsg = "Laser is firing.  Cap overridden but detected in beam path.";
                        BypassColor = Color.Green;
                        break;
                    default: break;
                }


                // If the cap weight is lost then stop all stage movement
                if (stateIdx < 11)
                {
                    // With the index below 11, this stops the stage for indexes 0, 1, 4 and 5,
                    // which have bypass off and no cap. Indexes 8 and 9 have bypass on and are
                    // skipped.
                    if (((bypass == false) && (lstatus.capweightFound == false)))
                    {
                        api.hardware.StageStopOperation();
                        api.WriteToLog("Laser state check - stop stage operations command sent due to laser state.");
                    }
                }

                // The tooltip, hardware bypass and button image are touched only when changeState
                // is set. Both callers pass true.
                if (changeState)
                {
                    // Update tool tip
                    toolTip1.SetToolTip(this.buttonSoftBypass, statusmsg);

                    // Update the hardware if the bypass value changed due to the state check 
                    if (newbypass != lstatus.swInterlockBypass)
                        SendBypassState(newbypass);

                    // Set the new bypass cap weight to whatever it was decided to be
                    BypassCapWeight = newbypass;
                    // Applies the decided bypass to the button image and colour.
                    SetBypassButton();
                }

                if (error != "")
                {
                    // The message box is modal and is shown while cutLock is held, so other
                    // callers of this method wait until it is closed.
                    System.Windows.Forms.MessageBox.Show(error);
                }

                return result;
            }
        }

        /// <summary>
        /// Sends the same bypass flag to both the capture and UV cut lasers, records it and
        /// refreshes the button. It returns false without doing anything when api is null.
        /// </summary>
        private bool SendBypassState(bool bypass)
        {
            if (api != null)
            {
                api.hardware.SetLaserSoftwareBypass(hardwareType.CAPTURE, bypass);
                api.hardware.SetLaserSoftwareBypass(hardwareType.UVCUT, bypass);
                this.BypassCapWeight = bypass;
                SetBypassButton();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Picks the bypass-on or bypass-off image held by the hidden picture boxes, applies
        /// BypassColor and repaints the control.
        /// </summary>
        private bool SetBypassButton()
        {
            if (BypassCapWeight)
            {
                this.buttonSoftBypass.Image = this.pictureBoxLaserPR.Image;
            }
            else
            {
                this.buttonSoftBypass.Image = this.pictureBoxLaserNP.Image;
            }
            this.buttonSoftBypass.BackColor = BypassColor;
            this.Refresh();
            return true;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            DisplayOptions();
        }

        private void ALLControls_MouseMove(object sender, MouseEventArgs e)
        {
            this.Cursor = thisControlsCursor;
        }

        private void buttonCapToQC_Click(object sender, EventArgs e)
        {
            OffloadCap();
        }

        /// <summary>
        /// While the pointer moves, only the label is updated. The value is committed by MouseUp,
        /// KeyUp or ValueChanged.
        /// </summary>
        private void trackBarUVPowerMouseMove(object sender, MouseEventArgs e)
        {
            ALLControls_MouseMove(sender, e);
            updateUVPowerLabel();
        }

        private void updateUVPowerLabel()
        {
            // For example, a value of 805 shows "UV Laser Current: 80.5 %".
            UVPowerLabel.Text = "UV Laser Current: " + (trackBarUVPower.Value / 10f) + " %";
        }

        private void updateUVCuttingSpeedLabel()
        {
            label1.Text = "UV Cutting Speed: " + trackBarSpeed.Value + " µm/s";
        }

        /// <summary>
        /// Commits the power: it stores it in uvLaserPower and FirmwareUVPowerScale, sends it to
        /// SetUVSettings and notifies the parent. Several handlers call it with null arguments,
        /// which it does not read.
        /// </summary>
        private void trackBarUVPowerMouseUp(object sender, MouseEventArgs e)
        {
            updateUVPowerLabel();

            if (api != null)
            {
                uvLaserPower = trackBarUVPower.Value;
                api.captureGroup.cutCaptureSettings.FirmwareUVPowerScale = trackBarUVPower.Value;
                // Set the laser power based on position of trackbar if cutting
                api.hardware.SetUVSettings(trackBarUVPower.Value);
                object o = api.captureGroup.cutCaptureSettings;
                api.NotifyParentForm(userControlClicks.CUTSETTNG, userControlTypes.CARTRIDGE, o, "Cut and Capture Settings");
            }
        }

        private void trackBarSpeed_MouseMove(object sender, MouseEventArgs e)
        {
            ALLControls_MouseMove(sender, e);
            updateUVCuttingSpeedLabel();
        }

        private void trackBarSpeed_KeyUp(object sender, KeyEventArgs e)
        {
            updateUVCuttingSpeedLabel();
            // Keyboard changes to the speed slider are committed the same way as a mouse release.
            trackBarSpeed_MouseUp(null, null);
        }

        private void trackBarUVPowerKeyUp(object sender, KeyEventArgs e)
        {
            trackBarUVPowerMouseUp(null, null);
        }

        /// <summary>
        /// Runs for every change, including each step of a drag and each value set in code, so each
        /// one is sent to the hardware.
        /// </summary>
        private void trackBarUVPower_ValueChanged(object sender, EventArgs e)
        {
            trackBarUVPowerMouseUp(null, null);
        }

        /// <summary>
        /// A static lock, so every instance of this control shares it in CheckLaserBypassState.
        /// </summary>
        private static object cutLock = new object();

        /// <summary>
        /// The software bypass state this control believes is active. SendBypassState and the state
        /// check set it.
        /// </summary>
        private bool _BypassCapWeight = false;
        private bool BypassCapWeight
        {
            get { return _BypassCapWeight; }
            set { _BypassCapWeight = value; }
        }

        /// <summary>
        /// Starts light green. Load sets it to red, and each state check replaces it.
        /// </summary>
        private Color _BypassColor = Color.LightGreen;
        private Color BypassColor
        {
            get { return _BypassColor; }
            set { _BypassColor = value; }
        }


        /// <summary>
        /// Set through SetCurrentCapInView and used only to build the combo tooltip.
        /// </summary>
        private bool _CurrentCapInView = false;
        private bool CurrentCapInView
        {
            get { return _CurrentCapInView; }
            set { _CurrentCapInView = value; }
        }

        /// <summary>
        /// Set through SetCurrentCapOnSlide and used only to build the combo tooltip.
        /// </summary>
        private bool _CurrentCapOnSlide = false;
        private bool CurrentCapOnSlide
        {
            get { return _CurrentCapOnSlide; }
            set { _CurrentCapOnSlide = value; }
        }

    }

}
