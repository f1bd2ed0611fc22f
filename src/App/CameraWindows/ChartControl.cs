/*
 * Draws a chart inside a menu item: it builds triangle buffers for the frame, grid strips, ticks,
 * axis lines and each series, then draws them and the text labels. Data comes in as value/position
 * pairs through AddDataPoint, or as a StyledPointSequence through SetSeriesData for the Candle
 * style, whose horizontal axis holds times in seconds. RecalculateSeries scans the data for its
 * ranges and step, SetMarkRange allocates horzMarks, SetHorzMarkValue fills each series' Values
 * between BeginSettingHorzMarks and EndSettingHorzMarks, and UpdateSegment turns each value into
 * triangles. Layout recomputes the plot bounds, resizes series buffers, reruns RecalculateSeries
 * with keepMarks and builds the vertical marks. It runs itself again when the widest vertical
 * label changes. The recalculating flag stops the loop Layout → RecalculateSeries → SetMarkRange →
 * Layout from recursing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Pictures;
using Common;
using Tutorials;


namespace App.CameraWindows {
	/// <summary>
	/// A graph that is mainly suited for numbers, and optionally dates, 
	/// but not a mixture of both.
	/// 
	/// There can be multiple lines of data that share a vertical data axis.
	/// </summary>
	public class ChartControl : MenuItem {
		/// <summary>
		/// Selects how UpdateSegment builds each series. Empty draws a thick polyline and Line
		/// fills down to the base. Bar does both, with the fill in LineGeometry and the line in
		/// LineDetailGeometry. Area draws one flat-topped column per mark, and Candle draws
		/// candlesticks with volume bars and three indicator lines. Area and Candle count one
		/// column per mark instead of one segment between marks, and Candle alone switches the
		/// horizontal axis to dates.
		/// </summary>
		public enum ChartStyle {
			Empty  = 0,
			Bar    = 1,
			Line   = 2,
			Area   = 3,
			Candle = 4,
		}
	
		/// <summary>
		/// Sizes here are unscaled; Layout and UpdateSegment pass them through ScaleWidth and
		/// ScaleHeight. TitleSize sets the length of the vertical-axis ticks and horizontal tick
		/// height. LabelFontSize sets the inset strips along the plot edges. BarSpacing is halved
		/// and trimmed from each side of Area columns and candles.
		/// </summary>
		public struct ChartOptions {
			public ChartStyle Style;
			public bool ShowGrid;
			public GridStyle GridStyle;
			public float LabelPadding;
			public bool ShowMarks;
			public float MarkSize;
			public float LabelFontSize;
			public float TickSize;
			public float TitleSize;
			public float BarSpacing;
		}
	
		/// <summary>
		/// None draws no ticks. Major draws vertical ticks at every mark and minor step plus a
		/// horizontal tick at every mark. Minor draws horizontal ticks only at the first and last
		/// marks.
		/// </summary>
		public enum GridStyle {
			None  = 0,
			Minor = 1,
			Major = 2,
		}
	
		/// <summary>
		/// With ShowLine, the horizontal style draws a full-height line at each horizontal mark,
		/// and the vertical style draws a full-width line at each vertical mark. LabelOffset is
		/// handed to the font when labels are drawn, and its X also scales vertLabelWidth when
		/// Layout reserves room for vertical labels.
		/// </summary>
		public struct AxisStyle { // Scale line
			public bool ShowLine;
			public float LineWidth;
			public Engine.ColourRGBA LineColour;
			public bool ShowLabels;
			public Microsoft.Xna.Framework.Vector2 LabelOffset;
			public Engine.ColourRGBA LabelColour;
		}
	
		/// <summary>
		/// LineColour paints gridLines and subPanelLine, FillColour paints the three tick buffers
		/// and GridColour paints axisLines; see ApplyColours.
		/// </summary>
		public struct ColourScheme { // Colours
			public Engine.ColourRGBA LineColour;
			public Engine.ColourRGBA FillColour;
			public Engine.ColourRGBA GridColour;
		}
	
		/// <summary>
		/// horzMin and horzMax bound the horizontal data, in seconds when UsesDates is true.
		/// horzMarkCount is the number of marks in use, which can be smaller than horzMarks.Length.
		/// vertStart is the bottom of the vertical scale used to map values to pixels; Layout
		/// rounds it down to a multiple of the vertical mark step.
		/// </summary>
		private decimal           horzMin = default;
		private decimal           horzMax = (decimal)100;
		private int               horzMarkCount = default;
		private decimal           vertStart = default;
		private decimal           vertMin = default;
		private decimal           vertMax = (decimal)100;
		/// <summary>
		/// Largest Volume in the candle data, which scales volume bars so that this volume reaches
		/// half the plot height.
		/// </summary>
		private decimal           maxVolume = default;
		/// <summary>
		/// Digits after the decimal point in the "N" format strings of horizontal and vertical mark
		/// labels.
		/// </summary>
		private decimal           horzDecimals = default;
		private decimal           vertDecimals = default;
		/// <summary>
		/// Pixel positions of labels, computed by Layout and read by DrawLabels.
		/// </summary>
		private float             vertLabelX = default;
		private float             topLabelY = default;
		private float             vertBottomLabelX = default;
		private float             vertBottomLabelY = default;
		private float             horzLeftLabelX = default;
		private float             horzLabelY = default;
		private float             horzRightLabelX = default;
		private float             horzRightLabelY = default;

		private ChartOptions      options = default;
		private AxisStyle         horzAxis = default;
		private AxisStyle         vertAxis = default;
		private ColourScheme      colours = default;
		private bool              vertAxisOnLeft = default;
		/// <summary>
		/// Built by Layout from the vertical range; null when the range is not positive or axis
		/// lines and labels are off.
		/// </summary>
		private VertMark[]        vertMarks = default;
		/// <summary>
		/// Number of minor steps between two vertical marks (0, 2, 4 or 10) and the per-step
		/// translation used when drawing ticks.
		/// </summary>
		private int               minorTickCount = default;
		private float             minorTickStepX = default;
		private float             minorTickStepY = default;
		/// <summary>
		/// Set by SetBarSpacing; fractions of each Area column's width giving its start offset and
		/// its width.
		/// </summary>
		private bool              hasBarSpacing = default;
		private float             barOffset = default;
		private float             barWidth = default;
		private HorzMark[]        horzMarks = default;
		/// <summary>
		/// Null when SetAxisLabels got only nulls, in which case DrawLabels draws no mark labels at
		/// all.
		/// </summary>
		private AxisLabels2       axisLabels;
		/// <summary>
		/// Widest measured horizontal mark label; DrawLabels gives every label this width when
		/// deciding which ones fit.
		/// </summary>
		private float             maxHorzLabelWidth = default;
		/// <summary>
		/// Widest vertical mark label; Layout reserves room for it and reruns itself whenever the
		/// measured width changes.
		/// </summary>
		private float             vertLabelWidth = default;
		private bool              subPanelHidden = default;
		private float             subPanelHeight = default;
		/// <summary>
		/// Pixel distance between the first two horizontal marks.
		/// </summary>
		private float             horzMarkSpacing = default;
		/// <summary>
		/// Each buffer holds rectangles as pairs of triangles: 4 triangles draw two strips and 2
		/// draw one. The tick and axis-line buffers are built around the origin on one axis and
		/// translated to each mark when drawn.
		/// </summary>
		private TriangleBuffer    gridLines = default;
		private TriangleBuffer    subPanelLine = default;
		private TriangleBuffer    horzAxisLine = default;
		private TriangleBuffer    vertAxisLine = default;
		private TriangleBuffer    axisLines = default;
		private TriangleBuffer    minorTicks = default;
		private TriangleBuffer    majorTicks = default;
		private TriangleBuffer    horzTicks = default;
		/// <summary>
		/// Guards RecalculateSeries against reentry, because it can reach Layout through
		/// SetMarkRange and Layout calls it again.
		/// </summary>
		private bool              recalculating = default;
		/// <summary>
		/// True between BeginSettingHorzMarks and EndSettingHorzMarks; SetHorzMarkValue refuses to
		/// write outside that window.
		/// </summary>
		private bool              settingHorzMarks = default;
		/// <summary>
		/// Plot rectangle in pixels. gridRight differs from plotRight only when the vertical axis
		/// is on the right, where plotRight leaves room for its labels. axisBottom is the
		/// horizontal axis line and plotBottom is that line less the sub-panel height.
		/// </summary>
		private float             plotLeft = default;
		private float             plotTop = default;
		private float             plotRight = default;
		private float             gridRight = default;
		private float             plotBottom = default;
		private float             axisBottom = default;


		/// <summary>
		/// One entry per data line; add entries with SetRingColours so that their buffers and value
		/// lists exist.
		/// </summary>
		public List<Series> SeriesList = new List<Series>();

		
		/// <summary>
		/// The buffers are created before Reset and Layout because Layout does nothing while
		/// gridLines is null. The fixed triangle counts here are the counts ApplyColours loops
		/// over.
		/// </summary>
		public ChartControl(WindowInput input, string name, ButtonGroup group, string text,
			float x, float y, float width, float height
		) : base(input, name, group, MenuItemKind.Chart, text, null, x, y, width, height) {
			gridLines = new TriangleBuffer(input.Device, TriangleBuffer.VertexKind.PositionColor, 4);
			subPanelLine = new TriangleBuffer(input.Device, TriangleBuffer.VertexKind.PositionColor, 2);
			horzAxisLine = new TriangleBuffer(input.Device, TriangleBuffer.VertexKind.PositionColor, 2);
			vertAxisLine = new TriangleBuffer(input.Device, TriangleBuffer.VertexKind.PositionColor, 2);
			axisLines = new TriangleBuffer(input.Device, TriangleBuffer.VertexKind.PositionColor, 4);
			minorTicks = new TriangleBuffer(input.Device, TriangleBuffer.VertexKind.PositionColor, 2);
			majorTicks = new TriangleBuffer(input.Device, TriangleBuffer.VertexKind.PositionColor, 2);
			horzTicks = new TriangleBuffer(input.Device, TriangleBuffer.VertexKind.PositionColor, 2);
			Reset();
			Layout();
		}


		/// <summary>
		/// Empties the series and marks and restores default options.
		/// </summary>
		~ChartControl() {
			ClearData();
			Reset();
		}


		/// <summary>
		/// Restores the 0..100 ranges, takes style flags from the theme and sizes from the item
		/// metrics, and clears all series. horzMarks becomes null, so the closing
		/// CalculateHorzMarks returns without work. Buffer colours are not reapplied here.
		/// </summary>
		public override void Reset() { 
			horzMin = default;
			horzMax = 100;
			horzMarks = null;
			vertStart = default;
			vertMin = default;
			vertMax = 100;

			WindowInput.ItemMetrics current = GetItemMetrics();
			options = new ChartOptions {
				Style = Screen.Theme.DefaultChartStyle,
				ShowGrid = Screen.Theme.DefaultShowGrid,
				GridStyle = Screen.Theme.DefaultGridStyle,
				ShowMarks = Screen.Theme.DefaultShowMarks,
				LabelPadding = current.LabelPadding,
				MarkSize = current.MarkSize,
				LabelFontSize = current.LabelFontSize,
				TickSize = current.TickSize,
				TitleSize = current.TitleSize,
				BarSpacing = 0f,		
			};

			// A default AxisStyle has ShowLine and ShowLabels false, so no axis lines or mark
			// labels appear until SetHorzAxis or SetVertAxis.
			horzAxis = default;
			vertAxis = default;
			colours = new ColourScheme {
				LineColour = new Engine.ColourRGBA(ref Screen.Theme.ChartLineColour),
				FillColour = new Engine.ColourRGBA(ref Screen.Theme.ChartFillColour),
				GridColour = new Engine.ColourRGBA(ref Screen.Theme.ChartGridColour),
			};
			hasBarSpacing = false;
			barOffset = default;
			barWidth = default;
	
			// ClearData also empties SeriesList, so every series must be added again after Reset.
			ClearData();				
			CalculateHorzMarks();
		}


		/// <summary>
		/// Replaces every option at once; Layout then resizes series buffers for the new style and
		/// rebuilds all geometry.
		/// </summary>
		public void SetOptions(ChartOptions newOptions) {
			options = newOptions;
			Layout();
		}


		/// <summary>
		/// Only the arguments given are changed. LabelPadding has no parameter here and can only
		/// change through SetOptions.
		/// </summary>
		public void UpdateOptions(
			ChartStyle? style = null,
			bool? showGrid = null,
			GridStyle? gridStyle = null,
			bool? showMarks = null,
			float? markSize = null,
			float? labelFontSize = null,
			float? tickSize = null,
			float? titleSize = null,
			float? barSpacing = null
		) { 
			if (style != null) {
				options.Style = (ChartStyle)style;
			}
			if (showGrid != null) {
				options.ShowGrid = (bool)showGrid;
			}
			if (gridStyle != null) {
				options.GridStyle = (GridStyle)gridStyle;
			}
			if (showMarks != null) {
				options.ShowMarks = (bool)showMarks;
			}
			if (markSize != null) {
				options.MarkSize = (float)markSize;
			}
			if (labelFontSize != null) {
				options.LabelFontSize = (float)labelFontSize;
			}
			if (tickSize != null) {
				options.TickSize = (float)tickSize;
			}
			if (titleSize != null) {
				options.TitleSize = (float)titleSize;
			}
			if (barSpacing != null) {
				options.BarSpacing = (float)barSpacing;
			}
			Layout();
		}


		/// <summary>
		/// Converts a size to pixels with the screen's width scale; ScaleHeight below uses the
		/// graphics vertical scale instead.
		/// </summary>
		private float ScaleWidth(float value) {
			float scale = Screen.GetWidthScale();
			return value * scale;
		}


		private float ScaleHeight(float value) {
			return value * Graphics.Metrics.ScaleY;
		}


		/// <summary>
		/// ApplyColours runs before Layout so the axis line buffers take the new LineColour; Layout
		/// then rebuilds their shape from LineWidth.
		/// </summary>
		public void SetHorzAxis(AxisStyle style) { // scaleline
			horzAxis = style;
			ApplyColours();
			Layout();
		}


		public void SetVertAxis(AxisStyle style) { // vert scale line
			vertAxis = style;
			ApplyColours();
			Layout();
		}
	
	
		/// <summary>
		/// Changes colours only; no geometry is rebuilt.
		/// </summary>
		public void SetColours(ColourScheme scheme) {
			colours = scheme;
			ApplyColours();
		}
	
	
		/// <summary>
		/// A null argument leaves that colour as it was; the series buffers are recoloured through
		/// ApplyColours.
		/// </summary>
		public void SetLineColours(Engine.ColourRGBA? lineColour, Engine.ColourRGBA? fillColour) {
			if (lineColour != null) {
				Engine.ColourRGBA colour = (Engine.ColourRGBA)lineColour;
				colours.LineColour = new Engine.ColourRGBA(ref colour);
			}
			if (fillColour != null) {
				Engine.ColourRGBA colour = (Engine.ColourRGBA)fillColour;
				colours.FillColour = new Engine.ColourRGBA(ref colour);
			}
			ApplyColours();
		}


		///\ Call before using SetRingColours() to add data lines, so that the value labels
		///\ can match the data line colours.
		public void ClearSeries() {
			// Only the list is emptied; marks, ranges and options keep their values.
			SeriesList.Clear();
		}
		

		/// <summary>
		/// Adds a new series; arguments left null take defaults. The width comes from the item
		/// metrics, the primary colour from the theme series colour, and the secondary colour from
		/// that colour darkened by 0.2. The new series starts without real points, so
		/// SyncSeriesPoints gives it placeholder points for the current marks, and Layout sizes its
		/// buffers.
		/// </summary>
		public void SetRingColours(
			float? width = null,
			Engine.ColourRGBA? primaryColour = null,
			Engine.ColourRGBA? secondaryColour = null
		) {
			Series series = new Series();
			if (width != null) {
				series.Width = (float)width;
			} else {
				series.Width = GetItemMetrics().LineWidth;
			}
			if (primaryColour != null) {
				Engine.ColourRGBA colour = (Engine.ColourRGBA)primaryColour;
				series.PrimaryColour = new Engine.ColourRGBA(ref colour);
			} else {
				series.PrimaryColour = new Engine.ColourRGBA(ref Screen.Theme.ChartSeriesColour);
			}
			if (secondaryColour != null) {
				Engine.ColourRGBA colour = (Engine.ColourRGBA)secondaryColour;
				series.SecondaryColour = new Engine.ColourRGBA(ref colour);
			} else {
				Engine.ColourRGB darkColour = Screen.Theme.ChartSeriesColour.Darken(0.2f);
				series.SecondaryColour = new Engine.ColourRGBA(ref darkColour);
			}
			series.Points = new List<DataPoint>();
			series.HasPoints = false;
			series.DataSet = null;
			series.Values = new List<SeriesValue>();
			series.LineGeometry = new TriangleBuffer(Screen.Device, TriangleBuffer.VertexKind.PositionColor);
			series.LineDetailGeometry = new TriangleBuffer(Screen.Device, TriangleBuffer.VertexKind.PositionColor);
			series.FillGeometry = new TriangleBuffer(Screen.Device, TriangleBuffer.VertexKind.PositionColor);
			series.DetailGeometry = new TriangleBuffer(Screen.Device, TriangleBuffer.VertexKind.PositionColor);
			SeriesList.Add(series);
			// The new series is last in the list, so its index is Count - 1.
			SyncSeriesPoints(SeriesList.Count - 1);
			Layout();
		}


		/// <summary>
		/// Gives a series with no real points one placeholder per gap between marks. Each
		/// placeholder has Value equal to the mark value and Position vertMin + 10, and one empty
		/// SeriesValue is added per gap. For example, 5 divisions make 6 marks and so 5
		/// placeholders. Date series, series with real points and a chart with no marks are left as
		/// they are.
		/// </summary>
		private void SyncSeriesPoints(int lineNum) {
			if (lineNum < 0 || lineNum >= SeriesList.Count) {
				Log.InvalidIndex((Log.LogCategory)null);
				return;
			}
			Series series = SeriesList[lineNum];
			if (UsesDates() || series.HasPoints) {
				return;
			}
			if (horzMarks == null) {
				return;
			}
			// Points are rebuilt only when the count no longer matches, so placeholders survive
			// repeated calls with the same marks.
			if (series.Points.Count != horzMarks.Length - 1) {
				series.Points.Clear();
				if (horzMarks != null && 1 < horzMarks.Length) {
					for (int markNum = 0; markNum < horzMarks.Length - 1; ++markNum) {
						series.Points.Add(new DataPoint {
							Position = vertMin + 10,
							Value = horzMarks[markNum].Value,
						});
					}
				}
			}
			if (series.Values.Count != horzMarks.Length - 1) {
				series.Values = new List<SeriesValue>();
				if (horzMarks != null && 1 < horzMarks.Length) {
					for (int markNum = 0; markNum < horzMarks.Length - 1; ++markNum) {
						series.Values.Add(new SeriesValue());
					}
				}
			}
		}


		/// <summary>
		/// The fixed loop counts match the triangle counts allocated in the constructor. Series
		/// buffers are recoloured last through UpdateSeriesGeometry.
		/// </summary>
		private void ApplyColours() {
			for (int triangleNum = 0; triangleNum < 4; ++triangleNum) {
				gridLines.SetTriangleColor(triangleNum, ref colours.LineColour);
			}
			for (int triangleNum = 0; triangleNum < 2; ++triangleNum) {
				subPanelLine.SetTriangleColor(triangleNum, ref colours.LineColour);
			}
			for (int triangleNum = 0; triangleNum < 2; ++triangleNum) {
				minorTicks.SetTriangleColor(triangleNum, ref colours.FillColour);
				majorTicks.SetTriangleColor(triangleNum, ref colours.FillColour);
				horzTicks.SetTriangleColor(triangleNum, ref colours.FillColour);
			}
			for (int triangleNum = 0; triangleNum < 2; ++triangleNum) {
				horzAxisLine.SetTriangleColor(triangleNum, ref horzAxis.LineColour);
			}
			for (int triangleNum = 0; triangleNum < 2; ++triangleNum) {
				vertAxisLine.SetTriangleColor(triangleNum, ref vertAxis.LineColour);
			}
			for (int triangleNum = 0; triangleNum < axisLines.GetTriangleCount(); ++triangleNum) {
				axisLines.SetTriangleColor(triangleNum, ref colours.GridColour);
			}
			UpdateSeriesGeometry();
		}


		/// <summary>
		/// For Bar, the fill in LineGeometry takes SecondaryColour and the line in
		/// LineDetailGeometry takes PrimaryColour; other styles colour LineGeometry with
		/// PrimaryColour. For Candle, UpdateSegment later overwrites these with its own fixed
		/// colours, and FillGeometry and DetailGeometry are coloured only there.
		/// </summary>
		public void UpdateSeriesGeometry() {
			foreach (Series series in SeriesList) {
				if (options.Style == ChartStyle.Bar) {
					if (series.LineGeometry.HasTriangles()) {
						for (int triangleNum = 0; triangleNum < series.LineGeometry.GetTriangleCount(); ++triangleNum) {
							series.LineGeometry.SetTriangleColor(triangleNum, ref series.SecondaryColour);
						}
					}
					if (series.LineDetailGeometry.HasTriangles()) {
						for (int triangleNum = 0; triangleNum < series.LineDetailGeometry.GetTriangleCount(); ++triangleNum) {
							series.LineDetailGeometry.SetTriangleColor(triangleNum, ref series.PrimaryColour);
						}
					}
				} else {
					if (series.LineGeometry.HasTriangles()) {
						for (int triangleNum = 0; triangleNum < series.LineGeometry.GetTriangleCount(); ++triangleNum) {
							series.LineGeometry.SetTriangleColor(triangleNum, ref series.PrimaryColour);
						}
					}
				}
			}
		}


		/// <summary>
		/// Passing only nulls removes every label, which also stops DrawLabels from drawing mark
		/// labels. A label with text makes DrawLabels skip the mark label at the matching end.
		/// HorzBottom hides the first horizontal label, VertRight the last horizontal label,
		/// VertLeft the lowest vertical label and HorzTop the highest vertical label. No layout is
		/// done.
		/// </summary>
		public void SetAxisLabels(string horzTop, string vertLeft, string horzBottom, string vertRight) {
			if (horzTop == null && vertLeft == null && horzBottom == null && vertRight == null) {
				axisLabels = null;
				return;
			}
			axisLabels = new AxisLabels2();
			if (horzTop != null) {
				axisLabels.HorzTopLabel = new LocalizedText(horzTop);
			} else {
				axisLabels.HorzTopLabel = null;
			}
			if (vertLeft != null) {
				axisLabels.VertLeftLabel = new LocalizedText(vertLeft);
			} else {
				axisLabels.VertLeftLabel = null;
			}
			if (horzBottom != null) {
				axisLabels.HorzBottomLabel = new LocalizedText(horzBottom);
			} else {
				axisLabels.HorzBottomLabel = null;
			}
			if (vertRight != null) {
				axisLabels.VertRightLabel = new LocalizedText(vertRight);
			} else {
				axisLabels.VertRightLabel = null;
			}
		}


		/// <summary>
		/// offset and width are fractions of each Area column's width. For a 40 px column, offset
		/// 0.25 and width 0.5 give a bar from 10 px to 30 px inside the column. A width of zero or
		/// less turns spacing off without a relayout.
		/// </summary>
		public void SetBarSpacing(float offset, float width) {
			if (width <= 0) {
				hasBarSpacing = false;
				return;
			}
			hasBarSpacing = true;
			barOffset = offset;
			barWidth = width;
			Layout();
		}


		/// <summary>
		/// Empties one series' data and releases its geometry. When it is the only series, the
		/// marks drop to a two-entry array with horzMarkCount 1. The RecalculateSeries that follows
		/// finds no points, and CalculateHorzMarks then falls back to the minimum count showing
		/// just horzMin and horzMax.
		/// </summary>
		public void ResetSeries(int lineNum) {
			if (lineNum < 0 || lineNum >= SeriesList.Count) {
				Log.InvalidIndex((Log.LogCategory)null);
				return;
			}
			Series series = SeriesList[lineNum];
			series.Points.Clear();
			series.HasPoints = false;
			series.DataSet = null;
			series.Values.Clear();
			series.LineGeometry.Allocate(0);
			series.LineDetailGeometry.Allocate(0);
			series.FillGeometry.Allocate(0);
			series.DetailGeometry.Allocate(0);
			if (lineNum == 0 && SeriesList.Count == 1) {
				vertMarks = new VertMark[0];
				horzMarks = new HorzMark[2];
				horzMarkCount = 1;
			}
			RecalculateSeries(lineNum, false);
		}


		/// <summary>
		/// value is the horizontal coordinate and position the vertical one. The first real point
		/// clears any placeholders from SyncSeriesPoints. Passing recalculate false lets a caller
		/// add many points and call RecalculateSeries once.
		/// </summary>
		public void AddDataPoint(int lineNum, decimal value, decimal position, bool recalculate) {
			if (lineNum < 0 || lineNum >= SeriesList.Count) {
				Log.InvalidIndex((Log.LogCategory)null);
				return;
			}
			Series series = SeriesList[lineNum];
			if (!series.HasPoints) {
				series.Points.Clear();
				series.HasPoints = true;
			}
			DataPoint point = new DataPoint();
			point.Value = value;
			point.Position = position;
			series.Points.Add(point);
			if (recalculate) {
				RecalculateSeries(lineNum, false);
			}
		}


		/// <param name="dataSet">Styled Point Sequence NULL not OK</param>
		public void SetSeriesData(int lineNum, StyledPointSequence dataSet) {
			// ResetSeries clears the old data and buffers before the new sequence is attached and
			// scanned.
			if (lineNum < 0 || lineNum >= SeriesList.Count) {
				Log.InvalidIndex((Log.LogCategory)null);
				return;
			}
			ResetSeries(lineNum);
			SeriesList[lineNum].DataSet = dataSet;
			RecalculateSeries(lineNum, false);
		}


		/// <summary>
		/// dataNum is only checked against the sequence length; the whole series is recalculated
		/// whatever its value.
		/// </summary>
		public bool SetDataValue(int lineNum, int dataNum) {
			if (lineNum < 0 || lineNum >= SeriesList.Count) {
				Log.InvalidIndex((Log.LogCategory)null);
				return false;
			}
			if (SeriesList[lineNum].DataSet == null) {
				Log.MissingData(null); // has to be called after SetSeriesData
				return false;
			}
			if (dataNum < 0 || dataNum >= SeriesList[lineNum].DataSet.Points.Count) {
				Log.Warn("Bad data num: " + dataNum.ToString());
				return false;
			}
			RecalculateSeries(lineNum, false);
			return true;
		}


		/// <summary>
		/// The line data has been changed, so the marks on both the horizontal
		/// and vertical scales must be recalculated.
		/// </summary>
		public void RecalculateSeries(int lineNum, bool keepMarks = false) {
			// With keepMarks false the points are sorted and the marks are rebuilt from scratch;
			// Layout passes true to re-place the values on marks of the same count without
			// sorting.
			if (lineNum < 0 || lineNum >= SeriesList.Count) {
				Log.InvalidIndex((Log.LogCategory)null);
				return;
			}
			// Layout calls this method for every series, and SetMarkRange can call Layout, so a
			// nested call returns at once.
			if (recalculating) {
				return;
			}
			recalculating = true;
			Series series = SeriesList[lineNum];
			// Ranges are zeroed only when there is real data to scan; a series holding only
			// placeholders keeps the range last set by SetMarkRange.
			if (UsesDates() || series.HasPoints) {
				horzMin = default;
				horzMax = default;
				vertMin = default;
				vertMax = default;
			}
			if (!keepMarks) {
				horzMarkCount = 0;
			}
			maxVolume = 0;
			// step ends as the smallest positive gap between neighbouring points. unevenSteps is
			// set when a positive gap differs from the step found so far. Times 0, 60, 120 and 300
			// give gaps 60, 60 and 180, so step is 60 and unevenSteps is true.
			bool unevenSteps = false;
			decimal step = default;
			decimal savedVertStart;
			if (UsesDates()) {
				if (series.DataSet != null) {
					StyledPointSequence sequence = series.DataSet;
					bool vertRangeSet = false;
					for (int pointNum = 0; pointNum < sequence.Points.Count; ++pointNum) {
						StyledPoint point = sequence.Points[pointNum];
						// Times become seconds so the horizontal axis can be handled with the same
						// decimal arithmetic as numeric data.
						long time = TimeConvert.ToSeconds(point.Time);
						if (pointNum == 0) {
							horzMin = (decimal)time;
							horzMax = (decimal)time;
						} else {
							// An earlier time after a later one is logged but still widens the
							// range.
							if ((decimal)time < horzMin) {
								horzMin = (decimal)time;
								Log.OutOfOrder((Log.LogCategory)null);
							}
							if ((decimal)time > horzMax) {
								horzMax = (decimal)time;
							}
						}
						if (point.Volume > maxVolume) {
							maxVolume = point.Volume;
						}
						// The first point seeds the vertical range, so it spans the lowest Low and
						// highest High of all candles.
						if (!vertRangeSet) {
							vertMin = point.Low;
							vertMax = point.High;
							vertRangeSet = true;
						}
						{
							if (point.Low < vertMin) {
								vertMin = point.Low;
							}
							if (point.High > vertMax) {
								vertMax = point.High;
							}
						}
						if (pointNum > 0) {
							StyledPoint previous = sequence.Points[pointNum - 1];
							decimal gap = (decimal)(time - TimeConvert.ToSeconds(previous.Time));
							// Zero or negative gaps, from duplicate or unordered times, do not
							// affect step.
							if (gap > 0) {
								if (step != 0 && gap != step) {
									unevenSteps = true;
								}
								if (step == 0 || gap < step) {
									step = gap;
								}
							}
						}
					}
				}
			} else if (series.HasPoints) {
				// Sorting by horizontal value makes every gap non-negative; Layout's call with
				// keepMarks keeps the stored order.
				if (!keepMarks) {
					// Ascending order of value
					series.Points.Sort((left, right) => left.Value.CompareTo(right.Value));
				}
				bool vertRangeSet = false;
				for (int pointNum = 0; pointNum < series.Points.Count; ++pointNum) {
					DataPoint point = series.Points[pointNum];
					if (pointNum == 0) {
						horzMin = point.Value;
						horzMax = point.Value;
					} else {
						if (point.Value < horzMin) {
							horzMin = point.Value;
							Log.OutOfOrder((Log.LogCategory)null);
						}
						if (point.Value > horzMax) {
							horzMax = point.Value;
						}
					}
					{
						if (!vertRangeSet) {
							vertMin = point.Position;
							vertMax = point.Position;
							vertRangeSet = true;
						}
						{
							if (point.Position < vertMin) {
								vertMin = point.Position;
							}
							if (point.Position > vertMax) {
								vertMax = point.Position;
							}
						}
					}
					if (pointNum > 0) {
						DataPoint previous = series.Points[pointNum - 1];
						decimal gap = point.Value - previous.Value;
						if (gap > 0) {
							if (step != 0 && gap != step) {
								unevenSteps = true;
							}
							if (step == 0 || gap < step) {
								step = gap;
							}
						}
					}
				}
			}
			// Horizontal numeric labels get no decimals. Vertical labels get as many as the
			// vertical range needs.
			horzDecimals = default;
			vertDecimals = GetDecimalPlaces(vertMax, vertMin);
			// SetMarkRange resets vertStart to vertMin; the rounded value computed by Layout is
			// restored at the end.
			savedVertStart = vertStart;
			// With even steps each point gets its own mark. Four points at 0, 10, 20 and 30 give
			// horzMarkCount 4, and CalculateHorzMarks then labels the marks 0, 10, 20 and 30.
			// SetMarkRange rejects counts below the style's minimum, leaving the marks as they
			// were.
			if (!unevenSteps) {
				int pointCount = 0;
				if (UsesDates()) {
					if (series.DataSet != null) {
						pointCount = series.DataSet.Points.Count;
					}
				} else {
					pointCount = series.Points.Count;
				}
				if (0 < pointCount) {
					if (UsesDates() || series.HasPoints) {
						if (!keepMarks) {
							series.Values.Clear();
							for (int valueNum = 0; valueNum < pointCount; ++valueNum) {
								series.Values.Add(new SeriesValue());
							}
							SetMarkRange(horzMin, horzMax, pointCount, vertMin, vertMax, !keepMarks);
						} else {
							foreach (SeriesValue value in series.Values) {
								value.Value = null;
								value.Point = null;
							}
							SetMarkRange(horzMin, horzMax, pointCount, vertMin, vertMax, !keepMarks);
						}
					}
				}
				if (UsesDates()) {
					if (series.DataSet != null) {
						// Marks are filled with update false and the segments are rebuilt right
						// after, so each segment is built once.
						BeginSettingHorzMarks();
						for (int pointNum = 0; pointNum < series.DataSet.Points.Count; ++pointNum) {
							SetHorzMarkValue(lineNum, pointNum, null, series.DataSet.Points[pointNum]);
						}
						EndSettingHorzMarks(false);
						for (int pointNum = 0; pointNum < series.DataSet.Points.Count; ++pointNum) {
							UpdateSegment(pointNum, GetSegmentCount());
						}
					}
				} else {
					if (series.HasPoints) {
						BeginSettingHorzMarks();
						for (int pointNum = 0; pointNum < series.Points.Count; ++pointNum) {
							SetHorzMarkValue(lineNum, pointNum, series.Points[pointNum].Position, null);
						}
						EndSettingHorzMarks(false);
					}
					// This runs even without real points, so placeholder series also get their
					// segments rebuilt.
					for (int pointNum = 0; pointNum < series.Points.Count; ++pointNum) {
						UpdateSegment(pointNum, GetSegmentCount());
					}
				}
			} else {
				// The step divides the span, so a non-positive step is replaced by 1.
				if (step <= 0) {
					step = 1;
				}
				// One mark per smallest step across the span, truncated: 0 to 300 with step 60
				// gives 5 marks.
				int markTotal = (int)((horzMax - horzMin) / step);
				if (!keepMarks) {
					series.Values.Clear();
					for (int valueNum = 0; valueNum < markTotal; ++valueNum) {
						series.Values.Add(new SeriesValue());
					}
					SetMarkRange(horzMin, horzMax, markTotal, vertMin, vertMax, !keepMarks);
				} else {
					foreach (SeriesValue value in series.Values) {
						value.Value = null;
						value.Point = null;
					}
				}
				if (UsesDates()) {
					if (series.DataSet != null) {
						// Each point is stored on the mark whose current Value is closest to its
						// time; when two points share a mark, the later one wins.
						for (int pointNum = 0; pointNum < series.DataSet.Points.Count; ++pointNum) {
							StyledPoint point = series.DataSet.Points[pointNum];
							int nearest = -1;
							decimal nearestGap = default;
							for (int markNum = 0; markNum < markTotal; ++markNum) {
								decimal gap = global::System.Math.Abs(
									horzMarks[markNum].Value - (decimal)TimeConvert.ToSeconds(point.Time)
								);
								if (nearest == -1 || gap < nearestGap) {
									nearestGap = gap;
									nearest = markNum;
								}
							}
							if (nearest >= 0) {
								SetHorzMarkValue(lineNum, nearest, null, point);
							} else {
								Log.Warn("Could not get horzMarkNum for point at " +
									TimeConvert.ToSeconds(point.Time).ToString() + "."
								);
							}						
						}
					}
				} else {
					for (int pointNum = 0; pointNum < series.Points.Count; ++pointNum) {
						DataPoint point = series.Points[pointNum];
						int nearest = -1;
						decimal nearestGap = default;
						for (int markNum = 0; markNum < markTotal; ++markNum) {
							decimal gap = global::System.Math.Abs(horzMarks[markNum].Value - point.Value);
							if (nearest == -1 || gap < nearestGap) {
								nearestGap = gap;
								nearest = markNum;
							}
						}
						if (nearest >= 0) {
							SetHorzMarkValue(lineNum, nearest, point.Position, null);
						} else {
							Log.Warn("Could not get horzMarkNum for point at " +
								point.Value.ToString() + "."
							);
						}
					}
				}
			}
			// CalculateHorzMarks sets the mark values and labels for the final count before the
			// guard is released.
			vertStart = savedVertStart;
			CalculateHorzMarks();
			recalculating = false;
		}

		
		private int GetDecimalPlaces(decimal max, decimal min) {
			// The span of the two values, made positive; a zero span uses max itself, so a single
			// value still yields a precision. A range of 0.3 gives power -1 and so 1 decimal,
			// while 75 gives power 1 and so 0 decimals.
			decimal range = max - min;
			if (range < 0) {
				range = -range;
			} else if (range == 0) {
				range = max;
			}
			int power = SplitPowerOfTen(range, out decimal scale);
			if (0 <= power) {
				return 0;
			}
			return -power;
		}


		/// <returns>TRUE if horz axis uses date</returns>
		private bool UsesDates() {
			// Only the Candle style puts dates on the horizontal axis.
			if (options.Style == ChartStyle.Candle) {
				return true;
			}
			return false;
		}


		private bool UsesColumns() {
			// Area and Candle draw one column per mark rather than a segment between two marks.
			if (options.Style == ChartStyle.Area) {
				return true;
			}
			if (options.Style == ChartStyle.Candle) {
				return true;
			}
			return false;
		}
	
	
		///\ Sets up the min and max values which will appear on the
		///\ horizontal and vertical axes, then the values and marks will
		///\ be set up later.
		public void SetMarkRange(
			decimal minValAtHorzLeft,
			decimal maxValAtHorzRight,
			int numberHorzDivisions,
			decimal minValAtVertBottom,
			decimal maxValAtVertTop,
			bool layout = true
		) {
			// Columns need at least 1 division and segments 2. Invalid arguments are logged and
			// leave every field unchanged. Otherwise numberHorzDivisions + 1 fresh marks are
			// allocated with zero values; 10 divisions give 11 entries and a horzMarkCount of 10.
			// The mark values are filled later by CalculateHorzMarks.
			int minDivisions;
			if (UsesColumns()) {
				minDivisions = 1;
			} else {
				minDivisions = 2;
			}
			if (numberHorzDivisions < minDivisions || minValAtHorzLeft > maxValAtHorzRight
				|| minValAtVertBottom > maxValAtVertTop
			) {
				Log.Warn("Invalid Parameters");
				return;
			}
			horzMarks = new HorzMark[numberHorzDivisions + 1];
			for (int markNum = 0; markNum < numberHorzDivisions + 1; ++markNum) {
				horzMarks[markNum] = new HorzMark();
			}
			horzMin = minValAtHorzLeft;
			horzMax = maxValAtHorzRight;
			horzMarkCount = numberHorzDivisions;
			vertStart = minValAtVertBottom;
			vertMin = minValAtVertBottom;
			vertMax = maxValAtVertTop;
			// Every series gets placeholder points matching the new mark count.
			for (int lineNum = 0; lineNum < SeriesList.Count; ++lineNum) {
				SyncSeriesPoints(lineNum);
			}
			if (!layout) {
				return;
			}
			// Layout runs again after CalculateHorzMarks so positions, label widths and segments
			// match the new mark values.
			Layout();
			CalculateHorzMarks();
			Layout();
		}


		/// <summary>
		/// A second begin is logged but still proceeds.
		/// </summary>
		public void BeginSettingHorzMarks() {
			if (settingHorzMarks) {
				Log.Reentry((Log.LogCategory)null);
			}
			settingHorzMarks = true;
		}


		/// <summary>
		/// vertNum is the index of a horizontal mark, which must be below horzMarkCount. The series
		/// must hold exactly horzMarkCount value slots. For styles other than Candle, a value
		/// outside vertMin..vertMax is clamped after a warning: with a range of 0..100, 120 is
		/// stored as 100. The point is stored unchanged.
		/// </summary>
		public void SetHorzMarkValue(int lineNum, int vertNum, decimal? value, StyledPoint point = null) {
			if (!settingHorzMarks) {
				Log.Warn("BeginSettingHorizontalMarkValues() not called.");
				return;
			}
			if (horzMarks == null) {
				Log.Warn("Marks not setup");
				return;
			}
			if (0 > vertNum || vertNum >= horzMarkCount) {
				Log.Warn("Invalid horz mark num: " + vertNum.ToString());
				return;
			}
			if (0 > lineNum || lineNum >= SeriesList.Count) {
				Log.Warn("Invalid line num: " + lineNum.ToString());
				return;
			}
			var series = SeriesList[lineNum];
			if (horzMarkCount != series.Values.Count) {
				Log.Warn("Line not ok (" + series.Values.Count.ToString() + "!=" + 
					horzMarkCount.ToString() + ")."
				);
				return;
			}
			if (options.Style != ChartStyle.Candle) {
				if (value != null && ((decimal)value < vertMin || (decimal)value > vertMax)) {
					Log.Warn("Warning - Invalid vert val: " + ((float)value.Value).ToString() + " (" +
						vertMin.ToString() + ", " + vertMax.ToString() + ") - cropping"
					);
					if (value < vertMin) {
						value = vertMin;
					} else if (value > vertMax) {
						value = vertMax;
					}
				}
			}
			series.Values[vertNum].Value = value;
			series.Values[vertNum].Point = point;
		}


		/// <summary>
		/// With update true every segment is rebuilt; the flag is cleared either way, so values
		/// written afterwards are refused.
		/// </summary>
		public void EndSettingHorzMarks(bool update = true) {
			if (update) {
				int num = GetSegmentCount();
				for (int pointNum = 0; pointNum < num; ++pointNum) {
					UpdateSegment(pointNum, num);
				}
			}
			settingHorzMarks = false;
		}
	
	
		public int GetHorzMarkCount() {
			return horzMarkCount;
		}


		/// <summary>
		/// Calculate the horzMarks values
		/// </summary>
		private void CalculateHorzMarks() {
			// Spreads horzMarkCount values evenly from horzMin to horzMax. With horzMin 0, horzMax
			// 30 and 4 marks the step is 30 / 3 and the marks are 0, 10, 20 and 30.
			if (horzMarks == null) {
				return;
			}
			decimal range = horzMax - horzMin;
			int minMarks;
			if (UsesColumns()) {
				minMarks = 1;
			} else {
				minMarks = 2;
			}
			// A count at or below the style's minimum, or a reversed range, falls back to the
			// minimum count with just horzMin and horzMax.
			if (range >= 0 && horzMarkCount > minMarks) {
				horzMarks[0].Value = horzMin;
				horzMarks[horzMarkCount - 1].Value = horzMax;
				if (UsesColumns()) {
					for (int markNum = 1; markNum < horzMarkCount; ++markNum) {
						horzMarks[markNum].Value = horzMin + markNum * range / (horzMarkCount - 1);
					}
				} else {
					for (int markNum = 1; markNum < horzMarkCount; ++markNum) {
						horzMarks[markNum].Value = horzMin + markNum * range / (horzMarkCount - 1);
					}
				}
			} else {
				horzMarkCount = minMarks;
				horzMarks[0].Value = horzMin;
				horzMarks[1].Value = horzMax;
			}
			UpdateHorzMarkLabels();
		}


		/// <summary>
		/// Date marks treat the value as seconds and get two lines, a "MMM d" date and a "HH:mm"
		/// time. Numeric marks get one "N" formatted text with horzDecimals digits. Each label is
		/// measured as it is made.
		/// </summary>
		private void UpdateHorzMarkLabels() {
			for (int markNum = 0; markNum < horzMarkCount; ++markNum) {
				if (UsesDates()) {
					global::System.DateTime date = DateConvert.FromSeconds((long)horzMarks[markNum].Value);
					horzMarks[markNum].DateText = new LocalizedText(date.ToString("MMM d"));
					horzMarks[markNum].TimeText = new LocalizedText(date.ToString("HH:mm"));
					horzMarks[markNum].Text = null;
				} else {
					horzMarks[markNum].Text = new LocalizedText(horzMarks[markNum].Value.ToString("N" + horzDecimals.ToString()));
					horzMarks[markNum].DateText = null;
					horzMarks[markNum].TimeText = null;
				}
				UpdateMarkLabelWidth(markNum);
			}
		}


		/// <summary>
		/// Update the label width of the horz mark at the point
		/// 
		/// Also updates maxHorzLabelWidth
		/// </summary>
		private void UpdateMarkLabelWidth(int pt) {
			// Without a font, widths stay as they were. For a date mark, the width is the wider of
			// the date and time lines. maxHorzLabelWidth is then recomputed over the whole array,
			// entries past horzMarkCount included.
			FontFace font = Screen.Fonts.Get(ImageIndex);
			if (font == null) {
				return;
			}
			float width = 0;
			if (horzMarks[pt].DateText == null) {
				if (horzMarks[pt].Text != null) {
					float? measured = horzMarks[pt].Text.Measure(font);
					if (measured != null) {
						width = (float)measured;
					}
				}
			} else {
				float? measured = horzMarks[pt].DateText.Measure(font);
				if (measured != null) {
					width = (float)measured;
				}
				if (horzMarks[pt].TimeText != null) {
					measured = horzMarks[pt].TimeText.Measure(font);
					if (measured != null && measured > width) {
						width = (float)measured;
					}
				}
			}
			horzMarks[pt].LabelWidth = width;
			maxHorzLabelWidth = horzMarks.Max((mark) => mark.LabelWidth);
		}
	

		internal override void Layout() {
			// The constructor creates the buffers before calling Layout, so this only skips calls
			// made while they are missing.
			if (gridLines == null) {
				return;
			}

			///\ @block Get setup values
			GetLineCounts(out int numLines, out int minLines);

			int seriesNum;

			///\ @block for each line to be shown:
			for (seriesNum = 0; seriesNum < SeriesList.Count; ++seriesNum) {
				Series series = SeriesList[seriesNum];
				///\ @block See if the vertical data lines need updating because
				///\		the number of data lines in the Styled point sequence
				///\		has changed.
				if (numLines >= minLines) {
					int triangleCount;
					if (options.Style == ChartStyle.Candle) {
						triangleCount = numLines * 4;
					} else {
						triangleCount = numLines * 2;
					}
					// Buffers are reallocated only when their count changes, followed by
					// ApplyColours so the new triangles get the series colours.
					if (series.LineGeometry.GetTriangleCount() != triangleCount) {
						series.LineGeometry.Clear();
						// Allocate takes a short, so counts of 32767 and above are refused with a
						// warning.
						if (triangleCount < 32767) {
							series.LineGeometry.Allocate((short)triangleCount);
							ApplyColours();
						} else {
							Log.Warn("Too many horz values.");
						}
					}
					if (options.Style == ChartStyle.Bar) {
						if (series.LineDetailGeometry.GetTriangleCount() != triangleCount) {
							series.LineDetailGeometry.Clear();
							if (triangleCount < 32767) {
								series.LineDetailGeometry.Allocate((short)triangleCount);
								ApplyColours();
							} else {
								Log.Warn("Too many horz values.");
							}
						}
					} else if (series.LineDetailGeometry.GetTriangleCount() != 0) {
						series.LineDetailGeometry.Allocate(0);
					}
					if (options.Style == ChartStyle.Candle) {
						triangleCount = numLines * 2;
						if (series.FillGeometry.GetTriangleCount() != triangleCount) {
							series.FillGeometry.Clear();
							if (triangleCount < 32767) {
								series.FillGeometry.Allocate((short)triangleCount);
								ApplyColours();
							}
						}
						triangleCount = numLines * 12;
						if (series.DetailGeometry.GetTriangleCount() != triangleCount) {
							series.DetailGeometry.Clear();
							if (triangleCount < 32767) {
								series.DetailGeometry.Allocate((short)triangleCount);
								ApplyColours();
							}
						}
					}
				} else {
					series.LineGeometry.Clear();
					series.LineDetailGeometry.Clear();
					series.FillGeometry.Clear();
					series.DetailGeometry.Clear();
				}
			}
			///\ @block Setup the vertical data lines
			int lineNum;
			// Re-places each series' values on the marks without re-sorting; recalculating keeps
			// these calls from recursing into Layout.
			for (lineNum = 0; lineNum < SeriesList.Count; ++lineNum) {
				RecalculateSeries(lineNum, true);
			}

			///\ @block Setup the values in the axis lines
			if (UsesDates()) {
				vertAxisOnLeft = false;
			} else {
				vertAxisOnLeft = true;
			}
			// subPanelHidden is set just before the test, so subPanelHeight is 0 and plotBottom
			// equals axisBottom.
			subPanelHidden = true;
			if (UsesDates() && !subPanelHidden) {
				subPanelHeight = 40;
			} else {
				subPanelHeight = 0;
			}
			float labelWidth = ScaleWidth(options.LabelFontSize);
			float labelHeight = ScaleHeight(options.LabelFontSize);
			float tickWidth = ScaleWidth(options.TickSize);
			float tickHeight = ScaleHeight(options.TickSize);
			float paddingX = ScaleWidth(options.LabelPadding);
			float paddingY = ScaleHeight(options.LabelPadding);
			float titleWidth = ScaleWidth(options.TitleSize);
			float titleHeight = ScaleHeight(options.TitleSize);
			float halfTitleWidth = titleWidth / 2;
			float halfTickWidth = tickWidth / 2;
			float halfTickHeight = tickHeight / 2;
			
			///\ @block Constraining dims:
			if (vertAxisOnLeft) {
				plotLeft = Bounds.X + paddingX + vertLabelWidth * vertAxis.LabelOffset.X + titleWidth + 3 + paddingX;
				plotRight = Bounds.X + Bounds.W - paddingX - paddingX;
				gridRight = plotRight;
			} else {
				plotLeft = Bounds.X + paddingX;
				plotRight = Bounds.X + Bounds.W - paddingX - paddingX - vertLabelWidth * vertAxis.LabelOffset.X - titleWidth - 3;
				gridRight = Bounds.X + Bounds.W - paddingX - paddingX;
			}
			// A title pushes the plot down by one scaled font line plus padding, or by 10 px when
			// no font is found.
			plotTop = Bounds.Y + paddingY;
			if (HasTitle()) {
				FontFace font = Screen.Fonts.Get(ImageIndex);
				if (font != null) {
					plotTop += font.GetLineHeight() * ScaleX + paddingY;
				} else {
					plotTop += 10 + paddingY;
				}
			}
			// 16 px below the axis are kept for the horizontal mark labels.
			axisBottom = Bounds.Y + Bounds.H - paddingY - 16;
			plotBottom = axisBottom - subPanelHeight;

			///\ @block Positioning of labels
			if (vertAxisOnLeft) {
				vertLabelX = plotLeft - titleWidth - 3;
			} else {
				vertLabelX = plotRight + titleWidth + 3;
			}
			topLabelY = plotTop;
			vertBottomLabelX = vertLabelX;
			vertBottomLabelY = plotBottom - labelHeight;
			horzLeftLabelX = plotLeft + labelWidth;
			horzLabelY = axisBottom + titleHeight + 3;
			horzRightLabelX = plotRight;
			horzRightLabelY = horzLabelY;

			///\ @block Black lines:

			float halfMarkWidth = ScaleWidth(options.MarkSize) / 2;
			float halfMarkHeight = ScaleHeight(options.MarkSize) / 2;

			float vertAxisX = Bounds.X + paddingX; // x-pos of vert axis
			float horzAxisEnd = plotRight;
			float lineY = plotTop - halfMarkHeight; // y-pos of lines
			float lineBottom = axisBottom;
			axisLines.SetTriangleFromCoords(0, vertAxisX - halfMarkWidth, lineY - halfMarkHeight, 0, horzAxisEnd, lineY + halfMarkHeight, 0, vertAxisX - halfMarkWidth, lineY + halfMarkHeight, 0);
			axisLines.SetTriangleFromCoords(1, vertAxisX - halfMarkWidth, lineY - halfMarkHeight, 0, horzAxisEnd, lineY - halfMarkHeight, 0, horzAxisEnd, lineY + halfMarkHeight, 0);
			if (vertAxisOnLeft) {
				axisLines.SetTriangleFromCoords(2, horzAxisEnd - halfMarkWidth, lineY, 0, horzAxisEnd + halfMarkWidth, lineBottom, 0, horzAxisEnd - halfMarkWidth, lineBottom, 0);
				axisLines.SetTriangleFromCoords(3, horzAxisEnd - halfMarkWidth, lineY, 0, horzAxisEnd + halfMarkWidth, lineY, 0, horzAxisEnd + halfMarkWidth, lineBottom, 0);
			} else {
				axisLines.SetTriangleFromCoords(2, vertAxisX - halfMarkWidth, lineY, 0, vertAxisX + halfMarkWidth, lineBottom, 0, vertAxisX - halfMarkWidth, lineBottom, 0);
				axisLines.SetTriangleFromCoords(3, vertAxisX - halfMarkWidth, lineY, 0, vertAxisX + halfMarkWidth, lineY, 0, vertAxisX + halfMarkWidth, lineBottom, 0);
			}

			///\ @block Grey lines

			if (vertAxisOnLeft) {
				gridLines.SetTriangleFromCoords(0, plotLeft, plotTop, 0, plotLeft + labelWidth, axisBottom, 0, plotLeft, axisBottom, 0);
				gridLines.SetTriangleFromCoords(1, plotLeft, plotTop, 0, plotLeft + labelWidth, plotTop, 0, plotLeft + labelWidth, axisBottom, 0);
				gridLines.SetTriangleFromCoords(2, plotLeft, axisBottom - labelHeight, 0, gridRight, axisBottom - labelHeight, 0, gridRight, axisBottom, 0);
				gridLines.SetTriangleFromCoords(3, plotLeft, axisBottom - labelHeight, 0, gridRight, axisBottom, 0, plotLeft, axisBottom, 0);
				if (0 < subPanelHeight) {
					subPanelLine.SetTriangleFromCoords(0, plotLeft, plotBottom - labelHeight, 0, gridRight, plotBottom - labelHeight, 0, gridRight, plotBottom, 0);
					subPanelLine.SetTriangleFromCoords(1, plotLeft, plotBottom - labelHeight, 0, gridRight, plotBottom, 0, plotLeft, plotBottom, 0);
				}
			} else {
				gridLines.SetTriangleFromCoords(0, plotRight - labelWidth, plotTop, 0, plotRight, axisBottom, 0, plotRight - labelWidth, axisBottom, 0);
				gridLines.SetTriangleFromCoords(1, plotRight - labelWidth, plotTop, 0, plotRight, plotTop, 0, plotRight, axisBottom, 0);
				gridLines.SetTriangleFromCoords(2, plotLeft, axisBottom - labelHeight, 0, gridRight, axisBottom - labelHeight, 0, gridRight, axisBottom, 0);
				gridLines.SetTriangleFromCoords(3, plotLeft, axisBottom - labelHeight, 0, gridRight, axisBottom, 0, plotLeft, axisBottom, 0);
				if (0 < subPanelHeight) {
					subPanelLine.SetTriangleFromCoords(0, plotLeft, plotBottom - labelHeight, 0, gridRight, plotBottom - labelHeight, 0, gridRight, plotBottom, 0);
					subPanelLine.SetTriangleFromCoords(1, plotLeft, plotBottom - labelHeight, 0, gridRight, plotBottom, 0, plotLeft, plotBottom, 0);
				}
			}

			///\ @block grey arrows:

			if (vertAxisOnLeft) {
				minorTicks.SetTriangleFromCoords(0, plotLeft - halfTitleWidth, -halfTickHeight, 0, plotLeft, -halfTickHeight, 0, plotLeft, halfTickHeight, 0);
				minorTicks.SetTriangleFromCoords(1, plotLeft - halfTitleWidth, -halfTickHeight, 0, plotLeft, halfTickHeight, 0, plotLeft - halfTitleWidth, halfTickHeight, 0);
				majorTicks.SetTriangleFromCoords(0, plotLeft - titleWidth, -halfTickHeight, 0, plotLeft, -halfTickHeight, 0, plotLeft, halfTickHeight, 0);
				majorTicks.SetTriangleFromCoords(1, plotLeft - titleWidth, -halfTickHeight, 0, plotLeft, halfTickHeight, 0, plotLeft - titleWidth, halfTickHeight, 0);
			} else {
				minorTicks.SetTriangleFromCoords(0, plotRight, -halfTickHeight, 0, plotRight + halfTitleWidth, -halfTickHeight, 0, plotRight + halfTitleWidth, halfTickHeight, 0);
				minorTicks.SetTriangleFromCoords(1, plotRight, -halfTickHeight, 0, plotRight + halfTitleWidth, halfTickHeight, 0, plotRight, halfTickHeight, 0);
				majorTicks.SetTriangleFromCoords(0, plotRight, -halfTickHeight, 0, plotRight + titleWidth, -halfTickHeight, 0, plotRight + titleWidth, halfTickHeight, 0);
				majorTicks.SetTriangleFromCoords(1, plotRight, -halfTickHeight, 0, plotRight + titleWidth, halfTickHeight, 0, plotRight, halfTickHeight, 0);
			}
			// The horizontal tick is centred on x = 0 and hangs titleHeight below the axis.
			horzTicks.SetTriangleFromCoords(0, -halfTickWidth, axisBottom, 0, halfTickWidth, axisBottom + titleHeight, 0, -halfTickWidth, axisBottom + titleHeight, 0);
			horzTicks.SetTriangleFromCoords(1, -halfTickWidth, axisBottom, 0, halfTickWidth, axisBottom, 0, halfTickWidth, axisBottom + titleHeight, 0);


			///\ @block Values of the points along the horizontal axis.
			if (horzMarks != null && numLines >= minLines) {
				float plotWidth = plotRight - plotLeft - tickWidth;
				float offset;
				if (vertAxisOnLeft) {
					offset = labelWidth;
				} else {
					offset = 0;
				}
				for (int markNum = 0; markNum < numLines + 1; ++markNum) {
					float markPos = markNum;
					if (UsesDates()) {
						markPos += 0.5f;
					}
					horzMarks[markNum].Position = (decimal)(
						markPos * (plotWidth - labelWidth) / numLines + plotLeft + halfTickWidth + offset
					) / ((decimal)Screen.Window.GetSize().W / 2.0m);
				}
				horzMarkSpacing = 0;
				if (0 < numLines) {
					// Converted back to pixels from the stored half-width units.
					horzMarkSpacing = (float)(horzMarks[1].Position - horzMarks[0].Position) * (Screen.Window.GetSize().W / 2f);
				}
			}


			///\ @block Values along the vertical axis.
			foreach (Series series in SeriesList) {
				if (series.LineGeometry.HasTriangles()) {
					for (int pointNum = 0; pointNum < numLines; ++pointNum) {
						UpdateSegment(pointNum, numLines);
					}
				}
			}

			///\ @block Trail behind lines
			if (horzAxis.ShowLine || horzAxis.ShowLabels) {
				float halfLineWidth = horzAxis.LineWidth / 2;
				horzAxisLine.SetTriangleFromCoords(0, -halfLineWidth, plotTop, 0, halfLineWidth, plotTop, 0, halfLineWidth, axisBottom, 0);
				horzAxisLine.SetTriangleFromCoords(1, -halfLineWidth, plotTop, 0, halfLineWidth, axisBottom, 0, -halfLineWidth, axisBottom, 0);
			}

			///\ @block Marks along the vertical axis:
			if (vertAxis.ShowLine || vertAxis.ShowLabels) {
				float halfVertLineWidth = vertAxis.LineWidth / 2;
				vertAxisLine.SetTriangleFromCoords(0, plotLeft, -halfVertLineWidth, 0, gridRight, -halfVertLineWidth, 0, gridRight, halfVertLineWidth, 0);
				vertAxisLine.SetTriangleFromCoords(1, plotLeft, -halfVertLineWidth, 0, gridRight, halfVertLineWidth, 0, plotLeft, halfVertLineWidth, 0);
				vertMarks = null;
				// The step is the power of ten suiting the range. Values 12 to 87 give a range of
				// 75 and a step of 10. The top loop leaves 7, so top is 80, and vertStart is 12
				// rounded down to 10. The bottom loop leaves 10, so bottom is 0. That gives (80 -
				// 0) / 10 + 2 = 10 marks labelled 10 to 100.
				if (0 < vertMax - vertMin) {
					SplitPowerOfTen(vertMax - vertMin, out decimal markStep);
					if (markStep > 0) {
						decimal top;
						for (top = vertMax; top > markStep; top -= markStep) { }
						top = vertMax - top;
						vertStart = vertMin - vertMin % markStep;
						decimal bottom;
						for (bottom = vertStart; bottom > markStep; bottom -= markStep) { }
						bottom = vertStart - bottom;
						int markCount = (int)((top - bottom) / markStep) + 2;
						if (0 < markCount) {
							vertMarks = new VertMark[markCount];
							// labelRange is negative because the top label has the smaller y.
							// Multiplying each mark's fraction of vertStart..vertMax by its
							// negation gives pixels upward from the bottom. Marks above vertMax
							// land above plotTop and are skipped when drawn.
							decimal labelRange = (decimal)(topLabelY - vertBottomLabelY);
							FontFace font = Screen.Fonts.Get(ImageIndex);
							float widest = 0;
							for (int markNum = 0; markNum < markCount; ++markNum) {
								vertMarks[markNum] = new VertMark();
								decimal markValue = markNum * markStep + vertStart;
								vertMarks[markNum].Label = new LocalizedText(markValue.ToString(
									"N" + vertDecimals.ToString()
								));
								if (font != null) {
									vertMarks[markNum].Label.Measure(font);
								}
								if (vertMarks[markNum].Label.cachedWidth != null && vertMarks[markNum].Label.cachedWidth > widest) {
									widest = (float)vertMarks[markNum].Label.cachedWidth;
								}
								decimal fraction = (markValue - vertStart) / (vertMax - vertStart);
								fraction *= -labelRange;
								// ScreenX holds the same height divided by minus half the window
								// height, the value DrawGeometry translates ticks by.
								vertMarks[markNum].ScreenX = (plotBottom - halfTickHeight - (float)fraction - labelHeight) / -(Screen.Window.GetSize().H / 2f);
								vertMarks[markNum].ScreenY = plotBottom - halfTickHeight - (float)fraction - labelHeight;
							}
							// Minor steps are the finest split that keeps each step over 5 px. A
							// 30 px gap between marks gives 3 px for 10 steps, too small, and 7.5
							// px for 4 steps, so 4 is chosen.
							minorTickCount = 0;
							if (1 < markCount) {
								float gap = vertMarks[0].ScreenY - vertMarks[1].ScreenY;
								if (gap > 0) {
									float minGap = 5;
									if (gap / 10 > minGap) {
										minorTickCount = 10;
									} else if (gap / 4 > minGap) {
										minorTickCount = 4;
									} else if (gap / 2 > minGap) {
										minorTickCount = 2;
									}
									if (minorTickCount > 0) {
										minorTickStepX = (vertMarks[1].ScreenX - vertMarks[0].ScreenX) / minorTickCount;
										minorTickStepY = -gap / minorTickCount;
									}
								}
							}
							// plotLeft or plotRight depend on vertLabelWidth, so a new widest
							// label triggers a full relayout. The repetition ends once the
							// measured width stops changing.
							if (0 < widest && widest != vertLabelWidth) {
								vertLabelWidth = widest;
								Layout();
								return;
							}
						}
					}
				}
			}
		}
	
	
		/// <summary>
		/// Get the power of ten that suits the marks over a range of size "value".
		/// </summary>
		/// <param name="value">The size of the range</param>
		/// <param name="scale">Ten raised to the returned power</param>
		/// <returns>The power of ten</returns>
		private static int SplitPowerOfTen(decimal value, out decimal scale) {
			// Picks power p where value exceeds 2·10^p and returns scale 10^p: 75 gives 1 and 10,
			// and 0.3 gives -1 and 0.1. Zero gives power 0 with scale 0. Values at or below the
			// smallest threshold, negatives included, give -15.
			if (value == 0) {
				scale = default;
				return 0;
			}
			int power;
			if (value > (decimal)2000000000000000L) {
				power = 15;
			} else if (value > (decimal)200000000000000L) {
				power = 14;
			} else if (value > (decimal)20000000000000L) { 
				power = 13;
			} else if (value > (decimal)2000000000000L) {
				power = 12;
			} else if (value > (decimal)200000000000L) {
				power = 11;
			} else if (value > (decimal)20000000000L) {
				power = 10;
			} else if (value > (decimal)2000000000L) {
				power = 9;
			} else if (value > (decimal)200000000L) {
				power = 8;
			} else if (value > (decimal)20000000L) {
				power = 7;
			} else if (value > (decimal)2000000L) {
				power = 6;
			} else if (value > (decimal)200000L) {
				power = 5;
			} else if (value > (decimal)20000L) {
				power = 4;
			} else if (value > (decimal)2000L) {
				power = 3;
			} else if (value > (decimal)200L) {
				power = 2;
			} else if (value > (decimal)20L) {
				power = 1;
			} else if (value > (decimal)2L) {
				power = 0;
			} else if (value > (decimal)0.2) {
				power = -1;
			} else if (value > (decimal)0.02) {
				power = -2;
			} else if (value > (decimal)0.002) {
				power = -3;
			} else if (value > (decimal)0.0002) {
				power = -4;
			} else if (value > (decimal)0.00002) {
				power = -5;
			} else if (value > (decimal)0.000002) {
				power = -6;
			} else if (value > (decimal)0.0000002) {
				power = -7;
			} else if (value > (decimal)0.00000002) {
				power = -8;
			} else if (value > (decimal)0.000000002) {
				power = -9;
			} else if (value > (decimal)0.0000000002) {
				power = -10;
			} else if (value > (decimal)0.00000000002) {
				power = -11;
			} else if (value > (decimal)0.000000000002) {
				power = -12;
			} else if (value > (decimal)0.0000000000002) {
				power = -13;
			} else if (value > (decimal)0.00000000000002) {
				power = -14;
			} else {
				power = -15;
			}
			// Repeated multiplication or division by ten keeps the scale exact in decimal.
			scale = 1;
			if (0 < power) {
				for (int count = 0; count < power; ++count) {
					scale *= (decimal)10;
				}
			}
			if (power < 0) {
				for (int count = 0; count < -power; ++count) {
					scale /= (decimal)10;
				}
			}
			return power;
		}
	

		private void GetLineCounts(out int numLines, out int minLines) {
			// Columns need at least one segment to draw and lines need two.
			numLines = GetSegmentCount();
			if (UsesColumns()) {
				minLines = 1;
				return;
			}
			minLines = 2;
		}
	

		/// <returns>The number of lines to use with horzMarks</returns>
		private int GetSegmentCount() {
			// Columns use one slot per mark; lines join neighbouring marks, so 5 marks make 4
			// segments.
			if (UsesColumns()) {
				return horzMarkCount;
			}
			return horzMarkCount - 1;
		}
	

		/// <summary>
		/// Builds segment pt of pointsInSeries for every series. The plot width less tick and label
		/// sizes is cut into equal slices: with 600 px and 6 segments, segment 2 spans 200 to 300
		/// px past the start. Values map linearly from vertStart..vertMax onto baseY..plotTop: with
		/// baseY 400, plotTop 100 and a range of 10 to 100, the value 55 lands at 250. A
		/// non-positive range puts everything on baseY.
		/// </summary>
		private void UpdateSegment(int pt, int pointsInSeries) {
			if (pt >= pointsInSeries) {
				return;
			}
			// Refreshes the mark's label width before any geometry is rebuilt.
			UpdateMarkLabelWidth(pt);
			foreach (Series series in SeriesList) {
				// Series without allocated geometry or without a value slot at pt are skipped.
				if (series.LineGeometry.HasTriangles() && pt < series.Values.Count) {
					float plotWidth = plotRight - plotLeft - ScaleWidth(options.TickSize) - ScaleWidth(options.LabelFontSize);
					float left, right;
					float offset;
					if (vertAxisOnLeft) {
						offset = ScaleWidth(options.LabelFontSize);
					} else {
						offset = 0;
					}
					float start = plotLeft + offset + ScaleWidth(options.TickSize) / 2;
					left = (pt * plotWidth / pointsInSeries) + start;
					right = ((pt + 1) * plotWidth / pointsInSeries) + start;
					float leftY, rightY;
					float baseY = plotBottom - ScaleHeight(options.LabelFontSize);
					float halfWidth = series.Width / 2;
					decimal range = vertMax - vertStart;
					if (options.Style == ChartStyle.Empty || options.Style == ChartStyle.Bar) {
						// Both ends are needed, so Values[pt + 1] must exist. For line styles the
						// slot count is one more than the segment count.
						if (series.Values[pt].Value != null && series.Values[pt + 1].Value != null) {
							if (range <= 0) {
								leftY = baseY;
							} else {
								leftY = baseY - (float)(((decimal)series.Values[pt].Value - vertStart) / range) * (
									baseY - plotTop
								);
							}
							if (range <= 0) {
								rightY = baseY;
							} else {
								rightY = baseY - (float)(((decimal)series.Values[pt + 1].Value - vertStart) / range) * (
									baseY - plotTop
								);
							}
							// The strip's corners are offset perpendicular to the segment by half
							// the series width, so sloped segments keep their thickness.
							float angle = (float)global::System.Math.Atan2(leftY - rightY, right - left);
							float offsetX = halfWidth * (float)global::System.Math.Sin(angle);
							float offsetY = halfWidth * (float)global::System.Math.Cos(angle);
							if (options.Style == ChartStyle.Empty) { // Colour Lines
								series.LineGeometry.SetTriangleFromCoords(pt * 2, left + offsetX, leftY + offsetY, 0, left - offsetX, leftY - offsetY, 0, right - offsetX, rightY - offsetY, 0);
								series.LineGeometry.SetTriangleFromCoords(pt * 2 + 1, left + offsetX, leftY + offsetY, 0, right - offsetX, rightY - offsetY, 0, right + offsetX, rightY + offsetY, 0);
							} else { // Line
								series.LineDetailGeometry.SetTriangleFromCoords(pt * 2, left + offsetX, leftY + offsetY, 0, left - offsetX, leftY - offsetY, 0, right - offsetX, rightY - offsetY, 0);
								series.LineDetailGeometry.SetTriangleFromCoords(pt * 2 + 1, left + offsetX, leftY + offsetY, 0, right - offsetX, rightY - offsetY, 0, right + offsetX, rightY + offsetY, 0);
							}
						}
					}
					// Fills a trapezoid from both ends of the segment down to baseY.
					if (options.Style == ChartStyle.Line || options.Style == ChartStyle.Bar) { // Filled
						if (series.Values[pt].Value != null && series.Values[pt + 1].Value != null) {
							if (range <= 0) {
								leftY = baseY;
							} else {
								leftY = baseY - (float)(((decimal)series.Values[pt].Value - vertStart) / range) * (baseY - plotTop);
							}
							if (range <= 0) {
								rightY = baseY;
							} else {
								rightY = baseY - (float)(((decimal)series.Values[pt + 1].Value - vertStart) / range) * (baseY - plotTop);
							}
							series.LineGeometry.SetTriangleFromCoords(pt * 2, left, leftY, 0, right, baseY, 0, left, baseY, 0);
							series.LineGeometry.SetTriangleFromCoords(pt * 2 + 1, left, leftY, 0, right, rightY, 0, right, baseY, 0);
						}
					}
					// A flat-topped column at the slot's value. Half of BarSpacing is trimmed from
					// each side unless the column is no wider than that amount.
					if (options.Style == ChartStyle.Area && series.Values[pt].Value != null) { //Bar
						if (range <= 0) {
							leftY = baseY;
						} else {
							leftY = baseY - (float)(((decimal)series.Values[pt].Value - vertStart) / range) * (baseY - plotTop);
						}
						rightY = leftY;
						float spacing = options.BarSpacing / 2;
						if (right - left <= spacing) {
							spacing = 0;
						}
						// The column is first narrowed by barOffset and barWidth, then trimmed
						// like the plain case.
						if (hasBarSpacing) {
							float columnWidth = right - left;
							left += columnWidth * barOffset;
							columnWidth *= barWidth;
							right = left + columnWidth;
							series.LineGeometry.SetTriangleFromCoords(pt * 2, left + spacing, leftY, 0, right - spacing, baseY, 0, left + spacing, baseY, 0);
							series.LineGeometry.SetTriangleFromCoords(pt * 2 + 1, left + spacing, leftY, 0, right - spacing, rightY, 0, right - spacing, baseY, 0);
						} else {
							series.LineGeometry.SetTriangleFromCoords(pt * 2, left + spacing, leftY, 0, right - spacing, baseY, 0, left + spacing, baseY, 0);
							series.LineGeometry.SetTriangleFromCoords(pt * 2 + 1, left + spacing, leftY, 0, right - spacing, rightY, 0, right - spacing, baseY, 0);
						}
					}
					// The wick is 2 px wide at the column middle from High to Low, and the body is
					// inset 0.8 px per side between Open and Close. The volume bar is inset 0.1 px
					// and rises to half the plot height at maxVolume: with maxVolume 1000, volume
					// 500 reaches a quarter of the height.
					if (options.Style == ChartStyle.Candle) { // candle stick
						StyledPoint point = series.Values[pt].Point;
						if (point != null) {
							float mid = left + (right - left) / 2;
							float wickLeft = mid - 1;
							float wickRight = mid + 1;
							float bodyLeft = left + 0.8f;
							float bodyRight = right - 0.8f;
							float volumeLeft = left + 0.1f;
							float volumeRight = right - 0.1f;
							bool rising = point.Close >= point.Open;
							float openY;
							if (range <= 0) {
								openY = baseY;
							} else {
								openY = baseY - (float)((point.Open - vertStart) / range) * (baseY - plotTop);
							}
							float highY;
							if (range <= 0) {
								highY = baseY;
							} else {
								highY = baseY - (float)((point.High - vertStart) / range) * (baseY - plotTop);
							}
							float lowY;
							if (range <= 0) {
								lowY = baseY;
							} else {
								lowY = baseY - (float)((point.Low - vertStart) / range) * (baseY - plotTop);
							}
							float closeY;
							if (range <= 0) {
								closeY = baseY;
							} else {
								closeY = baseY - (float)((point.Close - vertStart) / range) * (baseY - plotTop);
							}
							float volumeY;
							if (maxVolume <= 0) {
								volumeY = baseY;
							} else {
								volumeY = baseY - (float)(point.Volume * (decimal)0.5 / maxVolume) * (baseY - plotTop);
							}
							// Equal open and close get a 1 px body so it stays visible.
							if (openY == closeY) {
								openY += 0.5f;
								closeY -= 0.5f;
							}
							float spacing = options.BarSpacing / 2;
							if (right - left <= spacing) {
								spacing = 0;
							}
							series.LineGeometry.SetTriangleFromCoords(pt * 4, wickLeft + spacing, highY, 0, wickRight - spacing, lowY, 0, wickLeft + spacing, lowY, 0);
							series.LineGeometry.SetTriangleFromCoords(pt * 4 + 1, wickLeft + spacing, highY, 0, wickRight - spacing, highY, 0, wickRight - spacing, lowY, 0);
							// Both branches cover the rectangle between openY and closeY; only the
							// vertex order differs.
							if (rising) {
								series.LineGeometry.SetTriangleFromCoords(pt * 4 + 2, bodyLeft + spacing, closeY, 0, bodyRight - spacing, openY, 0, bodyLeft + spacing, openY, 0);
								series.LineGeometry.SetTriangleFromCoords(pt * 4 + 3, bodyLeft + spacing, closeY, 0, bodyRight - spacing, closeY, 0, bodyRight - spacing, openY, 0);
							} else {
								series.LineGeometry.SetTriangleFromCoords(pt * 4 + 2, bodyLeft + spacing, openY, 0, bodyRight - spacing, closeY, 0, bodyLeft + spacing, closeY, 0);
								series.LineGeometry.SetTriangleFromCoords(pt * 4 + 3, bodyLeft + spacing, openY, 0, bodyRight - spacing, openY, 0, bodyRight - spacing, closeY, 0);
							}
							// Candles take fixed colours, overriding the series colours: wick,
							// green for rising and red for falling bodies, grey volume.
							float alpha = 1;
							const float volumeShade = 0.3f;
							Engine.ColourRGB wickShade = Engine.Colour.BlizzardBlue.Darken(0.6f);
							Engine.ColourRGBA wickColour = new Engine.ColourRGBA(ref wickShade, alpha);
							series.LineGeometry.SetTriangleColor(pt * 4, ref wickColour);
							series.LineGeometry.SetTriangleColor(pt * 4 + 1, ref wickColour);
							for (int triangleNum = 2; triangleNum < 4; ++triangleNum) {
								if (rising) {
									Engine.ColourRGB green = Engine.Colour.DarkGreen;
									Engine.ColourRGBA bodyColour = new Engine.ColourRGBA(ref green, alpha);
									series.LineGeometry.SetTriangleColor(pt * 4 + triangleNum, ref bodyColour);
								} else {
									Engine.ColourRGB red = Engine.Colour.DarkRed;
									Engine.ColourRGBA bodyColour = new Engine.ColourRGBA(ref red, alpha);
									series.LineGeometry.SetTriangleColor(pt * 4 + triangleNum, ref bodyColour);
								}
							}
							series.FillGeometry.SetTriangleFromCoords(pt * 2, volumeLeft + spacing, volumeY, 0, volumeRight - spacing, baseY, 0, volumeLeft + spacing, baseY, 0);
							series.FillGeometry.SetTriangleFromCoords(pt * 2 + 1, volumeLeft + spacing, volumeY, 0, volumeRight - spacing, volumeY, 0, volumeRight - spacing, baseY, 0);
							Engine.ColourRGB volumeGrey = Engine.Colour.SlateGray.Desaturate(volumeShade).Darken(volumeShade);
							Engine.ColourRGBA volumeColour = new Engine.ColourRGBA(ref volumeGrey, 1);
							series.FillGeometry.SetTriangleColor(pt * 2, ref volumeColour);
							series.FillGeometry.SetTriangleColor(pt * 2 + 1, ref volumeColour);
							// A missing neighbour is replaced by the current point, making the
							// indicator line flat at that end.
							StyledPoint previous = null;
							if (0 < pt) {
								previous = series.Values[pt - 1].Point;
							}
							if (previous == null) {
								previous = point;
							}
							StyledPoint next = null;
							if (pt < series.Values.Count - 1) {
								next = series.Values[pt + 1].Point;
							}
							if (next == null) {
								next = point;
							}
							// Middle, Upper and Lower indicators are each drawn as two 1 px
							// strips. The left strip runs from midway between the previous and
							// current value to the column middle, the right strip on to midway
							// toward the next value. If the current Y is 200 and the previous is
							// 220, the left end sits at 210.
							float markWidth = 1;
							float middleY = GetMarkY(range, baseY, point.Indicators.Middle, markWidth, out float middleLow, out float middleHigh);
							GetMarkY(range, baseY, previous.Indicators.Middle, markWidth, out float prevMiddleLow, out float prevMiddleHigh, middleY);
							GetMarkY(range, baseY, next.Indicators.Middle, markWidth, out float nextMiddleLow, out float nextMiddleHigh, middleY);
							series.DetailGeometry.SetTriangleFromCoords(pt * 12, left, prevMiddleLow, 0, mid, middleHigh, 0, left, prevMiddleHigh, 0);
							series.DetailGeometry.SetTriangleFromCoords(pt * 12 + 1, left, prevMiddleLow, 0, mid, middleLow, 0, mid, middleHigh, 0);
							series.DetailGeometry.SetTriangleFromCoords(pt * 12 + 2, mid, middleLow, 0, right, nextMiddleHigh, 0, mid, middleHigh, 0);
							series.DetailGeometry.SetTriangleFromCoords(pt * 12 + 3, mid, middleLow, 0, right, nextMiddleLow, 0, right, nextMiddleHigh, 0);
							float upperY = GetMarkY(range, baseY, point.Indicators.Upper, markWidth, out float upperLow, out float upperHigh);
							GetMarkY(range, baseY, previous.Indicators.Upper, markWidth, out float prevUpperLow, out float prevUpperHigh, upperY);
							GetMarkY(range, baseY, next.Indicators.Upper, markWidth, out float nextUpperLow, out float nextUpperHigh, upperY);
							series.DetailGeometry.SetTriangleFromCoords(pt * 12 + 4, left, prevUpperLow, 0, mid, upperHigh, 0, left, prevUpperHigh, 0);
							series.DetailGeometry.SetTriangleFromCoords(pt * 12 + 5, left, prevUpperLow, 0, mid, upperLow, 0, mid, upperHigh, 0);
							series.DetailGeometry.SetTriangleFromCoords(pt * 12 + 6, mid, upperLow, 0, right, nextUpperHigh, 0, mid, upperHigh, 0);
							series.DetailGeometry.SetTriangleFromCoords(pt * 12 + 7, mid, upperLow, 0, right, nextUpperLow, 0, right, nextUpperHigh, 0);
							float lowerY = GetMarkY(range, baseY, point.Indicators.Lower, markWidth, out float lowerLow, out float lowerHigh);
							GetMarkY(range, baseY, previous.Indicators.Lower, markWidth, out float prevLowerLow, out float prevLowerHigh, lowerY);
							GetMarkY(range, baseY, next.Indicators.Lower, markWidth, out float nextLowerLow, out float nextLowerHigh, lowerY);
							series.DetailGeometry.SetTriangleFromCoords(pt * 12 + 8, left, prevLowerLow, 0, mid, lowerHigh, 0, left, prevLowerHigh, 0);
							series.DetailGeometry.SetTriangleFromCoords(pt * 12 + 9, left, prevLowerLow, 0, mid, lowerLow, 0, mid, lowerHigh, 0);
							series.DetailGeometry.SetTriangleFromCoords(pt * 12 + 10, mid, lowerLow, 0, right, nextLowerHigh, 0, mid, lowerHigh, 0);
							series.DetailGeometry.SetTriangleFromCoords(pt * 12 + 11, mid, lowerLow, 0, right, nextLowerLow, 0, right, nextLowerHigh, 0);
							// The middle line is a muted yellow and the two bands light blue, both
							// at half opacity.
							for (int triangleNum = 0; triangleNum < 4; ++triangleNum) {
								Engine.ColourRGB middleShade = Engine.Colour.SelectiveYellow.Desaturate(0.5f).Darken(0.2f);
								Engine.ColourRGBA middleColour = new Engine.ColourRGBA(ref middleShade, 0.5f);
								series.DetailGeometry.SetTriangleColor(pt * 12 + triangleNum, ref middleColour);
							}
							for (int triangleNum = 4; triangleNum < 12; ++triangleNum) {
								Engine.ColourRGB bandShade = Engine.Colour.Blue.Lighten(0.2f);
								Engine.ColourRGBA bandColour = new Engine.ColourRGBA(ref bandShade, 0.5f);
								series.DetailGeometry.SetTriangleColor(pt * 12 + triangleNum, ref bandColour);
							}
						}
					}
				}
			}
		}


		/// <summary>
		/// Maps markVal the same way as UpdateSegment. With centreY given, the result is the
		/// midpoint between centreY and the mapped Y. low and high lie half of markWidth either
		/// side.
		/// </summary>
		private float GetMarkY(
			decimal range,
			float baseY,
			decimal markVal,
			float markWidth,
			out float low,
			out float high,
			float? centreY = null
		) {
			float markY;
			if (range <= 0) {
				markY = baseY;
			} else {
				markY = (
					baseY - (float)((markVal - vertStart) / range) * (
						baseY - plotTop
					)
				);
			}
			if (centreY != null) {
				markY = ((float)centreY) + (markY - (float)centreY) / 2;
			}
			low = markY - markWidth / 2;
			high = markY + markWidth / 2;
			return markY;
		}
	

		/// <summary>
		/// Draws the item background, lets the base refresh layout, then draws geometry before
		/// labels so text lies on top.
		/// </summary>
		internal override void Update() {
			if (!CanDraw()) {
				return;
			}
	
			base.DrawInBounds(GetDisplayState());
	
			RefreshLayout();
			DrawGeometry();
			DrawLabels();
		}


		private void DrawGeometry() {
			// ShowMarks controls the frame strips and ShowGrid the edge strips.
			if (options.ShowMarks) {
				axisLines.Draw(); // Dark grid lines
			}
			if (options.ShowGrid) {
				gridLines.Draw(); // Light grid lines
				if (0 < subPanelHeight) {
					subPanelLine.Draw();
				}
			}
			if ((int)options.GridStyle != 0) { // Not None
				Screen.Transform.Push();
				// Each vertical mark's loop walks minorTickCount steps. The first step and the
				// middle step (5 of 10, 2 of 4) draw a major tick and the rest minor; with 2 steps
				// every tick is major. Steps at or above plotTop are skipped.
				if (options.GridStyle == GridStyle.Major) {
					if (vertMarks != null && 0 < minorTickCount) {
						for (int markNum = 0; markNum < vertMarks.Length; ++markNum) {
							float x = vertMarks[markNum].ScreenX;
							float y = vertMarks[markNum].ScreenY;
							for (int tickNum = 0; tickNum < minorTickCount; x += minorTickStepX, y += minorTickStepY, ++tickNum) {
								if (y > plotTop) {
									Screen.Transform.Translate(0, x, 0);
									if (tickNum != 0) {
										if (minorTickCount == 10 && tickNum != 5 || minorTickCount == 4 && tickNum != 2) {
											minorTicks.Draw();
											continue;
										}
									}
									majorTicks.Draw();
								}
							}
						}
					}
					if (horzMarks != null) {
						for (int markNum = 0; markNum < horzMarkCount; ++markNum) {
							Screen.Transform.Translate((float)horzMarks[markNum].Position, 0, 0);
							horzTicks.Draw();
						}
					}
				} else {
					// The step of count - 1 visits only the first and last marks: with 5 marks, 0
					// and 4; with 1 mark, only 0.
					if (horzMarks != null) { // Left and right sides only
						int step = global::System.Math.Max(1, horzMarkCount - 1);
						for (int markNum = 0; markNum < horzMarkCount; markNum += step) {
							Screen.Transform.Translate((float)horzMarks[markNum].Position, 0, 0);
							horzTicks.Draw();
						}
					}
				}
				Screen.Transform.Pop();
			}
			if (horzAxis.ShowLine && horzMarks != null) { // Trail lines
				Screen.Transform.Push();
				for (int markNum = 0; markNum < horzMarkCount; ++markNum) {
					Screen.Transform.Translate((float)horzMarks[markNum].Position, 0, 0);
					horzAxisLine.Draw();
				}
				Screen.Transform.Pop();
			}
			// Mark 0 is skipped, and marks at or above plotTop are not drawn.
			if (vertAxis.ShowLine && vertMarks != null && 1 < vertMarks.Length) { // Vert arrows
				Screen.Transform.Push();
				for (int markNum = 1; markNum < vertMarks.Length; ++markNum) {
					if (vertMarks[markNum].ScreenY > plotTop) {
						Screen.Transform.Translate(0, vertMarks[markNum].ScreenX, 0);
						vertAxisLine.Draw();
					}
				}
				Screen.Transform.Pop();
			}

			// Volume bars go first, then the main geometry, the Bar line and the indicators, each
			// over the last.
			foreach (Series series in SeriesList) {
				if (series.FillGeometry.HasTriangles()) {
					series.FillGeometry.Draw();
				}
				if (series.LineGeometry.HasTriangles()) {
					series.LineGeometry.Draw();
				}
				if (series.LineDetailGeometry.HasTriangles()) {
					series.LineDetailGeometry.Draw();
				}
				if (series.DetailGeometry.HasTriangles()) {
					series.DetailGeometry.Draw();
				}
			}
		}


		/// <summary>
		/// The title frame is drawn with Bounds cut to the title area, and the height is restored
		/// afterwards. Without axisLabels or a font, no further text is drawn.
		/// </summary>
		private void DrawLabels() {
			DrawImageLayer();
			if (HasTitle()) {
				Engine.Dimension current = Bounds;
				Bounds.H = plotTop - Bounds.Y;
				DrawFrame();
				Bounds.H = current.H;
			}

			if (axisLabels == null) {
				return;
			}

			FontFace font = Screen.Fonts.Get(ImageIndex);

			if (font == null) {
				return;
			}
			font.Begin(1);
			// Each label is centred on its mark, converted back to pixels, and given the width of
			// the widest label times the font scale. A label is dropped if it starts within 2 px
			// of the previous right edge or runs past the right bound. After the first, it is
			// drawn only when the previous right edge is past vertLabelX with the scale on the
			// left, or before it with the scale on the right. lastRight still advances when that
			// test fails.
			if (horzAxis.ShowLabels && 0 < horzMarkCount) {
				float lastRight = Bounds.X + ScaleWidth(options.LabelPadding);
				font.SetColour(ref horzAxis.LabelColour);
				font.SetOffset(ref horzAxis.LabelOffset);
				for (int markNum = 0; markNum < horzMarkCount; ++markNum) {
					if (!TextExtensions.HasText(axisLabels.VertRightLabel) || markNum != horzMarkCount - 1) {
						if (!TextExtensions.HasText(axisLabels.HorzBottomLabel) || markNum != 0) {
							float centre = (float)horzMarks[markNum].Position * (Screen.Window.GetSize().W / 2f);
							float halfWidth = maxHorzLabelWidth / 2 * font.GetScale();
							float labelLeft = centre - halfWidth;
							float labelRight = centre + halfWidth;
							if (labelLeft > lastRight + 2 && labelRight <= (Bounds.X + Bounds.W)) {
								if (markNum == 0 || vertAxisOnLeft && lastRight > vertLabelX || !vertAxisOnLeft && lastRight < vertLabelX) {
									if (horzMarks[markNum].DateText != null) { // Date
										// Date marks with a time get two lines, 3 px above and
										// below the label line.
										if (horzMarks[markNum].TimeText != null) { // Time
											font.DrawText(centre, horzLabelY - 3, FontFace.Alignment.Centre, FontFace.RenderAlign.Top, horzMarks[markNum].DateText);
											font.DrawText(centre, horzLabelY + 3, FontFace.Alignment.Centre, FontFace.RenderAlign.Top, horzMarks[markNum].TimeText);
										} else {
											font.DrawText(centre, horzLabelY, FontFace.Alignment.Centre, FontFace.RenderAlign.Top, horzMarks[markNum].DateText);
										}
									} else if (horzMarks[markNum].Text != null) {
										font.DrawText(centre, horzLabelY, FontFace.Alignment.Centre, FontFace.RenderAlign.Top, horzMarks[markNum].Text);
									}
								}
								lastRight = labelRight;
							}
						}
					}
				}
				DrawImageLayer();
			}
			// Vertical labels are right-aligned against the scale on the left and left-aligned on
			// the right, and are vertically centred on each mark. Marks at or above plotTop are
			// skipped.
			if (vertAxis.ShowLabels && vertMarks != null) {
				font.SetColour(ref vertAxis.LabelColour);
				font.SetOffset(ref vertAxis.LabelOffset);
				for (int markNum = 0; markNum < vertMarks.Length; ++markNum) {
					if (!TextExtensions.HasText(axisLabels.HorzTopLabel) || markNum != vertMarks.Length - 1) {
						if (!TextExtensions.HasText(axisLabels.VertLeftLabel) || markNum != 0) {
							if (vertMarks[markNum].ScreenY > plotTop) {
								FontFace.Alignment alignment;
								if (vertAxisOnLeft) {
									alignment = FontFace.Alignment.Right;
								} else {
									alignment = FontFace.Alignment.Left;
								}
								font.DrawText(vertLabelX, vertMarks[markNum].ScreenY, alignment, FontFace.RenderAlign.Middle, vertMarks[markNum].Label);
							}
						}
					}
				}
				DrawImageLayer();
			}

			// The four axis labels sit at fixed places. HorzTopLabel goes at the top beside the
			// vertical labels and VertLeftLabel at the bottom of them. HorzBottomLabel goes under
			// the left end of the horizontal axis and VertRightLabel under its right end.
			if (TextExtensions.HasText(axisLabels.HorzTopLabel)) {
				font.DrawText(vertLabelX, topLabelY, FontFace.Alignment.Right, FontFace.RenderAlign.Bottom, axisLabels.HorzTopLabel);
			}
			if (TextExtensions.HasText(axisLabels.VertLeftLabel)) {
				font.DrawText(vertBottomLabelX, vertBottomLabelY, FontFace.Alignment.Right, FontFace.RenderAlign.Middle, axisLabels.VertLeftLabel);
			}
			if (TextExtensions.HasText(axisLabels.HorzBottomLabel)) {
				font.DrawText(horzLeftLabelX, horzLabelY, FontFace.Alignment.Centre, FontFace.RenderAlign.Top, axisLabels.HorzBottomLabel);
			}
			if (TextExtensions.HasText(axisLabels.VertRightLabel)) {
				font.DrawText(horzRightLabelX, horzRightLabelY, FontFace.Alignment.Centre, FontFace.RenderAlign.Top, axisLabels.VertRightLabel);
			}
			font.End();
		}
	
	
		/// <summary>
		/// Cleanup called from destructor
		/// </summary>
		private void ClearData() {
			horzMarks = null;
			axisLabels = null;
			vertMarks = null;
			SeriesList.Clear();
		}
	
	
		/// <summary>
		/// Value is the data value, in seconds for dates. Position is the X coordinate in
		/// half-window-width units set by Layout. Text holds numeric labels; DateText and TimeText
		/// hold date labels.
		/// </summary>
		private struct HorzMark { // Horz Mark
			public decimal Value; // Value as the data
			public decimal Position; // X coordinate
			public LocalizedText Text;
			public LocalizedText DateText;
			public LocalizedText TimeText;
			public float LabelWidth; // Width of the label
			/// <summary>
			/// Text for inspection: value and position with two decimals, followed by whichever
			/// labels are set.
			/// </summary>
			public override string ToString() {
				string text = "[" + Value.ToString("N2") + " " + Position.ToString("N2") + "]";
				if (Text != null) {
					return text + " " + Text?.ToString();
				}
				if (DateText != null && TimeText != null) {
					return text + " " + DateText?.ToString() + " - " + TimeText?.ToString();
				}
				if (DateText != null) {
					return text + " " + DateText?.ToString();
				}
				if (TimeText != null) {
					return text + " " + TimeText?.ToString();
				}
				return text;
			}
		}

	
		/// <summary>
		/// Label texts set by SetAxisLabels; a null entry means that label is not drawn.
		/// </summary>
		private class AxisLabels2 {
			public LocalizedText HorzTopLabel;
			public LocalizedText VertLeftLabel;
			public LocalizedText HorzBottomLabel;
			public LocalizedText VertRightLabel;
		}
	
		/// <summary>
		/// ScreenY is the mark's pixel height; ScreenX is the same height divided by minus half the
		/// window height, used to translate ticks and lines.
		/// </summary>
		private struct VertMark {
			public float ScreenX;
			public float ScreenY;
			public LocalizedText Label;
			public override string ToString() {
				return TextExtensions.TextOrNull(Label) + ": " + ScreenX.ToString("F3");
			}
		}


		/// <summary>
		/// An individual line in the graph, all lines will appear in the graph.
		/// </summary>
		public class Series {
			/// <summary>
			/// Thickness of Empty and Bar line strips; other styles ignore it.
			/// </summary>
			public float Width; // point width
			/// <summary>
			/// SecondaryColour fills Bar series; PrimaryColour draws every other style and the Bar
			/// line.
			/// </summary>
			public Engine.ColourRGBA SecondaryColour;
			public Engine.ColourRGBA PrimaryColour;
			/// <summary>
			/// Not null; Not to be modified externally
			/// </summary>
			public List<SeriesValue> Values;
			/// <summary>
			///  TRUE for the list of value pairs
			///  FALSE for DataSet
			/// </summary>
			public bool HasPoints;
			/// <summary>
			///  Not to be modified externally
			/// </summary>
			public List<DataPoint> Points;
			/// <summary>
			///  Not to be modified externally
			/// </summary>
			public StyledPointSequence DataSet; // Styled Point Sequence
			/// <summary>
			/// Points for Colour Lines
			/// </summary>
			public TriangleBuffer LineGeometry;
			/// <summary>
			/// points for Grey Lines
			/// </summary>
			public TriangleBuffer LineDetailGeometry;
			/// <summary>
			/// Points for candle bars
			/// </summary>
			public TriangleBuffer FillGeometry;
			/// <summary>
			/// Points for Candle lines
			/// </summary>
			public TriangleBuffer DetailGeometry;
		}


		/// <summary>
		/// A value pair of a line: the horizontal value and the vertical position.
		/// </summary>
		public class DataPoint {
			public decimal Value;
			public decimal Position;
		}
	
	
		/// <summary>
		/// One slot per horizontal mark. Value holds a numeric series' height and Point holds a
		/// candle; both are cleared before each recalculation refills them.
		/// </summary>
		public class SeriesValue {
			public decimal? Value;
			public StyledPoint Point;
			/// <summary>
			/// A slot has content when either field is set.
			/// </summary>
			public bool HasContent() {
				if (Value != null) {
					return true;
				}
				if (Point != null) {
					return true;
				}
				return false;
			}
			/// <summary>
			/// Returns "Mixed" when both fields are set, the value to two decimals, the candle
			/// formatted with "N8", or "(empty)".
			/// </summary>
			public override string ToString() {
				if (Value != null && Point != null) {
					return "Mixed";
				}
				if (Value != null) {
					return Value.Value.ToString("N2");
				}
				if (Point != null) {
					return Point.Format("N8");
				}
				return "(empty)";
			}
		}
	}
}
