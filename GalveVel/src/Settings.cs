using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace GalveVel
{
    /// <summary>
    /// User options for the viewer. The constructor holds the defaults, and a load only overwrites
    /// values that are present in the file.
    /// </summary>
    public class Settings
    {
        /// <summary>
        /// Initializes a new instance of the Settings class.
        /// </summary>
        public Settings()
        {
            OverlapFactor = 0.25;
            PanReversed = ZoomWheelReversed = false;
            InputFolder = @"C:\OIAutoSave";
            OutputFolder = @"C:\OIAutoSave\Converted";
            CompressionQuality = 0.9;
            CompressionType = (int)RalreLor.oiCompression.oiJPEGCompression;
            ConversionFormat = (int)RalreLor.oiFormat.oi_Aperio;
            m_MRU = new List<string>();
        }

        /// <summary>
        /// The overlap factor used when panning.
        /// </summary>
        public double OverlapFactor { get; set; }
        /// <summary>
        /// This will change the pan actions to reversed.
        /// </summary>
        public bool PanReversed { get; set; }
        /// <summary>
        /// This is to reverse the mouse wheel response of ZOOM IN/OUT. By default, scrolling wheel UP
        /// zoom in that make the slide seem to get larger. Set this to TRUE to make mouse scorll UP zoom out.
        /// </summary>
        public bool ZoomWheelReversed { get; set; }
        /// <summary>
        /// The maximum zoom value the viewer can zoom in a slide.
        /// </summary>
        public double MaximumZoom { get; set; }
        /// <summary>
        /// The default input folder.
        /// </summary>
        public string InputFolder { get; set; }
        /// <summary>
        /// The default output folder.
        /// </summary>
        public string OutputFolder { get; set; }
        /// <summary>
        /// Use when the export/convert that convert the slide to JPG/TIFF image files.
        /// </summary>
        public double CompressionQuality { get; set; }
        /// <summary>
        /// Use when the export/convert that convert to JPG/TIFF image file. This sets the compression type.
        /// </summary>
        public int CompressionType { get; set; }
        /// <summary>
        /// Used when the export/convert. Sets the output file type.
        /// </summary>
        public int ConversionFormat { get; set; }

        private List<string> m_MRU;
        /// <summary>
        /// MOST RECENT USED LIST, the file list memory, list the folder path.
        /// </summary>
        public List<string> MRU { get { return m_MRU; } }


        /// <summary>
        /// Helper function to get the full path of the default setting file;
        /// </summary>
        /// <returns>the pull path of default setting file.</returns>
        public string GetDefaultSettingsFilename()
        {
            // Combines the shared application-data folder with a fixed subfolder name, so every
            // user on the machine shares one settings file.
            string sPath = Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + @"\ZalsaZo";
            if (sPath.Length < 1)
                return "";

            // Adds a separator only when one is missing, so the file name is joined correctly in
            // either case.
            char x = sPath[sPath.Length - 1];
            if (x != '\\')
                sPath = sPath + @"\";

            sPath = sPath + "GlissViewerSettings.xml";
            return sPath;
        }

        /// <summary>
        /// Update the folder path history MRU.
        /// </summary>
        /// <param name="NewMRU">A list of string of folder path.</param>
        public void UpdateMRU(List<string> NewMRU)
        {
            // Copies the items rather than keeping the caller's list, so later changes to that
            // list do not alter MRU.
            m_MRU.Clear();
            foreach (string s in NewMRU)
            {
                m_MRU.Add(s);
            }
        }


        /// <summary>
        /// Load up the option settings from the xml file into the setting data structure.
        /// </summary>
        /// <param name="sFile">the file path of the xml file to load.</param>
        /// <returns>if sucessfuly loaded returns TRUE; else FALSE.</returns>
        public bool LoadSettings(string sFile)
        {
            // A null, empty or nonexistent path falls back to the default settings file.
            string sFilePath = "";
            if (sFile == null)
            {
                sFilePath = GetDefaultSettingsFilename();
            }
            else if (sFile.Length == 0)
            {
                sFilePath = GetDefaultSettingsFilename();
            }
            else if (!File.Exists(sFile))
            {
                sFilePath = GetDefaultSettingsFilename();
            }
            else
            {
                sFilePath = sFile;
            }

            try
            {

                XDocument doc;
                IEnumerable<XElement> node, settings;
                if (File.Exists(sFilePath))
                {
                    doc = XDocument.Load(sFilePath);
                    // Only a root named Viewer matches. Any other root gives an empty sequence, so
                    // every lookup returns "" and the defaults stay in place.
                    node = doc.Elements("Viewer");
                }
                else
                {
                    return false;
                }

                string sValue;
                try
                {
                    settings = from el in node.Elements("Settings")
                           select el;
                }
                catch
                {
                    return false;
                }
                

                string sGrp;
                sGrp = "Zoom";
                sValue = GetSetting(settings, sGrp, "InvertMouseWheel");
                // Convert.ToBoolean accepts only "True" or "False", ignoring case. Any other text
                // throws to the outer catch and ends the load with false, leaving the values read
                // before it unchanged.
                if(sValue.Length>0)
                    ZoomWheelReversed = Convert.ToBoolean(sValue);

                sValue = GetSetting(settings, sGrp, "MaxZoom");
                if (sValue.Length > 0)
                {
                    try
                    {
                        // Parsed with the invariant culture to match how SaveSettings writes it,
                        // so "2.50" reads the same under any locale.
                        MaximumZoom = Convert.ToDouble(sValue, CultureInfo.InvariantCulture);
                    }
                    catch { }
                }

                sGrp = "Pan";
                sValue = GetSetting(settings, sGrp, "InvertPan");
                if (sValue.Length > 0)
                    PanReversed = Convert.ToBoolean(sValue);

                sValue = GetSetting(settings, sGrp, "PanOverlap");
                if (sValue.Length > 0)
                {
                    try
                    {
                        OverlapFactor = Convert.ToDouble(sValue, CultureInfo.InvariantCulture);
                    }
                    catch { }
                }

                sGrp = "Folders";
                sValue = GetSetting(settings, sGrp, "InputFolder");
                if (sValue.Length > 0)
                    InputFolder = sValue;
                sValue = GetSetting(settings, sGrp, "OutputFolder");
                if (sValue.Length > 0)
                    OutputFolder = sValue;

                sGrp = "Path MRU";
                // MRUCount decides how many MRU entries are read. Entries stored beyond this count
                // are ignored, and an empty entry is skipped, so MRU can end up shorter than the
                // count.
                int nCnt = 0;
                sValue = GetSetting(settings, sGrp, "MRUCount");
                if (sValue.Length > 0)
                {
                    try
                    {
                        nCnt = Convert.ToInt32(sValue, CultureInfo.InvariantCulture);
                    }
                    catch { nCnt = 0; }
                }
                // Cleared even when the file has no Path MRU group, so an older in-memory history
                // never survives a load.
                m_MRU.Clear();
                for (int i = 0; i < nCnt; i++)
                {
                    sValue = GetSetting(settings, sGrp, "MRU" + i.ToString());
                    if (sValue.Length > 0)
                        m_MRU.Add(sValue);
                }

                sGrp = "Conversion";
                sValue = GetSetting(settings, sGrp, "Format");
                if (sValue.Length > 0)
                {
                    try
                    {
                        // Read with the current culture, while the value is saved with the
                        // invariant one.
                        ConversionFormat = Convert.ToInt32(sValue);
                    }
                    catch { ConversionFormat = 0; }
                }
                sValue = GetSetting(settings, sGrp, "CompressionQuality");
                if (sValue.Length > 0)
                {
                    try
                    {
                        CompressionQuality = Convert.ToDouble(sValue, CultureInfo.InvariantCulture);
                    }
                    catch { CompressionQuality = 0.9; }
                }
                sValue = GetSetting(settings, sGrp, "CompressionType");
                if (sValue.Length > 0)
                {
                    try
                    {
                        CompressionType = Convert.ToInt32(sValue);
                    }
                    catch { CompressionType = 0; }
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Save the option data stored to the xml setting file.
        /// </summary>
        /// <param name="sFile">the file path of the xml file to save.</param>
        /// <returns>if sucessfully saved return TRUE; else FALSE.</returns>
        public bool SaveSettings(string sFile = null)
        {
            // A null or empty path saves to the default file; any other path is written, and
            // created if it does not exist yet.
            string sFilePath = "";
            if (sFile == null)
            {
                sFilePath = GetDefaultSettingsFilename();
            }
            else if (sFile.Length == 0)
            {
                sFilePath = GetDefaultSettingsFilename();
            }
            else
            {
                sFilePath = sFile;
            }


            try
            {
                XDocument doc;
                XElement node;
                if (File.Exists(sFilePath))
                {
                    doc = XDocument.Load(sFilePath);
                    // An existing file keeps its own root whatever its name. LoadSettings reads
                    // only a root named Viewer.
                    node = doc.Root;
                }
                else
                {
                    // Save fails through the catch if the file's folder does not exist, because
                    // doc.Save does not create directories.
                    doc = new XDocument();
                    node = new XElement("Viewer", new XElement("Version", "1.0.0.0"));
                    doc.Add(node);
                }

                var settings = from el in node.Elements("Settings") select el;
                if (settings.Count() < 1)
                {
                    XElement sn = new XElement("Settings");
                    node.Add(sn);
                    settings = from el in node.Elements("Settings") select el;
                }
                // Only the first Settings element is written. Additional ones are left untouched.
                var mysettings = settings.First();


                string sGrp;
                sGrp = "Zoom";
                PutSetting(mysettings, sGrp, "InvertMouseWheel", ZoomWheelReversed.ToString(CultureInfo.InvariantCulture));
                // "F2" keeps two decimals, so 3.14159 is stored as "3.14". A reload therefore
                // returns the rounded value.
                PutSetting(mysettings, sGrp, "MaxZoom", MaximumZoom.ToString("F2", CultureInfo.InvariantCulture));

                sGrp = "Pan";
                PutSetting(mysettings, sGrp, "InvertPan", PanReversed.ToString(CultureInfo.InvariantCulture));
                // "F5" keeps five decimals, so an overlap of 0.25 is written as "0.25000".
                PutSetting(mysettings, sGrp, "PanOverlap", OverlapFactor.ToString("F5", CultureInfo.InvariantCulture));

                sGrp = "Folders";
                PutSetting(mysettings, sGrp, "InputFolder", InputFolder);
                PutSetting(mysettings, sGrp, "OutputFolder", OutputFolder);

                sGrp = "Path MRU";
                // The count is written together with the entries. Entries left over from a longer
                // earlier list remain in the file, but they are past the count and are not read
                // back.
                PutSetting(mysettings, sGrp, "MRUCount", m_MRU.Count.ToString(CultureInfo.InvariantCulture));
                for (int i = 0; i < m_MRU.Count; i++)
                {
                    PutSetting(mysettings, sGrp, ("MRU" + i.ToString()), m_MRU[i] );
                }

                sGrp = "Conversion";
                PutSetting(mysettings, sGrp, "Format", ConversionFormat.ToString(CultureInfo.InvariantCulture));
                PutSetting(mysettings, sGrp, "CompressionQuality", CompressionQuality.ToString("F2", CultureInfo.InvariantCulture));
                PutSetting(mysettings, sGrp, "CompressionType", CompressionType.ToString(CultureInfo.InvariantCulture));

                doc.Save(sFilePath);

                return true;
            }
            catch
            {
                return false;
            }
        }



        /// <summary>
        /// Helper function to retrieve a value from a XML setting file (file opened and setting are the set of elements from node)
        /// </summary>
        /// <param name="node">The set of xml tags for the entire document.</param>
        /// <param name="sGroupName">the Group tag's name in the Settings section.</param>
        /// <param name="sSettingName">the Setting tag's name in the Settting section.</param>
        /// <returns>if found sucessfuly return the string of setting; else returns "".</returns>
        public string GetSetting(IEnumerable<XElement> node, string sGroupName, string sSettingName)
        {
            // Expects the path Settings/Groups/Group/Settings/Setting, which is the layout
            // PutSetting creates. A missing element at any level gives "".
            var group = from el in node.Elements("Groups").Elements("Group")
                        where (string)el.Attribute("Name") == sGroupName
                        select el;

            var set = from el in @group.Elements("Settings").Elements("Setting")
                      where (string)el.Attribute("Parameter") == sSettingName
                      select el;

            string sValue = "";
            try
            {
                // When a parameter appears more than once, the first match wins.
                if (set.Count() > 0)
                    sValue = (string)set.First();
                else
                    sValue = "";
            }
            catch
            {
                sValue = "";
            }

            return sValue;
        }

        /// <summary>
        /// Helper function to put a string into the XML document class (specifically to be part of the Viewer Settings.
        /// </summary>
        /// <param name="root">The root element of the entire xml document.</param>
        /// <param name="sGroupName">the Group tag's name in the Settings section.</param>
        /// <param name="sSettingName">the Setting tag's name in the Settting section.</param>
        /// <param name="sValue">the value of the setting to update.</param>
        /// <returns>if sucessfully stored return TRUE; else FALSE.</returns>
        public bool PutSetting(XElement root, string sGroupName, string sSettingName, string sValue)
        {
            // Creates the Groups container on first use, so a fresh Settings element becomes valid
            // after one call.
            IEnumerable<XElement> groups = from el in root.Elements("Groups") select el;
            XElement group, setting;

            if (groups.Count() < 1)
            {
                group = new XElement("Groups");
                root.Add(group);
                groups = from el in root.Elements("Groups") select el;
            }
            else
            {
                group = groups.First();
            }

            try
            {

                // A Group without a Name attribute throws here and returns false.
                var grouping = from e in @group.Elements("Group") where e.Attribute("Name").Value.Equals(sGroupName) select e;
                int iMatches;

                iMatches = grouping.Count();
                if (iMatches < 1)
                {
                    setting = new XElement("Group", new XAttribute("Name", sGroupName));
                    setting.Add(new XElement("Settings"));
                    group.Add(setting);
                }
                else
                {
                    setting = (from e in @group.Elements("Group") where e.Attribute("Name").Value.Equals(sGroupName) select e).First();
                }
                var settings = (from e in setting.Elements("Settings") select e).Single();

                iMatches = (from e in settings.Elements("Setting") where e.Attribute("Parameter").Value.Equals(sSettingName) select e).Count();
                if (iMatches < 1)
                {
                    setting = new XElement("Setting", new XAttribute("Parameter", sSettingName));
                    settings.Add(setting);
                }
                else
                {
                    setting = (from e in settings.Elements("Setting") where e.Attribute("Parameter").Value.Equals(sSettingName) select e).First();
                }
                // The value is written as the element's text. SetValue throws on null, for example
                // when a folder property is null, which leaves that setting unwritten and returns
                // false.
                setting.SetValue(sValue);

                return true;
            }
            catch
            {
                return false;
            }
        }
    
    }
}
