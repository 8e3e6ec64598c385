// Stand-in for the Welririx platform: line and bar charts, rendered as inline SVG by ChartControl.
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using Welririx.Core;

namespace Welririx.UI.Web.Controls.Charts
{
	public abstract class Chart
	{
		public class Zone
		{
			public string Label { get; set; }
			public double From { get; set; }
			public Color Color { get; set; }
			public Zone(string label, double from, Color color) { Label = label; From = from; Color = color; }
		}
		public class ChartVisualSettings { public bool IsCurrency { get; set; } }

		public string Title { get; set; }
		public string XLabel { get; set; }
		public string YLabel { get; set; }
		public List<Zone> Zones { get; private set; }
		public ChartVisualSettings VisualSettings { get; set; }
		protected Chart() { Zones = new List<Zone>(); VisualSettings = new ChartVisualSettings(); }

		internal abstract void RenderSvg(StringBuilder sb, double w, double h);

		protected static string F(double d) { return d.ToString("0.##", CultureInfo.InvariantCulture); }
		protected static string E(string s) { return HttpUtility.HtmlEncode(s ?? ""); }
		protected static readonly string[] Colors = { "#1f77b4", "#ff7f0e", "#2ca02c", "#d62728", "#9467bd", "#8c564b" };
	}

	public class LineChart : Chart
	{
		public enum XLabelFormatType { Number, Integer, Date }
		public class LineChartItem
		{
			public string Label { get; set; }
			public List<double[]> Points { get; private set; }
			public LineChartItem() { Points = new List<double[]>(); }
		}
		public XLabelFormatType XLabelFormat { get; set; }
		public double MaxValue { get; set; }
		public List<LineChartItem> Items { get; private set; }
		public LineChart() { Items = new List<LineChartItem>(); }

		internal override void RenderSvg(StringBuilder sb, double w, double h)
		{
			var pts = Items.SelectMany(i => i.Points).ToList();
			double x0 = pts.Count == 0 ? 0 : pts.Min(p => p[0]), x1 = pts.Count == 0 ? 1 : pts.Max(p => p[0]);
			double y1 = System.Math.Max(MaxValue, pts.Count == 0 ? 1 : pts.Max(p => p[1])) * 1.1, y0 = System.Math.Min(0, pts.Count == 0 ? 0 : pts.Min(p => p[1]));
			if (x1 <= x0) x1 = x0 + 1; if (y1 <= y0) y1 = y0 + 1;
			double L = 60, T = 30, W = w - 80, H = h - 70;
			System.Func<double, double> X = x => L + (x - x0) / (x1 - x0) * W, Y = y => T + H - (y - y0) / (y1 - y0) * H;
			// zones: each shades from its value up to the next zone's value
			for (int z = 0; z < Zones.Count; z++)
			{
				double from = System.Math.Max(Zones[z].From, y0), to = z + 1 < Zones.Count ? Zones[z + 1].From : y1;
				if (Zones[z].Color.IsEmpty || Zones[z].Color.A == 0 || to <= from) continue;
				sb.Append("<rect class=\"zone\" x=\"" + F(L) + "\" y=\"" + F(Y(System.Math.Min(to, y1))) + "\" width=\"" + F(W) + "\" height=\"" + F(Y(from) - Y(System.Math.Min(to, y1))) + "\" fill=\"" + ColorTranslator.ToHtml(Zones[z].Color) + "\" fill-opacity=\"0.35\"/>");
			}
			for (int i = 0; i < Items.Count; i++)
			{
				string c = Colors[i % Colors.Length];
				sb.Append("<polyline fill=\"none\" stroke=\"" + c + "\" stroke-width=\"2\" points=\"" + string.Join(" ", Items[i].Points.OrderBy(p => p[0]).Select(p => F(X(p[0])) + "," + F(Y(p[1])))) + "\"><title>" + E(Items[i].Label) + "</title></polyline>");
				foreach (var p in Items[i].Points) sb.Append("<circle class=\"pt\" cx=\"" + F(X(p[0])) + "\" cy=\"" + F(Y(p[1])) + "\" r=\"3\" fill=\"" + c + "\"><title>" + F(p[0]) + ", " + F(p[1]) + "</title></circle>");
				sb.Append("<text x=\"" + F(L + 10 + 150 * i) + "\" y=\"" + F(h - 5) + "\" fill=\"" + c + "\">" + E(Items[i].Label) + "</text>");
			}
			Axes(sb, L, T, W, H, x0, x1, y0, y1, XLabelFormat == XLabelFormatType.Integer ? "0" : "0.##");
		}

		private void Axes(StringBuilder sb, double L, double T, double W, double H, double x0, double x1, double y0, double y1, string xFormat)
		{
			sb.Append("<line x1=\"" + F(L) + "\" y1=\"" + F(T + H) + "\" x2=\"" + F(L + W) + "\" y2=\"" + F(T + H) + "\" stroke=\"#000\"/><line x1=\"" + F(L) + "\" y1=\"" + F(T) + "\" x2=\"" + F(L) + "\" y2=\"" + F(T + H) + "\" stroke=\"#000\"/>");
			for (int k = 0; k <= 4; k++)
			{
				double xv = x0 + (x1 - x0) * k / 4, yv = y0 + (y1 - y0) * k / 4;
				sb.Append("<text x=\"" + F(L + W * k / 4) + "\" y=\"" + F(T + H + 15) + "\" text-anchor=\"middle\" font-size=\"11\">" + xv.ToString(xFormat, CultureInfo.InvariantCulture) + "</text>");
				sb.Append("<text x=\"" + F(L - 5) + "\" y=\"" + F(T + H - H * k / 4) + "\" text-anchor=\"end\" font-size=\"11\">" + F(yv) + "</text>");
			}
			sb.Append("<text x=\"" + F(L + W / 2) + "\" y=\"" + F(T + H + 32) + "\" text-anchor=\"middle\">" + E(XLabel) + "</text>");
			sb.Append("<text x=\"12\" y=\"" + F(T + H / 2) + "\" transform=\"rotate(-90 12 " + F(T + H / 2) + ")\" text-anchor=\"middle\">" + E(YLabel) + "</text>");
		}
	}

	public class BarChartItem
	{
		public string Label { get; set; }
		public List<double> Values { get; private set; }
		public BarChartItem() { Values = new List<double>(); }
	}

	public class BarChart : Chart
	{
		public class BarChartItem : Charts.BarChartItem { }
		public List<string> XLabels { get; private set; }
		public List<BarChartItem> Items { get; private set; }
		public BarChart() { XLabels = new List<string>(); Items = new List<BarChartItem>(); }

		internal override void RenderSvg(StringBuilder sb, double w, double h)
		{
			double max = Items.SelectMany(i => i.Values).DefaultIfEmpty(0).Max();
			if (max <= 0) max = 1;
			double L = 60, T = 30, W = w - 80, H = h - 80;
			int groups = System.Math.Max(1, XLabels.Count), n = System.Math.Max(1, Items.Count);
			double gw = W / groups, bw = gw * 0.8 / n;
			for (int g = 0; g < groups; g++)
			{
				for (int i = 0; i < Items.Count; i++)
				{
					double v = g < Items[i].Values.Count ? Items[i].Values[g] : 0, bh = v / max * H;
					sb.Append("<rect class=\"bar\" x=\"" + F(L + g * gw + gw * 0.1 + i * bw) + "\" y=\"" + F(T + H - bh) + "\" width=\"" + F(bw) + "\" height=\"" + F(bh) + "\" fill=\"" + Colors[i % Colors.Length] + "\"><title>" + E(Items[i].Label) + ": " + (VisualSettings.IsCurrency ? v.ToString("C", CultureInfo.InvariantCulture) : F(v)) + "</title></rect>");
				}
				if (g < XLabels.Count) sb.Append("<text x=\"" + F(L + g * gw + gw / 2) + "\" y=\"" + F(T + H + 15) + "\" text-anchor=\"middle\" font-size=\"11\">" + E(XLabels[g]) + "</text>");
			}
			for (int i = 0; i < Items.Count; i++) sb.Append("<text x=\"" + F(L + 10 + 170 * i) + "\" y=\"" + F(h - 5) + "\" fill=\"" + Colors[i % Colors.Length] + "\">" + E(Items[i].Label) + "</text>");
			sb.Append("<line x1=\"" + F(L) + "\" y1=\"" + F(T + H) + "\" x2=\"" + F(L + W) + "\" y2=\"" + F(T + H) + "\" stroke=\"#000\"/><text x=\"" + F(L - 5) + "\" y=\"" + F(T + 5) + "\" text-anchor=\"end\" font-size=\"11\">" + F(max) + "</text>");
			sb.Append("<text x=\"" + F(L + W / 2) + "\" y=\"" + F(T + H + 35) + "\" text-anchor=\"middle\">" + E(XLabel) + "</text><text x=\"12\" y=\"" + F(T + H / 2) + "\" transform=\"rotate(-90 12 " + F(T + H / 2) + ")\" text-anchor=\"middle\">" + E(YLabel) + "</text>");
		}
	}
}

namespace Welririx.UI.Web.Controls
{
	using Welririx.UI.Web.Controls.Charts;

	/// <summary>Shows a chart as inline SVG.</summary>
	public class ChartControl : global::System.Web.UI.WebControls.WebControl
	{
		private Chart m_chart;
		/// <summary>Kept in the session's state too, so the chart stays on its page across postbacks.</summary>
		public Chart Chart
		{
			get { var h = Host; return m_chart ?? (h == null ? null : h.State["chart:" + ID] as Chart); }
			set { m_chart = value; var h = Host; if (h != null) h.State["chart:" + ID] = value; }
		}
		private AppletHost Host { get { var p = Page as Page; return p == null ? null : p.Host; } }
		public int ChartWidth { get; set; }
		public int ChartHeight { get; set; }
		public ChartControl() { ChartWidth = 640; ChartHeight = 360; }
		protected override void Render(HtmlTextWriter w)
		{
			if (Chart == null) return;
			var sb = new StringBuilder("<figure id=\"" + ClientID + "\"><figcaption>" + HttpUtility.HtmlEncode(Chart.Title ?? "") + "</figcaption><svg xmlns=\"http://www.w3.org/2000/svg\" width=\"" + ChartWidth + "\" height=\"" + ChartHeight + "\">");
			Chart.RenderSvg(sb, ChartWidth, ChartHeight);
			sb.Append("</svg></figure>");
			w.Write(sb.ToString());
		}
	}

	public class CmdChartUpdate : PageCommand
	{
		private readonly string m_id;
		public Chart Chart { get; private set; }
		public CmdChartUpdate(string id, Chart chart) { m_id = id; Chart = chart; }
		public override void Apply(Page page) { var c = page.FindWxControl(m_id) as ChartControl; if (c != null) c.Chart = Chart; }
	}
}
