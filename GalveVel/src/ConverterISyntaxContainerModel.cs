/*
 * Pairs a display Name with a RalreLor.oiSyntaxContainerType, one entry of the iSyntax container
 * list. Each setter stores the value and raises PropertyChanged with that property's name,
 * including the two assignments the constructor makes before any handler can be attached.
 */
namespace GalveVel
{
	using System.ComponentModel;

	public class ConverterISyntaxContainerModel : INotifyPropertyChanged
	{
		private string _name;
		private RalreLor.oiSyntaxContainerType _container;

		public string Name
		{
			get { return _name; }
			set
			{
				_name = value;
				NotifyPropertyChanged("Name");
			}
		}

		public RalreLor.oiSyntaxContainerType Container
		{
			get { return _container; }
			set
			{
				_container = value;
				NotifyPropertyChanged("Container");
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

		public ConverterISyntaxContainerModel(string name, RalreLor.oiSyntaxContainerType container)
		{
			Name = name;
			Container = container;
		}
	}
}
