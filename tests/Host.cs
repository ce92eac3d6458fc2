/*
 * Wraps the example form for the panel tests: the constructor builds it from command-line style
 * arguments, points its settings at a folder, shows it and starts a timer that answers message
 * boxes, and Dispose tears this down. The static helpers reach private fields and methods by
 * reflection, so tests can click buttons, read tooltips and raise events on controls the panel
 * does not expose. Helpers that act on the UI pump the message queue with Application.DoEvents
 * afterwards, so handlers have run before a test asserts. Tests run one at a time because every
 * host uses process-wide state: Application.OpenForms and the one message loop.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;
using CommonTypesParms;
using Example;
using FileManager;
using P3API;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CutControl.Tests
{
    /// <summary>The example host with the panel shown and its settings folder fresh.</summary>
    public class Host : IDisposable
    {
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
        public readonly ExampleForm form;
        public readonly P3api api;
        public readonly UserControlCut panel;
        public readonly List<string> boxes = new List<string>();
        public DialogResult answer = DialogResult.OK;
        /// <summary>
        /// A Windows Forms timer ticks on the UI thread; a modal message box runs its own message
        /// loop, so the tick still fires while the box blocks the code under test.
        /// </summary>
        private readonly Timer closer = new Timer { Interval = 50 };

        /// <summary>The example's arguments; a rooted path among them is the settings folder.</summary>
        public Host(params string[] args)
        {
            form = new ExampleForm(args);
            api = form.GetApiInterface(1);
            // The folder from NewFolder is only a random name and is not created here.
            api.hardware.fileMgr.SettingsFolder = args.FirstOrDefault(Path.IsPathRooted) ?? NewFolder();
            // The selection that cut and capture jobs work on; the tests trace it to 5, 10 - 55,
            // 50.
            api.selection = new Rectangle(10, 20, 100, 80);
            panel = form.panel;
            closer.Tick += (s, e) => CloseBoxes();
            closer.Start();
            form.Show();
            Application.DoEvents();
        }

        public static string NewFolder()
        {
            return Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        }

        /// <summary>A settings folder holding a saved UV settings file.</summary>
        public static string SavedSettings(int speed, float power)
        {
            string folder = NewFolder();
            Directory.CreateDirectory(folder);
            using (StreamWriter w = new StreamWriter(Path.Combine(folder, "CUTZEROCENTER.xml")))
                new XmlSerializer(typeof(laserSerializer)).Serialize(w, new laserSerializer { uvCuttingSpeed = speed, uvPower = power, uvPulseFrequency = 1500 });
            return folder;
        }

        /// <summary>Answers every open message box with <see cref="answer"/> and keeps its text.</summary>
        private void CloseBoxes()
        {
            // Message boxes are matched by type name, and ToList copies the collection before
            // Close removes entries from OpenForms.
            foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
            {
                boxes.Add((string)f.GetType().GetField("msgbox_text", Private).GetValue(f));
                f.DialogResult = answer;
                f.Close();
            }
        }

        public static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, Private).GetValue(o);
        }

        public static object Call(object o, string method, params object[] args)
        {
            // Picks the first non-public instance method, protected ones included, with the given
            // name and argument count; overloads with the same count are not told apart.
            return o.GetType().GetMethods(Private).First(m => m.Name == method && m.GetParameters().Length == args.Length).Invoke(o, args);
        }

        /// <summary>Raises a control's event the way the framework does, through its On method.</summary>
        public static void Raise(Control c, string onMethod, EventArgs e)
        {
            Call(c, onMethod, e);
            Application.DoEvents();
        }

        public void Click(object o, string button)
        {
            Field<Button>(o, button).PerformClick();
            Application.DoEvents();
        }

        public string Tip(string control)
        {
            return Field<ToolTip>(panel, "toolTip1").GetToolTip(Field<Control>(panel, control));
        }

        /// <summary>Puts the active cap on the slide in view, as placing it does.</summary>
        public void CapOnSlide()
        {
            string error;
            api.MoveContainer(api.activeCap, 1, containerType.LCMSLIDE, 100, 200, out error);
        }

        public List<string> Jobs(string kind)
        {
            return api.jobs.Where(j => j.StartsWith(kind)).ToList();
        }

        /// <summary>Opens the options dialog through button1 and returns it.</summary>
        public CreateSpotSizesForm Options()
        {
            Click(panel, "button1");
            // Last throws when no options dialog is open, so a click that opens nothing fails
            // here.
            return Application.OpenForms.OfType<CreateSpotSizesForm>().Last();
        }

        public void Tab(CreateSpotSizesForm dialog, string page)
        {
            Field<TabControl>(dialog, "tabControl1").SelectedTab = Field<TabPage>(dialog, page);
            Application.DoEvents();
        }

        public void Dispose()
        {
            closer.Stop();
            // Option dialogs are separate top-level forms, so they are closed explicitly before
            // the example form is disposed.
            foreach (Form f in Application.OpenForms.OfType<CreateSpotSizesForm>().ToList())
                f.Close();
            form.Dispose();
        }
    }
}
