/*
 * Holds a collection of CSetting items and stores it in an XML file laid out as root, then Group
 * elements with a Name attribute, each with one Settings child holding Setting elements with a
 * Parameter attribute and text value. SaveToXML loads the file if it exists, or starts a new
 * ScanInfo root, then merges each item in through WriteRootSetting. Merging creates missing groups
 * and settings and overwrites existing values, so entries already in the file but absent from the
 * collection are kept. LoadFromXML replaces the whole collection with every Setting found under
 * every Group.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Xml.Linq;
using System.Linq;

namespace GalveVel
{
    public class CScanInfo : ObservableCollection<CSetting>
    {
        public CScanInfo()
        { }

        /// <summary>
        /// Finds or creates the named group, then the matching Setting inside that group's single
        /// Settings child, and replaces its text; when several match, First takes the earliest. Any
        /// exception returns false, for instance a Group lacking a Name attribute or a group with
        /// zero or several Settings children, which makes Single throw.
        /// </summary>
        private bool WriteRootSetting(XElement root, string sGroupName, string sSettingName, string sValue)
        {
            XElement group;
            XElement setting;
            int iMatches;

            try
            {
                iMatches = (from e in root.Elements("Group") where e.Attribute("Name").Value.Equals(sGroupName) select e).Count();
                if (iMatches < 1)
                {
                    group = new XElement("Group", new XAttribute("Name", sGroupName));
                    group.Add(new XElement("Settings"));
                    root.Add(group);
                }
                else
                {
                    group = (from e in root.Elements("Group") where e.Attribute("Name").Value.Equals(sGroupName) select e).First();
                }
                var settings = (from e in @group.Elements("Settings") select e).Single();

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
                // A null value is stored as empty text.
                if (sValue == null)
                    setting.SetValue("");
                else
                    setting.SetValue(sValue);

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Exceptions from loading or saving the file reach the caller; the per-setting results of
        /// WriteRootSetting are discarded, so true means the save completed.
        /// </summary>
        public bool SaveToXML(string sFileToSave)
        {
            XDocument doc;
            XElement root;
            if (File.Exists(sFileToSave))
            {
                doc = XDocument.Load(sFileToSave);
                root = doc.Root;
            }
            else
            {
                doc = new XDocument();
                root = new XElement("ScanInfo", new XElement("Version", "0.0.0.0"));
                doc.Add(root);
            }


            foreach (CSetting cs in this)
            {
                WriteRootSetting(root, cs.Category, cs.Name, cs.Value);
            }

            doc.Save(sFileToSave);
            return true;
        }

        public bool LoadFromXML(string sFile)
        {
            XDocument doc;
            XElement root;
            if (File.Exists(sFile))
            {
                doc = XDocument.Load(sFile);
                root = doc.Root;
            }
            else
            {
                return false;
            }

            // Clear runs only after the file has loaded, so a missing file or a failed load leaves
            // the current items untouched.
            Clear();
            var allGroupPath = from el in root.Elements("Group")  select el;
            foreach (XElement el in allGroupPath)
            {
                string sName = el.Attribute("Name").Value;
                var allSettings = from el2 in el.Elements("Settings") select el2;
                var eachSetting = from el3 in allSettings.Elements("Setting") select el3;
                foreach (XElement el4 in eachSetting)
                {
                    string sParam = el4.Attribute("Parameter").Value;
                    // Casting the element to string yields its text content, so an empty Setting
                    // loads as "".
                    string sValue = (string)el4;
                    Add(new CSetting(sParam, sValue, sName));
                }
            }

            return true;
        }
    }
}
