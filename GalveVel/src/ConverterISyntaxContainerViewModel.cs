/*
 * Offers the six iSyntax container types as a bound list and keeps the chosen one in the
 * converter's iSyntaxContainerType. Construction fills ContainerList in a fixed order, then
 * selects the entry matching the converter's current container; if none matches or the read
 * throws, FICOM, the first entry, is selected and written back. Every non-null assignment to
 * CurrentContainer also sets the converter, so the list selection and the converter stay aligned.
 */
namespace GalveVel
{
	using System;
	using System.ComponentModel;
	using System.Collections.ObjectModel;

	public class ConverterISyntaxContainerViewModel : INotifyPropertyChanged
    {
        private RalreLor.ConversionCntrl _converter;
		public ObservableCollection<ConverterISyntaxContainerModel> ContainerList { get; set; }
		private ConverterISyntaxContainerModel _currentContainer;
		public ConverterISyntaxContainerModel CurrentContainer
		{
			get { return _currentContainer; }
			set
			{
				// A null assignment changes neither the stored selection nor the converter, but
				// still raises the notice so bound controls show the selection still held.
				if (value != null)
				{
					_currentContainer = value;
					_converter.iSyntaxContainerType = _currentContainer.Container;
				}
				NotifyPropertyChanged("CurrentContainer");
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

        public ConverterISyntaxContainerViewModel(RalreLor.ConversionCntrl converterObj)
        {
            if (converterObj == null)
            {
                throw new Exception("NULL ConversionCntrl parameter");
            }
			_converter = converterObj;
			ContainerList = new ObservableCollection<ConverterISyntaxContainerModel>();

			// The bool from Initialize is dropped; a failed fill leaves ContainerList empty and
			// CurrentContainer null.
			Initialize();
        }
		public bool Initialize()
		{
			if (!PopulateContainerOptions())
			{
				return false;
			}
			
			// SetExistingContainer searches the list, so it has to run after
			// PopulateContainerOptions.
			if (!SetExistingContainer())
			{
				CurrentContainer = ContainerList[0];
			}
			return true;
		}

		public bool PopulateContainerOptions()
		{
			ContainerList.Clear();

			try
			{
				ContainerList.Add(new ConverterISyntaxContainerModel("FICOM", RalreLor.oiSyntaxContainerType.oiContainerFicom));
				ContainerList.Add(new ConverterISyntaxContainerModel("DICOM", RalreLor.oiSyntaxContainerType.oiContainerDicom));
				ContainerList.Add(new ConverterISyntaxContainerModel("Caching FICOM", RalreLor.oiSyntaxContainerType.oiContainerCachingFicom));
				ContainerList.Add(new ConverterISyntaxContainerModel("S3", RalreLor.oiSyntaxContainerType.oiContainerS3));
				ContainerList.Add(new ConverterISyntaxContainerModel("Legacy", RalreLor.oiSyntaxContainerType.oiContainerLegacy));
				ContainerList.Add(new ConverterISyntaxContainerModel("Simple", RalreLor.oiSyntaxContainerType.oiContainerSimple));
			}
			catch (Exception)
			{
				return false;
			}

			return true;
		}

		public bool SetExistingContainer()
		{
			if (_converter == null)
			{
				return false;
			}

			try
			{
				RalreLor.oiSyntaxContainerType converterContainer = _converter.iSyntaxContainerType;

				foreach (ConverterISyntaxContainerModel container in ContainerList)
				{
					if (converterContainer == container.Container)
					{
						// Assigning through the property writes the same value back to the
						// converter, which leaves its setting as it was.
						CurrentContainer = container;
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
