/*
 * Builds a fixed dialog in code with an Ok button, a Cancel button below it and a three-button
 * toolbar, then wires the click handlers and shows the form. Main assigns the shared static
 * button1 before PressOk and the mouse handler use it, so PressOk must run after that assignment.
 * A middle click lists the button's methods and then raises a right click through reflection.
 */
using System;
using System.Reflection;
using System.Windows.Forms;


namespace WindowsFormsApp1
{
    static class Program
    {
        static Button button1;
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            var fm = new Form();
            button1 = new Button();   // gehört zu class Program
            Button buttonC = new Button();
            fm.Name = "Hello I have a name";
            button1.Text = "Ok";
            button1.Name = "I am a button";
            button1.Location = new System.Drawing.Point(90, 10);
            buttonC.Text = "Cancel";
            // The y value is Ok's bottom edge plus 10, so Cancel sits directly below Ok with a
            // 10-pixel gap.
            buttonC.Location = new System.Drawing.Point(button1.Left,  button1.Height + button1.Top + 10);
            fm.Text = "My Dialog Box";
            fm.HelpButton = true;
            fm.FormBorderStyle = FormBorderStyle.FixedDialog;
            fm.MaximizeBox = false;
            fm.MinimizeBox = false;
            fm.AcceptButton = button1;
            fm.CancelButton = buttonC;
            fm.StartPosition = FormStartPosition.CenterScreen;
            fm.Controls.Add(button1);
            fm.Controls.Add(buttonC);
            // This replaces the "Ok" text set above before the form is shown.
            PressOk();
            ToolBar toolBar = new ToolBar();
            toolBar.Buttons.Add("one");
            toolBar.Buttons.Add("two");
            toolBar.Buttons.Add("three");
            toolBar.ButtonClick += new ToolBarButtonClickEventHandler(toolBar1_ButtonClick);        // ButtonClick is an event of ToolBar and toolBar1_ButtonClick is a event-method
            fm.Controls.Add(toolBar);
            // MouseDown fires for every mouse button, unlike Click, so buttonClicked can tell
            // right, left and middle presses apart.
            button1.MouseDown += new MouseEventHandler(buttonClicked);
            // ShowDialog returns only when the dialog is closed, so Application.Run is reached
            // only after that.
            fm.ShowDialog();
            Application.Run(fm);
        }

        public static void PressOk()
        {
            button1.Text = "Hey my text changed";
        }
        static private void toolBar1_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            MessageBox.Show("hello", "I was clicked");
        }
        
        static void buttonClicked(object sender, MouseEventArgs args) 
        {
            Console.WriteLine(args.Button);
            if (args.Button == MouseButtons.Right) MessageBox.Show("hey", "Button was right clicked");
            else if (args.Button == MouseButtons.Left) MessageBox.Show("hey", "Button was left clicked and location is "+ args.X + ", " + args.Y);
            else if (args.Button == MouseButtons.Middle) 
            {
                MessageBox.Show("hey", "Button was middle clicked");
                // activate RightClick with reflector class
                Type t = button1.GetType();
                // This prints the name of each public method of Button, inherited ones included.
                foreach (MethodInfo m in t.GetMethods())
                {
                    Console.WriteLine(m.Name);
                }
                MouseEventArgs rightclick = new MouseEventArgs(MouseButtons.Right, 1, 33, 12, 1);
                // OnMouseDown is protected, so it is found with the NonPublic and Instance flags.
                // Invoking it raises MouseDown with the synthetic right press (one click at 33,
                // 12), which re-enters buttonClicked and shows the right-click message.
                button1.GetType().GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(button1, new object[] { rightclick });
            }
        }
    }
}
