using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JALRERIX.Update.Agent.Common;
using JALRERIX.Update.Agent.UI;
using Xunit;

// Windows Forms and GDI+ under Mono are not safe across threads, and the simulated colour
// readers and ColorMath's weighting functions are static: the test classes run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Backend.Tests
{
    /// <summary>JALRERIX.Update.Agent.UI, under Xvfb.</summary>
    public class UpdateAgentUITests
    {
        [Fact]
        public void History_details_fill_their_labels_from_the_item()
        {
            var item = new BM_ReleaseItem
            {
                ReleaseName = "Tinting", ReleaseVersion = "2.1", ReleaseDownloadSize = 3L << 20,
                ReleaseHelp = "Release notes", ReleaseHelpLink = "http://localhost/notes",
                ReleaseStatus = (int)EnumRelease.releaseStatus.Failed, ReleaseErrorText = "Disk full",
                ReleaseStatusDate = new DateTime(2026, 4, 5, 6, 7, 0)
            };
            using (var form = new formHistoryDetails())
            {
                form.ReleaseItem = item;
                Func<string, string> text = name => form.Controls[name].Text;
                Assert.Equal("Tinting - 2.1", text("labelReleaseNameVersion"));
                Assert.Equal("Date: " + item.ReleaseStatusDate_AsLongDateShortTime, text("labelReleaseStatusDate"));
                Assert.Equal("Size: 3 MB", text("labelReleaseSize"));
                Assert.Equal("Release notes", text("linklabelReleaseNotes"));
                Assert.Equal("Failed", text("labelReleaseStatusValue"));
                Assert.Equal("Disk full", text("labelErrorText"));
            }
        }

        private static int BarPixels(Bitmap bmp, Rectangle cell)
        {
            int count = 0;
            for (int x = cell.Left; x < cell.Right; x++)
                if (bmp.GetPixel(x, cell.Top + cell.Height / 2 + 3).ToArgb() == Color.FromArgb(163, 189, 242).ToArgb()) count++;
            return count;
        }

        [Fact]
        public void Progress_cell_draws_a_bar_as_wide_as_its_value()
        {
            var list = new BM_ReleaseList();
            list.AddToReleaseItem("A", "1", "", 0, "", 0, "", "", false).ReleaseDownloadPercent = 25;
            list.AddToReleaseItem("B", "1", "", 0, "", 0, "", "", false).ReleaseDownloadPercent = 75;
            using (var form = new Form { Width = 400, Height = 200 })
            {
                var grid = new DataGridView { Dock = DockStyle.Fill, AutoGenerateColumns = false, AllowUserToAddRows = false, RowHeadersVisible = false };
                grid.Columns.Add(new BM_DataGridViewProgressColumn { DataPropertyName = "ReleaseDownloadPercent", Width = 204 });
                grid.DataSource = list;
                form.Controls.Add(grid);
                form.Show();
                Application.DoEvents();

                using (var bmp = new Bitmap(grid.Width, grid.Height))
                {
                    grid.DrawToBitmap(bmp, new Rectangle(Point.Empty, grid.Size));
                    Rectangle first = grid.GetCellDisplayRectangle(0, 0, false);
                    Rectangle second = grid.GetCellDisplayRectangle(0, 1, false);
                    // the bar is the value's share of the cell width less 4 pixels of inset
                    Assert.InRange(BarPixels(bmp, first), first.Width / 4 - 12, first.Width / 4 - 2);
                    Assert.InRange(BarPixels(bmp, second), first.Width * 3 / 4 - 12, first.Width * 3 / 4 - 2);
                }
            }
        }
    }
}
