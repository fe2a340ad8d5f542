using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace PRIRALIA.SwCAMAddin.Tests
{
    /// <summary>
    /// Plays the user at the add-in's modal dialogs: while one is up, each step in turn is given
    /// the front form and returns true once it has dealt with it.
    /// </summary>
    internal sealed class User : IDisposable
    {
        readonly Queue<Func<Form, bool>> steps;
        readonly Timer timer = new Timer();

        internal User(params Func<Form, bool>[] steps)
        {
            this.steps = new Queue<Func<Form, bool>>(steps);
            timer.Interval = 50;
            timer.Tick += delegate
            {
                Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
                if (top != null && this.steps.Count > 0 && this.steps.Peek()(top))
                    this.steps.Dequeue();
            };
            timer.Start();
        }

        internal bool Done { get { return steps.Count == 0; } }

        public void Dispose()
        {
            timer.Dispose();
        }

        internal static IEnumerable<T> All<T>(Control parent) where T : Control
        {
            foreach (Control c in parent.Controls)
            {
                if (c is T)
                    yield return (T)c;
                foreach (T t in All<T>(c))
                    yield return t;
            }
        }

        /// <summary>In the save dialog: picks the file type (1-based), types the name, presses Save.</summary>
        internal static Func<Form, bool> SaveAs(int filterIndex, string fileName)
        {
            return form =>
            {
                Button save = All<Button>(form).FirstOrDefault(b => b.Text == "Save");
                if (save == null)
                    return false;
                // The name box and the type box: the type box lists the filter's four choices.
                List<ComboBox> boxes = All<ComboBox>(form).Where(c => c.GetType() == typeof(ComboBox)).ToList();
                ComboBox type = boxes.Single(c => c.Items.Count == 4);
                type.SelectedIndex = filterIndex - 1;
                boxes.Single(c => c != type).Text = fileName;
                save.PerformClick();
                return true;
            };
        }

        /// <summary>At a message box: presses the button.</summary>
        internal static Func<Form, bool> Press(string button)
        {
            return form =>
            {
                Button b = All<Button>(form).FirstOrDefault(x => x.Text == button);
                if (b == null)
                    return false;
                b.PerformClick();
                return true;
            };
        }
    }
}
