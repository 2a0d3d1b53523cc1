/*
 * Holds one compression choice for display: a Name shown to the user and the
 * RalreLor.oiCompression value it stands for. Each setter raises PropertyChanged with that
 * property's name, even when the new value equals the old one, so bound views re-read it.
 */
namespace GalveVel
{
	using System.ComponentModel;

	public class ConverterCompressionModel : INotifyPropertyChanged
	{
		private string _name;
		private RalreLor.oiCompression _compression;

		public string Name
		{
			get { return _name; }
			set
			{
				_name = value;
				NotifyPropertyChanged("Name");
			}
		}

		public RalreLor.oiCompression Compression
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
		
		public ConverterCompressionModel(string name, RalreLor.oiCompression compression)
		{
			Name = name;
			Compression = compression;
		}
	}
}
