/*
 * Builds the list of output formats a user may pick and ties the selection to the format held by a
 * RalreLor.ConversionCntrl. The list always has six fixed entries, plus Philips iSyntax when
 * PixelEngineLib.dll exists in the Windows system directory and Hamamatsu NDPI when the running
 * process is named OISwsViewer. After filling the list, the converter's current FormatType is
 * looked up and selected, and setting CurrentFormat writes the chosen format back to the
 * converter.
 */
namespace GalveVel
{
	using System;
	using System.ComponentModel;
	using System.Collections.ObjectModel;
	using System.Diagnostics;

	public class ConverterFormatViewModel : INotifyPropertyChanged
	{
        private RalreLor.ConversionCntrl _converter;
		public ObservableCollection<ConverterFormatModel> FormatList { get; set; }
		private ConverterFormatModel _currentFormat;
		public ConverterFormatModel CurrentFormat
		{
			get { return _currentFormat; }
			set
			{
				// Null is ignored for the stored value and the converter, yet the notice is still
				// raised so bound controls re-read the unchanged selection.
				if (value != null)
				{
					_currentFormat = value;
                    _converter.FormatType = _currentFormat.Format;
				}
				NotifyPropertyChanged("CurrentFormat");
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

        public ConverterFormatViewModel(RalreLor.ConversionCntrl converterObj)
        {
            if (converterObj == null)
            {
                throw new Exception("NULL ConversionCntrl parameter");
            }

            _converter = converterObj;
			FormatList = new ObservableCollection<ConverterFormatModel>();

			Initialize();
        }
		public bool Initialize()
		{
			if (!PopulateFormatOptions())
			{
				return false;
			}
			
			if (!SetExistingFormat())
			{
				// Example: the converter holds oi_ISyntax but PixelEngineLib.dll is missing, so no
				// entry matches and Aperio SVS, the first entry, is selected and written to the
				// converter.
				CurrentFormat = FormatList[0];
			}
			return true;
		}

		public bool IsISyntaxAvailable
		{
			get
			{
				// Checked on each read; the file's presence alone decides whether the iSyntax
				// entry is offered.
				string pluginPath = Environment.SystemDirectory + "\\PixelEngineLib.dll";
				bool isAvailable = System.IO.File.Exists(pluginPath);

				return isAvailable;
			}
		}
		public bool IsNDPIAvailable
		{
			get
			{
				string currentProcessName = Process.GetCurrentProcess().ProcessName;
				// ProcessName omits the .exe extension, and this comparison is case-sensitive.
				bool isAvailable = (currentProcessName == "OISwsViewer");
				
				return isAvailable;
			}
		}

		private bool PopulateFormatOptions()
		{
			// Cleared first so a repeated Initialize does not duplicate entries; list order
			// decides the fallback default.
			FormatList.Clear();

			try
			{
				string name = "Aperio SVS";
				FormatList.Add(new ConverterFormatModel(name, RalreLor.oiFormat.oi_Aperio));
			
				name = "Aperio SVS for Philips IMS";
				FormatList.Add(new ConverterFormatModel(name, RalreLor.oiFormat.oi_AperioForIMS));

				name = "Aperio SVS for Microvisioneer Instaslide";
				FormatList.Add(new ConverterFormatModel(name, RalreLor.oiFormat.oi_AperioForInstaslide));

				name = "BigTiff";
				FormatList.Add(new ConverterFormatModel(name, RalreLor.oiFormat.oi_BigTiff));

				name = "Tiff";
				FormatList.Add(new ConverterFormatModel(name, RalreLor.oiFormat.oi_Tiff));

				name = "EasyZoom SZI";
				FormatList.Add(new ConverterFormatModel(name, RalreLor.oiFormat.oi_SZI));

				if (IsISyntaxAvailable)
				{
					name = "Philips iSyntax";
					FormatList.Add(new ConverterFormatModel(name, RalreLor.oiFormat.oi_ISyntax));
				}

				if (IsNDPIAvailable)
				{
					name = "Hamamatsu NDPI";
					FormatList.Add(new ConverterFormatModel(name, RalreLor.oiFormat.oi_Hamamatsu));
				}
			}
			catch (Exception)
			{
				return false;
			}

			return true;
		}

		public bool SetExistingFormat()
		{
			if (_converter == null)
			{
				return false;
			}

			try
			{
				RalreLor.oiFormat converterFormat = _converter.FormatType;

				foreach (ConverterFormatModel format in FormatList)
				{
					if (format.Format == converterFormat)
					{
						CurrentFormat = format;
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
