using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CutControl;
using Example;
using P3API;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CutControl.Tests
{
    /// <summary>The example host with the panel shown, the stand-ins' settings in a fresh folder.</summary>
    public class Host : IDisposable
    {
        public readonly ExampleForm form;
        public readonly P3api api;
        public readonly UserControlCut panel;
        public readonly List<string> boxes = new List<string>();
        public DialogResult answer = DialogResult.OK;
        private readonly Timer closer = new Timer { Interval = 50 };

        public Host(params string[] args) : this(null, args) { }

        public Host(string folder, params string[] args)
        {
            form = new ExampleForm(args);
            api = form.GetApiInterface(1);
            api.hardware.fileMgr.SettingsFolder = folder ?? Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            panel = form.panel;
            closer.Tick += (s, e) => CloseBoxes();
            closer.Start();
            form.Show();
            Application.DoEvents();
        }

        /// <summary>Answers every open message box with <see cref="answer"/> and keeps its text.</summary>
        private void CloseBoxes()
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
            {
                if (f.GetType().Name != "MessageBoxForm")
                    continue;
                boxes.Add((string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f));
                f.DialogResult = answer;
                f.Close();
            }
        }

        public static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        public void Click(object o, string button)
        {
            Field<Button>(o, button).PerformClick();
            Application.DoEvents();
        }

        public void Dispose()
        {
            closer.Stop();
            form.Dispose();
        }
    }
}
