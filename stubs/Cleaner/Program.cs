// Stand-in for MELVIRA Cleaner: the real cleaner is another program, not in this repository.
// The installer embeds this one so that an install puts a runnable executable in place.
using System;
using System.Windows.Forms;

internal static class Program
{
    [STAThread]
    private static void Main()
    {
        Form form = new() { Text = "MELVIRA Cleaner (sustituto)", Width = 480, Height = 160 };
        form.Controls.Add(new Label
        {
            Dock = DockStyle.Fill,
            Text = "Sustituto de MELVIRA Cleaner.\nSe ejecuta desde: " + AppDomain.CurrentDomain.BaseDirectory,
        });
        Application.Run(form);
    }
}
