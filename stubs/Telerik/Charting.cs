// Stand-in for Telerik UI for WPF charting (RadChart, compile-only): the chart types and members the
// client (005) uses in XAML and C#, on WPF's own base classes. Settings are held; nothing is drawn here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls.Charting;

namespace Telerik.Windows.Controls
{
    public class RadChart : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register(nameof(ItemsSource), typeof(IEnumerable), typeof(RadChart));

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public ChartDefaultView DefaultView { get; set; } = new ChartDefaultView();
        public Collection<SeriesMapping> SeriesMappings { get; } = new Collection<SeriesMapping>();
        /// <summary>
        /// Never raised in this stub, unlike Telerik's RadChart, which raises DataBound once it has
        /// bound its data.
        /// </summary>
        public event EventHandler<ChartDataBoundEventArgs> DataBound;
    }
}

namespace Telerik.Windows.Controls.Charting
{
    public class ChartDataBoundEventArgs : EventArgs
    {
    }

    public class ChartDefaultView : Control
    {
        public ChartArea ChartArea { get; set; } = new ChartArea();
        public ChartLegend ChartLegend { get; set; } = new ChartLegend();
    }

    public delegate void ItemToolTipEventHandler(ItemToolTip2D tooltip, ItemToolTipEventArgs e);

    public class ChartArea : Control
    {
        public string LegendName { get; set; }
        public bool EnableAnimations { get; set; }
        public bool IsAutoHideLabelEnabled { get; set; }
        public double HorizontalBarWidth { get; set; }
        public double ItemWidthPercent { get; set; }
        public SeriesDefinition DefaultSeries { get; set; }
        public AxisX AxisX { get; } = new AxisX();
        public AxisY AxisY { get; } = new AxisY();
        public SeriesStyles SeriesStyles { get; } = new SeriesStyles();
        /// <summary>
        /// Never raised in this stub; Telerik raises it before an item's tooltip opens.
        /// </summary>
        public event ItemToolTipEventHandler ItemToolTipOpening;
    }

    public class SeriesStyles
    {
        public Style LineSeriesStyle { get; set; }
    }

    public abstract class Axis
    {
        public bool AutoRange { get; set; } = true;
        public double MinValue { get; set; }
        public double MaxValue { get; set; }
        public double Step { get; set; }
    }

    public class AxisX : Axis
    {
        public string DefaultLabelFormat { get; set; }
    }

    public class AxisY : Axis
    {
        /// <summary>
        /// Here ActualMaxValue and ActualStep only repeat MaxValue and Step; in Telerik they are
        /// the range and step the axis really uses, worked out when AutoRange is on.
        /// </summary>
        public double ActualMaxValue => MaxValue;
        public double ActualStep => Step;
        /// <summary>
        /// Stays empty in this stub; Telerik fills it with the axis's tick values once the chart is
        /// laid out.
        /// </summary>
        public List<double> TickPoints { get; } = new List<double>();
    }

    public enum ChartLegendPlacement
    {
        Auto
    }

    public class ChartLegend : Control
    {
        public object Header { get; set; }
        public ChartLegendPlacement Placement { get; set; }
    }

    public class ItemToolTip2D : ContentControl
    {
    }

    public class DataPoint
    {
        public object DataItem { get; set; }
    }

    public class ItemToolTipEventArgs : EventArgs
    {
        public DataPoint DataPoint { get; set; }
    }

    public enum DataPointMember
    {
        XValue,
        YValue,
        XCategory
    }

    public class ItemMapping
    {
        public ItemMapping()
        {
        }

        public ItemMapping(string fieldName, DataPointMember dataPointMember)
        {
            FieldName = fieldName;
            DataPointMember = dataPointMember;
        }

        public string FieldName { get; set; }
        public DataPointMember DataPointMember { get; set; }
    }

    public class SeriesMapping
    {
        public SeriesDefinition SeriesDefinition { get; set; }
        public Collection<ItemMapping> ItemMappings { get; } = new Collection<ItemMapping>();
        public IEnumerable ItemsSource { get; set; }
    }

    public enum SeriesVisibility
    {
        Visible,
        Hidden,
        Collapsed
    }

    public enum EmptyPointBehavior
    {
        Zero
    }

    public enum LabelDisplayMode
    {
        ClusteredOutside
    }

    public class BarLabelSettings
    {
        public double Distance { get; set; }
        public bool ShowZeroValueLabels { get; set; }
        public LabelDisplayMode LabelDisplayMode { get; set; }
        public bool ShowConnectors { get; set; }
    }

    public abstract class SeriesDefinition
    {
        public bool ShowItemLabels { get; set; }
        public bool ShowItemToolTips { get; set; }
        public string ItemLabelFormat { get; set; }
        public string ItemToolTipFormat { get; set; }
        public SeriesVisibility Visibility { get; set; }
        public Style SeriesStyle { get; set; }
        public Style SeriesItemLabelStyle { get; set; }
        public EmptyPointBehavior EmptyPointBehavior { get; set; }
        public BarLabelSettings LabelSettings { get; set; }
    }

    public class LineSeriesDefinition : SeriesDefinition
    {
        public Style PointMarkItemStyle { get; set; }
    }

    public class StackedBarSeriesDefinition : SeriesDefinition
    {
        public string StackGroupName { get; set; }
    }

    public class PieSeriesDefinition : SeriesDefinition
    {
        public double RadiusFactor { get; set; }
        public string Palette { get; set; }
        public string DataPointMemberPath { get; set; }
    }
}
