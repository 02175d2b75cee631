using System;
using System.IO;
using JALRERIX.Common.Data;
using JALRERIX.Update.Agent.Common;
using Xunit;

namespace Backend.Tests
{
    /// <summary>JALRERIX.Update.Agent.Common: the release list and its items.</summary>
    public class UpdateAgentCommonTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "bm_release_" + Guid.NewGuid().ToString("N"));

        public UpdateAgentCommonTests() { Directory.CreateDirectory(_dir); }
        public void Dispose() { Directory.Delete(_dir, true); }

        private static BM_ReleaseList TwoReleases(string file)
        {
            var list = new BM_ReleaseList(file);
            list.AddToReleaseItem("Tinter", "2.1", "P-1", (int)EnumRelease.releaseStatus.Available, "http://localhost/t.msi", 5L * 1024 * 1024, "Notes", "http://localhost/t.html", false);
            list.AddToReleaseItem("Formulas", "1.0", "P-2", (int)EnumRelease.releaseStatus.Installed, "http://localhost/f.msi", 3L * 1024 * 1024 * 1024, "", "", true);
            return list;
        }

        [Fact]
        public void Release_list_round_trips_through_its_file()
        {
            string file = Path.Combine(_dir, "releases.xml");
            BM_ReleaseList list = TwoReleases(file);
            list[0].ReleaseStatusDate = new DateTime(2026, 5, 6, 7, 8, 0);
            Assert.True(list.WriteReleaseList());

            var read = new BM_ReleaseList(file);
            Assert.True(read.ReadReleaseList());
            Assert.Equal(2, read.Count);
            Assert.Equal("Tinter", read[0].ReleaseName);
            Assert.Equal(EnumRelease.releaseStatus.Installed, read[1].ReleaseStatus_GetAsEnum);
            Assert.Equal(new DateTime(2026, 5, 6, 7, 8, 0), read[0].ReleaseStatusDate);
            Assert.True(read[1].ReleaseSelected);
            Assert.Equal(new[] { 1, 2 }, new[] { read[0].ReleaseId, read[1].ReleaseId });

            var added = new BM_ReleaseItem { ReleaseName = "Agent", ReleaseVersion = "3.0" };
            Assert.True(read.AppendReleaseItem(added));
            Assert.True(read.ReadReleaseList(file));
            Assert.Equal(3, read.Count);
            Assert.Equal("Agent3.0", read[2].ReleaseName_Version);
            Assert.Equal(3, read[2].ReleaseId);
        }

        [Fact]
        public void Release_list_errors_name_the_file()
        {
            string bad = Path.Combine(_dir, "bad.xml");
            File.WriteAllText(bad, "<broken");
            var ex = Assert.Throws<Exception>(() => new BM_ReleaseList(bad).ReadReleaseList());
            Assert.Equal("Unable to read release list: " + bad, ex.Message);
            ex = Assert.Throws<Exception>(() => new BM_ReleaseList().AppendReleaseItem(new BM_ReleaseItem(), bad));
            Assert.Equal("Unable to write release list: " + bad, ex.Message);
        }

        [Fact]
        public void Selection_sort_and_item_texts()
        {
            BM_ReleaseList list = TwoReleases(null);
            Assert.True(list.AtLeastOne_ReleaseSelected());
            list[1].ReleaseSelected = false;
            Assert.False(list.AtLeastOne_ReleaseSelected());

            list.SortField = "ReleaseName";
            list.SortOrder = BM_SortOrder.Ascending;
            list.Sort();
            Assert.Equal("Formulas", list[0].ReleaseName);
            list.SortOrder = BM_SortOrder.Descending;
            list.Sort();
            Assert.Equal("Tinter", list[0].ReleaseName);

            Assert.Equal("5 MB", list[0].ReleaseDownloadSize_GetAsString);
            Assert.Equal("3 GB", list[1].ReleaseDownloadSize_GetAsString);
            Assert.Equal("1 KB", new BM_ReleaseItem { ReleaseDownloadSize = 1500 }.ReleaseDownloadSize_GetAsString);

            var item = new BM_ReleaseItem();
            Assert.Equal(string.Empty, item.ReleaseStatusDate_AsLongDateShortTime);
            var date = new DateTime(2026, 1, 2, 15, 4, 0);
            item.ReleaseStatusDate = date;
            Assert.Equal(date.ToLongDateString() + " at " + date.ToShortTimeString(), item.ReleaseStatusDate_AsLongDateShortTime);

            var copy = new BM_ReleaseItem();
            var changed = new System.Collections.Generic.List<string>();
            copy.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            list[0].ReleaseErrorText = "disk full";
            copy.Assign(list[0]);
            Assert.Equal("Tinter", copy.ReleaseName);
            Assert.Equal("disk full", copy.ReleaseErrorText);
            Assert.Equal(5L * 1024 * 1024, copy.ReleaseDownloadSize);
            Assert.False(copy.ReleaseSelected);
            Assert.Contains("ReleaseStatus_GetAsEnum", changed);

            Assert.Equal(new[] { "Available", "Downloaded", "Installed", "Failed", "Uploaded" }, EnumRelease.Load_ReleaseStatus());
        }
    }
}
