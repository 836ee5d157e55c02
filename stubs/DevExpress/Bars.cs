// Stand-in for the DevExpress bar manager and popup menu used by this program, built on Windows Forms.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraBars
{
    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item) { Item = item; }
        public BarItem Item { get; }
    }

    public class BarItem : Component
    {
        public string Caption { get; set; }
        public int Id { get; set; }
        public string Name { get; set; }
        public event ItemClickEventHandler ItemClick;

        /// <summary>Raises ItemClick as a click on the item in a menu would.</summary>
        public void PerformClick() { ItemClick?.Invoke(this, new ItemClickEventArgs(this)); }
    }

    public class BarButtonItem : BarItem { }

    public class LinkPersistInfo
    {
        public LinkPersistInfo(BarItem item) { Item = item; }
        public BarItem Item { get; }
    }

    /// <summary>Holds what the designer sets; the popup menus do not need it.</summary>
    public class BarManager : Component, ISupportInitialize
    {
        public BarManager() { }
        public BarManager(IContainer container) { container?.Add(this); }
        public List<BarDockControl> DockControls { get; } = new List<BarDockControl>();
        public List<BarItem> Items { get; } = new List<BarItem>();
        public Control Form { get; set; }
        public int MaxItemId { get; set; }
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    /// <summary>An empty docking area (the program has no tool bars).</summary>
    public class BarDockControl : Control { }

    /// <summary>A menu of the linked items' captions; choosing one raises that item's ItemClick.</summary>
    public class PopupMenu : Component, ISupportInitialize
    {
        private ContextMenuStrip _menu;

        public PopupMenu() { }
        public PopupMenu(IContainer container) { container?.Add(this); }
        public List<LinkPersistInfo> LinksPersistInfo { get; } = new List<LinkPersistInfo>();
        public BarManager Manager { get; set; }
        public string Name { get; set; }
        public DefaultBoolean ShowNavigationHeader { get; set; }

        internal void ShowPopup(Control owner, Point location)
        {
            if (_menu == null)
                _menu = new ContextMenuStrip();
            _menu.Items.Clear();
            foreach (var link in LinksPersistInfo)
            {
                var item = link.Item;
                _menu.Items.Add(new ToolStripMenuItem(item.Caption, null, (s, e) => item.PerformClick()));
            }
            _menu.Show(owner, location);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _menu?.Dispose();
            base.Dispose(disposing);
        }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }
}
