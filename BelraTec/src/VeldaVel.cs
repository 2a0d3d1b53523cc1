/*
 * Keeps a catalogue of cases and their scans in two databases reached through OICaseContext: a
 * main one named by CaseDBFile and an archive named by CaseDeletedDBFile. Each public method opens
 * its own short-lived context, runs one query or change, and disposes it, so no context or tracked
 * entity is shared between calls; the shared state is the instance's properties and its log path.
 * Write methods check that the case exists before they add, update or move rows. Deleting copies
 * cases and scans into the archive before removing them from the main database. Read failures are
 * caught and become 0, false or an empty list, while write failures mostly go through LogError,
 * which appends to a log file and can show a message box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.IO;
using System.Windows;

using System.Data.Entity;

using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;


namespace BelraTec
{
    /// <summary>
    /// An instance holds the database names and the active case, and its constructor has to finish
    /// its setup before any of the query methods open a database.
    /// </summary>
    public class VeldaVel
    {
        /// <summary>
        /// Set once in the constructor under the shared data folder; LogError appends to this file
        /// and recreates it after the constructor has removed it.
        /// </summary>
        private string _sCaseDBLogFilePath;

        public VeldaVel()
        {
            CaseDBFile = GetDefaultCaseDBFilename();
            CaseDeletedDBFile = "GlissCaseDeletedDB";
            // Sets the DataDirectory value for this application domain before any context is
            // created, so a connection that refers to DataDirectory resolves into the folder
            // returned by GetDefaultCaseDBPath.
            AppDomain.CurrentDomain.SetData("DataDirectory", GetDefaultCaseDBPath());
            // Registers a migrating initializer for OICaseContext; the true argument makes it
            // migrate with the connection of the context that triggers it, so a context opened on
            // the archive name migrates that database instead of a default one.
            Database.SetInitializer(new MigrateDatabaseToLatestVersion<OICaseContext, Migrations.Configuration>(true));
            _sCaseDBLogFilePath = GetDefaultCaseDBPath() + "\\GlissCaseDBLog.txt";

            // Each new instance starts without a log file, so the log only holds errors from this
            // run.
            if(File.Exists(_sCaseDBLogFilePath))
            {
                File.Delete(_sCaseDBLogFilePath);
            }

            // Errors show a message box by default; a caller with no user present can turn this
            // off and still get the log entry.
            ErrorPopupsEnabled = true;
        }

        public bool ErrorPopupsEnabled { get; set; }
        public string CaseDBFile { get; set; }
        public string CaseDeletedDBFile { get; set; }

        /// <summary>
        /// Only SetActiveCase assigns this, and it leaves the previous value in place when its
        /// lookup fails.
        /// </summary>
        public OICase ActiveCase { get; set; }
        public string ActiveCaseID { get; set; }

        /// <summary>
        /// Fixed root under which ValidateCaseOutputFolder creates one folder per case.
        /// </summary>
        public string GetScanOutputRootPath()
        {
            return @"C:\OIAutoSave\Cases";
        }

        /// <summary>
        /// Builds root\CaseID, turns characters that are invalid in a path into underscores,
        /// creates the folder when it is missing, and returns the path it used. For example, a case
        /// ID of A|7 gives C:\OIAutoSave\Cases\A_7. A backslash inside CaseID is kept, so
        /// CreateDirectory makes nested folders for it.
        /// </summary>
        public string ValidateCaseOutputFolder(string CaseID)
        {
            string npath = GetScanOutputRootPath();

            npath = npath + "\\" + CaseID;
            string fixedpath = ValidatePathChars(npath);

            if(Directory.Exists(fixedpath) == false)
            {
                Directory.CreateDirectory(fixedpath);
            }
            return fixedpath;
        }

        /// <summary>
        /// Puts every character the platform reports as invalid in a path into one character class,
        /// escaped with Regex.Escape, and replaces each match with a single underscore, so the
        /// result keeps the input's length. Backslashes and colons are not in that set, so
        /// separators and drive letters pass through.
        /// </summary>
        public string ValidatePathChars(string s)
        {
            Regex reg = new Regex(string.Format("[{0}]",
            Regex.Escape(new string(System.IO.Path.GetInvalidPathChars()))), RegexOptions.Compiled);

            return reg.Replace(s, "_");
        }

        /// <summary>
        /// Folder under the machine-wide application data location. It is created on demand, which
        /// the constructor depends on because it calls this before setting DataDirectory and before
        /// building the log path.
        /// </summary>
        private string GetDefaultCaseDBPath()
        {
            string sPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\ZalsaZo";
            if (Directory.Exists(sPath) == false)
            {
                Directory.CreateDirectory(sPath);
            }
            return sPath;
        }

        /// <summary>
        /// Name used for CaseDBFile and as the fallback in DeleteDatabase.
        /// </summary>
        private string GetDefaultCaseDBFilename()
        {
            string sDBName = "GlissCaseDB";

            return sDBName;
        }

        /// <summary>
        /// Appends the text exactly as given, with no newline or timestamp added. The write comes
        /// before the message box, so the entry is recorded while the box waits for the user. An
        /// exception from the write is not caught here; it reaches the caller and the box is
        /// skipped.
        /// </summary>
        public void LogError(string sError)
        {
            File.AppendAllText(_sCaseDBLogFilePath, sError);
            if (ErrorPopupsEnabled == true)
            {
                MessageBox.Show(sError, "Case DB Error", MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// A null or empty sName falls back to the default main database name, not to CaseDBFile.
        /// Entity Framework's static Database.Delete takes a name or a connection string and
        /// returns true only when the database existed and was removed. The returned result covers
        /// the main database alone; the archive is always deleted as well and its result is
        /// discarded.
        /// </summary>
        public bool DeleteDatabase(string sName)
        {

            string sDBName;
            if (sName == null)
            {
                sDBName = GetDefaultCaseDBFilename();
            }
            else if (sName.Length < 1)
            {
                sDBName = GetDefaultCaseDBFilename();
            }
            else
            {
                sDBName = sName;
            }

            bool bRes = Database.Delete(sDBName);

            Database.Delete(CaseDeletedDBFile);

            return bRes;
        }


        /// <summary>
        /// Checks existence with one context, then loads the row with a second one, and returns
        /// true only when the row is found. ActiveCase changes only on success, and ActiveCaseID is
        /// not touched here.
        /// </summary>
        public bool SetActiveCase(string CaseID)
        {
            if (DoesCaseExist(CaseID) == false)
            {
                return false;
            }

            using (OICaseContext db = new OICaseContext(this.CaseDBFile))
            {
                try
                {
                    OICase ocase = db.Cases.Where(c => c.CaseID == CaseID).FirstOrDefault();
                    if (ocase != null)
                    {
                        ActiveCase = ocase;
                        return true;
                    }

                }
                catch
                {
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Any failure, including a database that cannot be opened, returns 0, the same value as an
        /// empty catalogue.
        /// </summary>
        public int GetCaseCount()
        {
            using (OICaseContext db = new OICaseContext(this.CaseDBFile))
            {
                try
                {
                    int nCount = db.Cases.Count();
                    return nCount;
                }
                catch
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Returns 0 when the ID already exists; otherwise it returns the total number of cases
        /// after the attempt, not an ID or a flag. For example, with 3 cases stored, a new ID
        /// returns 4, while a failed save is logged and returns 3.
        /// </summary>
        public int AddNewCaseToDB(string ID)
        {
            if (DoesCaseExist(ID) == true)
            {
                return 0;
            }

            using (OICaseContext db = new OICaseContext(this.CaseDBFile))
            {
                try
                {
                    OICase ocase = new OICase();
                       
                    ocase.CaseID = ID;
                    // Both dates get the same timestamp, so a new case sorts alongside freshly
                    // modified ones in GetCases.
                    ocase.DateCreated = ocase.DateModified = DateTime.Now;

                    db.Cases.Add(ocase);
                    db.SaveChanges();
                }
                catch (Exception ex)
                {
                    LogError("AddNewCaseToDB: " + ex.ToString());
                }
            }

            return GetCaseCount();
        }

        /// <summary>
        /// The entity loaded by First is tracked by this context, so assigning CaseImagePath is
        /// enough for the later SaveChanges to write it. Once the case exists, the result is 1
        /// whether or not the lookup and the save succeeded; failures only reach LogError.
        /// </summary>
        public int UpdateCaseOutputFolder(string CaseID, string sPath)
        {
            if (DoesCaseExist(CaseID) == false)
            {
                return 0;
            }

            using (OICaseContext db = new OICaseContext(this.CaseDBFile))
            {
                try
                {
                    var q = from c in db.Cases where c.CaseID == CaseID select c;
                    q.First().CaseImagePath = sPath;
                }
                catch (Exception ex)
                {
                    LogError(ex.ToString());
                }

                // The save has its own try, so it still runs and is logged separately after a
                // failed lookup; when nothing changed, it writes nothing.
                try
                {
                    db.SaveChanges();
                }
                catch (Exception ex)
                {
                    LogError(ex.ToString());
                }
            }

            return 1;
        }

        /// <summary>
        /// Adds a scan to a case, replacing any scan in that case with the same ScanID: the old
        /// rows are archived through DeleteScans in their own contexts, and only then is the new
        /// scan added. Returns the case's scan count afterwards, or 0 when the case is missing.
        /// Example: a case with 2 scans that receives a scan whose ID it already holds archives one
        /// row and adds one, returning 2.
        /// </summary>
        public int AppendScanToCase(string CaseID, CaseScan oiscan)
        {
            if (DoesCaseExist(CaseID) == false)
            {
                return 0;
            }

            if(IsScanInCase(oiscan.ScanID, CaseID))
            {
                List<string> IDs = new List<string>();
                IDs.Add(oiscan.ScanID);
                // The result of DeleteScans is not checked, so the add below runs either way.
                DeleteScans(IDs, CaseID);
            }

            using (OICaseContext db = new OICaseContext(this.CaseDBFile))
            {
                try
                {
                    // Overwrites CaseID on the caller's object, so the row is filed under the
                    // requested case whatever the object held.
                    oiscan.CaseID = CaseID;

                    db.Scans.Add(oiscan);

                    var q = from c in db.Cases where c.CaseID == CaseID select c;
                    // Every matching case row gets the new DateModified, which moves the case to
                    // the top of GetCases.
                    foreach (OICase c in q)
                    {
                        c.DateModified = DateTime.Now;
                    }

                    db.SaveChanges();
                }
                catch (Exception ex)
                {
                    LogError("AppendScanToCase: " + ex.ToString());
                }
            }
            return GetScansInCase(CaseID);
        }


        /// <summary>
        /// Any error, such as a database that cannot be opened, reads as false. That makes
        /// SetActiveCase, UpdateCaseOutputFolder and AppendScanToCase stop early, while
        /// AddNewCaseToDB goes on to try the insert.
        /// </summary>
        public bool DoesCaseExist(string ID)
        {
            using (OICaseContext db = new OICaseContext(this.CaseDBFile))
            {
                try
                {
                    var q = from c in db.Cases where c.CaseID == ID select c;
                    int nCount = q.Count();
                    return nCount > 0 ? true : false;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Counts scan rows in every case whose SwsFile equals the given path; 0 means either no
        /// match or a failure.
        /// </summary>
        public int DoesScanExist(string SwsPath)
        {
            using (OICaseContext db = new OICaseContext(this.CaseDBFile))
            {
                try
                {
                    var q = from c in db.Scans where c.SwsFile == SwsPath select c;
                    return q.Count();
                }
                catch
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// True when at least one row pairs this ScanID with this CaseID; the same ScanID filed
        /// under another case does not count.
        /// </summary>
        public bool IsScanInCase(string ScanID, string CaseID)
        {
            using (OICaseContext db = new OICaseContext(this.CaseDBFile))
            {
                try
                {
                    var q = from c in db.Scans where c.ScanID == ScanID && c.CaseID == CaseID select c;
                    return (q.Count() > 0);
                }
                catch
                {
                    return false;
                }
            }
        }


        /// <summary>
        /// Unlike AppendScanToCase, this checks neither that the case exists nor whether a scan
        /// with the same ID is already there; it reports only whether the save succeeded. If no
        /// case matches, no DateModified changes, and acceptance of the scan row is left to the
        /// database.
        /// </summary>
        public bool AddScanToCase(string CaseID, CaseScan scan)
        {
            using (OICaseContext db = new OICaseContext(this.CaseDBFile))
            {
                try
                {
                    scan.CaseID = CaseID;
                    db.Scans.Add(scan);

                    var q = from c in db.Cases where c.CaseID == CaseID select c;
                    foreach (OICase c in q)
                    {
                        c.DateModified = DateTime.Now;
                    }

                    db.SaveChanges();
                }
                catch (Exception ex)
                {
                    LogError("AddScanToCase: " + ex.ToString());
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Each of the four SortByTags values selects a key and a direction, where name order means
        /// ScanID. Any other value leaves the switch and reaches the block after it. A failure
        /// returns an empty list.
        /// </summary>
        public List<CaseScan> GetScansForCase(string CaseID, SortByTags sorting)
        {
            using (OICaseContext db = new OICaseContext(this.CaseDBFile))
            {
                try
                {
                    switch (sorting)
                    {
                        case SortByTags.SortNameAscending:
                            {
                                var q = (from c in db.Scans where c.CaseID == CaseID select c).OrderBy(c => c.ScanID);
                                List<CaseScan> l = q.ToList();
                                return l;
                            }
                        case SortByTags.SortNameDescending:
                            {
                                var q = (from c in db.Scans where c.CaseID == CaseID select c).OrderByDescending(c => c.ScanID);
                                List<CaseScan> l = q.ToList();
                                return l;
                            }
                        case SortByTags.SortDateAscending:
                            {
                                var q = (from c in db.Scans where c.CaseID == CaseID select c).OrderBy(c => c.DateScanned);
                                List<CaseScan> l = q.ToList();
                                return l;
                            }
                        case SortByTags.SortDateDescending:
                            {
                                var q = (from c in db.Scans where c.CaseID == CaseID select c).OrderByDescending(c => c.DateScanned);
                                List<CaseScan> l = q.ToList();
                                return l;
                            }
                    }

                    {
                        // Fallback for sorting values not handled above: newest scan first, the
                        // same as SortDateDescending.
                        var q = (from c in db.Scans where c.CaseID == CaseID select c).OrderByDescending(c => c.DateScanned);
                        List<CaseScan> l = q.ToList();
                        return l;
                    }
                }
                catch
                {
                    return new List<CaseScan>();
                }
            }
        }

        /// <summary>
        /// Main-database cases, most recently modified first, so cases that just received scans
        /// rise to the top.
        /// </summary>
        public List<OICase> GetCases()
        {
            using (OICaseContext db = new OICaseContext(this.CaseDBFile))
            {
                try
                {
                    var q = db.Cases.OrderByDescending(c => c.DateModified);
                    List<OICase> l = q.ToList();
                    return l;
                }
                catch
                {
                    return new List<OICase>();
                }
            }
        }

        public void PopulateScans(List<OICase> col)
        {
            // Don't need to implement.
        }

        /// <summary>
        /// Only the count is used, so the ordering has no effect on the result; 0 covers no scans,
        /// an unknown case and a failure.
        /// </summary>
        public int GetScansInCase(string CaseID)
        {
            using (OICaseContext db = new OICaseContext(this.CaseDBFile))
            {
                try
                {
                    var q = from c in db.Scans where c.CaseID == CaseID select c;
                    var q1 = q.OrderBy(c => c.CaseID);

                    return q1.Count();
                }
                catch
                {
                    return 0;
                }
            }
        }

        public List<string> GetSwsFilesForCase(string CaseID)
        {
            using (OICaseContext db = new OICaseContext(this.CaseDBFile))
            {
                try
                {
                    // Ordering by CaseID, which is the same on every filtered row, leaves the
                    // order of the returned paths to the database.
                    var q = (from c in db.Scans where c.CaseID == CaseID select c).OrderBy(c => c.CaseID);
                    var q1 = from c in q select c.SwsFile;

                    List<string> l = q1.ToList();
                    return l;
                }
                catch
                {
                    return new List<string>();
                }
            }
        }

        /// <summary>
        /// Returns a list because AddScanToCase does not stop two rows in a case from sharing a
        /// ScanID. The list is newest first, so its first entry is the latest file, and it is empty
        /// on no match or on failure.
        /// </summary>
        public List<string> GetSwsPath(string ScanID, string CaseID)
        {
            using (OICaseContext db = new OICaseContext(this.CaseDBFile))
            {
                try
                {
                    var q = (from c in db.Scans where c.ScanID == ScanID && c.CaseID == CaseID select c).OrderByDescending(c => c.DateScanned);
                    var q1 = from c in q select c.SwsFile;

                    List<string> l = q1.ToList();
                    return l;
                }
                catch
                {
                    return new List<string>();
                }
            }
        }

        /// <summary>
        /// Moves a case and all its scans to the archive database: copies are queued in a second
        /// context while the originals are marked for removal in the first, and then the archive is
        /// saved before the main database.
        /// </summary>
        public bool DeleteCase(string CaseID)
        {
            using (OICaseContext db = new OICaseContext(this.CaseDBFile))
            {
                try
                {
                    var q = (from c in db.Scans where c.CaseID == CaseID select c).OrderBy(c => c.CaseID);
                    using (OICaseContext dbDeleted = new OICaseContext(this.CaseDeletedDBFile))
                    {
                        foreach (CaseScan cs in q)
                        {
                            // A fresh object is needed because an entity tracked by the main
                            // context cannot also be added to the archive context; only the fields
                            // copied here carry over.
                            CaseScan newScan = new CaseScan();
                            newScan.CaseID = cs.CaseID;
                            newScan.DateScanned = cs.DateScanned;
                            newScan.ScanID = cs.ScanID;
                            newScan.SwsFile = cs.SwsFile;
                            newScan.ScanKey = cs.ScanKey;

                            dbDeleted.Scans.Add(newScan);
                            db.Scans.Remove(cs);
                        }

                        var q1 = db.Cases.Where(c => c.CaseID == CaseID);

                        foreach (OICase c in q1)
                        {
                            OICase newCase = new OICase();
                            // Cases are copied the same way as scans, and CaseDBFile travels with
                            // the case.
                            newCase.CaseDBFile = c.CaseDBFile;
                            newCase.CaseID = c.CaseID;
                            newCase.CaseImagePath = c.CaseImagePath;
                            newCase.DateModified = c.DateModified;
                            newCase.DateCreated = c.DateCreated;
                           
                            dbDeleted.Cases.Add(newCase);
                            db.Cases.Remove(c);
                        }

                        // A failed archive save is logged and stops the delete, so the case and its
                        // scans stay in the main database rather than being lost.
                        try
                        {
                            dbDeleted.SaveChanges();
                        }
                        catch (Exception ex)
                        {
                            LogError(ex.ToString());
                            return false;
                        }
                    }

                    // Returns false when either save fails; a case ID with no rows saves nothing
                    // and still returns true.
                    try
                    {
                        db.SaveChanges();
                    }
                    catch (Exception ex1)
                    {
                        LogError(ex1.ToString());
                        return false;
                    }

                    return true;

                }
                catch
                {
                    // Errors raised while querying or queuing copies, before either save, return
                    // false without being logged.
                    return false;
                }
            }
        }

        /// <summary>
        /// Archives the scans with the given IDs in one case. Each ID gets its own archive context
        /// and its own pair of saves, archive first, so IDs handled before a failure stay moved.
        /// A failed save is logged and ends the loop with false; the scans of that ID stay in the
        /// main database. An empty list does nothing and returns true.
        /// </summary>
        public bool DeleteScans(List<string> ScanIDs, string CaseID)
        {
            using (OICaseContext db = new OICaseContext(this.CaseDBFile))
            {
                try
                {
                    
                    // A null list throws inside the try and returns false without logging.
                    foreach (string sID in ScanIDs)
                    {
                        // Queried again for each ID, after the previous ID's removals have been
                        // saved.
                        var q = (from c in db.Scans where c.ScanID == sID && c.CaseID == CaseID select c);
                        using (OICaseContext dbDeleted = new OICaseContext(this.CaseDeletedDBFile))
                        {
                            foreach (CaseScan cs in q)
                            {
                                CaseScan newScan = new CaseScan();
                                newScan.CaseID = cs.CaseID;
                                newScan.DateScanned = cs.DateScanned;
                                newScan.ScanID = cs.ScanID;
                                newScan.SwsFile = cs.SwsFile;
                                newScan.ScanKey = cs.ScanKey;

                                dbDeleted.Scans.Add(newScan);
                                db.Scans.Remove(cs);
                            }

                            try
                            {
                                dbDeleted.SaveChanges();
                            }
                            catch (Exception ex1)
                            {
                                LogError(ex1.ToString());
                                return false;
                            }
                        }

                        try
                        {
                            db.SaveChanges();
                        }
                        catch (Exception ex)
                        {
                            LogError(ex.ToString());
                            return false;
                        }
                    }

                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }


        /// <summary>
        /// Counts cases in the archive database named by CaseDeletedDBFile; a failure returns 0.
        /// </summary>
        public int GetDeletedCaseCount()
        {
            using (OICaseContext db = new OICaseContext(this.CaseDeletedDBFile))
            {
                try
                {
                    int nCount = db.Cases.Count();
                    return nCount;
                }
                catch
                {
                    return 0;
                }
            }
        }


        /// <summary>
        /// Archived cases are ordered by the DateModified they had when archived, because
        /// DeleteCase copies that value unchanged.
        /// </summary>
        public List<OICase> GetDeletedCases()
        {
            using (OICaseContext db = new OICaseContext(this.CaseDeletedDBFile))
            {
                try
                {
                    var q = db.Cases.OrderByDescending(c => c.DateModified);
                    List<OICase> l = q.ToList();

                    return l;
                }
                catch
                {
                    return new List<OICase>();
                }
            }
        }

        /// <summary>
        /// Uses the same sorting rules as GetScansForCase, read from the archive. A case ID can
        /// match scans archived by DeleteCase, and also scans archived by DeleteScans while the
        /// case itself stayed in the main database.
        /// </summary>
        public List<CaseScan> GetScansInDeletedCase(string CaseID, SortByTags sorting)
        {
            using (OICaseContext db = new OICaseContext(this.CaseDeletedDBFile))
            {
                try
                {
                    switch (sorting)
                    {
                        case SortByTags.SortNameAscending:
                            {
                                var q = (from c in db.Scans where c.CaseID == CaseID select c).OrderBy(c => c.ScanID);
                                List<CaseScan> l = q.ToList();
                                return l;
                            }
                        case SortByTags.SortNameDescending:
                            {
                                var q = (from c in db.Scans where c.CaseID == CaseID select c).OrderByDescending(c => c.ScanID);
                                List<CaseScan> l = q.ToList();
                                return l;
                            }
                        case SortByTags.SortDateAscending:
                            {
                                var q = (from c in db.Scans where c.CaseID == CaseID select c).OrderBy(c => c.DateScanned);
                                List<CaseScan> l = q.ToList();
                                return l;
                            }
                        case SortByTags.SortDateDescending:
                            {
                                var q = (from c in db.Scans where c.CaseID == CaseID select c).OrderByDescending(c => c.DateScanned);
                                List<CaseScan> l = q.ToList();
                                return l;
                            }
                    }

                    {
                        var q = (from c in db.Scans where c.CaseID == CaseID select c).OrderByDescending(c => c.DateScanned);
                        List<CaseScan> l = q.ToList();
                        return l;
                    }
                }
                catch
                {
                    return new List<CaseScan>();
                }
            }
        }
    }
}
