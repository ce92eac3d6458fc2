/*
 * Dialog for microdissection options that drives the lamp, the lasers and focus through the P3api
 * object while the user works, and writes stored values only on OK. Load records the lamp diffuser
 * position, brightness and lamp/UV power. Closing restores the diffuser and brightness, turns the
 * lamp on and the IR laser and UV display off, so OK, Cancel and Escape all leave the hardware the
 * same way. The IR and UV Locate tabs are two-step flows: a Locate button fires the laser and sets
 * waitingForLaserSpot, then the shared OK handler reads the next mouse click as the spot and
 * stores a stage offset. The IR Spot Sizes tab edits diameter, power and duration for three sizes
 * through text boxes and a square-root track bar. Cut order and cap placement are held in fields
 * and copied to the parent control only on OK.
 */
namespace CutControl
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Threading;
	using System.Runtime.InteropServices;
    using CommonTypesParms;
    using CaptureGroupManager;
    using P3API;
    using FileManager;
    using HardwareManager;
    using Container;
    using SelectROITools;
    using ContainerManager;

	/// <summary>
	/// Microdissect options: cut/capture order, IR spot sizes and laser locating.
	/// </summary>
	public class CreateSpotSizesForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabPageselectSettings;
		private System.Windows.Forms.TabPage tabPageCapSettings;

		protected P3API.P3api	api = null;
		protected UserControlCut parent = null;

		private bool	lampOn = false;
		/// <summary>
		/// Drives the shared OK handler: None makes OK a no-op, IRSpot and UVSpot pick which laser
		/// offset the clicked point is stored for.
		/// </summary>
		private spotType waitingForLaserSpot = spotType.None;		// for waiting for spot dialogs
		/// <summary>
		/// Filled by reference in Load and written back in Closing, so brightness changes made
		/// while locating do not outlast the form.
		/// </summary>
		private float	savBrightness = 0;
		/// <summary>
		/// Overwritten in Load with the diffuser position reported by the hardware; Closing moves
		/// the diffuser back to it.
		/// </summary>
		private int		savLampDiffPos = 2;			// default to Bottom diffuser
		private System.Windows.Forms.PropertyGrid propertyGridSettings;
		private System.Windows.Forms.RadioButton radioButtonCapdiameter25;
		private System.Windows.Forms.RadioButton radioButtonCapdiameter5;
		private System.Windows.Forms.Button buttonLocateIR;
		private System.Windows.Forms.Button buttonLocateUV;
		private System.Windows.Forms.TextBox textBoxBias;
		private System.Windows.Forms.Label label3;
		/// <summary>
		/// Size index that was active when the form loaded; TurnOffIR, SetIR and SaveBiasSetting
		/// pass it to the hardware or back into Setting.
		/// </summary>
		private int		_initSizeIndex=0;
		private int		_irpower=0;
		private int		_irduration=0;
		private int		_irbias=0;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.CheckBox checkBoxLamp;
		private System.Windows.Forms.Button buttonLampToggle;
		private System.Windows.Forms.Button buttonOKIR;
		private System.Windows.Forms.Button buttonOKUV;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.CheckBox checkBoxUVPower;
        private System.Windows.Forms.Button buttonUVLaser;
        private System.Windows.Forms.Label label7;
		private System.Windows.Forms.RadioButton radioButtonTop;
		private System.Windows.Forms.RadioButton radioButtonBottom;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.TabPage tabPageIRLocate;
		/// <summary>
		/// Staged copy of the parent's LcmFirst; the radio handlers change it and only
		/// buttonOK_Click writes it back, so Cancel drops the choice.
		/// </summary>
		private bool	combiLcmFirst = true;
		private System.Windows.Forms.TabPage tabPageUVLocate;

		private bool	autoCapPlacement = false;
		private int		capPlacements = 3;

		/// <summary>
		/// Set at the end of Load; until then textBoxBias_TextChanged ignores edits.
		/// </summary>
		private bool	bFormLoaded = false;
		/// <summary>
		/// Diffuser position read when IR locating starts; OK or leaving the IR tab restores it,
		/// but only for positions 2 and 0.
		/// </summary>
		private int		irlocOldDiffPos = 0;
		private System.Windows.Forms.Label labelIR1;
		private System.Windows.Forms.Label labelIR2;
		private System.Windows.Forms.Label labelIR3;

		private System.Windows.Forms.CheckBox checkStep1;
		private System.Windows.Forms.CheckBox checkStep2;

		private System.Windows.Forms.Label labelUV1;
		private System.Windows.Forms.Label labelUV2;
		private System.Windows.Forms.Label labelUV3;

		private System.Windows.Forms.CheckBox checkStepUV1;
		private System.Windows.Forms.CheckBox checkStepUV2;

		/// <summary>
		/// Focus position taken before the UV laser is moved to its focus plane, restored when the
		/// laser is switched off or locating ends.
		/// </summary>
		private float	savZPosition = 0;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label labelUVinfo;
		private System.Windows.Forms.Button buttonAutoLocate;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.RadioButton radioLCM;
		private System.Windows.Forms.RadioButton radioUV;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.CheckBox checkAutoPlacement;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.ComboBox comboMaxPlacePerCap;
		private System.Windows.Forms.RadioButton radioButtonNone;
		private System.Windows.Forms.Button buttonRemSetIR;
		private System.Windows.Forms.TabPage tabPageSpotSizes;
		private System.Windows.Forms.Button buttonDefault;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.CheckBox checkBoxAutoMove;
		private System.Windows.Forms.Button buttonIRShot;
		private System.Windows.Forms.TrackBar trackBarSpotSize;
		private System.Windows.Forms.TextBox textBoxDurationL;
		private System.Windows.Forms.TextBox textBoxDurationM;
		private System.Windows.Forms.TextBox textBoxPowerL;
		private System.Windows.Forms.TextBox textBoxPowerM;
		private System.Windows.Forms.TextBox textBoxDiamL;
		private System.Windows.Forms.TextBox textBoxDiamM;
		private System.Windows.Forms.TextBox textBoxDiamS;
		private System.Windows.Forms.TextBox textBoxPowerS;
		private System.Windows.Forms.TextBox textBoxDurationS;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.RadioButton radioButtonL;
		private System.Windows.Forms.RadioButton radioButtonM;
		private System.Windows.Forms.RadioButton radioButtonS;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.PictureBox pictureBoxNormal;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.PictureBox pictureBoxSelected;
		private System.ComponentModel.IContainer components;
        /// <summary>
        /// Tab shown before the current one; the tab-change handler uses it to restore the diffuser
        /// only when leaving IR Locate.
        /// </summary>
        private TabPage lastTabPage;

        /// <summary>
        /// The constructor runs InitSpotSizes before Load, so api must already be non-null here.
        /// </summary>
        public CreateSpotSizesForm(P3api apiP, UserControlCut parentP)
		{
			api		= apiP;
			parent  = parentP;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            // With the enhanced UV laser the push button is hidden and only the check box switches
            // the laser.
            if (api.hardware.uvEnhancedLaser)
            {
                label1.Text = "Check box to turn UV laser ON/OFF.";
                buttonUVLaser.Visible = false;
            }

            // Only one open form may own the IR Spot Sizes tab: a second form drops the tab, and
            // the first one claims the flag and fills the tab's fields.
            if (api.IRSpotSizesOptionOpen)
            {
                tabControl1.Controls.Remove(tabPageSpotSizes);
            }
            else
            {
                api.IRSpotSizesOptionOpen = true;
                InitSpotSizes(api.captureGroup.cutCaptureSettings);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (checkBoxUVPower.Checked && api.hardware.uvEnhancedLaser && api != null)
                {
                    api.hardware.TurnOffEhancedLaser();
                }
                if (components != null)
                {
                    // The flag is released only by the form that still shows the tab, so a second
                    // form closing does not free the first one's claim.
                    if (tabControl1.Controls.Contains(tabPageSpotSizes))
                        api.IRSpotSizesOptionOpen = false;

                    components.Dispose();
                }
            }
            // Runs on every Dispose, also with disposing false, so the parent always learns the
            // options form is gone.
            parent.OptionsOpened = false;
            base.Dispose(disposing);
        }

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CutControl.CreateSpotSizesForm));
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.propertyGridSettings = new System.Windows.Forms.PropertyGrid();
            this.buttonLocateIR = new System.Windows.Forms.Button();
            this.buttonLocateUV = new System.Windows.Forms.Button();
            this.textBoxBias = new System.Windows.Forms.TextBox();
            this.buttonAutoLocate = new System.Windows.Forms.Button();
            this.buttonOKIR = new System.Windows.Forms.Button();
            this.buttonRemSetIR = new System.Windows.Forms.Button();
            this.trackBarSpotSize = new System.Windows.Forms.TrackBar();
            this.textBoxDurationL = new System.Windows.Forms.TextBox();
            this.textBoxDurationM = new System.Windows.Forms.TextBox();
            this.textBoxPowerL = new System.Windows.Forms.TextBox();
            this.textBoxPowerM = new System.Windows.Forms.TextBox();
            this.textBoxDiamL = new System.Windows.Forms.TextBox();
            this.textBoxDiamM = new System.Windows.Forms.TextBox();
            this.textBoxDiamS = new System.Windows.Forms.TextBox();
            this.textBoxPowerS = new System.Windows.Forms.TextBox();
            this.textBoxDurationS = new System.Windows.Forms.TextBox();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPageCapSettings = new System.Windows.Forms.TabPage();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.label5 = new System.Windows.Forms.Label();
            this.comboMaxPlacePerCap = new System.Windows.Forms.ComboBox();
            this.checkAutoPlacement = new System.Windows.Forms.CheckBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.radioUV = new System.Windows.Forms.RadioButton();
            this.radioLCM = new System.Windows.Forms.RadioButton();
            this.radioButtonCapdiameter5 = new System.Windows.Forms.RadioButton();
            this.radioButtonCapdiameter25 = new System.Windows.Forms.RadioButton();
            this.tabPageSpotSizes = new System.Windows.Forms.TabPage();
            this.buttonDefault = new System.Windows.Forms.Button();
            this.label11 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.checkBoxAutoMove = new System.Windows.Forms.CheckBox();
            this.buttonIRShot = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.radioButtonL = new System.Windows.Forms.RadioButton();
            this.radioButtonM = new System.Windows.Forms.RadioButton();
            this.radioButtonS = new System.Windows.Forms.RadioButton();
            this.label4 = new System.Windows.Forms.Label();
            this.pictureBoxNormal = new System.Windows.Forms.PictureBox();
            this.pictureBoxSelected = new System.Windows.Forms.PictureBox();
            this.tabPageUVLocate = new System.Windows.Forms.TabPage();
            this.labelUVinfo = new System.Windows.Forms.Label();
            this.checkStepUV2 = new System.Windows.Forms.CheckBox();
            this.checkStepUV1 = new System.Windows.Forms.CheckBox();
            this.labelUV3 = new System.Windows.Forms.Label();
            this.labelUV2 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonUVLaser = new System.Windows.Forms.Button();
            this.checkBoxUVPower = new System.Windows.Forms.CheckBox();
            this.labelUV1 = new System.Windows.Forms.Label();
            this.buttonOKUV = new System.Windows.Forms.Button();
            this.tabPageIRLocate = new System.Windows.Forms.TabPage();
            this.checkStep2 = new System.Windows.Forms.CheckBox();
            this.checkStep1 = new System.Windows.Forms.CheckBox();
            this.labelIR3 = new System.Windows.Forms.Label();
            this.labelIR2 = new System.Windows.Forms.Label();
            this.labelIR1 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.radioButtonNone = new System.Windows.Forms.RadioButton();
            this.radioButtonBottom = new System.Windows.Forms.RadioButton();
            this.radioButtonTop = new System.Windows.Forms.RadioButton();
            this.label7 = new System.Windows.Forms.Label();
            this.buttonLampToggle = new System.Windows.Forms.Button();
            this.checkBoxLamp = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.tabPageselectSettings = new System.Windows.Forms.TabPage();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.label12 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarSpotSize)).BeginInit();
            this.tabControl1.SuspendLayout();
            this.tabPageCapSettings.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.tabPageSpotSizes.SuspendLayout();
            this.tabPageUVLocate.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.tabPageIRLocate.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tabPageselectSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolTip1
            // 
            this.toolTip1.ShowAlways = true;
            // 
            // propertyGridSettings
            // 
            this.propertyGridSettings.BackColor = System.Drawing.Color.FromArgb(180, 191, 193);
            this.propertyGridSettings.CommandsBackColor = System.Drawing.Color.FromArgb(180, 191, 193);
            this.propertyGridSettings.CommandsVisibleIfAvailable = true;
            this.propertyGridSettings.HelpBackColor = System.Drawing.Color.FromArgb(180, 191, 193);
            this.propertyGridSettings.HelpVisible = false;
            this.propertyGridSettings.LargeButtons = false;
            this.propertyGridSettings.LineColor = System.Drawing.Color.FromArgb(180, 191, 193);
            this.propertyGridSettings.Location = new System.Drawing.Point(13, 16);
            this.propertyGridSettings.Name = "propertyGridSettings";
            this.propertyGridSettings.Size = new System.Drawing.Size(336, 248);
            this.propertyGridSettings.TabIndex = 1;
            this.propertyGridSettings.Text = "PropertyGrid";
            this.propertyGridSettings.ToolbarVisible = false;
            this.toolTip1.SetToolTip(this.propertyGridSettings, "Slide1");
            this.propertyGridSettings.ViewBackColor = System.Drawing.Color.FromArgb(180, 191, 193);
            this.propertyGridSettings.ViewForeColor = System.Drawing.SystemColors.WindowText;
            this.propertyGridSettings.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.propertyGridSettings_PropertyValueChanged);
            // 
            // buttonLocateIR
            // 
            this.buttonLocateIR.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonLocateIR.Location = new System.Drawing.Point(107, 69);
            this.buttonLocateIR.Name = "buttonLocateIR";
            this.buttonLocateIR.Size = new System.Drawing.Size(75, 28);
            this.buttonLocateIR.TabIndex = 101;
            this.buttonLocateIR.Text = "Locate IR";
            this.toolTip1.SetToolTip(this.buttonLocateIR, "Locate IR Capture Laser Spot");
            this.buttonLocateIR.Click += new System.EventHandler(this.buttonLocateIR_Click);
            // 
            // buttonLocateUV
            // 
            this.buttonLocateUV.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonLocateUV.Location = new System.Drawing.Point(107, 69);
            this.buttonLocateUV.Name = "buttonLocateUV";
            this.buttonLocateUV.Size = new System.Drawing.Size(75, 28);
            this.buttonLocateUV.TabIndex = 103;
            this.buttonLocateUV.Text = "Locate UV";
            this.toolTip1.SetToolTip(this.buttonLocateUV, "Locate UV Cut Laser");
            this.buttonLocateUV.Click += new System.EventHandler(this.buttonLocateUV_Click);
            // 
            // textBoxBias
            // 
            this.textBoxBias.Location = new System.Drawing.Point(201, 143);
            this.textBoxBias.Name = "textBoxBias";
            this.textBoxBias.Size = new System.Drawing.Size(56, 20);
            this.textBoxBias.TabIndex = 104;
            this.textBoxBias.Text = "";
            this.toolTip1.SetToolTip(this.textBoxBias, "Show current mA");
            this.textBoxBias.TextChanged += new System.EventHandler(this.textBoxBias_TextChanged);
            // 
            // buttonAutoLocate
            // 
            this.buttonAutoLocate.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonAutoLocate.Location = new System.Drawing.Point(107, 103);
            this.buttonAutoLocate.Name = "buttonAutoLocate";
            this.buttonAutoLocate.Size = new System.Drawing.Size(96, 28);
            this.buttonAutoLocate.TabIndex = 115;
            this.buttonAutoLocate.Text = "Auto Locate IR";
            this.toolTip1.SetToolTip(this.buttonAutoLocate, "Auto Locate IR Spot");
            this.buttonAutoLocate.Click += new System.EventHandler(this.buttonAutoLocate_Click);
            // 
            // buttonOKIR
            // 
            this.buttonOKIR.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonOKIR.Location = new System.Drawing.Point(215, 69);
            this.buttonOKIR.Name = "buttonOKIR";
            this.buttonOKIR.Size = new System.Drawing.Size(49, 28);
            this.buttonOKIR.TabIndex = 103;
            this.buttonOKIR.Text = "OK";
            this.toolTip1.SetToolTip(this.buttonOKIR, "Remember this IR spot location");
            this.buttonOKIR.Click += new System.EventHandler(this.buttonOKLocate_Click);
            // 
            // buttonRemSetIR
            // 
            this.buttonRemSetIR.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonRemSetIR.Location = new System.Drawing.Point(215, 103);
            this.buttonRemSetIR.Name = "buttonRemSetIR";
            this.buttonRemSetIR.Size = new System.Drawing.Size(113, 28);
            this.buttonRemSetIR.TabIndex = 116;
            this.buttonRemSetIR.Text = "Remember Settings";
            this.toolTip1.SetToolTip(this.buttonRemSetIR, "Remember camera settings to use when locating IR spot");
            this.buttonRemSetIR.Click += new System.EventHandler(this.buttonRemSetIR_Click);
            // 
            // trackBarSpotSize
            // 
            this.trackBarSpotSize.Location = new System.Drawing.Point(96, 176);
            this.trackBarSpotSize.Maximum = 1000;
            this.trackBarSpotSize.Name = "trackBarSpotSize";
            this.trackBarSpotSize.Size = new System.Drawing.Size(244, 45);
            this.trackBarSpotSize.TabIndex = 13;
            this.trackBarSpotSize.TabStop = false;
            this.trackBarSpotSize.TickFrequency = 1000;
            this.toolTip1.SetToolTip(this.trackBarSpotSize, "Change power and duration");
            this.trackBarSpotSize.ValueChanged += new System.EventHandler(this.trackBarSpotSize_ValueChanged);
            // 
            // textBoxDurationL
            // 
            this.textBoxDurationL.Location = new System.Drawing.Point(275, 136);
            this.textBoxDurationL.Name = "textBoxDurationL";
            this.textBoxDurationL.Size = new System.Drawing.Size(56, 20);
            this.textBoxDurationL.TabIndex = 12;
            this.textBoxDurationL.Text = "";
            this.toolTip1.SetToolTip(this.textBoxDurationL, "Duration in tenths of milliseconds");
            // 
            // textBoxDurationM
            // 
            this.textBoxDurationM.Location = new System.Drawing.Point(191, 136);
            this.textBoxDurationM.Name = "textBoxDurationM";
            this.textBoxDurationM.Size = new System.Drawing.Size(56, 20);
            this.textBoxDurationM.TabIndex = 8;
            this.textBoxDurationM.Text = "";
            this.toolTip1.SetToolTip(this.textBoxDurationM, "Duration in tenths of milliseconds");
            // 
            // textBoxPowerL
            // 
            this.textBoxPowerL.Location = new System.Drawing.Point(275, 104);
            this.textBoxPowerL.Name = "textBoxPowerL";
            this.textBoxPowerL.Size = new System.Drawing.Size(56, 20);
            this.textBoxPowerL.TabIndex = 11;
            this.textBoxPowerL.Text = "";
            this.toolTip1.SetToolTip(this.textBoxPowerL, "Power in mW");
            // 
            // textBoxPowerM
            // 
            this.textBoxPowerM.Location = new System.Drawing.Point(191, 104);
            this.textBoxPowerM.Name = "textBoxPowerM";
            this.textBoxPowerM.Size = new System.Drawing.Size(56, 20);
            this.textBoxPowerM.TabIndex = 7;
            this.textBoxPowerM.Text = "";
            this.toolTip1.SetToolTip(this.textBoxPowerM, "Power in mW");
            // 
            // textBoxDiamL
            // 
            this.textBoxDiamL.Location = new System.Drawing.Point(275, 72);
            this.textBoxDiamL.Name = "textBoxDiamL";
            this.textBoxDiamL.Size = new System.Drawing.Size(56, 20);
            this.textBoxDiamL.TabIndex = 10;
            this.textBoxDiamL.Text = "";
            this.toolTip1.SetToolTip(this.textBoxDiamL, "Diameter in microns");
            // 
            // textBoxDiamM
            // 
            this.textBoxDiamM.Location = new System.Drawing.Point(191, 72);
            this.textBoxDiamM.Name = "textBoxDiamM";
            this.textBoxDiamM.Size = new System.Drawing.Size(56, 20);
            this.textBoxDiamM.TabIndex = 6;
            this.textBoxDiamM.Text = "";
            this.toolTip1.SetToolTip(this.textBoxDiamM, "Diameter in microns");
            // 
            // textBoxDiamS
            // 
            this.textBoxDiamS.Location = new System.Drawing.Point(107, 72);
            this.textBoxDiamS.Name = "textBoxDiamS";
            this.textBoxDiamS.Size = new System.Drawing.Size(56, 20);
            this.textBoxDiamS.TabIndex = 2;
            this.textBoxDiamS.Text = "";
            this.toolTip1.SetToolTip(this.textBoxDiamS, "Diameter in microns");
            // 
            // textBoxPowerS
            // 
            this.textBoxPowerS.Location = new System.Drawing.Point(107, 104);
            this.textBoxPowerS.Name = "textBoxPowerS";
            this.textBoxPowerS.Size = new System.Drawing.Size(56, 20);
            this.textBoxPowerS.TabIndex = 3;
            this.textBoxPowerS.Text = "";
            this.toolTip1.SetToolTip(this.textBoxPowerS, "Power in mW");
            // 
            // textBoxDurationS
            // 
            this.textBoxDurationS.Location = new System.Drawing.Point(107, 136);
            this.textBoxDurationS.Name = "textBoxDurationS";
            this.textBoxDurationS.Size = new System.Drawing.Size(56, 20);
            this.textBoxDurationS.TabIndex = 4;
            this.textBoxDurationS.Text = "";
            this.toolTip1.SetToolTip(this.textBoxDurationS, "Duration in tenths of milliseconds");
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPageCapSettings);
            this.tabControl1.Controls.Add(this.tabPageSpotSizes);
            this.tabControl1.Controls.Add(this.tabPageUVLocate);
            this.tabControl1.Controls.Add(this.tabPageIRLocate);
            this.tabControl1.Controls.Add(this.tabPageselectSettings);
            this.tabControl1.Location = new System.Drawing.Point(8, 8);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(376, 392);
            this.tabControl1.TabIndex = 99;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // tabPageCapSettings
            // 
            this.tabPageCapSettings.Controls.Add(this.groupBox4);
            this.tabPageCapSettings.Controls.Add(this.groupBox3);
            this.tabPageCapSettings.Controls.Add(this.radioButtonCapdiameter5);
            this.tabPageCapSettings.Controls.Add(this.radioButtonCapdiameter25);
            this.tabPageCapSettings.Location = new System.Drawing.Point(4, 22);
            this.tabPageCapSettings.Name = "tabPageCapSettings";
            this.tabPageCapSettings.Size = new System.Drawing.Size(368, 307);
            this.tabPageCapSettings.TabIndex = 2;
            this.tabPageCapSettings.Text = "Microdissect";
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.label5);
            this.groupBox4.Controls.Add(this.comboMaxPlacePerCap);
            this.groupBox4.Controls.Add(this.checkAutoPlacement);
            this.groupBox4.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBox4.Location = new System.Drawing.Point(27, 208);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(312, 104);
            this.groupBox4.TabIndex = 6;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Cap Placement";
            this.groupBox4.Visible = false;
            // 
            // label5
            // 
            this.label5.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label5.Location = new System.Drawing.Point(85, 49);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(144, 16);
            this.label5.TabIndex = 8;
            this.label5.Text = "Maximum Placements Per Cap";
            // 
            // comboMaxPlacePerCap
            // 
            this.comboMaxPlacePerCap.Items.AddRange(new object[] {
                                                                     "1",
                                                                     "2",
                                                                     "3",
                                                                     "4",
                                                                     "5"});
            this.comboMaxPlacePerCap.Location = new System.Drawing.Point(85, 65);
            this.comboMaxPlacePerCap.Name = "comboMaxPlacePerCap";
            this.comboMaxPlacePerCap.Size = new System.Drawing.Size(121, 21);
            this.comboMaxPlacePerCap.TabIndex = 7;
            this.comboMaxPlacePerCap.TextChanged += new System.EventHandler(this.comboMaxPlacePerCap_TextChanged);
            // 
            // checkAutoPlacement
            // 
            this.checkAutoPlacement.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.checkAutoPlacement.Location = new System.Drawing.Point(85, 19);
            this.checkAutoPlacement.Name = "checkAutoPlacement";
            this.checkAutoPlacement.Size = new System.Drawing.Size(128, 24);
            this.checkAutoPlacement.TabIndex = 6;
            this.checkAutoPlacement.Text = "Auto Cap Placement";
            this.checkAutoPlacement.CheckedChanged += new System.EventHandler(this.checkAutoPlacement_CheckedChanged);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.radioUV);
            this.groupBox3.Controls.Add(this.radioLCM);
            this.groupBox3.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBox3.Location = new System.Drawing.Point(27, 40);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(312, 96);
            this.groupBox3.TabIndex = 4;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "IR-Capture and UV-Cut";
            // 
            // radioUV
            // 
            this.radioUV.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.radioUV.Location = new System.Drawing.Point(84, 55);
            this.radioUV.Name = "radioUV";
            this.radioUV.Size = new System.Drawing.Size(144, 24);
            this.radioUV.TabIndex = 1;
            this.radioUV.Text = "UV-Cut first";
            this.radioUV.CheckedChanged += new System.EventHandler(this.radioUV_CheckedChanged);
            // 
            // radioLCM
            // 
            this.radioLCM.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.radioLCM.Location = new System.Drawing.Point(84, 31);
            this.radioLCM.Name = "radioLCM";
            this.radioLCM.Size = new System.Drawing.Size(144, 24);
            this.radioLCM.TabIndex = 0;
            this.radioLCM.Text = "IR Capture first";
            this.radioLCM.CheckedChanged += new System.EventHandler(this.radioLCM_CheckedChanged);
            // 
            // radioButtonCapdiameter5
            // 
            this.radioButtonCapdiameter5.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.radioButtonCapdiameter5.Location = new System.Drawing.Point(111, 176);
            this.radioButtonCapdiameter5.Name = "radioButtonCapdiameter5";
            this.radioButtonCapdiameter5.Size = new System.Drawing.Size(162, 24);
            this.radioButtonCapdiameter5.TabIndex = 1;
            this.radioButtonCapdiameter5.Text = "Macro Cap Diameter 5 mm";
            this.radioButtonCapdiameter5.Visible = false;
            // 
            // radioButtonCapdiameter25
            // 
            this.radioButtonCapdiameter25.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.radioButtonCapdiameter25.Location = new System.Drawing.Point(111, 152);
            this.radioButtonCapdiameter25.Name = "radioButtonCapdiameter25";
            this.radioButtonCapdiameter25.Size = new System.Drawing.Size(144, 24);
            this.radioButtonCapdiameter25.TabIndex = 0;
            this.radioButtonCapdiameter25.Text = "HS Cap Diameter 2.5 mm";
            this.radioButtonCapdiameter25.Visible = false;
            // 
            // tabPageSpotSizes
            // 
            this.tabPageSpotSizes.Controls.Add(this.buttonDefault);
            this.tabPageSpotSizes.Controls.Add(this.label11);
            this.tabPageSpotSizes.Controls.Add(this.label10);
            this.tabPageSpotSizes.Controls.Add(this.label9);
            this.tabPageSpotSizes.Controls.Add(this.checkBoxAutoMove);
            this.tabPageSpotSizes.Controls.Add(this.buttonIRShot);
            this.tabPageSpotSizes.Controls.Add(this.trackBarSpotSize);
            this.tabPageSpotSizes.Controls.Add(this.textBoxDurationL);
            this.tabPageSpotSizes.Controls.Add(this.textBoxDurationM);
            this.tabPageSpotSizes.Controls.Add(this.textBoxPowerL);
            this.tabPageSpotSizes.Controls.Add(this.textBoxPowerM);
            this.tabPageSpotSizes.Controls.Add(this.textBoxDiamL);
            this.tabPageSpotSizes.Controls.Add(this.textBoxDiamM);
            this.tabPageSpotSizes.Controls.Add(this.textBoxDiamS);
            this.tabPageSpotSizes.Controls.Add(this.textBoxPowerS);
            this.tabPageSpotSizes.Controls.Add(this.textBoxDurationS);
            this.tabPageSpotSizes.Controls.Add(this.label6);
            this.tabPageSpotSizes.Controls.Add(this.label2);
            this.tabPageSpotSizes.Controls.Add(this.label8);
            this.tabPageSpotSizes.Controls.Add(this.radioButtonL);
            this.tabPageSpotSizes.Controls.Add(this.radioButtonM);
            this.tabPageSpotSizes.Controls.Add(this.radioButtonS);
            this.tabPageSpotSizes.Controls.Add(this.label4);
            this.tabPageSpotSizes.Controls.Add(this.pictureBoxNormal);
            this.tabPageSpotSizes.Controls.Add(this.pictureBoxSelected);
            this.tabPageSpotSizes.Location = new System.Drawing.Point(4, 22);
            this.tabPageSpotSizes.Name = "tabPageSpotSizes";
            this.tabPageSpotSizes.Size = new System.Drawing.Size(368, 366);
            this.tabPageSpotSizes.TabIndex = 6;
            this.tabPageSpotSizes.Text = "IR Spot Sizes";
            // 
            // buttonDefault
            // 
            this.buttonDefault.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonDefault.Location = new System.Drawing.Point(160, 232);
            this.buttonDefault.Name = "buttonDefault";
            this.buttonDefault.Size = new System.Drawing.Size(80, 24);
            this.buttonDefault.TabIndex = 119;
            this.buttonDefault.Text = "Default";
            this.buttonDefault.Click += new System.EventHandler(this.buttonDefault_Click);
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label11.Location = new System.Drawing.Point(312, 208);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(36, 16);
            this.label11.TabIndex = 118;
            this.label11.Text = "strong";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label10.Location = new System.Drawing.Point(96, 208);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(31, 16);
            this.label10.TabIndex = 117;
            this.label10.Text = "weak";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label9.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label9.Location = new System.Drawing.Point(168, 160);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(102, 16);
            this.label9.TabIndex = 116;
            this.label9.Text = "Power and duration";
            // 
            // checkBoxAutoMove
            // 
            this.checkBoxAutoMove.Checked = true;
            this.checkBoxAutoMove.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxAutoMove.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.checkBoxAutoMove.Location = new System.Drawing.Point(200, 272);
            this.checkBoxAutoMove.Name = "checkBoxAutoMove";
            this.checkBoxAutoMove.Size = new System.Drawing.Size(112, 24);
            this.checkBoxAutoMove.TabIndex = 15;
            this.checkBoxAutoMove.TabStop = false;
            this.checkBoxAutoMove.Text = "Auto move stage";
            // 
            // buttonIRShot
            // 
            this.buttonIRShot.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonIRShot.Location = new System.Drawing.Point(112, 272);
            this.buttonIRShot.Name = "buttonIRShot";
            this.buttonIRShot.Size = new System.Drawing.Size(72, 24);
            this.buttonIRShot.TabIndex = 14;
            this.buttonIRShot.TabStop = false;
            this.buttonIRShot.Text = "Test IR Shot";
            this.buttonIRShot.Click += new System.EventHandler(this.buttonIRShot_Click);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label6.Location = new System.Drawing.Point(5, 72);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(103, 16);
            this.label6.TabIndex = 115;
            this.label6.Text = "Spot Diameter (um)";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label2.Location = new System.Drawing.Point(5, 136);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(47, 16);
            this.label2.TabIndex = 113;
            this.label2.Text = "Duration";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label8.Location = new System.Drawing.Point(5, 104);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(36, 16);
            this.label8.TabIndex = 114;
            this.label8.Text = "Power";
            this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // radioButtonL
            // 
            this.radioButtonL.Appearance = System.Windows.Forms.Appearance.Button;
            this.radioButtonL.Image = ((System.Drawing.Image)(resources.GetObject("radioButtonL.Image")));
            this.radioButtonL.Location = new System.Drawing.Point(291, 34);
            this.radioButtonL.Name = "radioButtonL";
            this.radioButtonL.Size = new System.Drawing.Size(24, 24);
            this.radioButtonL.TabIndex = 9;
            this.radioButtonL.CheckedChanged += new System.EventHandler(this.radioButtonL_CheckedChanged);
            // 
            // radioButtonM
            // 
            this.radioButtonM.Appearance = System.Windows.Forms.Appearance.Button;
            this.radioButtonM.Image = ((System.Drawing.Image)(resources.GetObject("radioButtonM.Image")));
            this.radioButtonM.Location = new System.Drawing.Point(207, 34);
            this.radioButtonM.Name = "radioButtonM";
            this.radioButtonM.Size = new System.Drawing.Size(24, 24);
            this.radioButtonM.TabIndex = 5;
            this.radioButtonM.CheckedChanged += new System.EventHandler(this.radioButtonM_CheckedChanged);
            // 
            // radioButtonS
            // 
            this.radioButtonS.Appearance = System.Windows.Forms.Appearance.Button;
            this.radioButtonS.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.radioButtonS.Image = ((System.Drawing.Image)(resources.GetObject("radioButtonS.Image")));
            this.radioButtonS.Location = new System.Drawing.Point(123, 34);
            this.radioButtonS.Name = "radioButtonS";
            this.radioButtonS.Size = new System.Drawing.Size(24, 24);
            this.radioButtonS.TabIndex = 1;
            this.radioButtonS.CheckedChanged += new System.EventHandler(this.radioButtonS_CheckedChanged);
            // 
            // label4
            // 
            this.label4.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label4.Location = new System.Drawing.Point(8, 8);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(168, 16);
            this.label4.TabIndex = 98;
            this.label4.Text = "Edit settings per spot sizes";
            // 
            // pictureBoxNormal
            // 
            this.pictureBoxNormal.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxNormal.Image")));
            this.pictureBoxNormal.Location = new System.Drawing.Point(8, 208);
            this.pictureBoxNormal.Name = "pictureBoxNormal";
            this.pictureBoxNormal.Size = new System.Drawing.Size(32, 32);
            this.pictureBoxNormal.TabIndex = 95;
            this.pictureBoxNormal.TabStop = false;
            this.pictureBoxNormal.Visible = false;
            // 
            // pictureBoxSelected
            // 
            this.pictureBoxSelected.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxSelected.Image")));
            this.pictureBoxSelected.Location = new System.Drawing.Point(8, 256);
            this.pictureBoxSelected.Name = "pictureBoxSelected";
            this.pictureBoxSelected.Size = new System.Drawing.Size(32, 32);
            this.pictureBoxSelected.TabIndex = 95;
            this.pictureBoxSelected.TabStop = false;
            this.pictureBoxSelected.Visible = false;
            // 
            // tabPageUVLocate
            // 
            this.tabPageUVLocate.Controls.Add(this.label15);
            this.tabPageUVLocate.Controls.Add(this.label14);
            this.tabPageUVLocate.Controls.Add(this.label13);
            this.tabPageUVLocate.Controls.Add(this.label12);
            this.tabPageUVLocate.Controls.Add(this.labelUVinfo);
            this.tabPageUVLocate.Controls.Add(this.checkStepUV2);
            this.tabPageUVLocate.Controls.Add(this.checkStepUV1);
            this.tabPageUVLocate.Controls.Add(this.labelUV3);
            this.tabPageUVLocate.Controls.Add(this.labelUV2);
            this.tabPageUVLocate.Controls.Add(this.groupBox2);
            this.tabPageUVLocate.Controls.Add(this.labelUV1);
            this.tabPageUVLocate.Controls.Add(this.buttonOKUV);
            this.tabPageUVLocate.Controls.Add(this.buttonLocateUV);
            this.tabPageUVLocate.Location = new System.Drawing.Point(4, 22);
            this.tabPageUVLocate.Name = "tabPageUVLocate";
            this.tabPageUVLocate.Size = new System.Drawing.Size(368, 366);
            this.tabPageUVLocate.TabIndex = 4;
            this.tabPageUVLocate.Text = "UV Locate";
            // 
            // labelUVinfo
            // 
            this.labelUVinfo.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.labelUVinfo.Location = new System.Drawing.Point(12, 304);
            this.labelUVinfo.Name = "labelUVinfo";
            this.labelUVinfo.Size = new System.Drawing.Size(336, 32);
            this.labelUVinfo.TabIndex = 117;
            this.labelUVinfo.Text = "label7";
            // 
            // checkStepUV2
            // 
            this.checkStepUV2.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkStepUV2.Checked = true;
            this.checkStepUV2.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkStepUV2.Enabled = false;
            this.checkStepUV2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.checkStepUV2.Location = new System.Drawing.Point(16, 39);
            this.checkStepUV2.Name = "checkStepUV2";
            this.checkStepUV2.Size = new System.Drawing.Size(16, 24);
            this.checkStepUV2.TabIndex = 115;
            this.checkStepUV2.Text = "checkBox2";
            // 
            // checkStepUV1
            // 
            this.checkStepUV1.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkStepUV1.Checked = true;
            this.checkStepUV1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkStepUV1.Enabled = false;
            this.checkStepUV1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.checkStepUV1.Location = new System.Drawing.Point(16, 22);
            this.checkStepUV1.Name = "checkStepUV1";
            this.checkStepUV1.Size = new System.Drawing.Size(16, 24);
            this.checkStepUV1.TabIndex = 114;
            this.checkStepUV1.Text = "checkBox1";
            // 
            // labelUV3
            // 
            this.labelUV3.AutoSize = true;
            this.labelUV3.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.labelUV3.Location = new System.Drawing.Point(40, 44);
            this.labelUV3.Name = "labelUV3";
            this.labelUV3.Size = new System.Drawing.Size(35, 16);
            this.labelUV3.TabIndex = 109;
            this.labelUV3.Text = "label7";
            // 
            // labelUV2
            // 
            this.labelUV2.AutoSize = true;
            this.labelUV2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.labelUV2.Location = new System.Drawing.Point(40, 27);
            this.labelUV2.Name = "labelUV2";
            this.labelUV2.Size = new System.Drawing.Size(35, 16);
            this.labelUV2.TabIndex = 108;
            this.labelUV2.Text = "label7";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.buttonUVLaser);
            this.groupBox2.Controls.Add(this.checkBoxUVPower);
            this.groupBox2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBox2.Location = new System.Drawing.Point(32, 184);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(296, 107);
            this.groupBox2.TabIndex = 107;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "UV Laser";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label1.Location = new System.Drawing.Point(16, 23);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(263, 16);
            this.label1.TabIndex = 117;
            this.label1.Text = "Check box or push button to turn UV laser ON/OFF.";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // buttonUVLaser
            // 
            this.buttonUVLaser.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonUVLaser.Location = new System.Drawing.Point(106, 73);
            this.buttonUVLaser.Name = "buttonUVLaser";
            this.buttonUVLaser.TabIndex = 106;
            this.buttonUVLaser.Text = "Push On";
            this.buttonUVLaser.MouseUp += new System.Windows.Forms.MouseEventHandler(this.buttonUVLaser_MouseUp);
            this.buttonUVLaser.MouseDown += new System.Windows.Forms.MouseEventHandler(this.buttonUVLaser_MouseDown);
            // 
            // checkBoxUVPower
            // 
            this.checkBoxUVPower.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.checkBoxUVPower.Location = new System.Drawing.Point(95, 46);
            this.checkBoxUVPower.Name = "checkBoxUVPower";
            this.checkBoxUVPower.Size = new System.Drawing.Size(96, 24);
            this.checkBoxUVPower.TabIndex = 105;
            this.checkBoxUVPower.Text = "UV Current On";
            this.checkBoxUVPower.CheckedChanged += new System.EventHandler(this.checkBoxUVPower_CheckedChanged);
            // 
            // labelUV1
            // 
            this.labelUV1.AutoSize = true;
            this.labelUV1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.labelUV1.Location = new System.Drawing.Point(16, 8);
            this.labelUV1.Name = "labelUV1";
            this.labelUV1.Size = new System.Drawing.Size(35, 16);
            this.labelUV1.TabIndex = 106;
            this.labelUV1.Text = "label7";
            // 
            // buttonOKUV
            // 
            this.buttonOKUV.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonOKUV.Location = new System.Drawing.Point(189, 69);
            this.buttonOKUV.Name = "buttonOKUV";
            this.buttonOKUV.Size = new System.Drawing.Size(75, 28);
            this.buttonOKUV.TabIndex = 105;
            this.buttonOKUV.Text = "OK";
            this.buttonOKUV.Click += new System.EventHandler(this.buttonOKLocate_Click);
            // 
            // tabPageIRLocate
            // 
            this.tabPageIRLocate.Controls.Add(this.buttonRemSetIR);
            this.tabPageIRLocate.Controls.Add(this.buttonAutoLocate);
            this.tabPageIRLocate.Controls.Add(this.checkStep2);
            this.tabPageIRLocate.Controls.Add(this.checkStep1);
            this.tabPageIRLocate.Controls.Add(this.labelIR3);
            this.tabPageIRLocate.Controls.Add(this.labelIR2);
            this.tabPageIRLocate.Controls.Add(this.labelIR1);
            this.tabPageIRLocate.Controls.Add(this.groupBox1);
            this.tabPageIRLocate.Controls.Add(this.textBoxBias);
            this.tabPageIRLocate.Controls.Add(this.label3);
            this.tabPageIRLocate.Controls.Add(this.buttonOKIR);
            this.tabPageIRLocate.Controls.Add(this.buttonLocateIR);
            this.tabPageIRLocate.Location = new System.Drawing.Point(4, 22);
            this.tabPageIRLocate.Name = "tabPageIRLocate";
            this.tabPageIRLocate.Size = new System.Drawing.Size(368, 307);
            this.tabPageIRLocate.TabIndex = 3;
            this.tabPageIRLocate.Text = "IR Locate";
            this.tabPageIRLocate.LostFocus += new System.EventHandler(this.tabPageIRLocate_LostFocus);
            this.tabPageIRLocate.GotFocus += new System.EventHandler(this.tabPageIRLocate_GotFocus);
            // 
            // checkStep2
            // 
            this.checkStep2.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkStep2.Checked = true;
            this.checkStep2.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkStep2.Enabled = false;
            this.checkStep2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.checkStep2.Location = new System.Drawing.Point(16, 39);
            this.checkStep2.Name = "checkStep2";
            this.checkStep2.Size = new System.Drawing.Size(16, 24);
            this.checkStep2.TabIndex = 114;
            this.checkStep2.Text = "checkBox1";
            this.checkStep2.Visible = false;
            // 
            // checkStep1
            // 
            this.checkStep1.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkStep1.Checked = true;
            this.checkStep1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkStep1.Enabled = false;
            this.checkStep1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.checkStep1.Location = new System.Drawing.Point(16, 22);
            this.checkStep1.Name = "checkStep1";
            this.checkStep1.Size = new System.Drawing.Size(16, 24);
            this.checkStep1.TabIndex = 113;
            this.checkStep1.Text = "checkBox1";
            // 
            // labelIR3
            // 
            this.labelIR3.AutoSize = true;
            this.labelIR3.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.labelIR3.ForeColor = System.Drawing.Color.Red;
            this.labelIR3.Location = new System.Drawing.Point(40, 44);
            this.labelIR3.Name = "labelIR3";
            this.labelIR3.Size = new System.Drawing.Size(40, 16);
            this.labelIR3.TabIndex = 111;
            this.labelIR3.Text = "label7c";
            // 
            // labelIR2
            // 
            this.labelIR2.AutoSize = true;
            this.labelIR2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.labelIR2.Location = new System.Drawing.Point(40, 27);
            this.labelIR2.Name = "labelIR2";
            this.labelIR2.Size = new System.Drawing.Size(41, 16);
            this.labelIR2.TabIndex = 110;
            this.labelIR2.Text = "label7b";
            // 
            // labelIR1
            // 
            this.labelIR1.AutoSize = true;
            this.labelIR1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.labelIR1.ForeColor = System.Drawing.Color.Red;
            this.labelIR1.Location = new System.Drawing.Point(16, 8);
            this.labelIR1.Name = "labelIR1";
            this.labelIR1.Size = new System.Drawing.Size(41, 16);
            this.labelIR1.TabIndex = 108;
            this.labelIR1.Text = "label7a";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.radioButtonNone);
            this.groupBox1.Controls.Add(this.radioButtonBottom);
            this.groupBox1.Controls.Add(this.radioButtonTop);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.buttonLampToggle);
            this.groupBox1.Controls.Add(this.checkBoxLamp);
            this.groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBox1.Location = new System.Drawing.Point(32, 174);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(296, 88);
            this.groupBox1.TabIndex = 107;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Microscope Lamp";
            // 
            // radioButtonNone
            // 
            this.radioButtonNone.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.radioButtonNone.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.radioButtonNone.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.radioButtonNone.Location = new System.Drawing.Point(170, 62);
            this.radioButtonNone.Name = "radioButtonNone";
            this.radioButtonNone.Size = new System.Drawing.Size(48, 14);
            this.radioButtonNone.TabIndex = 112;
            this.radioButtonNone.Text = "Out";
            this.radioButtonNone.CheckedChanged += new System.EventHandler(this.radioButtonNone_CheckedChanged);
            // 
            // radioButtonBottom
            // 
            this.radioButtonBottom.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.radioButtonBottom.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.radioButtonBottom.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.radioButtonBottom.Location = new System.Drawing.Point(105, 62);
            this.radioButtonBottom.Name = "radioButtonBottom";
            this.radioButtonBottom.Size = new System.Drawing.Size(56, 14);
            this.radioButtonBottom.TabIndex = 111;
            this.radioButtonBottom.Text = "In";
            this.radioButtonBottom.CheckedChanged += new System.EventHandler(this.radioButtonBottom_CheckedChanged);
            // 
            // radioButtonTop
            // 
            this.radioButtonTop.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.radioButtonTop.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.radioButtonTop.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.radioButtonTop.Location = new System.Drawing.Point(248, 62);
            this.radioButtonTop.Name = "radioButtonTop";
            this.radioButtonTop.Size = new System.Drawing.Size(48, 14);
            this.radioButtonTop.TabIndex = 110;
            this.radioButtonTop.Text = "Top";
            this.radioButtonTop.Visible = false;
            this.radioButtonTop.CheckedChanged += new System.EventHandler(this.radioButtonTop_CheckedChanged);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label7.Location = new System.Drawing.Point(40, 60);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(46, 16);
            this.label7.TabIndex = 109;
            this.label7.Text = "Diffuser:";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // buttonLampToggle
            // 
            this.buttonLampToggle.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonLampToggle.Location = new System.Drawing.Point(157, 23);
            this.buttonLampToggle.Name = "buttonLampToggle";
            this.buttonLampToggle.Size = new System.Drawing.Size(75, 24);
            this.buttonLampToggle.TabIndex = 108;
            this.buttonLampToggle.Text = "Lamp toggle";
            this.buttonLampToggle.Click += new System.EventHandler(this.buttonLampToggle_Click);
            // 
            // checkBoxLamp
            // 
            this.checkBoxLamp.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.checkBoxLamp.Location = new System.Drawing.Point(46, 23);
            this.checkBoxLamp.Name = "checkBoxLamp";
            this.checkBoxLamp.Size = new System.Drawing.Size(112, 24);
            this.checkBoxLamp.TabIndex = 107;
            this.checkBoxLamp.Text = "Lamp Power On";
            this.checkBoxLamp.Click += new System.EventHandler(this.checkBoxLamp_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label3.Location = new System.Drawing.Point(81, 145);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(106, 16);
            this.label3.TabIndex = 105;
            this.label3.Text = "Show Current (Bias)";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tabPageselectSettings
            // 
            this.tabPageselectSettings.Controls.Add(this.propertyGridSettings);
            this.tabPageselectSettings.Location = new System.Drawing.Point(4, 22);
            this.tabPageselectSettings.Name = "tabPageselectSettings";
            this.tabPageselectSettings.Size = new System.Drawing.Size(368, 307);
            this.tabPageselectSettings.TabIndex = 1;
            this.tabPageselectSettings.Text = "Select Settings";
            // 
            // buttonCancel
            // 
            this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonCancel.Location = new System.Drawing.Point(195, 424);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(74, 24);
            this.buttonCancel.TabIndex = 100;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonOK.Location = new System.Drawing.Point(115, 424);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(74, 24);
            this.buttonOK.TabIndex = 101;
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // label12
            // 
            this.label12.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label12.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, (System.Drawing.FontStyle.Bold), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label12.Location = new System.Drawing.Point(16, 104);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(336, 16);
            this.label12.TabIndex = 118;
            this.label12.Text = "Note:  If the UV laser does not fire during UV Locate:";
            // 
            // label13
            // 
            this.label13.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label13.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label13.Location = new System.Drawing.Point(16, 120);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(336, 16);
            this.label13.TabIndex = 119;
            this.label13.Text = "1. Manually turn on the UV laser by checking the “UV Current On”.";
            // 
            // label14
            // 
            this.label14.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label14.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label14.Location = new System.Drawing.Point(16, 136);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(336, 16);
            this.label14.TabIndex = 120;
            this.label14.Text = "2. Uncheck to turn off the laser.";
            // 
            // label15
            // 
            this.label15.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label15.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label15.Location = new System.Drawing.Point(16, 152);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(336, 16);
            this.label15.TabIndex = 121;
            this.label15.Text = "3. Repeat above steps for Locating UV Laser";
            // 
            // CreateSpotSizesForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(389, 464);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.tabControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CreateSpotSizesForm";
            this.Text = "Microdissect Options";
            this.TopMost = true;
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CreateSpotSizesForm_KeyDown);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.CreateSpotSizesForm_Closing);
            this.Load += new System.EventHandler(this.CreateSpotSizesForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.trackBarSpotSize)).EndInit();
            this.tabControl1.ResumeLayout(false);
            this.tabPageCapSettings.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.tabPageSpotSizes.ResumeLayout(false);
            this.tabPageUVLocate.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.tabPageIRLocate.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.tabPageselectSettings.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

		/// <summary>
		/// Startup initializations
		/// </summary>
		private void CreateSpotSizesForm_Load(object sender, System.EventArgs e)
		{
			CutCaptureSettings savedAllSettings = api.captureGroup.cutCaptureSettings;
			// The property grid edits this settings object directly, so its changes take effect at
			// once and Cancel does not undo them.
			propertyGridSettings.SelectedObject = savedAllSettings;
			radioButtonCapdiameter5.Checked = true;
			if (api != null)
			{
				api.NotifyParentForm(userControlClicks.CutOptionsOpened, userControlTypes.CutControl, null);
				// Setting is read as an integer index; the other code here treats 0, 1 and 2 as
				// Small, Medium and Large.
				_initSizeIndex = (int)api.captureGroup.cutCaptureSettings.Setting;
				_irbias = api.StoredSettings.Values.IRLocateDefaults.IRBias;
				// Written while bFormLoaded is still false, so the TextChanged handler neither
				// fires the IR laser nor saves the bias.
				textBoxBias.Text = _irbias.ToString();
				float lowBright = 0, highBright = 0, brightStep = 0;
				bool autoBright = false;
				// Only savBrightness is kept from this call; the range and step outputs are
				// discarded.
				api.GetBrightnessRange(ref lowBright, ref highBright, ref savBrightness, ref autoBright, ref brightStep);

				int lampPwr = 0, lampOnDiff = 0;
				api.hardware.GetLampPwrOnDiff(out lampPwr, out lampOnDiff, out savLampDiffPos);
				// Checking this radio raises its handler, which moves the diffuser to position 0
				// as soon as the form opens.
				radioButtonNone.Checked = true;
				int onOff = 0, pwr = 0;
				// onOff is a scratch output; only pwr decides the lamp state, pwr 1 meaning on.
				api.hardware.GetLampOnOff(ref onOff, ref pwr);									// get power currently on
				lampOn = (pwr == 1);
				checkBoxLamp.Checked = lampOn;

				int uvPwr = 0;
				bool uvManual = false;
				api.hardware.GetUVSettings(ref onOff, ref uvPwr, false, ref uvManual);						// get power currently on
				// If the UV power is already on, checking the box raises
				// checkBoxUVPower_CheckedChanged, which runs its switch-on path.
				checkBoxUVPower.Checked = (uvPwr == 1);
                checkStep1.Visible = true;
                checkStep2.Visible = false;
                checkStepUV1.Visible = true;
                checkStepUV2.Visible = false;
            }

            // Remember Settings is only usable between Locate IR and its OK, because the camera
            // settings it stores are those of the darkened locate view.
            buttonRemSetIR.Enabled = false;
            toolTip1.SetToolTip(buttonRemSetIR, "Button active during Locate IR");
            toolTip1.ShowAlways = true;

			// Checking a radio below also raises its handler, which sets combiLcmFirst again to
			// the same value.
			combiLcmFirst = parent.LcmFirst;
			if (parent.LcmFirst)	//true - IRC first
			{
				radioLCM.Checked = true;
			}
			else
			{
				radioUV.Checked = true;
			}
			autoCapPlacement = parent.autoCapPlacements;
			capPlacements = parent.numCapPlacements;
			checkAutoPlacement.Checked = autoCapPlacement;
			// Setting Text raises comboMaxPlacePerCap_TextChanged, which parses the value back
			// into capPlacements.
			comboMaxPlacePerCap.Text = capPlacements.ToString();

            labelIR1.Text = "Locating IR laser:";
			labelIR2.Text = "1. Click Locate IR - the screen will darken to show the IR spot";
			labelIR3.Text = "2. Click on the IR laser spot and then click OK.";
            labelUV1.Text = "Locating UV laser:";
            labelUV2.Text = "1. Click Locate UV button - the UV laser spot will appear";
			labelUV3.Text = "2. Click on the UV spot and then click OK";
			string tmp1 = "To ensure the UV laser spot is visible: 1.do not use the 2X objective, ";
			tmp1 += "2.manually turn the UV laser on/off";
            labelUVinfo.Text = tmp1;

            bFormLoaded = true;
            lastTabPage = tabPageCapSettings;
		}

		private void CreateSpotSizesForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Runs for every Close path, OK, Cancel and Escape alike.
			api.MoveLampDiffuser(savLampDiffPos, false);						// restore lamp diff
			api.SetBrightness(savBrightness);							// restore the saved brightness
			api.hardware.SetLampOn(1);
			bool manualOffCheck = false;
			// The ref output of ShowUVLaser is not used here.
			api.hardware.ShowUVLaser(false, ref manualOffCheck);
			TurnOffIR();
			// Clears the spot markers drawn during locating or test shots.
			api.ClearOverlay();
			api.UpdateOverlay();
		}


		/// <summary>
		/// Update the mA bias from the UI
		/// </summary>
		private bool UpdateBias()
		{
			try 
			{
				_irbias = Convert.ToInt32(textBoxBias.Text);
				return true;
			}
			catch (Exception ex) 
			{
				api.UpdateStatusBarLog("Microdissect Options: Numeric conversion error");
				api.WriteToLog("Microdissect Options: " + ex.Message);
				return false;
			}
		}

		/// <summary>
		/// Save the settings and close
		/// </summary>
		private void buttonOK_Click(object sender, System.EventArgs e)
		{
            if (api != null)
			{
                // Bias goes into all three sizes first, so SaveOneSpotSizeSetting reads one shared
                // bias whichever size is selected.
                SaveBiasSetting();
                // A form without the spot-size tab must not overwrite the values the other open
                // form is editing.
                if (tabControl1.Controls.Contains(tabPageSpotSizes))
                {
                    SaveSpotSizeSettings();
                    (api.userControlSelectROI1 as UserControlSelectROI1).UpdateIRSpotSettings();
                }
            }
            // These three values are handed to the parent only here; Cancel leaves the parent
            // unchanged.
            parent.LcmFirst = combiLcmFirst;
			parent.autoCapPlacements = autoCapPlacement;
			parent.numCapPlacements = capPlacements;
			Close();
		}
		#region Cut Settings
		/// <summary>
		/// Close without any saves
		/// </summary>
		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			// Closing still runs, so hardware is restored even though nothing is saved.
			Close();
		}

		
		private void CreateSpotSizesForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode==Keys.Escape) Close();
		}

		private void propertyGridSettings_PropertyValueChanged(object s, System.Windows.Forms.PropertyValueChangedEventArgs e)
		{
			propertyGridSettings.Refresh();
			// The cutting speed is pushed to the stage on every grid edit, whatever property
			// changed.
			int speed = ((CutCaptureSettings)propertyGridSettings.SelectedObject).UVCuttingSpeed;
			api.hardware.SetStageSpeed(stageMoveType.UVCut, speed);
			// The save dialog and display refresh are skipped while the hardware thread is
			// running; only the stage speed is updated then.
			if (!api.hardware.ThreadRunning())
			{
				object arg = api.captureGroup.cutCaptureSettings;
				api.NotifyParentForm(userControlClicks.OpenCutSettingsSaveOptionsDialog, userControlTypes.SettingsForm, arg, "Cut and Capture Settings");
				parent.UpdateControl();											// move slider to new location&settings
				api.NotifyParentForm(userControlClicks.RaiseAllDisplayedSettingsChanged, userControlTypes.SettingsForm, null);
			}
		}
        #endregion

        /// <summary>
        /// Starts IR locating: lamp off, IR laser on at the typed bias, diffuser moved to the top
        /// position, then OK reads the clicked spot.
        /// </summary>
        private void buttonLocateIR_Click(object sender, System.EventArgs e)
		{
			int lampPwr = 0, lampOnDiff = 0;
			if (api != null)
			{
				lampOn = false;
				checkBoxLamp.Checked = lampOn;
				// The lamp is forced off through the hardware as well, because setting Checked
				// does not raise checkBoxLamp_Click.
				api.hardware.SetLampOn(0);
				SetIR();
				// The current diffuser position is read into irlocOldDiffPos before radioButtonTop
				// moves the diffuser, so OK or a tab change can put it back; a second Locate IR
				// keeps the first one's. Only positions 2 and 0 are restored.
				if (waitingForLaserSpot != spotType.IRSpot)
					api.hardware.GetLampPwrOnDiff(out lampPwr, out lampOnDiff, out irlocOldDiffPos);
				// Raises radioButtonTop_CheckedChanged, which moves the diffuser to position 1.
				radioButtonTop.Checked = true;
				waitingForLaserSpot = spotType.IRSpot;
			}
            checkStep1.Visible = false;
            checkStep2.Visible = true;

            buttonRemSetIR.Enabled = true;
            toolTip1.SetToolTip(buttonRemSetIR, "Remember these camera settings for auto-locate");
        }

		/// <summary>
		/// Shared by the IR and UV OK buttons; the spot type comes from waitingForLaserSpot, not
		/// from which button was pressed.
		/// </summary>
		private void buttonOKLocate_Click(object sender, System.EventArgs e)
		{
            buttonRemSetIR.Enabled = false;
            toolTip1.SetToolTip(buttonRemSetIR, "Button active during Locate IR");

            if (waitingForLaserSpot == spotType.None)
                return;

			int ix = 0, iy = 0, iB = 0;
			// The next mouse click on the image is taken as the laser spot the user clicked; ix
			// and iy are its pixel position.
			api.GetNextMouseClick(ref ix, ref iy, ref iB);
			api.ClearOverlay();
			switch (waitingForLaserSpot)
			{
				case spotType.IRSpot: 
					TurnOffIR();
					api.IRLocated = true;
					api.SetStageOffsets(hardwareMember.IRCap, ix, iy);
					// Kept so IRShot can draw test-shot circles at the located IR spot.
					irLocatePixelX = ix;
					irLocatePixelY = iy;

					// restore the lamp diffuser to where it was when the IR laser spot function was called.
					if (irlocOldDiffPos == 2)
						radioButtonBottom.Checked = true;
					else if (irlocOldDiffPos == 0)
						radioButtonNone.Checked = true;
					api.DrawSpotLocationIR(ix, iy);
                    checkStep1.Visible = true;
                    checkStep2.Visible = false;
                    break;
				case spotType.UVSpot:
					bool manualOffCheck = false;
					// The ref result of ShowUVLaser is not used here.
					api.hardware.ShowUVLaser(false, ref manualOffCheck);
					api.SetStageOffsets(hardwareMember.UVCut, ix, iy);
					api.DrawSpotLocationUV(ix, iy);
                    checkStepUV1.Visible = true;
                    checkStepUV2.Visible = false;
                    break;
			}
			api.UpdateOverlay();
            // Reset so a second OK press returns early instead of reading another click.
            waitingForLaserSpot = spotType.None;
            // Both spot types end with the lamp switched back on.
            api.hardware.SetLampOn(1);
			checkBoxLamp.Checked = true;
		}

		private void tabPageIRLocate_GotFocus(object sender, System.EventArgs e)
		{
		}

		private void tabPageIRLocate_LostFocus(object sender, System.EventArgs e)
		{
		}

		private void buttonLampToggle_Click(object sender, System.EventArgs e)
		{
			if (api != null)
			{
				// The new state is the inverse of the check box, so the button and box always
				// agree after a toggle.
				lampOn = checkBoxLamp.Checked;
				lampOn = !lampOn;
				api.hardware.SetLampOn(lampOn ? 1 : 0);			// force lamp on or off
				checkBoxLamp.Checked = lampOn;
			}
		}

		/// <summary>
		/// Uses Click instead of CheckedChanged, so code that sets Checked, as Load or OK do, does
		/// not switch the lamp; those places call SetLampOn themselves.
		/// </summary>
		private void checkBoxLamp_Click(object sender, System.EventArgs e)
		{
			if (api != null)
			{
				lampOn = checkBoxLamp.Checked;
				api.hardware.SetLampOn(lampOn ? 1 : 0);
			}
		}

		private void textBoxBias_TextChanged(object sender, System.EventArgs e)
		{
			// Skips events raised while the form is still loading, so the bias is not saved and
			// the IR laser is not switched on before Load has finished. SetIR parses the text
			// into the bias that is then saved.
			if (bFormLoaded)
			{
				SetIR();
				SaveBiasSetting();
			}
		}

		private void buttonAutoLocate_Click(object sender, System.EventArgs e)
		{
			if (api != null)
			{
				string errmsg="";
				// If the text does not parse, the previous _irbias is used for auto locating.
				UpdateBias();
				bool ok = api.AutoLocateIRSpot(_irbias, false, ref errmsg);
				if (!ok)
				{
					// The trailing spaces only widen the message box text.
					MessageBox.Show(this, errmsg + "     ", "Auto Locate IR");
				}
			}
		}

        private void buttonRemSetIR_Click(object sender, EventArgs e)
        {
            UpdateBias();
            // Load reads this stored IRLocateDefaults bias back into the bias box the next time
            // the form opens.
            api.SaveDefaultsForIRLocate(_irbias);
        }

		/// <summary>
		/// Turn off the IR laser
		/// </summary>
		private void TurnOffIR()
		{
			// A bias of 0 is what switches the IR laser off; the size, power and duration are the
			// same as SetIR sends.
			api.hardware.SetIRSettings((IRLaserSettings)this._initSizeIndex, _irpower, _irduration, 0);	// turn off IR laser
		}
		/// <summary>
		/// Turn on the IR laser at the locate settings to locate the spot
		/// </summary>
		private void SetIR()
		{
			if (api != null) 
			{
				// The laser is switched only when the bias text parses; otherwise the previous
				// setting stays on the hardware.
				bool ok = UpdateBias();
				if (ok)
				{
					api.hardware.SetIRSettings((IRLaserSettings)this._initSizeIndex, _irpower, _irduration, _irbias);
				}
			}
		}

		/// <summary>
		/// Setting selects which size the IRBias property writes to, so each size is selected in
		/// turn and given the same bias.
		/// </summary>
		private void SaveBiasSetting()
		{
			if (api == null)
				return;
			try
			{
				api.captureGroup.cutCaptureSettings.Setting = IRLaserSettings.Small;
				api.captureGroup.cutCaptureSettings.IRBias = _irbias;
				api.captureGroup.cutCaptureSettings.Setting = IRLaserSettings.Medium;
				api.captureGroup.cutCaptureSettings.IRBias = _irbias;
				api.captureGroup.cutCaptureSettings.Setting = IRLaserSettings.Large;
				api.captureGroup.cutCaptureSettings.IRBias = _irbias;
				// Restores the size that was active at load; any exception is swallowed, which can
				// leave a different size selected.
				api.captureGroup.cutCaptureSettings.Setting = (IRLaserSettings)this._initSizeIndex;
			}
			catch
			{
			}
		}


		private void radioButtonTop_CheckedChanged(object sender, System.EventArgs e)
		{
			if (radioButtonTop.Checked)
			{
				// Diffuser positions used here: 1 for this hidden Top radio, 2 for "In" and 0 for
				// "Out".
				api.MoveLampDiffuser(1, true);
			}
		}

		private void radioButtonBottom_CheckedChanged(object sender, System.EventArgs e)
		{
			if (radioButtonBottom.Checked)
			{
				api.MoveLampDiffuser(2, true);
			}
		}

		private void radioButtonNone_CheckedChanged(object sender, System.EventArgs e)
		{
			if (radioButtonNone.Checked)
			{
				api.MoveLampDiffuser(0, true);
			}
		}

		/// <summary>
		/// Enhanced-laser version of UV locating, reached only through buttonLocateUV_Click.
		/// </summary>
		private void buttonLocateEnhancedUV_Click(object sender, System.EventArgs e)
		{
			string errmsg = null;
			laserStatus ls = default(laserStatus);

			if (api != null)
			{
				// Focus is saved before FocusParZUV moves to the UV plane, and SetFocusEx restores
				// it after the locate attempt.
				api.hardware.GetCurrentFocusPositionEx(ref savZPosition, false);
				api.hardware.FocusParZUV(1, ref errmsg);
				// If the laser status check fails the method returns at once, so
				// waitingForLaserSpot stays unchanged and the step marks are not switched.
				bool rtn = api.hardware.CheckLaserStatus(hardwareType.UVCut, out ls);
				if (!rtn)
				{
					errmsg = api.GetMessage(msgID.UVCut_LaserOnDialogCaption);
					MessageBox.Show(this,errmsg);
					return;
				}
				rtn = api.hardware.EnhancedLaserLocateCut();
                if (!rtn)
                {
                    MessageBox.Show(this, api.GetMessage(msgID.UVShowFailed), "UV Locate");
                }
                else
                {
                    // Set only when the laser showed, so OK stays a no-op after a failed locate.
                    waitingForLaserSpot = spotType.UVSpot;
                }
                api.hardware.SetFocusEx(savZPosition, false, false);		// We use Ex here because we don't want raster windows updated.
            }
            checkStepUV1.Visible = false;
            checkStepUV2.Visible = true;
        }

		/// <summary>
		/// Without a UV instrument the click does nothing at all, not even a message.
		/// </summary>
		private void buttonLocateUV_Click(object sender, System.EventArgs e)
		{
			if (!api.hardware.FindInstrument(hardwareType.UVCut))
			{
				return;
			}
			if (api.hardware.uvEnhancedLaser)
			{
				buttonLocateEnhancedUV_Click(sender, e);
				return;
			}
			string errmsg = null;

			if (api != null)
			{
				api.hardware.GetCurrentFocusPositionEx(ref savZPosition, false);
				api.hardware.FocusParZUV(1, ref errmsg);

				bool onoff = false;
                // Set the UV laser power when we locate UV
                api.SetUVLaser(true, 0);

				if (!api.hardware.ShowUVLaser(true, ref onoff))
				{
					MessageBox.Show(this, api.GetMessage(msgID.UVShowFailed), "UV Locate");
				}
				else
				{
					waitingForLaserSpot = spotType.UVSpot;
					// The ref output of ShowUVLaser picks the wait: 2000 ms when it returns true,
					// 250 ms otherwise. Thread.Sleep blocks the UI thread for that time.
					int msec = onoff ? 2000 : 250;	// allow time for the camera to see the UV laser
					Thread.Sleep(msec);
					// The laser is only flashed; the user clicks the spot from the picture that
					// was captured while it was on.
					api.hardware.ShowUVLaser(false, ref onoff);	
				}
				api.hardware.SetFocusEx(savZPosition, false, false);		// We use Ex here because we don't want raster windows updated.
			}
            checkStepUV1.Visible = false;
            checkStepUV2.Visible = true;
        }

		/// <summary>
		/// Raised for code changes too, e.g. the tab handler or MouseUp unchecking it, so that also
		/// switches the laser off and restores focus.
		/// </summary>
		private void checkBoxUVPower_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!api.hardware.FindInstrument(hardwareType.UVCut))
			{
				// Unchecking here raises this handler again, which returns at the same
				// FindInstrument check.
				checkBoxUVPower.Checked = false;
				return;
			}
			if (api.hardware.uvEnhancedLaser)
			{
				checkBoxUVEnhLaserPower_CheckedChanged(sender, e);
				return;
			}
			string errmsg = null;
			if (api != null)
			{
				if (checkBoxUVPower.Checked)	// checkbox checked - means on
				{
                    // Set the UV laser power when we locate UV
                    api.SetUVLaser(true, api.captureGroup.cutCaptureSettings.FirmwareUVPowerScale);
                    api.hardware.GetCurrentFocusPositionEx(ref savZPosition, false);
					api.hardware.FocusParZUV(1, ref errmsg);
				}
				bool manualOffCheck = false;
				// Turns the laser on or off to match the box; Checked has its new value by now.
				if (!api.hardware.ShowUVLaser(checkBoxUVPower.Checked, ref manualOffCheck))
				{
					// Unchecking raises this handler again, which switches the laser off and
					// restores focus before the message shows.
					checkBoxUVPower.Checked = false;
					MessageBox.Show(api.GetMessage(msgID.UVCut_LaserOnDialogCaption));
				}
				// Focus is restored only on the way off; turning on already saved it above.
				if (!checkBoxUVPower.Checked)	// unchecked, restore focus
				{
					api.hardware.SetFocusEx(savZPosition, false, false);		// We use Ex here because we don't want raster windows updated.
				}
			}
		}
        /// <summary>
        /// Is called only for an instrument with an enhanced UV laser.
        /// Gets called when a user clicks on the 'UV Current On' checkbox.
        /// </summary>
        private void checkBoxUVEnhLaserPower_CheckedChanged(object sender, System.EventArgs e)
		{
			laserStatus ls = default(laserStatus);
			string errmsg = null;
			if (api != null)
			{
				// Turns the enhanced laser on only after its status check passes; on failure the
				// box is unchecked again.
				if (checkBoxUVPower.Checked)	// checkbox checked - means on
				{
					bool rtn = api.hardware.CheckLaserStatus(hardwareType.UVCut, out ls);
					if (!rtn)
					{
						string msg = api.GetMessage(msgID.UVCut_LaserOnDialogCaption);
						MessageBox.Show(this,msg);
						// Unchecking raises this handler again, which turns the enhanced laser off
						// and restores focus.
						checkBoxUVPower.Checked = false;
						return;
					}
                    api.hardware.TurnOnEhancedLaser();
					api.hardware.GetCurrentFocusPositionEx(ref savZPosition, false);
					api.hardware.FocusParZUV(1, ref errmsg);
				}
				else
				{
					api.hardware.TurnOffEhancedLaser();
				}
				if (!checkBoxUVPower.Checked)	// unchecked, restore focus
				{
					api.hardware.SetFocusEx(savZPosition, false, false);		// We use Ex here because we don't want raster windows updated.
				}
			}
		}

        /// <summary>
        /// Set UV laser as long as mouse is down.
        /// Gets called when the 'Push On' button is pressed.
        /// </summary>
        private void buttonUVLaser_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Without a UV instrument, press and release do nothing.
			if (!api.hardware.FindInstrument(hardwareType.UVCut))
			{
				return;
			}
			if (api != null)
			{
				// The focus is saved only if the laser was off, so holding the button while
				// already on keeps the original saved focus. Checking the box below moves it to
				// the UV focus plane, once.
				if (!checkBoxUVPower.Checked)	// not checked - previous state
				{
					api.hardware.GetCurrentFocusPositionEx(ref savZPosition, false);
				}
                // Set the UV laser power when we use the push-button laser
                api.SetUVLaser(true, api.captureGroup.cutCaptureSettings.FirmwareUVPowerScale);
                // If the box was unchecked this raises checkBoxUVPower_CheckedChanged, which turns
                // the laser on itself; if it was already checked no event is raised.
                checkBoxUVPower.Checked = true;

                bool manualOffCheck = false;
				// The laser is switched on again here whether or not the check box handler already
				// did.
				if (!api.hardware.ShowUVLaser(checkBoxUVPower.Checked, ref manualOffCheck))
				{
					checkBoxUVPower.Checked = false;
					MessageBox.Show(api.GetMessage(msgID.UVCut_LaserOnDialogCaption));
				}
			}
		}

        /// <summary>
        /// Unset UV laser when mouse is up after 'Push On' button is pressed.
        /// </summary>
        private void buttonUVLaser_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (!api.hardware.FindInstrument(hardwareType.UVCut))
			{
				return;
			}
			// Unchecking raises checkBoxUVPower_CheckedChanged, which already turns the laser off
			// and restores focus; the calls below repeat it, also when the box was already clear.
			checkBoxUVPower.Checked = false;

			bool manualOffCheck = false;
			api.hardware.ShowUVLaser(checkBoxUVPower.Checked, ref manualOffCheck);
			api.hardware.SetFocusEx(savZPosition, false, false);		// We use Ex here because we don't want raster windows updated.
		}

		private void radioButtonUVPower_Click(object sender, System.EventArgs e)
		{
		}

		private void radioButtonUVPower_CheckedChanged(object sender, System.EventArgs e)
		{
		}

		private void radioLCM_CheckedChanged(object sender, System.EventArgs e)
		{
			if (radioLCM.Checked)
				combiLcmFirst = true;
		}

		private void radioUV_CheckedChanged(object sender, System.EventArgs e)
		{
			if (radioUV.Checked)
				combiLcmFirst = false;
		}

		private void comboMaxPlacePerCap_TextChanged(object sender, System.EventArgs e)
		{
			try 
			{
				// A non-numeric entry keeps the previous capPlacements.
				capPlacements = Convert.ToInt32(comboMaxPlacePerCap.Text);
			}
			catch (Exception ex) 
			{
				api.UpdateStatusBarLog("Microdissect Options: Numeric conversion error");
				api.WriteToLog("Microdissect Options: " + ex.Message);
			}
		}

		private void checkAutoPlacement_CheckedChanged(object sender, System.EventArgs e)
		{
			autoCapPlacement = checkAutoPlacement.Checked;
		}

		private void trackBarSpotSize_ValueChanged(object sender, System.EventArgs e)
		{
			ChangeTrackBarValue();
		}

		private void radioButtonS_CheckedChanged(object sender, System.EventArgs e)
		{
			SetToSmall();
		}

		private void radioButtonM_CheckedChanged(object sender, System.EventArgs e)
		{
			SetToMedium();
		}

		private void radioButtonL_CheckedChanged(object sender, System.EventArgs e)
		{
			SetToLarge();
		}

		private void buttonIRShot_Click(object sender, System.EventArgs e)
		{
			IRShot(checkBoxAutoMove.Checked);
		}

		private void buttonDefault_Click(object sender, System.EventArgs e)
		{
			SetToDefaults();
		}

		/// <summary>
		/// False while code sets the track bar, so ValueChanged does not rewrite the power and
		/// duration boxes from the bar.
		/// </summary>
		private bool userMovedTrackBar = true;
		/// <summary>
		/// Size whose row the track bar currently edits; set by the S, M and L radios.
		/// </summary>
		private int _curSizeIndex = 0;
		/// <summary>
		/// Size selected when the form opened; SaveSpotSizeSettings saves it last so it is the
		/// selected size afterwards.
		/// </summary>
		private int _loadSizeIndex = 0;
		private int irLocatePixelX = 0;
		private int irLocatePixelY = 0;
		/// <summary>
		/// xCount and xDirection keep the serpentine path of auto-moved test shots across clicks.
		/// </summary>
		int xCount = 0;
		int xDirection = 1;

		/// <summary>
		/// Fills all three text rows, then checks the radio for the loaded size, whose handler sets
		/// the track bar. A Setting outside 0 to 2 checks no radio.
		/// </summary>
		public void InitSpotSizes(CutCaptureSettings ccs)
		{
			// Starting point for the circles IRShot draws; OK after IR locating replaces it.
			api.GetPixelPosition(hardwareMember.IRCap, ref irLocatePixelX, ref irLocatePixelY);
			_curSizeIndex = _loadSizeIndex = (int)api.captureGroup.cutCaptureSettings.Setting;
			SetSpotSizes(ccs);
			switch (_curSizeIndex)
			{
				case 0: radioButtonS.Checked = true; break;
				case 1: radioButtonM.Checked = true; break;
				case 2: radioButtonL.Checked = true; break;
			}
		}

		public void SetToDefaults()
		{
			// A new manager reads the instrument defaults from XML; only the text boxes change,
			// and nothing is saved unless OK is pressed.
			CaptureGroupManager.captureGroupManager cgm = new captureGroupManager(api.hardware.uvEnhancedLaser);
			cgm.ReadInstrumentSettingsFromXML();
			SetSpotSizes(cgm.cutCaptureSettings);
			SetSpotSizeTrackBar(_curSizeIndex);
		}

		/// <summary>
		/// Raised for both checking and unchecking, so the old size's button gets the normal image
		/// and the new one the selected image.
		/// </summary>
		public void SetToSmall()
		{
			radioButtonS.BackgroundImage = radioButtonS.Checked ? pictureBoxSelected.Image : pictureBoxNormal.Image;
			if (radioButtonS.Checked)
			{
				_curSizeIndex = 0;
				SetSpotSizeTrackBar(_curSizeIndex);
			}
		}

		public void SetToMedium()
		{
			radioButtonM.BackgroundImage = radioButtonM.Checked ? pictureBoxSelected.Image : pictureBoxNormal.Image;
			if (radioButtonM.Checked)
			{
				_curSizeIndex = 1;
				SetSpotSizeTrackBar(_curSizeIndex);
			}
		}

		public void SetToLarge()
		{
			radioButtonL.BackgroundImage = radioButtonL.Checked ? pictureBoxSelected.Image : pictureBoxNormal.Image;
			if (radioButtonL.Checked)
			{
				_curSizeIndex = 2;
				SetSpotSizeTrackBar(_curSizeIndex);
			}
		}


		/// <summary>
		/// ValueChanged also fires when code sets the bar; the guard keeps that from rewriting the
		/// text boxes.
		/// </summary>
		public void ChangeTrackBarValue()
		{
			if (userMovedTrackBar)
			{
				int rpow, rdur;
				CalcValuesFromTrackBar(out rpow, out rdur);
				SetUIFromValues(_curSizeIndex, rpow, rdur);
			}
		}

		public void SaveSpotSizeSettings()
		{
			if (api == null)
				return;
			try 
			{
                // Each call selects its size, so the loop ends with Large selected; saving the
                // load size again leaves that size selected.
                for (int i = 0; i < 3; i++)
				{
					SaveOneSpotSizeSetting(i);
				}
				SaveOneSpotSizeSetting(_loadSizeIndex);
            }
            catch
            {
                ;		// something happened where we can't find the state - this is the only way it ever gets handled...
            }
        }

		private void SaveOneSpotSizeSetting(int index)
		{
			if (api == null)
				return;
			try 
			{
				// Read before Setting changes, from the size selected on entry; after OK's
				// SaveBiasSetting all sizes hold the same bias.
				int savIRbias = api.captureGroup.cutCaptureSettings.IRBias;

				api.captureGroup.cutCaptureSettings.Setting = (IRLaserSettings)index;
				GetValuesFromUI(index, out float diam, out int irdur, out int irpow);

				// SpotRadius and IRSpotRadius are both set to half the typed diameter. If parsing
				// fails, GetValuesFromUI throws and this size keeps its saved values.
				api.captureGroup.cutCaptureSettings.SpotRadius = diam / 2f;
				api.captureGroup.cutCaptureSettings.IRSpotRadius = diam / 2f;
				api.captureGroup.cutCaptureSettings.IRDuration = irdur;
				api.captureGroup.cutCaptureSettings.IRPower = irpow;
				// Pushes the same values to the hardware for this size, using the index as both
				// setting and number.
				api.hardware.SetIRSpotParameters((IRLaserSettings)index, index, irpow, irdur, savIRbias);
			}
			catch	// if we can't find the state then there's nothing we can do
			{
				;
			}
		}

		/// <summary>
		/// Fires one IR pulse with the selected size's typed power and duration, optionally
		/// stepping the stage first so shots do not land on each other.
		/// </summary>
		public void IRShot(bool autoMove)
		{
			if (api == null)
				return;
			float dm;
			int ir_dur, ir_pow, spotRadius;
			string strErr = null;
			try
			{
				ir_dur = 0;
				ir_pow = 0;
				GetValuesFromUI(_curSizeIndex, out dm, out ir_dur, out ir_pow);
				// Truncated, e.g. diameter 15 gives radius 7 and a stage step of 14.
				spotRadius = (int)(dm / 2);	// int to make certain we don't overlap

				// The diffuser moves to position 0 for every test shot.
				api.MoveLampDiffuser(0, true);
				if (autoMove)
				{
					int len2 = spotRadius * 2;
					// Serpentine path: the first row takes 6 steps in x, then a step in y reverses
					// the direction, and later rows take 5 x steps because xCount restarts at 1
					// after the increment.
					if (xCount > 5)
					{
						xCount = 0;
						xDirection *= -1;
						api.hardware.MoveStageRel(stageMoveType.MicrodissectMove, 0, len2, null, ref strErr);
					}
					else
					{
                        api.hardware.MoveStageRel(stageMoveType.MicrodissectMove, len2*xDirection, 0, null, ref strErr);
                    }
					xCount++;
				}
				bool ok = api.hardware.PulseIRLaser(ir_pow, ir_dur);
				if (!ok)
					MessageBox.Show(api.GetMessage(msgID.IRshotNotat100per));
				// The circle is drawn only when both pixel coordinates are non-zero, so a located
				// spot on row or column 0 is not drawn.
				if (irLocatePixelX != 0 && irLocatePixelY != 0) 
				{
					api.ClearOverlay();
					api.DrawCircleOnOverlay(irLocatePixelX, irLocatePixelY, Color.Red, spotRadius);
				}
			}
			catch 
			{
				// A parse failure in GetValuesFromUI is already logged there and ends the shot
				// here without pulsing.
				;	
			}
		}

		/// <summary>
		/// Set the display fields for the cut stuff
		/// </summary>
		/// <param name="ccs"></param>
		private void SetSpotSizes(CutCaptureSettings ccs) 
		{
			// Setting selects which size the properties read, so each size is selected in turn
			// before its fields are read.
			ccs.Setting = IRLaserSettings.Small;
			// Radius is doubled to show the diameter, e.g. radius 7.5 shows as 15.
			textBoxDiamS.Text = (ccs.SpotRadius * 2.0).ToString();
			textBoxDurationS.Text = ccs.IRDuration.ToString();
			textBoxPowerS.Text = ccs.IRPower.ToString();
			ccs.Setting = IRLaserSettings.Medium;
			textBoxDiamM.Text = (ccs.SpotRadius * 2.0).ToString();
			textBoxDurationM.Text = ccs.IRDuration.ToString();
			textBoxPowerM.Text = ccs.IRPower.ToString();
			ccs.Setting = IRLaserSettings.Large;
			textBoxDiamL.Text = (ccs.SpotRadius * 2.0).ToString();
			textBoxDurationL.Text = ccs.IRDuration.ToString();
			textBoxPowerL.Text = ccs.IRPower.ToString();
			// Leaves the passed settings on the size being edited.
			ccs.Setting = (IRLaserSettings)_curSizeIndex;
		}
		/// <summary>
		/// Sets the track bar based on the power and duration displayed
		/// </summary>
		/// <param name="sizeIndex"></param>
		private void SetSpotSizeTrackBar(int sizeIndex)
		{
			switch (sizeIndex)
			{
				case 0: SetSpotSizeTrackBar(textBoxPowerS, textBoxDurationS); break;
				case 1: SetSpotSizeTrackBar(textBoxPowerM, textBoxDurationM); break;
				// Any index other than 0 or 1 uses the Large row.
				default: SetSpotSizeTrackBar(textBoxPowerL, textBoxDurationL); break;
			}
		}

		private void SetSpotSizeTrackBar(TextBox textBoxPow, TextBox textBoxDur)
		{
			try 
			{
				// Fractions are dropped, e.g. "60.7" becomes 60, and the limited values are
				// written back to the boxes.
				int pow = (int)Convert.ToSingle(textBoxPow.Text);
				int dur = (int)Convert.ToSingle(textBoxDur.Text);
				Hardware.IRLaser.LimitPower(ref pow);
				Hardware.IRLaser.LimitDuration(ref dur);
				textBoxPow.Text = pow.ToString();
				textBoxDur.Text = dur.ToString();
				// The guard keeps the bar move from rewriting the boxes through
				// ChangeTrackBarValue.
				userMovedTrackBar = false;
				trackBarSpotSize.Value = CalcTrackBarFromValues(pow, dur);
				userMovedTrackBar = true;
			}
			catch (Exception ex) 
			{
				api.UpdateStatusBarLog("Microdissect Options: Numeric conversion error");
				api.UpdateStatusBarLog("Microdissect Options: " + ex.Message);
			}
		}


		private void CalcValuesFromTrackBar(out int power, out int duration)
		{
			const double powerBase = 45d;
			const double durationBase = 5d;
			// Bar 0 to 1000 maps to power 45 + sqrt(3v) and duration 5 + sqrt(2v): v = 300 gives
			// 45 + 30 = 75 and 5 + 24.49 = 29, v = 1000 gives 99 and 49, before the IRLaser
			// limits.
			power = (int)(powerBase + Math.Sqrt(trackBarSpotSize.Value * 3d));
			duration = (int)(durationBase + Math.Sqrt(trackBarSpotSize.Value * 2d));
			Hardware.IRLaser.LimitPower(ref power);
			Hardware.IRLaser.LimitDuration(ref duration);
		}



		private int CalcTrackBarFromValues(int power, int duration)
		{
			const double powerBase = 45d;
			const double durationBase = 5d;
			// Inverse of CalcValuesFromTrackBar, with each term taken as 0 below its base value.
			int p = power < powerBase ? 0 : (int)(Math.Pow(power - powerBase, 2) / 3d);
			int d = duration < durationBase ? 0 : (int)(Math.Pow(duration - durationBase, 2) / 2d);
			// The two positions are averaged, so the round trip is not exact: power 75 and
			// duration 29 give (300 + 288) / 2 = 294, not 300.
			int val = (p + d)/2;
			// Clamped to the bar's range, so large power or duration values pin it at 1000.
			val = val > trackBarSpotSize.Maximum ? trackBarSpotSize.Maximum : val;
			val = val < trackBarSpotSize.Minimum ? trackBarSpotSize.Minimum : val;
			return val;
		}


		private void SetUIFromValues(int index, int power, int duration)
		{
			switch (index)
			{
				case 0: textBoxPowerS.Text = power.ToString(); textBoxDurationS.Text = duration.ToString(); break;
				case 1: textBoxPowerM.Text = power.ToString(); textBoxDurationM.Text = duration.ToString(); break;
				default: textBoxPowerL.Text = power.ToString(); textBoxDurationL.Text = duration.ToString(); break;
			}
		}


		/// <summary>
		/// Reads one size's row and writes the truncated power and duration back, e.g. "12.9"
		/// becomes 12.
		/// </summary>
		private void GetValuesFromUI(int index, out float diameter, out int irduration, out int irpower)
		{
			// If parsing fails, the error is logged and thrown on, so no caller uses the zeros.
			diameter = 0;
			irpower = irduration = 0;
			try 
			{
				switch (index)
				{
					case 0: 
						diameter = Convert.ToSingle(textBoxDiamS.Text); 
						irduration = (int)Convert.ToSingle(textBoxDurationS.Text); 
						irpower = (int)Convert.ToSingle(textBoxPowerS.Text); 
						break;
					case 1: 
						diameter = Convert.ToSingle(textBoxDiamM.Text); 
						irduration = (int)Convert.ToSingle(textBoxDurationM.Text); 
						irpower = (int)Convert.ToSingle(textBoxPowerM.Text); 
						break;
					default:
						diameter = Convert.ToSingle(textBoxDiamL.Text); 
						irduration = (int)Convert.ToSingle(textBoxDurationL.Text); 
						irpower = (int)Convert.ToSingle(textBoxPowerL.Text); 
						break;
				}
				SetUIFromValues(index, irpower, irduration);
			}
			catch (Exception ex) 
			{
				api.UpdateStatusBarLog("Microdissect Options: Numeric conversion error");
				api.WriteToLog("Microdissect Options: " + ex.Message);
				throw;
			}
		}

		private void tabControl1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Unchecking raises checkBoxUVPower_CheckedChanged, so any UV laser left on is
			// switched off on every tab change.
			if (checkBoxUVPower.Checked)
				checkBoxUVPower.Checked = false;

			if (tabControl1.SelectedTab != tabPageIRLocate)		// on a different tab
			{
				// The IR laser stays on only while the IR Locate tab is shown, and the lamp comes
				// back on everywhere else.
				TurnOffIR();
				checkBoxLamp.Checked = true;
				api.hardware.SetLampOn(1);
				// The diffuser is restored only when leaving IR Locate with a locate still
				// pending, since only then was it moved to the top.
				if (lastTabPage == tabPageIRLocate && waitingForLaserSpot == spotType.IRSpot)
				{
					if (irlocOldDiffPos == 2)
						radioButtonBottom.Checked = true;
					else if (irlocOldDiffPos == 0)
						radioButtonNone.Checked = true;
				}
			}
			if (tabControl1.SelectedTab == tabPageUVLocate)
			{
				if (!api.hardware.FindInstrument(hardwareType.UVCut))
				{
					api.UpdateStatusBarLog("No UV laser installed.");
					string tmpStr = "The UV laser is not installed on this instrument.";
					tmpStr += "\nUV Locate settings will not be active.";
					// Only a warning; the tab stays reachable and the UV handlers check
					// FindInstrument themselves.
					MessageBox.Show(this,tmpStr,"UV Laser is not installed",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				}
                checkStepUV1.Visible = true;
                checkStepUV2.Visible = false;
                // Switching tabs cancels any pending locate, so OK does nothing until Locate is
                // pressed again.
                waitingForLaserSpot = spotType.None;
			}
			else if (tabControl1.SelectedTab == tabPageIRLocate)
			{
				// Showing the IR tab switches the IR laser on at the typed bias right away.
				SetIR();
                checkStep1.Visible = true;
                checkStep2.Visible = false;
                waitingForLaserSpot = spotType.None;
			}
			lastTabPage = tabControl1.SelectedTab;
		}
	}
}
