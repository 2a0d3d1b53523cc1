/*
 * Pairs a display Name with the RalreLor.oiFormat output format it stands for; each setter raises
 * PropertyChanged with that property's name, so lists bound to these items refresh when either
 * changes.
 */
namespace GalveVel
{
	using System.ComponentModel;

	public class ConverterFormatModel : INotifyPropertyChanged
	{
		private string _name;
		private RalreLor.oiFormat _format;

		public string Name
		{
			get { return _name; }
			set
			{
				_name = value;
				NotifyPropertyChanged("Name");
			}
		}

		public RalreLor.oiFormat Format
		{
			get { return _format; }
			set
			{
				_format = value;
				NotifyPropertyChanged("Format");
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

		public ConverterFormatModel(string name, RalreLor.oiFormat format)
		{
			Name = name;
			Format = format;
		}
	}
}
