/*
 * A WPF dialog for a viewer's converter settings: format, compression and JPEG value. On load it
 * points its two combo boxes at the viewer's option objects, sets the slider from the current JPEG
 * value, and takes a snapshot of the converter's format, compression and JPEG compression. OK
 * copies only the slider value back to the viewer. Cancel writes the snapshot back onto the
 * converter and calls the option objects' SetExisting methods.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Media3D;
using System.Windows.Media.Animation;
using System.Linq.Expressions;
using Microsoft.Win32;

namespace GalveVel
{
    public partial class ConversionOptionsDlg : Window
    {
        CylaVoCtrl _Viewer;
        public ConversionOptionsDlg(CylaVoCtrl viewer)
        {
            InitializeComponent();
            _Viewer = viewer;
        }

        /// <summary>
        /// These three fields are filled in Window_Loaded and read only by buttonCancel_Click.
        /// </summary>
        private RalreLor.oiFormat _defaultConverterFormat;
        private RalreLor.oiCompression _defaultCompression;
        private double _defaultJpegCompression;
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            cboFormat.DataContext = _Viewer.m_converterFormat;
            cboConversionCompression.DataContext = _Viewer.m_converterCompression;
            sliJPEG.Value = _Viewer.m_converterJpegCompression.CurrentJpegValue;

            _defaultConverterFormat = _Viewer._WsConverter.FormatType;
            _defaultCompression = _Viewer._WsConverter.CompressionType;
            _defaultJpegCompression = _Viewer._WsConverter.JPEGCompression;
        }

        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            // The combo boxes get no copy step here, only the slider value.
            _Viewer.m_converterJpegCompression.CurrentJpegValue = sliJPEG.Value;

        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            // Each converter property is restored first, and then the matching option object's
            // SetExisting method is called.
            _Viewer._WsConverter.FormatType = _defaultConverterFormat;
            _Viewer.m_converterFormat.SetExistingFormat();
            _Viewer._WsConverter.CompressionType = _defaultCompression;
            _Viewer.m_converterCompression.SetExistingCompression();
            _Viewer._WsConverter.JPEGCompression = _defaultJpegCompression;
            _Viewer.m_converterJpegCompression.SetExistingJpegValue();
        }

        private void cboConversionCompression_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Grid row 2 takes its content's height only when index 1 is selected. For any other
            // index it collapses to zero height.
            if(cboConversionCompression.SelectedIndex==1)
                gridDialog.RowDefinitions[2].Height = new GridLength(1, GridUnitType.Auto);
            else
                gridDialog.RowDefinitions[2].Height = new GridLength(0);
        }
    }
}
