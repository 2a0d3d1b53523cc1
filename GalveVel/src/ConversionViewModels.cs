using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace GalveVel
{
    #region Compression

    /// <summary>
    /// ViewModel for iSyntax compression. Used to represent the various compression types available for export.
    /// </summary>
    public class ConverterISyntaxCompressionViewModel : INotifyPropertyChanged
    {
        private RalreLor.ConversionCntrl _converter;
        private ConverterISyntaxCompressionModel _currentCompression;
        /// <summary>
        /// Iist of available compression.
        /// </summary>
        public ObservableCollection<ConverterISyntaxCompressionModel> CompressionList { get; set; }

        /// <summary>
        /// The current compression.
        /// </summary>
        public ConverterISyntaxCompressionModel CurrentCompression
        {
            get { return _currentCompression; }
            set
            {
                // A null assignment keeps the previous selection and leaves the converter
                // untouched, but the change notice is still raised so a bound control reads the
                // kept value back.
                if (null != value)
                {
                    _currentCompression = value;
                    // The converter is written even when the value matches its current setting, so
                    // selecting the existing option during initialization writes the converter's
                    // own value back to it.
                    _converter.iSyntaxCompressionType = _currentCompression.Compression;
                }
                NotifyPropertyChanged("CurrentCompression");
            }
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Method to notify changes to INPC
        /// </summary>
        /// <param name="name">Name of the changed property</param>
        public void NotifyPropertyChanged(String name)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion INotifyPropertyChanged


        #region Constructor(s) & Initialization

        /// <summary>
        /// Constructor that takes a converter object for managing the viewable options for compression in export.
        /// </summary>
        /// <param name="converterObj">Converter object for managing converter status</param>
        public ConverterISyntaxCompressionViewModel(RalreLor.ConversionCntrl converterObj)
        {
            if (converterObj == null)
            {
                // This throws a plain Exception, not ArgumentNullException, so a caller has to
                // catch Exception to handle it.
                throw new Exception("NULL ConversionCntrl parameter");
            }

            // Must be assigned before Initialize, because the selection made during initialization
            // writes to the converter.
            _converter = converterObj;

            // Populates the compression type
            CompressionList = new ObservableCollection<ConverterISyntaxCompressionModel>();
            // If population fails, CurrentCompression stays null and the converter keeps whatever
            // setting it had.
            Initialize();
        }

        /// <summary>
        /// Method for initialization and setting member variables.
        /// </summary>
        /// <returns>returns True if successful, false otherwise</returns>
        public bool Initialize()
        {
            // On failure nothing is selected and the converter is left as it was.
            if (!PopulateCompressionOptions())
            {
                return false;
            }

            // Falling back to the first entry also writes it to the converter, so a converter
            // value with no matching option is replaced by Hulsken2. Index 0 exists only because a
            // successful population always adds all five entries; an empty list would make this
            // throw ArgumentOutOfRangeException.
            if (!SetExistingCompression())
            {
                CurrentCompression = CompressionList[0];
            }
            return true;
        }

        /// <summary>
        /// Sets the possible options offered for compression type.
        /// </summary>
        /// <returns>returns True if successful, false otherwise</returns>
        public bool PopulateCompressionOptions()
        {
            // Clearing first lets Initialize run again without duplicating entries. The order of
            // the adds sets the display order and the fallback default, which is always the first
            // entry.
            CompressionList.Clear();
            try
            {
                // add each compression here
                CompressionList.Add(new ConverterISyntaxCompressionModel("Hulsken2", RalreLor.oiSyntaxCompressionType.oiCompressionHulsken2));
                CompressionList.Add(new ConverterISyntaxCompressionModel("Hulsken", RalreLor.oiSyntaxCompressionType.oiCompressionHulsken));
                CompressionList.Add(new ConverterISyntaxCompressionModel("Huffman", RalreLor.oiSyntaxCompressionType.oiCompressionHuffman));
                CompressionList.Add(new ConverterISyntaxCompressionModel("Rice", RalreLor.oiSyntaxCompressionType.oiCompressionRice));
                CompressionList.Add(new ConverterISyntaxCompressionModel("SnakeRice", RalreLor.oiSyntaxCompressionType.oiCompressionSnakeRice));
            }
            catch (Exception)
            {
                // An exception part way through leaves the list holding only the entries added so
                // far, and Initialize then makes no selection.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Finds the compression type used in the converter object and selects it as the current compression.
        /// </summary>
        /// <returns>returns True if a matching option was found, false otherwise</returns>
        public bool SetExistingCompression()
        {
            if (_converter == null)
            {
                return false;
            }

            // An exception from reading the converter, or from the write-through when the match is
            // selected, is reported as no match, so Initialize falls back to the first entry.
            try
            {
                // Get the existing compression type 
                RalreLor.oiSyntaxCompressionType existCompression = _converter.iSyntaxCompressionType;

                foreach (ConverterISyntaxCompressionModel element in CompressionList)
                {
                    // The first match wins. If two entries carried the same value, the earlier one
                    // would always be selected.
                    if (element.Compression == existCompression)
                    {
                        CurrentCompression = element;
                        return true;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }

            // Reached when no entry carries the converter's current value.
            return false;
        }

        #endregion Constructor(s) & Initialization
    }

    #endregion Compression

    #region CompressionQuality

    /// <summary>
    /// Model for CompressionQuality. Used to represent a compression quality available for export.
    /// </summary>
    public class ConverterISyntaxQualityModel : INotifyPropertyChanged
    {
        private string _name;
        private RalreLor.oiSyntaxCompressionQuality _quality;

        /// <summary>
        /// Name of the compression quality.
        /// </summary>
        public string Name
        {
            get { return _name; }
            // Raises the notice on every assignment, even when the value is unchanged.
            set
            {
                _name = value;

                // Notify INPC of PropertyChanged 
                NotifyPropertyChanged("Name");
            }
        }

        /// <summary>
        /// The compression quality.
        /// </summary>
        public RalreLor.oiSyntaxCompressionQuality Quality
        {
            get { return _quality; }
            set
            {
                _quality = value;

                // Notify INPC of PropertyChanged 
                NotifyPropertyChanged("Quality");
            }
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Method to notify changes to INPC
        /// </summary>
        /// <param name="name">Name of the changed property</param>
        public void NotifyPropertyChanged(String name)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion INotifyPropertyChanged


        #region Constructor(s) & Initialization

        /// <summary>
        /// Constructor that takes a quality name and a compression quality
        /// </summary>
        /// <param name="name">Name of compression quality</param>
        /// <param name="quality">Compression quality</param>
        public ConverterISyntaxQualityModel(string name, RalreLor.oiSyntaxCompressionQuality quality)
        {
            // Nothing can have subscribed yet, so these assignments raise no change events.
            Name = name;
            Quality = quality;
        }

        #endregion Constructor(s) & Initialization
    }

    /// <summary>
    /// ViewModel for CompressionQuality. Used to represent the various CompressionQuality available for export.
    /// </summary>
    public class ConverterISyntaxQualityViewModel : INotifyPropertyChanged
    {
        private RalreLor.ConversionCntrl _converter;
        private ConverterISyntaxQualityModel _currentQuality;
        /// <summary>
        /// Iist of available syntax Quality.
        /// </summary>
        public ObservableCollection<ConverterISyntaxQualityModel> QualityList { get; set; }

        /// <summary>
        /// The current compression quality.
        /// </summary>
        public ConverterISyntaxQualityModel CurrentQuality
        {
            get { return _currentQuality; }
            set
            {
                // As with compression, null keeps the previous quality and the converter value,
                // but the notice is still raised.
                if (null != value)
                {
                    _currentQuality = value;
                    // Written on every non-null assignment, including the one made during
                    // initialization.
                    _converter.iSyntaxCompressionQuality = _currentQuality.Quality;
                }
                NotifyPropertyChanged("CurrentQuality");
            }
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Method to notify changes to INPC
        /// </summary>
        /// <param name="name">Name of the changed property</param>
        public void NotifyPropertyChanged(String name)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion INotifyPropertyChanged


        #region Constructor(s) & Initialization

        /// <summary>
        /// Constructor that takes a converter object for managing the viewable options for compression quality in export.
        /// </summary>
        /// <param name="converterObj">Converter object for managing converter status</param>
        public ConverterISyntaxQualityViewModel(RalreLor.ConversionCntrl converterObj)
        {
            if (converterObj == null)
            {
                throw new Exception("NULL ConversionCntrl parameter");
            }

            // Must be set before Initialize, since selecting a quality writes to the converter.
            _converter = converterObj;


            // Must exist before Initialize, which clears and fills it.
            QualityList = new ObservableCollection<ConverterISyntaxQualityModel>();
            Initialize();
        }

        /// <summary>
        /// Method for initialization and setting member variables.
        /// </summary>
        /// <returns>returns True if successful, false otherwise</returns>
        public bool Initialize()
        {
            if (!PopulateQualityOptions())
            {
                return false;
            }

            // An unmatched or unreadable converter quality is replaced by Q0, the first entry.
            if (!SetExistingQuality())
            {
                CurrentQuality = QualityList[0];
            }
            return true;
        }

        /// <summary>
        /// Sets the possible options offered for compression quality.
        /// </summary>
        /// <returns>returns True if successful, false otherwise</returns>
        public bool PopulateQualityOptions()
        {
            // Clearing first keeps a repeated Initialize from duplicating entries; the add order
            // decides the default.
            QualityList.Clear();
            try
            {
                // add each quality here
                QualityList.Add(new ConverterISyntaxQualityModel("Q0", RalreLor.oiSyntaxCompressionQuality.oiCompressionQ0));
                QualityList.Add(new ConverterISyntaxQualityModel("Q1", RalreLor.oiSyntaxCompressionQuality.oiCompressionQ1));
                QualityList.Add(new ConverterISyntaxQualityModel("Q2", RalreLor.oiSyntaxCompressionQuality.oiCompressionQ2));
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Finds the compression quality used in the converter object and selects it as the current quality.
        /// </summary>
        /// <returns>returns True if a matching option was found, false otherwise</returns>
        public bool SetExistingQuality()
        {
            if (_converter == null)
            {
                return false;
            }

            try
            {
                // Get the existing iSyntax Compression Quality
                RalreLor.oiSyntaxCompressionQuality existQuality = _converter.iSyntaxCompressionQuality;

                foreach (ConverterISyntaxQualityModel element in QualityList)
                {
                    // The first entry with the converter's quality is selected; later duplicates
                    // are never reached.
                    if (element.Quality == existQuality)
                    {
                        CurrentQuality = element;
                        return true;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }

            return false;
        }

        #endregion Constructor(s) & Initialization
    }

    #endregion CompressionQuality

    #region OutputDirectory

    /// <summary>
    /// Model for Output Directory. Used to represent an ouput directory configuration available for export.
    /// </summary>
    public class ConverterOutputDirectoryModel : INotifyPropertyChanged
    {
        private string _name;
        private ConverterOutputDirectory _directoryType;

        /// <summary>
        /// Name value to display for directory type
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;

                // Notify INPC of PropertyChanged 
                NotifyPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Type of output directory model 
        /// </summary>
        public ConverterOutputDirectory DirectoryType
        {
            get { return _directoryType; }
            set
            {
                _directoryType = value;

                // Notify INPC of PropertyChanged 
                NotifyPropertyChanged("DirectoryType");
            }
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Method to notify changes to INPC
        /// </summary>
        /// <param name="name">Name of the changed property</param>
        public void NotifyPropertyChanged(String name)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion INotifyPropertyChanged


        #region Constructor(s) & Initialization

        /// <summary>
        /// Constructor that takes a name and corresponding enum type
        /// </summary>
        /// <param name="name">Name of output directory</param>
        /// <param name="directoryType">Type of directory</param>
        public ConverterOutputDirectoryModel(string name, ConverterOutputDirectory directoryType)
        {
            // Nothing can have subscribed yet, so these assignments raise no change events.
            Name = name;
            DirectoryType = directoryType;
        }

        #endregion Constructor(s) & Initialization
    }

    /// <summary>
    /// ViewModel for Output directory. Used to represent the various directory types available for export.
    /// </summary>
    public class ConverterOutputDirectoryViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Delegate for setting the member variable for directory type.
        /// </summary>
        private Delegate SetDirectoryType;

        /// <summary>
        /// Delegate for getting the member variable directory type.
        /// </summary>
        private Func<ConverterOutputDirectory> GetDirectoryType;

        private ConverterOutputDirectoryModel _currentDirectoryType;
        /// <summary>
        /// List of available directory types.
        /// </summary>
        public ObservableCollection<ConverterOutputDirectoryModel> DirectoryList { get; set; }

        /// <summary>
        /// The current active directory type.
        /// </summary>
        public ConverterOutputDirectoryModel CurrentDirectoryType
        {
            get { return _currentDirectoryType; }
            set
            {
                if (null != value)
                {
                    _currentDirectoryType = value;
                    // DynamicInvoke binds at run time, so setMethod must take exactly one
                    // ConverterOutputDirectory argument. A wrong signature throws here rather than
                    // at compile time, and exceptions thrown by the target arrive wrapped in
                    // TargetInvocationException.
                    SetDirectoryType.DynamicInvoke((ConverterOutputDirectory)_currentDirectoryType.DirectoryType);
                }
                NotifyPropertyChanged("CurrentDirectoryType");
            }
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Method to notify changes to INPC
        /// </summary>
        /// <param name="name">Name of the changed property</param>
        public void NotifyPropertyChanged(String name)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion INotifyPropertyChanged


        #region Constructor(s) & Initialization

        /// <summary>
        /// Constructor that takes set/get methods for managing props of module.
        /// </summary>
        /// <param name="setMethod">Method for setting the directory type</param>
        /// <param name="getMethod">Method for getting the directory type</param>
        public ConverterOutputDirectoryViewModel(Delegate setMethod, Func<ConverterOutputDirectory> getMethod)
        {
            // Null delegates are accepted. A null or throwing getMethod makes SetExistingDirectory
            // report no match. A null setMethod throws from the fallback selection in Initialize,
            // and so out of this constructor.
            SetDirectoryType = setMethod;
            GetDirectoryType = getMethod;

            // Must exist before Initialize, which clears and fills it.
            DirectoryList = new ObservableCollection<ConverterOutputDirectoryModel>();
            Initialize();
        }

        /// <summary>
        /// Method for initialization and setting member variables.
        /// </summary>
        /// <returns>returns True if successful, false otherwise</returns>
        public bool Initialize()
        {
            if (!PopulateDirectoryOptions())
            {
                return false;
            }

            if (!SetExistingDirectory())
            {
                // With no match, WorkspaceDirectory, the first entry, is selected and passed to
                // the set delegate.
                CurrentDirectoryType = DirectoryList[0];
            }
            return true;
        }

        /// <summary>
        /// Populates the possible options offered for the directory type.
        /// </summary>
        /// <returns>returns True if successful, false otherwise</returns>
        /// <remarks>Add more options if needed here</remarks>
        public bool PopulateDirectoryOptions()
        {
            // Repopulating replaces the model instances, so the current selection no longer
            // belongs to the list until Initialize selects again.
            DirectoryList.Clear();
            try
            {
                // The display names are looked up once, with the culture in effect when the
                // options are populated. A later culture change shows up only if the options are
                // populated again.
                DirectoryList.Add(new ConverterOutputDirectoryModel(WPFLocalizeExtension.Extensions.LocExtension.GetLocalizedValue<string>("Workspacedirectory", null, null), ConverterOutputDirectory.WorkspaceDirectory));
                DirectoryList.Add(new ConverterOutputDirectoryModel(WPFLocalizeExtension.Extensions.LocExtension.GetLocalizedValue<string>("Customdirectory", null, null), ConverterOutputDirectory.CustomDirectory));
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Finds the directory type used in the viewer, sets the directory type in the model list.
        /// </summary>
        /// <returns>returns True if a matching option was found, false otherwise</returns>
        public bool SetExistingDirectory()
        {
            try
            {
                // Get the existing directory type from module
                ConverterOutputDirectory existingType = GetDirectoryType();

                foreach (ConverterOutputDirectoryModel element in DirectoryList)
                {
                    // Compared by enum value; the first matching entry is selected.
                    if (element.DirectoryType == existingType)
                    {
                        CurrentDirectoryType = element;
                        return true;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }

            return false;
        }

        #endregion Constructor(s) & Initialization
    }

    #endregion OutputDirectory

    #region JpegSubsampling

    /// <summary>
    /// Model for JpegSubsampling. Used to represent a Jpeg subsampling option available for export.
    /// </summary>
    public class ConverterJpegSubsamplingModel : INotifyPropertyChanged
    {
        private string _name;
        private RalreLor.oiJpegYCrCbSubsampling _jpegSubsampling;

        /// <summary>
        /// Name of the Jpeg subsampling.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;

                // Notify INPC of PropertyChanged 
                NotifyPropertyChanged("Name");
            }
        }

        /// <summary>
        /// the Jpeg subsampling.
        /// </summary>
        public RalreLor.oiJpegYCrCbSubsampling JpegSubsampling
        {
            get { return _jpegSubsampling; }
            set
            {
                _jpegSubsampling = value;

                // Notify INPC of PropertyChanged 
                NotifyPropertyChanged("JpegSubsampling");
            }
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Method to notify changes to INPC
        /// </summary>
        /// <param name="name">Name of the changed property</param>
        public void NotifyPropertyChanged(String name)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion INotifyPropertyChanged


        #region Constructor(s) & Initialization

        /// <summary>
        /// Constructor for Jpeg subsampling model.
        /// </summary>
        /// <param name="name">Name of option</param>
        /// <param name="jpegSubsampling">Option type</param>
        public ConverterJpegSubsamplingModel(string name, RalreLor.oiJpegYCrCbSubsampling jpegSubsampling)
        {
            Name = name;
            JpegSubsampling = jpegSubsampling;
        }

        #endregion Constructor(s) & Initialization
    }

    /// <summary>
    /// ViewModel for JpegSubsampling. Used to represent the various JpegSubsampling available for export.
    /// </summary>
    public class ConverterJpegSubsamplingViewModel : INotifyPropertyChanged
    {
        private RalreLor.ConversionCntrl _converter;
        private ConverterJpegSubsamplingModel _currentJpegSubsampling;
        /// <summary>
        /// Iist of available JpegSubsampling.
        /// </summary>
        public ObservableCollection<ConverterJpegSubsamplingModel> JpegSubsamplingList { get; set; }

        /// <summary>
        /// The current JpegSubsampling.
        /// </summary>
        public ConverterJpegSubsamplingModel CurrentJpegSubsampling
        {
            get { return _currentJpegSubsampling; }
            set
            {
                // Null keeps the previous subsampling and the converter value, while still raising
                // the notice.
                if (null != value)
                {
                    _currentJpegSubsampling = value;
                    // Every non-null selection is written to the converter, including the one made
                    // during initialization.
                    _converter.JpegYCrCbSubsampling = _currentJpegSubsampling.JpegSubsampling;
                }
                NotifyPropertyChanged("CurrentJpegSubsampling");
            }
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Method to notify changes to INPC
        /// </summary>
        /// <param name="name">Name of the changed property</param>
        public void NotifyPropertyChanged(String name)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion INotifyPropertyChanged


        #region Constructor(s) & Initialization

        /// <summary>
        /// Constructor that takes a converter object for managing the viewable options for JpegSubsampling in export.
        /// </summary>
        /// <param name="converterObj">Converter object for managing converter status</param>
        public ConverterJpegSubsamplingViewModel(RalreLor.ConversionCntrl converterObj)
        {
            if (converterObj == null)
            {
                throw new Exception("NULL ConversionCntrl parameter");
            }

            // Must be assigned before Initialize, because the initial selection writes to the
            // converter.
            _converter = converterObj;

            JpegSubsamplingList = new ObservableCollection<ConverterJpegSubsamplingModel>();
            Initialize();
        }

        /// <summary>
        /// Method for initialization and setting member variables.
        /// </summary>
        /// <returns>returns True if successful, false otherwise</returns>
        public bool Initialize()
        {
            if (!PopulateJpegSubsamplingOptions())
            {
                return false;
            }

            if (!SetExistingJpegSubsampling())
            {
                // With no match, the Default subsampling entry is selected and written to the
                // converter.
                CurrentJpegSubsampling = JpegSubsamplingList[0];
            }
            return true;
        }

        /// <summary>
        /// Sets the possible options offered for JpegSubsampling.
        /// </summary>
        /// <returns>returns True if successful, false otherwise</returns>
        private bool PopulateJpegSubsamplingOptions()
        {
            // Clearing first keeps a repeated Initialize from adding duplicates. The first entry
            // added becomes the fallback default.
            JpegSubsamplingList.Clear();
            try
            {
                // add each option for Jpeg Subsampling here
                JpegSubsamplingList.Add(new ConverterJpegSubsamplingModel("YCrCb Subsampling Default", RalreLor.oiJpegYCrCbSubsampling.oiJpegYCrCbSubsamplingDefault));
                JpegSubsamplingList.Add(new ConverterJpegSubsamplingModel("YCrCb Subsampling 420", RalreLor.oiJpegYCrCbSubsampling.oiJpegYCrCbSubsampling420));
                JpegSubsamplingList.Add(new ConverterJpegSubsamplingModel("YCrCb Subsampling 422", RalreLor.oiJpegYCrCbSubsampling.oiJpegYCrCbSubsampling422));
                JpegSubsamplingList.Add(new ConverterJpegSubsamplingModel("YCrCb Subsampling 444", RalreLor.oiJpegYCrCbSubsampling.oiJpegYCrCbSubsampling444));
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Finds the JpegSubsampling used in the converter object and selects it as the current JpegSubsampling.
        /// </summary>
        /// <returns>returns True if a matching option was found, false otherwise</returns>
        public bool SetExistingJpegSubsampling()
        {
            if (_converter == null)
            {
                return false;
            }

            try
            {
                // Get the existing Jpeg subsampling from the converter
                RalreLor.oiJpegYCrCbSubsampling existingSubsampling = _converter.JpegYCrCbSubsampling;

                foreach (ConverterJpegSubsamplingModel element in JpegSubsamplingList)
                {
                    // The first entry with the converter's value wins.
                    if (element.JpegSubsampling == existingSubsampling)
                    {
                        CurrentJpegSubsampling = element;
                        return true;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }

            return false;
        }

        #endregion Constructor(s) & Initialization
    }

    #endregion JpegSubsampling
}
