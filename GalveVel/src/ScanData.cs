/*
 * Plain holder for one scan's ID, modification date, file path and its optional slide view
 * control.
 */
using System;

namespace GalveVel
{
    public class ScanData
    {
        public string ScanID { get; set; }

        public DateTime DateModified { get; set; }

        public string SwsFile { get; set; }

        public SlideViewCtrl SlideView { get; set; }

        public ScanData()
        {
        }
    }
}
