// Stand-in for the XNAUKUG.Splash library: a small Windows Forms window that lists the
// contributors and closes on a key, a click or after a few seconds.
using System.Drawing;
using System.Windows.Forms;

namespace XNAUKUG.Splash
{
    public class Contributor
    {
        internal string line;

        public Contributor(string name, string role, string email)
        {
            line = name + ", " + role + " (" + email + ")";
        }
    }

    public class SplashScreen
    {
        private Contributor[] contributors;

        public SplashScreen(Contributor[] contributors)
        {
            this.contributors = contributors;
        }

        public void Show()
        {
            Form form = new Form();
            form.StartPosition = FormStartPosition.CenterScreen;
            form.ClientSize = new Size(560, 50 + 25 * contributors.Length);
            Label label = new Label();
            label.Dock = DockStyle.Fill;
            label.Font = new Font(FontFamily.GenericSansSerif, 11);
            label.Padding = new Padding(20);
            foreach (Contributor contributor in contributors)
            {
                label.Text += contributor.line + "\n";
            }
            form.Controls.Add(label);
            form.KeyPreview = true;
            form.KeyDown += (sender, e) => form.Close();
            label.Click += (sender, e) => form.Close();
            Timer timer = new Timer();
            timer.Interval = 4000;
            timer.Tick += (sender, e) => form.Close();
            timer.Start();
            form.ShowDialog();
            timer.Stop();
        }
    }
}
