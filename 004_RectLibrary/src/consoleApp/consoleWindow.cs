/*
 * Shows text in a window: a read-only, multiline, monospaced text box fills the form, and addText
 * appends each string as its own line.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace consoleApp
{
    public class consoleWindow : Form
    {
        private TextBox textBox1;

        public consoleWindow()
        {
            this.textBox1 = new TextBox();
            // Layout stays suspended until the text box is set up and added.
            this.SuspendLayout();
            this.textBox1.Dock = DockStyle.Fill;
            this.textBox1.Multiline = true;
            this.textBox1.ReadOnly = true;
            this.textBox1.ScrollBars = ScrollBars.Vertical;
            this.textBox1.Font = new Font(FontFamily.GenericMonospace, 9F);
            this.ClientSize = new Size(600, 400);
            this.Controls.Add(this.textBox1);
            this.Text = "RectLibrary console";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public void addText(string text)
        {
            // The newline ends each call's text, so the next call starts on a fresh line.
            this.textBox1.AppendText(text + Environment.NewLine);
        }
    }
}
