/*
 * Stand-in for the LiveCharts 0.9 chart library, which no package registry here serves. It holds
 * only the members that WindowViewModel calls: a chart series that tells its view of each change,
 * and a point made from a double.
 */
using System.Collections.ObjectModel;

namespace LiveCharts
{
    public class ChartValues<T> : ObservableCollection<T>
    {
    }
}

namespace LiveCharts.Defaults
{
    public class ObservableValue
    {
        public ObservableValue(double value)
        {
            Value = value;
        }

        public double Value { get; }
    }
}
