/*
 * Keeps a selectable list of compression choices in step with a RalreLor.ConversionCntrl. The
 * constructor fills CompressionList, then selects the entry whose value matches the converter's
 * current CompressionType, falling back to the first entry. Every selection made through
 * CurrentCompression is written straight back to the converter, so the list and the converter
 * share one setting.
 */
namespace GalveVel
{
	using System;
	using System.ComponentModel;
	using System.Collections.ObjectModel;
	using WPFLocalizeExtension.Extensions;

	public class ConverterCompressionViewModel : INotifyPropertyChanged
    {
        private RalreLor.ConversionCntrl _converter;
		public ObservableCollection<ConverterCompressionModel> CompressionList { get; set; }
		private ConverterCompressionModel _currentCompression;
		public ConverterCompressionModel CurrentCompression
		{
			get { return _currentCompression; }
			set
			{
				// A null value keeps the previous selection and leaves the converter untouched,
				// but the change notice is still raised so bound controls read back the value
				// still held.
				if (value != null)
				{
					_currentCompression = value;
                    _converter.CompressionType = _currentCompression.Compression;
				}
				NotifyPropertyChanged("CurrentCompression");
			}
		}

        // implement INotifyPropertyChanged
		public event PropertyChangedEventHandler PropertyChanged;
		public void NotifyPropertyChanged(string name)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(name));
			}
		}

        public ConverterCompressionViewModel(RalreLor.ConversionCntrl converterObj)
        {
            if (converterObj == null)
            {
                throw new Exception("NULL ConversionCntrl parameter");
            }
			_converter = converterObj;
			CompressionList = new ObservableCollection<ConverterCompressionModel>();

			// Initialize's result is ignored here; if populating fails the list stays empty and
			// nothing is selected.
			Initialize();
        }
		public bool Initialize()
		{
			if (!PopulateCompressionOptions())
			{
				return false;
			}
			
			if (!SetExistingCompression())
			{
				// With no match, or a failed read of the converter, the first entry ("None")
				// becomes the selection and its value is written to the converter.
				CurrentCompression = CompressionList[0];
			}
			return true;
		}

		public bool PopulateCompressionOptions()
		{
			// Clearing first lets Initialize run again without duplicate entries.
			CompressionList.Clear();
			try
			{
				CompressionList.Add(new ConverterCompressionModel(LocExtension.GetLocalizedValue<string>("None", null, null), RalreLor.oiCompression.oiNoCompression));
				CompressionList.Add(new ConverterCompressionModel("JPEG", RalreLor.oiCompression.oiJPEGCompression));
			}
			catch (Exception)
			{
				return false;
			}

			return true;
		}

		public bool SetExistingCompression()
		{
			if (_converter == null)
			{
				return false;
			}
			
			try
			{
				RalreLor.oiCompression converterCompression = _converter.CompressionType;

				foreach (ConverterCompressionModel compression in CompressionList)
				{
					if (compression.Compression == converterCompression)
					{
						CurrentCompression = compression;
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
	}
}
