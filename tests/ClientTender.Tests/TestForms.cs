// Test plumbing shared by the test classes that drive the parts' forms: walking and finding controls, reading
// private fields, clicking, waiting on the message loop, and Dialogs, a timer that answers the dialogs a step opens.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace ClientTender.Tests
{
    internal static class TestForms
    {
        /// <summary>Every control below c.</summary>
        public static IEnumerable<Control> All(Control c)
        {
            foreach (Control child in c.Controls)
            {
                yield return child;
                foreach (Control grand in All(child))
                    yield return grand;
            }
        }

        /// <summary>The one control of that name below root.</summary>
        public static T Find<T>(Control root, string name) where T : Control
        {
            return (T)root.Controls.Find(name, true).Single();
        }

        /// <summary>A field of o, declared on its type or a base type, whatever its access.</summary>
        public static T Field<T>(object o, string name)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (f != null)
                    return (T)f.GetValue(o);
            }
            throw new MissingFieldException(name);
        }

        /// <summary>Clicks the tool strip item, else the button, of that text below root.</summary>
        public static void Click(Control root, string text)
        {
            foreach (ToolStrip strip in All(root).OfType<ToolStrip>())
                foreach (ToolStripItem item in strip.Items)
                    if (item.Text == text)
                    {
                        item.PerformClick();
                        return;
                    }
            All(root).OfType<Button>().First(b => b.Text == text).PerformClick();
        }

        /// <summary>Runs the message loop until done holds (or 60 s pass).</summary>
        public static void WaitFor(Func<bool> done)
        {
            DateTime end = DateTime.Now.AddSeconds(60);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            Assert.True(done());
        }
    }

    /// <summary>
    /// Answers the dialogs that open while it lives (a timer of the creating thread): message boxes (their texts kept;
    /// answered with the reply given, or as Reply says), file and folder dialogs (the next of the paths given), the
    /// forms Handlers names by type name (posted, once) and other modal forms Other fills and closes (true once done).
    /// </summary>
    internal sealed class Dialogs : IDisposable
    {
        public readonly List<string> Texts = new List<string>();
        public readonly Queue<string> Paths;
        public readonly Dictionary<string, Action<Form>> Handlers = new Dictionary<string, Action<Form>>();
        public Func<Form, bool> Other;
        private Func<string, bool, DialogResult> answer;
        private readonly HashSet<Form> seen = new HashSet<Form>();
        private readonly Timer timer = new Timer { Interval = 100 };

        /// <summary>Message boxes answered yes (OK).</summary>
        public Dialogs(params string[] paths) : this(DialogResult.None, paths)
        {
            Reply = text => true;
        }

        /// <summary>Message boxes answered with reply.</summary>
        public Dialogs(DialogResult reply, params string[] paths)
        {
            answer = (text, yesNo) => reply;
            Paths = new Queue<string>(paths);
            timer.Tick += (s, e) => Answer();
            timer.Start();
        }

        /// <summary>Answers a message box by its text: true is yes (OK), false no (Cancel).</summary>
        public Func<string, bool> Reply
        {
            set { answer = (text, yesNo) => value(text) ? (yesNo ? DialogResult.Yes : DialogResult.OK) : (yesNo ? DialogResult.No : DialogResult.Cancel); }
        }

        public string All { get { return string.Join("\n", Texts); } }

        private void Answer()
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().Where(x => x.Visible && !seen.Contains(x)).ToList())
            {
                object owner = f.GetType().GetField("owner", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(f);
                if (f.GetType().Name == "MessageBoxForm")
                {
                    string text = TestForms.Field<string>(f, "msgbox_text");
                    Texts.Add(text);
                    f.DialogResult = answer(text, TestForms.Field<MessageBoxButtons>(f, "msgbox_buttons").ToString().StartsWith("YesNo"));
                }
                else if (owner is FileDialog && Paths.Count > 0)
                {
                    TestForms.Field<Control>(owner, "fileNameComboBox").Text = Paths.Dequeue();
                    TestForms.Field<Button>(owner, "openSaveButton").PerformClick();
                }
                else if (owner is FolderBrowserDialog && Paths.Count > 0)
                {
                    ((FolderBrowserDialog)owner).SelectedPath = Paths.Dequeue();
                    f.DialogResult = DialogResult.OK;
                }
                else if (Handlers.ContainsKey(f.GetType().Name) && TestForms.Field<bool>(f, "is_loaded"))
                {
                    seen.Add(f);
                    // Once its Load is done (a form is visible during it); posted, so that the dialogs the handler
                    // opens are answered by later ticks.
                    f.BeginInvoke(new Action(() => Handlers[f.GetType().Name](f)));
                }
                else if (f.Modal && Other != null && Other(f))
                    seen.Add(f);
            }
        }

        public void Dispose() { timer.Dispose(); }
    }
}
