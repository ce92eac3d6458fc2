// Stand-in for the host application's HardwareManager library and Hardware.IRLaser: the
// instrument (stage, lamp, diffuser, focus, IR and UV lasers, cap interlock) is not rebuilt.
// Each command changes the state held here and writes one line to the console; reads report it.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace HardwareManager
{
    public enum hardwareType { CAPTURE, UVCut, UVCUT = UVCut }
    public enum hardwareMember { STAGE_ZZ, IRCap, UVCut }
    public enum stageMoveType { POS3, CUTSPEED, UVCut = CUTSPEED, MicrodissectMove }
    public enum diffPosition { LAMPDIFFUSEROUT, LAMPDIFFUSERCAPT, LAMPDIFFUSERIN }

    public struct laserStatus
    {
        public bool bypassInterlock;
        public bool capweightFound;
        public bool laserOn;
        public bool swInterlockBypass;
    }

    public class hardwareManager
    {
        public FileManager.fileManager fileMgr = new FileManager.fileManager();
        public bool uvEnhancedLaser, uvCutInstalled = true, bypassKeyPresent, capWeightFound, swInterlockBypass, capInView, threadRunning;
        public int lampOn = 1, lampPower = 1, diffuserPosition = 2, CurrentObjective = 1;
        public int irSize, irPower, irDuration, irBias;
        public int[,] irSpotParameters = new int[3, 3];
        public bool uvOn;
        public int uvOutput, uvPulseFrequency;
        public float stageX = 5000, stageY = 3000, focus = 1000, uvParfocalOffset = 12;
        public int minStageSpeed = 1, maxStageSpeed = 200, cutSpeed = 100;
        public float[] focusDoF = { 20f, 10f, 5f, 2.5f, 1.25f };
        public float pixelsPerMicron = 2f;
        public Point irSpotPixel = new Point(332, 248);
        public List<string> Log = new List<string>();

        private void Say(string line)
        {
            Log.Add(line);
            Console.WriteLine("hardware: " + line);
        }

        public bool FindInstrument(hardwareType type)
        {
            return type == hardwareType.CAPTURE || uvCutInstalled;
        }

        public bool CheckLaserStatus(hardwareType type, out laserStatus status)
        {
            status.bypassInterlock = bypassKeyPresent;
            status.capweightFound = capWeightFound;
            status.swInterlockBypass = swInterlockBypass;
            status.laserOn = (type == hardwareType.CAPTURE) ? irBias > 0 : uvOn;
            return FindInstrument(type) && (capWeightFound || (swInterlockBypass && bypassKeyPresent));
        }

        public void SetLaserSoftwareBypass(hardwareType type, bool bypass)
        {
            swInterlockBypass = bypass;
            Say("SetLaserSoftwareBypass(" + type + ", " + bypass + ")");
        }

        public void StageStopOperation()
        {
            Say("StageStopOperation()");
        }

        public bool ThreadRunning()
        {
            return threadRunning;
        }

        public void GetStageSpeedRange(stageMoveType type, out int min, out int max)
        {
            min = minStageSpeed;
            max = maxStageSpeed;
        }

        public void SetStageSpeed(stageMoveType type, int speed)
        {
            cutSpeed = speed;
            Say("SetStageSpeed(" + type + ", " + speed + ")");
        }

        public void MoveStageRel(stageMoveType type, int dx, int dy, object callback, ref string error)
        {
            stageX += dx;
            stageY += dy;
            Say("MoveStageRel(" + dx + ", " + dy + ") to " + stageX + ", " + stageY);
        }

        public bool GetStageCapInView()
        {
            return capInView;
        }

        public float MicronToPixel(float microns)
        {
            return microns * pixelsPerMicron;
        }

        public void GetFocusDoF(out float[] dof)
        {
            dof = focusDoF;
        }

        public void GetCurrentFocusPositionEx(ref float z, bool update)
        {
            z = focus;
        }

        public void SetFocusEx(float z, bool update, bool raster)
        {
            focus = z;
            Say("SetFocusEx(" + z + ")");
        }

        public void FocusParZUV(int direction, ref string error)
        {
            focus += direction * uvParfocalOffset;
            Say("FocusParZUV(" + direction + ") to " + focus);
        }

        public void GetLampOnOff(ref int onOff, ref int power)
        {
            onOff = lampOn;
            power = lampOn;
        }

        public void SetLampOn(int on)
        {
            lampOn = on;
            Say("SetLampOn(" + on + ")");
        }

        public void GetLampPwrOnDiff(out int power, out int onDiffuser, out int position)
        {
            power = lampPower;
            onDiffuser = lampOn;
            position = diffuserPosition;
        }

        public void MoveLampDiffuserEx(diffPosition position)
        {
            diffuserPosition = (int)position;
            Say("MoveLampDiffuserEx(" + position + ")");
        }

        public void SetIRSettings(CaptureGroupManager.IRLaserSettings size, int power, int duration, int bias)
        {
            irSize = (int)size;
            irPower = power;
            irDuration = duration;
            irBias = bias;
            Say("SetIRSettings(" + size + ", " + power + ", " + duration + ", " + bias + ")");
        }

        public void SetIRSpotParameters(CaptureGroupManager.IRLaserSettings size, float index, int power, int duration, int bias)
        {
            irSpotParameters[(int)size, 0] = power;
            irSpotParameters[(int)size, 1] = duration;
            irSpotParameters[(int)size, 2] = bias;
            Say("SetIRSpotParameters(" + size + ", " + power + ", " + duration + ", " + bias + ")");
        }

        public bool PulseIRLaser(int power, int duration)
        {
            laserStatus status;
            bool fired = CheckLaserStatus(hardwareType.CAPTURE, out status);
            Say("PulseIRLaser(" + power + ", " + duration + ")" + (fired ? "" : " refused: laser may not fire"));
            return fired;
        }

        public void GetUVSettings(ref int onOff, ref int power, bool manual, ref bool manualOn)
        {
            onOff = uvOutput;
            power = uvOn ? 1 : 0;
            manualOn = false;
        }

        public void SetUVSettings(int output)
        {
            uvOutput = output;
            Say("SetUVSettings(" + output + ")");
        }

        public bool ShowUVLaser(bool on, ref bool manualOn)
        {
            if (!uvCutInstalled)
                return false;
            uvOn = on;
            manualOn = false;
            Say("ShowUVLaser(" + on + ")");
            return true;
        }

        public void EnhancedLaserSetPulseFrequency(int frequency)
        {
            uvPulseFrequency = frequency;
            Say("EnhancedLaserSetPulseFrequency(" + frequency + ")");
        }

        public bool EnhancedLaserLocateCut()
        {
            uvOn = uvCutInstalled && uvEnhancedLaser;
            Say("EnhancedLaserLocateCut()" + (uvOn ? "" : " failed"));
            return uvOn;
        }

        public void TurnOnEhancedLaser()
        {
            uvOn = true;
            Say("TurnOnEhancedLaser()");
        }

        public void TurnOffEhancedLaser()
        {
            uvOn = false;
            Say("TurnOffEhancedLaser()");
        }
    }
}

namespace Hardware
{
    public static class IRLaser
    {
        public const int MinPower = 10, MaxPower = 90, MinDuration = 1, MaxDuration = 45;

        public static void LimitPower(ref int power)
        {
            power = Math.Max(MinPower, Math.Min(MaxPower, power));
        }

        public static void LimitDuration(ref int duration)
        {
            duration = Math.Max(MinDuration, Math.Min(MaxDuration, duration));
        }
    }
}
