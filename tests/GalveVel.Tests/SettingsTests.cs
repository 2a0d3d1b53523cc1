/*
 * Tests that Settings round-trips through an XML file. It also checks how loading reacts to bad
 * values: a value that is not a boolean ends the load early, while a number that does not parse
 * keeps its default.
 */
using System;
using System.IO;
using GalveVel;
using Xunit;

namespace GalveVel.Tests
{
    public class SettingsTests : IDisposable
    {
        /// <summary>
        /// A new GUID name keeps the tests from sharing a file. Nothing creates the file here, and
        /// File.Delete does not throw if the file is missing.
        /// </summary>
        private readonly string _file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");

        public void Dispose()
        {
            File.Delete(_file);
        }

        [Fact]
        public void SavedSettingsLoadBack()
        {
            // The file does not exist yet: the save creates it.
            Settings saved = new Settings { PanReversed = true, MaximumZoom = 40, InputFolder = "in", OutputFolder = "out", CompressionQuality = 0.75, CompressionType = 0, ConversionFormat = 3 };
            // The MRU list is saved with the other settings and comes back in the same order.
            saved.UpdateMRU(new System.Collections.Generic.List<string> { "a", "b" });
            Assert.True(saved.SaveSettings(_file));
            Assert.True(File.Exists(_file));

            Settings loaded = new Settings();
            Assert.True(loaded.LoadSettings(_file));

            Assert.True(loaded.PanReversed);
            // ZoomWheelReversed was never set, so the round trip keeps its default of false.
            Assert.False(loaded.ZoomWheelReversed);
            Assert.Equal(40, loaded.MaximumZoom);
            // OverlapFactor was never set either, so 0.25 is its default surviving the save and
            // load.
            Assert.Equal(0.25, loaded.OverlapFactor);
            Assert.Equal("in", loaded.InputFolder);
            Assert.Equal("out", loaded.OutputFolder);
            Assert.Equal(new[] { "a", "b" }, loaded.MRU);
            Assert.Equal(0.75, loaded.CompressionQuality);
            Assert.Equal(0, loaded.CompressionType);
            Assert.Equal(3, loaded.ConversionFormat);
        }

        [Fact]
        public void ValueThatIsNotABooleanEndsTheLoad()
        {
            File.WriteAllText(_file, "<Viewer><Settings><Groups><Group Name=\"Zoom\"><Settings><Setting Parameter=\"MaxZoom\">20</Setting></Settings></Group>"
                + "<Group Name=\"Pan\"><Settings><Setting Parameter=\"InvertPan\">maybe</Setting></Settings></Group>"
                + "<Group Name=\"Folders\"><Settings><Setting Parameter=\"InputFolder\">in</Setting></Settings></Group></Groups></Settings></Viewer>");
            Settings settings = new Settings();

            // Groups are read in file order. MaxZoom came before the bad InvertPan value, so it
            // was applied, and the load returns false.
            Assert.False(settings.LoadSettings(_file));
            Assert.Equal(20, settings.MaximumZoom);
            // The Folders group comes after the bad value, so it is never read and InputFolder
            // keeps its previous value.
            Assert.NotEqual("in", settings.InputFolder);
        }

        [Fact]
        public void NumberThatDoesNotParseFallsBackToItsDefault()
        {
            File.WriteAllText(_file, "<Viewer><Settings><Groups><Group Name=\"Conversion\"><Settings>"
                + "<Setting Parameter=\"CompressionQuality\">high</Setting><Setting Parameter=\"Format\">x</Setting></Settings></Group></Groups></Settings></Viewer>");
            Settings settings = new Settings();

            // A number that does not parse does not fail the load; the load still returns true.
            Assert.True(settings.LoadSettings(_file));
            // The quality is a fraction: ConverterJpegCompressionViewModel shows it times 100.
            Assert.Equal(0.9, settings.CompressionQuality);
            // The unparsable "x" leaves ConversionFormat at its default of 0.
            Assert.Equal(0, settings.ConversionFormat);
        }
    }
}
