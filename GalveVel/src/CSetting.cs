using System;
using System.Linq;

namespace GalveVel
{
    public class CSetting
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public string Category { get; set; }

        public CSetting()
        {
        }

        public CSetting(string sName, string sValue, string sCategory)
        {
            Name = sName;
            Value = sValue;
            Category = sCategory;
        }

        /// <summary>
        /// Replaces every comma with a period, e.g. "1,5" becomes "1.5". Input without commas is
        /// returned unchanged. sVal must not be null.
        /// </summary>
        public static string ConvertCommaFormat(string sVal)
        {   // this tool is used in performing import translation (this way import specific logic is located here)
            string sFinalVal = sVal;
            if (sVal.Contains(","))
            {
                sFinalVal = sVal.Replace(",", ".");
            }
            return sFinalVal;
        }
    }
}
