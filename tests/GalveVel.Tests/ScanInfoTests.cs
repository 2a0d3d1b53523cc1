/*
 * Tests that CScanInfo flattens grouped XML settings into a single list and merges changes back
 * into the same file. Each test works in its own temporary folder, which is deleted when the test
 * ends.
 */
using System;
using System.IO;
using System.Linq;
using GalveVel;
using Xunit;

namespace GalveVel.Tests
{
    public class ScanInfoTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for every test, so each test gets a fresh folder. Dispose
        /// removes the folder recursively.
        /// </summary>
        private readonly string _folder = Directory.CreateTempSubdirectory().FullName;

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void ScanInfoLoadsAndSavesItsGroups()
        {
            string file = Path.Combine(_folder, "ScanInfo.xml");
            File.WriteAllText(file, "<ScanInfo><Version>1.0</Version>"
                + "<Group Name=\"Objective\"><Settings><Setting Parameter=\"ObjectiveName\">Plan 20x</Setting><Setting Parameter=\"ObjectiveMag\">20,0</Setting></Settings></Group>"
                + "<Group Name=\"Scan\"><Settings><Setting Parameter=\"ScannedAt\">today</Setting></Settings></Group></ScanInfo>");

            CScanInfo info = new CScanInfo();
            Assert.True(info.LoadFromXML(file));

            // There are three settings across two groups. Each setting keeps its group name as its
            // Category.
            Assert.Equal(3, info.Count);
            CSetting mag = info.Single(s => s.Name == "ObjectiveMag");
            // The value stays as raw text. "20,0" is not parsed as a number.
            Assert.Equal("20,0", mag.Value);
            Assert.Equal("Objective", mag.Category);

            // Saving merges into the file: a changed value is replaced, a new group added.
            mag.Value = "40";
            info.Add(new CSetting("Stage", "2", "Hardware"));
            Assert.True(info.SaveToXML(file));

            CScanInfo reloaded = new CScanInfo();
            Assert.True(reloaded.LoadFromXML(file));
            Assert.Equal(4, reloaded.Count);
            Assert.Equal("40", reloaded.Single(s => s.Name == "ObjectiveMag").Value);
            Assert.Equal("Hardware", reloaded.Single(s => s.Name == "Stage").Category);
            // The Version element was never loaded into the list, yet it survives the save. This
            // shows that saving edits the existing file rather than rewriting it.
            Assert.Equal("1.0", System.Xml.Linq.XDocument.Load(file).Root.Element("Version").Value);
        }

        [Fact]
        public void MissingFileLeavesTheListAsItWas()
        {
            CScanInfo info = new CScanInfo { new CSetting("a", "b", "c") };

            // A missing file returns false and does not clear the settings already in the list.
            Assert.False(info.LoadFromXML(Path.Combine(_folder, "none.xml")));
            Assert.Single(info);
        }
    }
}
