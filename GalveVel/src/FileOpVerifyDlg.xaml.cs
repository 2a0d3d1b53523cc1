/*
 * Confirmation dialog that lists workspace file paths and previews the selected one in a
 * SlideViewCtrl with navigation turned off. The caller sets the title, message, destination text
 * and file list before ShowDialog. Window_Loaded binds the list and selects the first entry, which
 * loads the preview through listScans_SelectionChanged. OK closes the dialog with DialogResult
 * true, and Cancel closes it with false.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace GalveVel
{
    /// <summary>
    /// Interaction logic for FileOpVerifyDlg.xaml
    /// </summary>
    public partial class FileOpVerifyDlg : Window
    {
        private List<string> _WsList;
        private SlideViewCtrl _SlideView;

        public FileOpVerifyDlg()
        {
            InitializeComponent();
            _SlideView = new SlideViewCtrl();
            _SlideView.AllowNavigation = false; // used for viewing only
        }

        /// <summary>
        /// Keeps a reference to the caller's list without copying it; Window_Loaded reads its
        /// Count, so this must be called before the window loads.
        /// </summary>
        public void UpdateWsList( List<string> WsFiles)
        {
            _WsList = WsFiles;
        }

        public void SetTitle(string txt)
        {
            Title = txt;
        }
        public void SetMessage(string txt)
        {
            labelTitle.Text = txt;
        }
        public void SetDestination(string txt)
        {
            labelDest.Content = txt;
        }


        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// The slide view is hosted and a layout pass is forced before the list is bound, so the
        /// first selection loads into a viewer that is already in the visual tree.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            gridSlideView.Children.Clear();
            gridSlideView.Children.Add(_SlideView);
            this.UpdateLayout();

            listScans.ItemsSource = _WsList;
            if ( _WsList.Count > 0 )
            {
                listScans.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Ignores out-of-range indexes. Any exception thrown while loading is caught and dropped,
        /// so a file that fails to load leaves the dialog open and usable.
        /// </summary>
        private void listScans_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Update slide viewer to show this items
            int index = listScans.SelectedIndex;
            if ( index < 0)
            {
                return;
            }
            if ( index > (_WsList.Count-1) )
            {
                return;
            }
            try
            {
                if (_WsList != null)
                {
                    string filename = _WsList[index];
                    if (_SlideView != null)
                    {
                        _SlideView.ContentSet = true;
                        _SlideView.LoadWorkspace(filename);
                    }
                }
            }
            catch
            { }
        }
    }
}
