// Stand-in for the DevExpress layout control used by this program, built on Windows Forms.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraLayout
{
    public enum TextAlignModeItem { UseParentOptions, AutoSize }

    /// <summary>An area of a layout: Location and Size are in the parent group's item coordinates.</summary>
    public class BaseLayoutItem : ISupportInitialize
    {
        public string Name { get; set; }
        public string Text { get; set; } = "";
        public string CustomizationFormText { get; set; }
        public bool TextVisible { get; set; } = true;
        public Size TextSize { get; set; }
        public Locations TextLocation { get; set; }
        public Point Location { get; set; }
        public Size Size { get; set; }
        internal Rectangle Bounds => new Rectangle(Location, Size);
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    /// <summary>A control with its caption (left of it, or above it when TextLocation is Top).</summary>
    public class LayoutControlItem : BaseLayoutItem
    {
        public Control Control { get; set; }
        public TextAlignModeItem TextAlignMode { get; set; }
        public int TextToControlDistance { get; set; } = 5;
    }

    public class EmptySpaceItem : BaseLayoutItem
    {
        public EmptySpaceItem() { TextVisible = false; }
        public bool AllowHotTrack { get; set; }
    }

    /// <summary>A group of items; with GroupBordersVisible it is framed and shows its Text as a caption.</summary>
    public class LayoutControlGroup : BaseLayoutItem
    {
        public List<BaseLayoutItem> Items { get; } = new List<BaseLayoutItem>();
        public DefaultBoolean EnableIndentsWithoutBorders { get; set; }
        public bool GroupBordersVisible { get; set; } = true;
    }

    /// <summary>
    /// Places the controls of Root's items where the designer put them. Extra width is shared by all
    /// items in proportion; extra height goes to the tall items (60 px or more, e.g. grids), so
    /// one-line editors and buttons keep their height. Captions are Label controls.
    /// </summary>
    public class LayoutControl : Control, ISupportInitialize
    {
        private const int TallItem = 60, ItemPadding = 2, TopTextGap = 3;
        private readonly Dictionary<BaseLayoutItem, Label> _captions = new Dictionary<BaseLayoutItem, Label>();
        private readonly List<Rectangle> _frames = new List<Rectangle>();
        private LayoutControlGroup _root;
        private SizeF _scale = new SizeF(1, 1);
        private bool _initializing, _arranging;

        public LayoutControl() { SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true); }

        /// <summary>
        /// AllowCustomization is only stored in this stub and has no effect, whereas in DevExpress
        /// it lets the user open the layout customization form at run time.
        /// </summary>
        public bool AllowCustomization { get; set; }
        public LayoutControlGroup Root { get => _root; set { _root = value; PerformLayout(); } }

        void ISupportInitialize.BeginInit() { _initializing = true; }

        /// <summary>The designer's item coordinates are scaled with the control when the form autoscales.</summary>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            _scale = new SizeF(_scale.Width * factor.Width, _scale.Height * factor.Height);
            base.ScaleControl(factor, specified);
        }

        private Rectangle Scaled(Rectangle r) => Rectangle.FromLTRB((int)(r.Left * _scale.Width), (int)(r.Top * _scale.Height), (int)(r.Right * _scale.Width), (int)(r.Bottom * _scale.Height));

        void ISupportInitialize.EndInit() { _initializing = false; PerformLayout(); }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            if (_initializing || _arranging || _root == null)
                return;
            _arranging = true;
            try
            {
                _frames.Clear();
                var used = new HashSet<BaseLayoutItem>();
                ArrangeGroup(_root, ClientRectangle, true, used);
                foreach (var stale in _captions.Keys.Where(k => !used.Contains(k)).ToList())
                {
                    _captions[stale].Dispose();
                    _captions.Remove(stale);
                }
            }
            finally { _arranging = false; }
            Invalidate();
        }

        private void ArrangeGroup(LayoutControlGroup group, Rectangle rect, bool isRoot, HashSet<BaseLayoutItem> used)
        {
            var items = group.Items;
            if (items.Count == 0)
                return;
            var size = Scaled(group.Bounds).Size;
            int designW = Math.Max(1, items.Max(i => Scaled(i.Bounds).Right)), designH = Math.Max(1, items.Max(i => Scaled(i.Bounds).Bottom));
            int padX = Math.Max(0, (size.Width - designW) / 2);
            int spareY = Math.Max(0, size.Height - designH);
            int padBottom = Math.Min(padX, spareY), padTop = spareY - padBottom;
            if (!isRoot && group.GroupBordersVisible)
            {
                var frame = Rectangle.Inflate(rect, -2, -2);
                _frames.Add(frame);
                if (group.TextVisible)
                    PlaceCaption(group, new Rectangle(frame.X + 8, frame.Y + 4, frame.Width - 16, TextRenderer.MeasureText(group.Text, Font).Height + 2), ContentAlignment.MiddleLeft, used);
            }
            var content = new Rectangle(rect.X + padX, rect.Y + padTop, Math.Max(0, rect.Width - 2 * padX), Math.Max(0, rect.Height - padTop - padBottom));

            // Vertical stretch: the y-ranges covered by tall items share the extra height.
            var tall = items.Where(IsTall).Select(i => (from: Scaled(i.Bounds).Top, to: Scaled(i.Bounds).Bottom)).OrderBy(r => r.from).ToList();
            var spans = new List<(int from, int to)>();
            foreach (var r in tall)
            {
                if (spans.Count > 0 && r.from <= spans[spans.Count - 1].to)
                    spans[spans.Count - 1] = (spans[spans.Count - 1].from, Math.Max(spans[spans.Count - 1].to, r.to));
                else
                    spans.Add(r);
            }
            int stretch = spans.Sum(s => s.to - s.from), extraH = content.Height - designH;
            int MapY(int y) => content.Y + y + (stretch == 0 ? 0 : extraH * spans.Sum(s => Math.Max(0, Math.Min(y, s.to) - s.from)) / stretch);
            int MapX(int x) => content.X + (int)((long)x * content.Width / designW);

            foreach (var item in items)
            {
                var b = Scaled(item.Bounds);
                var r = Rectangle.FromLTRB(MapX(b.Left), MapY(b.Top), MapX(b.Right), MapY(b.Bottom));
                if (item is LayoutControlGroup sub)
                    ArrangeGroup(sub, r, false, used);
                else if (item is LayoutControlItem lci && lci.Control != null)
                    ArrangeItem(lci, Rectangle.Inflate(r, -ItemPadding, -ItemPadding), used);
            }
        }

        private static bool IsTall(BaseLayoutItem item) =>
            item is LayoutControlGroup g ? g.Items.Any(IsTall) : item is LayoutControlItem && item.Size.Height >= TallItem;

        private void ArrangeItem(LayoutControlItem item, Rectangle r, HashSet<BaseLayoutItem> used)
        {
            if (item.Control.Parent != this)
                return;
            if (!item.TextVisible || string.IsNullOrEmpty(item.Text))
            {
                item.Control.Bounds = r;
                return;
            }
            var measured = TextRenderer.MeasureText(item.Text, Font);
            // Only Top gets its own placement here; Bottom, Right and Default all put the caption
            // to the left of the control, whereas DevExpress places the caption on the side that
            // TextLocation names.
            if (item.TextLocation == Locations.Top)
            {
                int h = Math.Max(item.TextSize.Height, measured.Height);
                PlaceCaption(item, new Rectangle(r.X, r.Y, r.Width, h), ContentAlignment.BottomLeft, used);
                item.Control.Bounds = Rectangle.FromLTRB(r.Left, r.Top + h + TopTextGap, r.Right, Math.Max(r.Top + h + TopTextGap, r.Bottom));
            }
            else
            {
                int w = Math.Max(item.TextAlignMode == TextAlignModeItem.AutoSize ? 0 : item.TextSize.Width, measured.Width);
                PlaceCaption(item, new Rectangle(r.X, r.Y, w, r.Height), ContentAlignment.MiddleLeft, used);
                int left = Math.Min(r.Right, r.X + w + item.TextToControlDistance);
                item.Control.Bounds = Rectangle.FromLTRB(left, r.Top, r.Right, r.Bottom);
            }
        }

        private void PlaceCaption(BaseLayoutItem item, Rectangle bounds, ContentAlignment align, HashSet<BaseLayoutItem> used)
        {
            used.Add(item);
            if (!_captions.TryGetValue(item, out var label))
            {
                label = new Label { AutoSize = false, UseMnemonic = false, Name = "caption_" + item.Name };
                _captions.Add(item, label);
                Controls.Add(label);
            }
            label.Text = item.Text;
            label.TextAlign = align;
            label.Bounds = bounds;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            foreach (var frame in _frames)
                ControlPaint.DrawBorder(e.Graphics, frame, SystemColors.ControlDark, ButtonBorderStyle.Solid);
        }
    }
}
