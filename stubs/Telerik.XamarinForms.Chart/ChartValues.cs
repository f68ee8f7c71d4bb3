// Stand-in for Telerik UI for Xamarin (chart axes, grid, behaviors, palette, enums) written for this project; kept as values, nothing is drawn; not the vendor's code.
using System.Collections.Generic;
using Xamarin.Forms;

namespace Telerik.XamarinForms.Chart
{
    public enum AxisLabelFitMode
    {
        MultiLine,
        Rotate
    }

    public enum AxisPlotMode
    {
        BetweenTicks
    }

    public enum GridLineVisibility
    {
        Y
    }

    public enum TooltipTriggerMode
    {
        Tap
    }

    public enum ChartSeriesCombineMode
    {
        Cluster
    }

    /// <summary>How a series takes its colours from the chart's palette: one per series or one per data point.</summary>
    public enum SeriesPaletteMode
    {
        Series,
        DataPoint
    }

    public abstract class CartesianAxis
    {
        public AxisLabelFitMode LabelFitMode { get; set; }
    }

    /// <summary>The value axis; its LabelFormat is used for the values the chart shows.</summary>
    public class NumericalAxis : CartesianAxis
    {
        public string LabelFormat { get; set; }
    }

    public class CategoricalAxis : CartesianAxis
    {
        public int MajorTickInterval { get; set; }

        public double GapLength { get; set; }

        public AxisPlotMode PlotMode { get; set; }
    }

    public class CartesianChartGrid
    {
        public GridLineVisibility StripLinesVisibility { get; set; }
    }

    public abstract class ChartBehavior
    {
    }

    public class ChartTooltipBehavior : ChartBehavior
    {
        public TooltipTriggerMode TriggerMode { get; set; }
    }

    public class ChartPalette
    {
        public List<PaletteEntry> Entries { get; } = new List<PaletteEntry>();
    }

    public class PaletteEntry
    {
        public PaletteEntry()
        {
        }

        public PaletteEntry(Color fillColor)
        {
            FillColor = fillColor;
        }

        public Color FillColor { get; set; }
    }
}
