/*
 * Exposes the converter's JPEGCompression as a whole number scaled by 100: the value is multiplied
 * by 100 on read and divided by 100 on write. Construction reads the existing value, and only if
 * that read throws does it fall back to 90, stored as 0.9.
 */
namespace GalveVel
{
	using System;
	using System.ComponentModel;

	public class ConverterJpegCompressionViewModel : INotifyPropertyChanged
	{
		private RalreLor.ConversionCntrl _converter;
		private double _currentJpegValue;
		public double CurrentJpegValue
		{
			get { return _currentJpegValue; }
			set
			{
				// Math.Round uses banker's rounding here: 87.6 gives 88, stored as 0.88, while
				// 92.5 gives 92.
				_currentJpegValue = Math.Round(value, 0);
				_converter.JPEGCompression = (_currentJpegValue / 100.0);
				NotifyPropertyChanged("CurrentJpegValue");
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

		public ConverterJpegCompressionViewModel(RalreLor.ConversionCntrl converterObj)
		{
			if (converterObj == null)
			{
				throw new Exception("NULL ConversionCntrl parameter");
			}
			_converter = converterObj;

			Initialize();
		}
		public bool Initialize()
		{
			if (!SetExistingJpegValue())
			{
				CurrentJpegValue = 90;
			}
			return true;
		}

		public bool SetExistingJpegValue()
		{
			if (_converter == null)
			{
				return false;
			}
			
			try
			{
				CurrentJpegValue = _converter.JPEGCompression * 100;
			}
			catch (Exception)
			{
				return false;
			}

			return true;
		}
	}
}
