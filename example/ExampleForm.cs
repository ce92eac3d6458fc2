// The example host: a main form with a public GetApiInterface(int) that hands the Microdissect
// panel the host API stand-in, and a plain video area that feeds it: a click is the next mouse
// click, a drag is the selection rectangle. Arguments set up the instrument stand-in:
// enhanced (enhanced UV laser), nouv (no UV laser), key (bypass key present), dic, caps=N.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CutControl;
using HardwareManager;
using P3API;

namespace Example
{
    public class ExampleForm : Form
    {
        private readonly P3api api;
        public readonly UserControlCut panel = new UserControlCut();
        private readonly Panel video = new Panel { Location = new Point(310, 0), Size = new Size(640, 480), BackColor = Color.Black };
        private Point dragStart;

        public ExampleForm(string[] args)
        {
            // Parses every "caps=N" argument and keeps only the first; with none, DefaultIfEmpty
            // supplies 2 caps. For example, "caps=3" gives Substring(5) = "3", so there are 3
            // caps, while "caps=x" makes int.Parse throw before the form exists.
            api = new P3api(args.Contains("enhanced"), args.Where(a => a.StartsWith("caps=")).Select(a => int.Parse(a.Substring(5))).DefaultIfEmpty(2).First());
            api.hardware.uvCutInstalled = !args.Contains("nouv");
            api.hardware.bypassKeyPresent = args.Contains("key");
            api.dicEnabled = args.Contains("dic");
            Text = "Microdissect example host";
            ClientSize = new Size(950, 480);
            // The press point is kept so that VideoMouseUp can tell a click from a drag.
            video.MouseDown += (s, e) => dragStart = e.Location;
            video.MouseUp += VideoMouseUp;
            video.Paint += (s, e) =>
            {
                // Before any drag, the selection is an empty rectangle at the origin.
                e.Graphics.DrawRectangle(Pens.Yellow, api.selection);
                e.Graphics.DrawString(string.Join("\n", api.overlay), Font, Brushes.Red, 4, 4);
            };
            Menu = new MainMenu();
            MenuItem host = Menu.MenuItems.Add("Host");
            host.MenuItems.Add("UpdateControl", (s, e) => panel.UpdateControl());
            host.MenuItems.Add("LcmFirst on/off", (s, e) => panel.LcmFirst = !panel.LcmFirst);
            host.MenuItems.Add("Mirrored on/off", (s, e) => panel.Mirrored = !panel.Mirrored);
            host.MenuItems.Add("Cap in view", (s, e) => panel.SetCurrentCapInView(true));
            host.MenuItems.Add("Cap on slide", (s, e) => panel.SetCurrentCapOnSlide(true));
            host.MenuItems.Add("PlaceCap", (s, e) => panel.PlaceCap());
            host.MenuItems.Add("OffloadCap", (s, e) => panel.OffloadCap());
            host.MenuItems.Add("CaptureItems", (s, e) => panel.CaptureItems(false));
            host.MenuItems.Add("CutItems", (s, e) => panel.CutItems(false));
            host.MenuItems.Add("DisplayOptions", (s, e) => panel.DisplayOptions());
            host.MenuItems.Add("Laser state timer tick", (s, e) =>
            {
                // Imitates one tick of the host's laser-state timer: it reads the capture laser's
                // status and hands it to the panel.
                laserStatus status;
                api.hardware.CheckLaserStatus(hardwareType.CAPTURE, out status);
                panel.CheckLaserBypassState(status);
            });
            Controls.Add(panel);
            Controls.Add(video);
        }

        public P3api GetApiInterface(int which)
        {
            // The argument is ignored, so every caller shares the same P3api instance.
            return api;
        }

        private void VideoMouseUp(object sender, MouseEventArgs e)
        {
            // A press and release within a Manhattan distance under 4 pixels counts as a click.
            // For example, (100,100) to (102,101) gives 2 + 1 = 3, which is a click, while
            // (100,100) to (103,101) gives 4, which is a selection.
            if (Math.Abs(e.X - dragStart.X) + Math.Abs(e.Y - dragStart.Y) < 4)
            {
                api.click = e.Location;
                // Stores the MouseButtons flag value, so a left click stores 0x100000, not 1.
                api.clickButton = (int)e.Button;
                Console.WriteLine("video: click " + e.X + ", " + e.Y);
            }
            else
            {
                // The corners are normalised so that a drag to the upper left still gives a
                // positive size. For example, a press at (200,150) and a release at (120,90) give
                // a rectangle from (120,90) to (200,150), 80 by 60.
                api.selection = Rectangle.FromLTRB(Math.Min(dragStart.X, e.X), Math.Min(dragStart.Y, e.Y), Math.Max(dragStart.X, e.X), Math.Max(dragStart.Y, e.Y));
                Console.WriteLine("video: selection " + api.selection);
            }
            // Repaints the video area so that the new selection and the overlay text show at once.
            video.Invalidate();
        }

        /// <summary>
        /// Windows Forms needs a single-threaded apartment for its dialogs and COM-based controls.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            Application.Run(new ExampleForm(args));
        }
    }
}
