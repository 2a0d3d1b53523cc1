namespace GalveVel
{
    using System;

    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ExportProgress.xaml
    /// </summary>
    public partial class ExportProgress : Window
    {
        public string FileOpPrefix { get; set; }
        public ExportProgress()
        {
            this.InitializeComponent();
            // Shown in front of the scan name, e.g. "Converting 'x'"; callers may overwrite it for
            // other operations.
            this.FileOpPrefix = "Converting"; // default
        }
        #region Props

        /// <summary>
        /// True if user clicked cancel button, indicating that ongoing export processing should be stopped
        /// </summary>
        public bool CancelRequested { get; set; }
        #endregion Props

        #region Functions
        /// <summary>
        /// Update progress bar.
        /// </summary>
        /// <param name="dPercent">Percent of operation completed (e.g. 75%)</param>
        public void SetProgress(double dPercent)
        {
            // The value is rounded to a whole number for the label, while the bar gets the exact
            // value within its range of 0 to 100.
            this.labelProgress.Content = dPercent.ToString("F0", System.Globalization.CultureInfo.CurrentCulture) + "%";
            this.progress.Value = dPercent;
        }

        /// <summary>
        /// Updates the progress bar and filename of the scan file currently being exported
        /// </summary>
        /// <param name="iWsProgress">Index of begin exported, or converted, (e.g. if first file being exported, should be "1")</param>
        /// <param name="iCount">Total number of files being exported (e.g. "6"). Used as MAX value in progress bar</param>
        /// <param name="WsName">Filename of scan being exported.</param>
        public void SetWsProgress(int iWsProgress, int iCount, string WsName)
        {
            // With fewer than two scans the per-scan bar is collapsed and its label and maximum
            // are left unchanged.
            if (iCount < 2)
                // Files being export is less < 2. Hide progress bar
                this.dockWsProgress.Visibility = System.Windows.Visibility.Collapsed;
            else
            {
                // Show progress bar and increment by current index (e.g. [1 of 6])
                this.progressWs.Maximum = iCount;
                this.progressWs.Value = iWsProgress;
                this.labelWsProgress.Content = "Scan " + iWsProgress.ToString() + " of " + iCount.ToString() + "...";
             }

            // Once cancel is requested the "please wait" message is kept instead of being replaced
            // by the next scan name.
            if (!CancelRequested)
                this.txtWsName.Text = this.FileOpPrefix + " '" + WsName + "'";
        }
        #endregion
                
        /// <summary>
        /// Only sets a flag; the export loop must poll CancelRequested to actually stop.
        /// </summary>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.txtWsName.Text = "Cancel requested. Please wait...";
            // Forces a layout pass so the wait message is measured before control returns to the
            // busy export loop.
            UpdateLayout();
            this.txtWsName.UpdateLayout();
            CancelRequested = true;
        }
    }
}
