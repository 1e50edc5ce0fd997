/*
 * Holds one labelled value for a pie chart and raises PropertyChanged each time Value is assigned,
 * even to the same number, so bound views redraw; Title changes raise nothing.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Doklad.PCL.Shared;

namespace Doklad.PCL.DAL.Models.Graphs
{
	public class PieData : INotifyPropertyChanged
	{
		public string Title { get; set; }

		private double value;

		public double Value
		{
			get => value;

			set
			{
				this.value = value;
				OnPropertyChanged();
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			if (BasicValidation.IsNotNull(PropertyChanged))
			{
				PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
