/*
 * Pairs a display Name with a RalreLor.oiSyntaxCompressionType value, so one iSyntax compression
 * option can sit in a bound list. Setting either property raises PropertyChanged with that
 * property's name every time, whether or not the value actually changed.
 */
namespace GalveVel
{
	using System.ComponentModel;

	public class ConverterISyntaxCompressionModel : INotifyPropertyChanged
	{
		private string _name;
		private RalreLor.oiSyntaxCompressionType _compression;

		public string Name
		{
			get { return _name; }
			set
			{
				_name = value;
				NotifyPropertyChanged("Name");
			}
		}

		public RalreLor.oiSyntaxCompressionType Compression
		{
			get { return _compression; }
			set
			{
				_compression = value;
				NotifyPropertyChanged("Compression");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;
		public void NotifyPropertyChanged(string name)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(name));
			}
		}
		
		public ConverterISyntaxCompressionModel(string name, RalreLor.oiSyntaxCompressionType compression)
		{
			Name = name;
			Compression = compression;
		}
	}
}
