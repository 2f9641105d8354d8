using System.Collections.ObjectModel;

namespace ALDANIX.Business.SupportClasses
{   
    /// <summary>
    /// Used for charts
    /// </summary>
    public class ChartSeries
    {
        private string _seriesSql;
        public string UniqueId { get; set; }       
        public ChartSeries()
        {
            SeriesSql = string.Empty;
        }

        public string Name { get; set; }       
        public string SeriesSql
        {
            // Never returns null, even if null is assigned.
            get => _seriesSql ?? "";
            set => _seriesSql = value;
        }

        public bool ColorByPoint { get; set; }
    }

    /// <summary>
    /// Chart XAxis Definition. Use this either directly (for stacked charts) or as a part of Xamls Json (ie, "Xaxis": {...}).
    /// </summary>
    public class ChartXAxis
    {
        /// <summary>
        /// Categories start empty so callers can add without a null check.
        /// </summary>
        public ChartXAxis()
        {
            Categories = new ObservableCollection<string>();
        }
        public ObservableCollection<string> Categories { get; set; }
    }
   
}
