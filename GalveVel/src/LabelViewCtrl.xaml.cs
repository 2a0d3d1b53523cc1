/*
 * A WPF user control that shows one label image and lets the user rotate it in quarter turns.
 * LoadLabelImage reads the file into memory, displays it and resets the rotation to zero. The
 * rotate buttons change LabelRotationAngle, whose setter rebuilds a RotateTransform around the
 * image's current centre. A rotate-button panel fades in when the mouse enters it and fades out
 * when the mouse leaves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;

namespace GalveVel
{
    /// <summary>
    /// Interaction logic for LabelViewCtrl.xaml
    /// </summary>
    public partial class LabelViewCtrl : UserControl
    {

        /// <summary>
        /// Angle in degrees; every assignment through the property immediately redraws the image
        /// with the new rotation.
        /// </summary>
        private double m_LabelRotationAngle;
        public double LabelRotationAngle
        {
            get { return m_LabelRotationAngle; }
            set
            {
                m_LabelRotationAngle = value;
                ApplyRenderTransform();
            }
        }

        /// <summary>
        /// Path of the last label found on disk, or empty after a call with a missing file.
        /// </summary>
        private string m_sLabelFile;

        public LabelViewCtrl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns true only when the file exists and decodes; any exception returns false instead
        /// of propagating.
        /// </summary>
        public bool LoadLabelImage(string sLabelFile)
        {
            try
            {
                if (File.Exists(sLabelFile))
                {
                    this.m_sLabelFile = sLabelFile;
                    // load file into memorystream to avoid locking issues with the file from wpf
                    FileStream filestream = File.OpenRead(sLabelFile);
                    MemoryStream memoryStream = new MemoryStream();
                    filestream.CopyTo(memoryStream);
                    memoryStream.Seek(0, SeekOrigin.Begin);
                    filestream.Close();
                    BitmapImage bi = new BitmapImage();
                    bi.BeginInit();
                    bi.StreamSource = memoryStream;
                    // OnLoad decodes the whole stream during EndInit, so the bitmap does not
                    // depend on the memory stream afterwards.
                    bi.CacheOption = BitmapCacheOption.OnLoad;
                    bi.EndInit();
                    m_imageLabel.Source = bi;
                    m_imageLabel.Margin = new Thickness(4);
                    m_imageLabel.VerticalAlignment = System.Windows.VerticalAlignment.Center;

                    this.LabelRotationAngle = 0;
                    // The angle is zero here, so replacing the centred transform with one about
                    // the origin does not move the image.
                    m_imageLabel.RenderTransform = new RotateTransform(LabelRotationAngle);

                    return true;
                }
                else
                {
                    m_imageLabel.Source = null;
                    this.m_sLabelFile = "";
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void btnRotateCCW_Click(object sender, RoutedEventArgs e)
        {
            // From 0, repeated clicks give -90, -180 and -270; the next click reaches -360, which
            // is reset to 0.
            LabelRotationAngle -= 90;

            if (LabelRotationAngle == 360)
            {
                LabelRotationAngle = 0;
            }

            if (LabelRotationAngle == -360)
            {
                LabelRotationAngle = 0;
            }

            ApplyRenderTransform();
        }

        private void btnRotateCW_Click(object sender, RoutedEventArgs e)
        {
            // From 0, repeated clicks give 90, 180 and 270; the next click reaches 360, which is
            // reset to 0.
            LabelRotationAngle += 90;

            if (LabelRotationAngle == 360)
            {
                LabelRotationAngle = 0;
            }
            if (LabelRotationAngle == -360)
            {
                LabelRotationAngle = 0;
            }

            ApplyRenderTransform();
        }

        public void ApplyRenderTransform()
        {
            // Before layout, ActualWidth and ActualHeight are zero, so the rotation then pivots on
            // the top-left corner.
            m_imageLabel.RenderTransform = new RotateTransform(LabelRotationAngle, m_imageLabel.ActualWidth / 2, m_imageLabel.ActualHeight / 2);
        }

        private void StackPanel_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // This check avoids restarting the fade from 0 when the panel is already mostly
            // visible.
            if (stackRotate.Opacity < 0.70)
            {
                System.Windows.Media.Animation.DoubleAnimation Animation = new System.Windows.Media.Animation.DoubleAnimation();
                Animation.From = 0;
                Animation.To = 0.90;
                Animation.Duration = TimeSpan.Parse("0:0:0.2");
                stackRotate.BeginAnimation(Button.OpacityProperty, Animation);
            }
        }

        private void StackPanel_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            System.Windows.Media.Animation.DoubleAnimation Animation = new System.Windows.Media.Animation.DoubleAnimation();
            // With no From value, the fade starts at the current opacity, even if a fade-in is
            // still running.
            Animation.To = 0;
            Animation.Duration = TimeSpan.Parse("0:0:0.5");
            stackRotate.BeginAnimation(Button.OpacityProperty, Animation);
        }

    }
}
