/*
 * Runs VeldaVel's case database against the SQLite provider and checks what its calls return and
 * what they leave behind. The static constructor installs SqliteConfiguration once, ahead of any
 * context. xUnit builds a new instance for each test: its field initializers make a fresh
 * temporary folder and a VeldaVel with error popups off, and its constructor points DataDirectory
 * at that folder and gives both databases unique names. Each test's .sqlite files therefore land
 * in its own folder, and Dispose deletes that folder with everything in it.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.Linq;
using BelraTec;
using SqliteEF6;
using Xunit;

namespace GalveVel.Tests
{
    using SortByTags = BelraTec.SortByTags;

    /// <summary>
    /// The case database through VeldaVel, on the SQLite stand-in provider, in a folder of its own.
    /// </summary>
    public class CaseDatabaseTests : IDisposable
    {
        /// <summary>
        /// A static constructor runs once, before the first test instance, so the configuration is
        /// set a single time and ahead of any context use.
        /// </summary>
        static CaseDatabaseTests()
        {
            DbConfiguration.SetConfiguration(new SqliteConfiguration());
        }

        private readonly string _folder = Directory.CreateTempSubdirectory().FullName;
        private readonly VeldaVel _cases = new VeldaVel { ErrorPopupsEnabled = false };

        public CaseDatabaseTests()
        {
            // After VeldaVel's constructor, which points DataDirectory at the shared data folder.
            AppDomain.CurrentDomain.SetData("DataDirectory", _folder);
            // Format "N" gives 32 hex digits without hyphens, so the files become, for example,
            // Cases<32 digits>.sqlite and Deleted<32 digits>.sqlite in the test folder.
            string name = Guid.NewGuid().ToString("N");
            _cases.CaseDBFile = "Cases" + name;
            _cases.CaseDeletedDBFile = "Deleted" + name;
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        private static CaseScan Scan(string id, string file, int day)
        {
            // The 250 ms part lets the tests check that DateScanned survives the round trip
            // through the store to the millisecond; the day alone sets the order of scans by date.
            return new CaseScan { ScanID = id, ScanKey = "key " + id, SwsFile = file, DateScanned = new DateTime(2026, 1, day, 10, 30, 15, 250) };
        }

        [Fact]
        public void NewCaseIsAddedOnce()
        {
            // The test expects 1 and 2 for the two new cases and 0 when A is added a second time,
            // which leaves the count at 2.
            Assert.Equal(1, _cases.AddNewCaseToDB("A"));
            Assert.Equal(2, _cases.AddNewCaseToDB("B"));
            Assert.Equal(0, _cases.AddNewCaseToDB("A"));

            Assert.Equal(2, _cases.GetCaseCount());
            Assert.True(_cases.DoesCaseExist("B"));
            Assert.False(_cases.DoesCaseExist("C"));
        }

        [Fact]
        public void ScansAreAppendedAndAddedToACase()
        {
            _cases.AddNewCaseToDB("A");
            // AppendScanToCase answers with a count and AddScanToCase with a bool; both put a scan
            // in A, giving the 2 checked below.
            Assert.Equal(1, _cases.AppendScanToCase("A", Scan("S1", "one.sws", 1)));
            Assert.True(_cases.AddScanToCase("A", Scan("S2", "two.sws", 2)));

            Assert.Equal(2, _cases.GetScansInCase("A"));
            Assert.True(_cases.IsScanInCase("S2", "A"));
            Assert.Equal(1, _cases.DoesScanExist("one.sws"));
            // Under name ascending S1 comes before S2, so index 0 is the appended scan, now
            // carrying A as its CaseID.
            CaseScan stored = _cases.GetScansForCase("A", SortByTags.SortNameAscending)[0];
            Assert.Equal("A", stored.CaseID);
            Assert.Equal("key S1", stored.ScanKey);
            Assert.Equal(new DateTime(2026, 1, 1, 10, 30, 15, 250), stored.DateScanned);
        }

        [Fact]
        public void AppendingAnExistingScanIdReplacesItAndArchivesTheOldScan()
        {
            _cases.AddNewCaseToDB("A");
            _cases.AppendScanToCase("A", Scan("S1", "old.sws", 1));

            // Appending S1 again still reports 1: the new file replaces the old one in the case,
            // and old.sws moves to the deleted archive though case A remains.
            Assert.Equal(1, _cases.AppendScanToCase("A", Scan("S1", "new.sws", 2)));

            Assert.Equal(new[] { "new.sws" }, _cases.GetSwsPath("S1", "A"));
            Assert.Equal(new[] { "old.sws" }, _cases.GetScansInDeletedCase("A", SortByTags.SortDateDescending).Select(s => s.SwsFile));
        }

        [Fact]
        public void ScansAreListedInEachSortOrder()
        {
            _cases.AddNewCaseToDB("A");
            _cases.AddNewCaseToDB("B");
            // Worked order: b is dated day 1, a day 2 and c day 3, so by name the order is abc or
            // cba and by date bac or cab; d belongs to B and shows in none of A's lists.
            _cases.AddScanToCase("A", Scan("b", "b.sws", 1));
            _cases.AddScanToCase("A", Scan("c", "c.sws", 3));
            _cases.AddScanToCase("A", Scan("a", "a.sws", 2));
            _cases.AddScanToCase("B", Scan("d", "d.sws", 4));

            Assert.Equal("abc", string.Concat(_cases.GetScansForCase("A", SortByTags.SortNameAscending).Select(s => s.ScanID)));
            Assert.Equal("cba", string.Concat(_cases.GetScansForCase("A", SortByTags.SortNameDescending).Select(s => s.ScanID)));
            Assert.Equal("bac", string.Concat(_cases.GetScansForCase("A", SortByTags.SortDateAscending).Select(s => s.ScanID)));
            Assert.Equal("cab", string.Concat(_cases.GetScansForCase("A", SortByTags.SortDateDescending).Select(s => s.ScanID)));
            // An unknown order falls back to newest first.
            Assert.Equal("cab", string.Concat(_cases.GetScansForCase("A", (SortByTags)99).Select(s => s.ScanID)));
            Assert.Equal(3, _cases.GetSwsFilesForCase("A").Count);
            Assert.Equal("d.sws", _cases.GetSwsFilesForCase("B").Single());
        }

        [Fact]
        public void CasesAreListedMostRecentlyModifiedFirst()
        {
            _cases.AddNewCaseToDB("A");
            _cases.AddNewCaseToDB("B");
            _cases.AddScanToCase("A", Scan("s", "s.sws", 1));

            // A was added before B but then got a scan, and the test expects it listed first.
            Assert.Equal(new[] { "A", "B" }, _cases.GetCases().Select(c => c.CaseID));
        }

        [Fact]
        public void OutputFolderIsStoredWithTheCase()
        {
            _cases.AddNewCaseToDB("A");

            Assert.Equal(1, _cases.UpdateCaseOutputFolder("A", "out"));

            Assert.True(_cases.SetActiveCase("A"));
            Assert.Equal("out", _cases.ActiveCase.CaseImagePath);
        }

        [Fact]
        public void CaseThatDoesNotExistIsLeftAlone()
        {
            // None of these calls creates X: each returns 0, false or empty, and the case count
            // stays 0.
            Assert.Equal(0, _cases.UpdateCaseOutputFolder("X", "out"));
            Assert.Equal(0, _cases.AppendScanToCase("X", Scan("s", "s.sws", 1)));
            Assert.False(_cases.SetActiveCase("X"));
            Assert.Empty(_cases.GetScansForCase("X", SortByTags.SortNameAscending));
            Assert.Equal(0, _cases.GetCaseCount());
        }

        [Fact]
        public void DeletedScansMoveToTheArchive()
        {
            _cases.AddNewCaseToDB("A");
            _cases.AddScanToCase("A", Scan("s1", "1.sws", 1));
            _cases.AddScanToCase("A", Scan("s2", "2.sws", 2));

            Assert.True(_cases.DeleteScans(new List<string> { "s1" }, "A"));

            Assert.Equal("s2", _cases.GetScansForCase("A", SortByTags.SortNameAscending).Single().ScanID);
            CaseScan archived = _cases.GetScansInDeletedCase("A", SortByTags.SortNameAscending).Single();
            Assert.Equal("1.sws", archived.SwsFile);
            Assert.Equal(new DateTime(2026, 1, 1, 10, 30, 15, 250), archived.DateScanned);
            // Deleting a scan archives only the scan, so no case is counted in the deleted store.
            Assert.Equal(0, _cases.GetDeletedCaseCount());
        }

        [Fact]
        public void DeletedCaseMovesWithItsScansToTheArchive()
        {
            _cases.AddNewCaseToDB("A");
            _cases.AddNewCaseToDB("B");
            _cases.UpdateCaseOutputFolder("A", "out");
            _cases.AddScanToCase("A", Scan("s1", "1.sws", 1));
            _cases.AddScanToCase("A", Scan("s2", "2.sws", 2));

            Assert.True(_cases.DeleteCase("A"));

            Assert.False(_cases.DoesCaseExist("A"));
            Assert.Equal(0, _cases.GetScansInCase("A"));
            Assert.Equal(1, _cases.GetCaseCount());
            Assert.Equal(1, _cases.GetDeletedCaseCount());
            OICase deleted = _cases.GetDeletedCases().Single();
            Assert.Equal("A", deleted.CaseID);
            // The archived case keeps the output folder that was set before the delete.
            Assert.Equal("out", deleted.CaseImagePath);
            // In date descending order s2 (day 2) precedes s1 (day 1).
            Assert.Equal(new[] { "s2", "s1" }, _cases.GetScansInDeletedCase("A", SortByTags.SortDateDescending).Select(s => s.ScanID));
        }

        [Fact]
        public void DeletingTheDatabaseRemovesBothFiles()
        {
            _cases.AddNewCaseToDB("A");
            _cases.DeleteCase("A");
            // The archive file lies where the connection factory puts it:
            // <folder>/<CaseDeletedDBFile>.sqlite.
            Assert.True(File.Exists(Path.Combine(_folder, _cases.CaseDeletedDBFile + ".sqlite")));

            // Only the case database's name is passed, yet the test expects the archive file gone
            // as well, leaving the folder empty.
            Assert.True(_cases.DeleteDatabase(_cases.CaseDBFile));

            Assert.Empty(Directory.GetFiles(_folder));
        }
    }
}
