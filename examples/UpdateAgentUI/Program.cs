// Example of the Update Agent UI library: writes a release list, reads it back, shows it in a grid
// with a progress column on a tab control without tab headers, and opens the release details
// dialog for the selected release (Details button or double-click).
using System;
using System.IO;
using System.Windows.Forms;
using JALRERIX.Update.Agent.Common;
using JALRERIX.Update.Agent.UI;

static class Program
{
    [STAThread]
    static void Main()
    {
        string file = Path.Combine(Path.GetTempPath(), "releases.xml");
        var written = new BM_ReleaseList(file);
        written.AddToReleaseItem("Tinting", "2.1", "P-1", (int)EnumRelease.releaseStatus.Installed, "", 5L << 20, "Release notes", "http://localhost/notes.html", false);
        written.AddToReleaseItem("Formulas", "1.4", "P-2", (int)EnumRelease.releaseStatus.Failed, "", 700L << 10, "Release notes", "http://localhost/notes.html", true);
        written[0].ReleaseStatusDate = DateTime.Now;
        written[1].ReleaseErrorText = "The download was interrupted.";
        written.WriteReleaseList();

        var releases = new BM_ReleaseList(file);
        releases.ReadReleaseList();
        releases[0].ReleaseDownloadPercent = 100;
        releases[1].ReleaseDownloadPercent = 45;

        var grid = new DataGridView { Dock = DockStyle.Fill, AutoGenerateColumns = false, DataSource = releases, ReadOnly = true, AllowUserToAddRows = false };
        grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "ReleaseName", HeaderText = "Release" });
        grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "ReleaseVersion", HeaderText = "Version" });
        grid.Columns.Add(new BM_DataGridViewProgressColumn { DataPropertyName = "ReleaseDownloadPercent", HeaderText = "Download", Width = 160 });

        var details = new Button { Text = "Details...", Dock = DockStyle.Bottom };
        EventHandler open = (s, e) =>
        {
            if (grid.CurrentRow == null) return;
            using (var form = new formHistoryDetails())
            {
                form.ReleaseItem = (BM_ReleaseItem)grid.CurrentRow.DataBoundItem;
                form.ShowDialog();
            }
        };
        details.Click += open;
        grid.DoubleClick += open;

        var tabs = new BM_TabControl { Dock = DockStyle.Fill, ShowTabs = false };
        var page = new TabPage("Releases");
        page.Controls.Add(grid);
        page.Controls.Add(details);
        tabs.TabPages.Add(page);

        var main = new Form { Text = "Releases", Width = 480, Height = 240 };
        main.Controls.Add(tabs);
        Application.Run(main);
    }
}
