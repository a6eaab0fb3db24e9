using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace WindowsFormsApp1.Tests
{
    // Each test runs the program's own Main on an STA thread and drives the forms it opens.
    // Program.button1 is static, so one Main runs at a time: the tests of one class run in turn.
    public class ProgramTests : IDisposable
    {
        Thread main;
        Exception failure;
        readonly StringWriter console = new StringWriter();

        Form Start()
        {
            Console.SetOut(console);
            MethodInfo entry = Assembly.Load("WindowsFormsApp1").GetType("WindowsFormsApp1.Program")
                .GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            main = new Thread(() => { try { entry.Invoke(null, null); } catch (Exception e) { failure = e; } });
            main.SetApartmentState(ApartmentState.STA);
            main.IsBackground = true;
            main.Start();
            return WaitFor(f => f.Text == "My Dialog Box" && f.Modal);
        }

        // A failed test leaves its Main running: close its forms so that the next test starts alone.
        public void Dispose()
        {
            for (int i = 0; i < 20 && main.IsAlive; i++)
            {
                foreach (Form f in OpenForms()) f.BeginInvoke((Action)f.Close);
                main.Join(500);
            }
        }

        static Form WaitFor(Func<Form, bool> match)
        {
            for (int i = 0; i < 300; i++)
            {
                Form found = OpenForms().FirstOrDefault(f => f.Visible && match(f));
                if (found != null) return found;
                Thread.Sleep(100);
            }
            throw new TimeoutException("no such form");
        }

        static Form[] OpenForms()
        {
            try { return Application.OpenForms.Cast<Form>().ToArray(); }
            catch (InvalidOperationException) { return new Form[0]; } // changed on the UI thread while being read
        }

        // Waits for the message box captioned caption and closes it.
        static void CloseBox(string caption)
        {
            Form box = WaitFor(f => f.Text == caption);
            box.BeginInvoke((Action)box.Close);
        }

        // Ends the modal dialog with endDialog, then closes the form that Application.Run shows again.
        void End(Form fm, Action endDialog)
        {
            fm.BeginInvoke(endDialog);
            WaitFor(f => f == fm && !f.Modal);
            fm.BeginInvoke((Action)fm.Close);
            Assert.True(main.Join(30000), "Main did not end");
            Assert.Null(failure);
        }

        static void Raise(Control control, string method, EventArgs args)
        {
            control.BeginInvoke((Action)(() => control.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(control, new object[] { args })));
        }

        // OK, then Cancel, in the order that Main adds them.
        static Button[] Buttons(Form fm) => fm.Controls.OfType<Button>().ToArray();

        [Fact]
        public void StartShowsTheDialog()
        {
            Form fm = Start();
            Button ok = Buttons(fm)[0], cancel = Buttons(fm)[1];
            Assert.Equal("Hey my text changed", ok.Text);
            Assert.Equal("Cancel", cancel.Text);
            Assert.Equal(ok.Left, cancel.Left);
            Assert.Equal(ok.Bottom + 10, cancel.Top);
            Assert.Equal(new[] { "one", "two", "three" },
                fm.Controls.OfType<ToolBar>().Single().Buttons.Cast<ToolBarButton>().Select(b => b.Text));
            Assert.Same(ok, fm.AcceptButton);
            Assert.Same(cancel, fm.CancelButton);
            End(fm, fm.Close);
        }

        [Fact]
        public void ToolbarClickOpensBox()
        {
            Form fm = Start();
            ToolBar toolBar = fm.Controls.OfType<ToolBar>().Single();
            Raise(toolBar, "OnButtonClick", new ToolBarButtonClickEventArgs(toolBar.Buttons[1]));
            CloseBox("I was clicked");
            End(fm, fm.Close);
        }

        [Fact]
        public void OkMouseButtonsOpenTheirBoxes()
        {
            Form fm = Start();
            Button ok = Buttons(fm)[0];
            Raise(ok, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 7, 0));
            CloseBox("Button was left clicked and location is 5, 7");
            Raise(ok, "OnMouseDown", new MouseEventArgs(MouseButtons.Right, 1, 5, 7, 0));
            CloseBox("Button was right clicked");
            Raise(ok, "OnMouseDown", new MouseEventArgs(MouseButtons.Middle, 1, 5, 7, 0));
            CloseBox("Button was middle clicked");
            CloseBox("Button was right clicked"); // the right click that middle simulates
            End(fm, fm.Close);
            string[] lines = console.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            Assert.Equal(new[] { "Left", "Right", "Middle" }, lines.Take(3));
            Assert.Contains("PerformClick", lines);
            Assert.Equal("Right", lines[lines.Length - 2]);
        }

        [Fact]
        public void CancelEndsTheDialogAndRunShowsTheFormAgain()
        {
            Form fm = Start();
            End(fm, Buttons(fm)[1].PerformClick);
        }
    }
}
