// Stand-in for the DevExpress editors (forms, text/check/date/lookup edits, buttons) used by this program, built on Windows Forms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public class XtraForm : Form { }

    public class XtraUserControl : UserControl { }

    public enum ImageLocation { Default, MiddleCenter }

    public class SimpleButton : Button
    {
        public object StyleController { get; set; }
    }

    /// <summary>A button that shows its DropDownControl menu below itself when clicked.</summary>
    public class DropDownButton : SimpleButton
    {
        public PopupMenu DropDownControl { get; set; }
        public object MenuManager { get; set; }

        /// <summary>
        /// In this stub every click raises Click and then opens the menu under the button. A
        /// DevExpress DropDownButton by default opens its DropDownControl only from its arrow part,
        /// unless ActAsDropDown is set.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            DropDownControl?.ShowPopup(this, new Point(0, Height));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int x = Width - 14, y = Height / 2 - 1;
            using (var brush = new SolidBrush(Enabled ? ForeColor : SystemColors.GrayText))
                e.Graphics.FillPolygon(brush, new[] { new Point(x, y), new Point(x + 7, y), new Point(x + 3, y + 4) });
        }
    }

    /// <summary>Base of the editors: a container around one Windows Forms control, with an EditValue.</summary>
    public abstract class BaseEdit : Control
    {
        private object _lastValue;

        public object MenuManager { get; set; }
        public object StyleController { get; set; }
        public event EventHandler EditValueChanged;
        protected override Size DefaultSize => new Size(100, 22);
        public abstract object EditValue { get; set; }

        /// <summary>Called when the Properties object changes (its setters and EndInit).</summary>
        internal virtual void OnPropertiesChanged() { }

        /// <summary>Raises EditValueChanged if EditValue differs from the last value reported.</summary>
        protected void CheckEditValueChanged()
        {
            var value = EditValue;
            if (Equals(value, _lastValue))
                return;
            _lastValue = value;
            EditValueChanged?.Invoke(this, EventArgs.Empty);
        }

        protected void Host(Control inner)
        {
            inner.Dock = DockStyle.Fill;
            Controls.Add(inner);
            _lastValue = EditValue;
        }
    }

    public class TextEdit : BaseEdit
    {
        private readonly TextBox _box = new TextBox();

        public TextEdit()
        {
            Properties = new RepositoryItemTextEdit { Owner = this };
            Host(_box);
            _box.TextChanged += (s, e) => { OnTextChanged(e); CheckEditValueChanged(); };
        }

        public RepositoryItemTextEdit Properties { get; }
        public override string Text { get => _box.Text; set => _box.Text = value ?? ""; }
        /// <summary>
        /// In this stub EditValue is always the box's text, so a number that is set comes back as a
        /// string and null comes back as "". A DevExpress TextEdit keeps the object that was
        /// assigned to EditValue.
        /// </summary>
        public override object EditValue { get => _box.Text; set => _box.Text = value?.ToString() ?? ""; }
    }

    public class CheckEdit : BaseEdit
    {
        private readonly CheckBox _box = new CheckBox();

        public CheckEdit()
        {
            Properties = new RepositoryItemCheckEdit { Owner = this };
            Host(_box);
            _box.CheckedChanged += (s, e) => CheckEditValueChanged();
        }

        public RepositoryItemCheckEdit Properties { get; }
        public bool Checked { get => _box.Checked; set => _box.Checked = value; }
        public override object EditValue { get => _box.Checked; set => _box.Checked = value is bool b && b; }
        internal override void OnPropertiesChanged() { _box.Text = Properties.Caption; }
    }

    /// <summary>A date picker; its check box empties it, and EditValue is then null.</summary>
    public class DateEdit : BaseEdit
    {
        /// <summary>
        /// The null state comes from the picker's check box in this stub. A DevExpress DateEdit has
        /// no check box and shows an empty editor while its value is null.
        /// </summary>
        private readonly DateTimePicker _picker = new DateTimePicker { Format = DateTimePickerFormat.Short, ShowCheckBox = true, Checked = false };

        public DateEdit()
        {
            Properties = new RepositoryItemDateEdit { Owner = this };
            Host(_picker);
            _picker.ValueChanged += (s, e) => CheckEditValueChanged();
        }

        public RepositoryItemDateEdit Properties { get; }

        public override object EditValue
        {
            get => _picker.Checked ? (object)_picker.Value : null;
            set
            {
                if (value is DateTime date)
                {
                    _picker.Value = date;
                    _picker.Checked = true;
                }
                else
                    _picker.Checked = false;
                CheckEditValueChanged();
            }
        }
    }

    /// <summary>
    /// A drop-down list of Properties.DataSource items showing DisplayMember; EditValue is the chosen item's
    /// ValueMember. The first list entry is Properties.NullText (value null). Every button other than Combo
    /// is a Windows Forms Button (Tag = its EditorButton) right of the list that raises Properties.ButtonPressed.
    /// </summary>
    public class LookUpEdit : BaseEdit
    {
        private class Entry
        {
            public object Value;
            public string Display;
            public override string ToString() => Display;
        }

        private readonly ComboBox _combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly List<Button> _buttons = new List<Button>();
        private ToolTip _toolTip;
        private IBindingList _boundList;
        private object _value;
        private bool _filling;

        public LookUpEdit()
        {
            Properties = new RepositoryItemLookUpEdit { Owner = this };
            Controls.Add(_combo);
            _combo.SelectedIndexChanged += (s, e) =>
            {
                if (_filling || _combo.SelectedItem == null)
                    return;
                _value = ((Entry)_combo.SelectedItem).Value;
                CheckEditValueChanged();
            };
            Refill();
        }

        public RepositoryItemLookUpEdit Properties { get; }

        public override object EditValue
        {
            get => _value;
            set
            {
                _value = value;
                SelectValue();
                CheckEditValueChanged();
            }
        }

        public override string Text { get => _combo.Text; set { } }

        /// <summary>Raises Properties.ButtonPressed for the button, as a click on it would.</summary>
        public void PerformClick(EditorButton button) { Properties.RaiseButtonPressed(this, button); }

        internal override void OnPropertiesChanged()
        {
            var list = Properties.DataSource as IBindingList;
            if (list != _boundList)
            {
                if (_boundList != null)
                    _boundList.ListChanged -= OnListChanged;
                _boundList = list;
                if (_boundList != null)
                    _boundList.ListChanged += OnListChanged;
            }
            Refill();
            SyncButtons();
        }

        private void OnListChanged(object sender, ListChangedEventArgs e) { Refill(); }

        private void Refill()
        {
            _filling = true;
            _combo.BeginUpdate();
            _combo.Items.Clear();
            // In this stub the null entry is a row the user can choose. In DevExpress, NullText is
            // only the text shown while EditValue is null and is not a row of the drop-down.
            _combo.Items.Add(new Entry { Value = null, Display = Properties.NullText });
            if (Properties.DataSource is IEnumerable items && !(Properties.DataSource is string))
            {
                foreach (var item in items)
                    _combo.Items.Add(new Entry { Value = Member(item, Properties.ValueMember), Display = Convert.ToString(Member(item, Properties.DisplayMember)) });
            }
            _combo.EndUpdate();
            _filling = false;
            SelectValue();
        }

        private static object Member(object item, string name)
        {
            if (item == null || string.IsNullOrEmpty(name))
                return item;
            var property = TypeDescriptor.GetProperties(item).Find(name, true);
            return property != null ? property.GetValue(item) : null;
        }

        private void SelectValue()
        {
            _filling = true;
            int index = 0;
            for (int i = 1; i < _combo.Items.Count; i++)
                if (Equals(((Entry)_combo.Items[i]).Value, _value)) { index = i; break; }
            _combo.SelectedIndex = index;
            _filling = false;
        }

        private void SyncButtons()
        {
            var wanted = Properties.Buttons.Where(b => b.Visible && b.Kind != ButtonPredefines.Combo).ToList();
            if (wanted.SequenceEqual(_buttons.Select(b => (EditorButton)b.Tag)))
                return;
            foreach (var old in _buttons)
            {
                Controls.Remove(old);
                old.Dispose();
            }
            _buttons.Clear();
            foreach (var editorButton in wanted)
            {
                var text = editorButton.Kind == ButtonPredefines.Plus ? "+" : string.IsNullOrEmpty(editorButton.Caption) ? "..." : editorButton.Caption;
                var button = new Button { Text = text, Tag = editorButton, Padding = Padding.Empty, Enabled = editorButton.Enabled, AccessibleName = editorButton.Caption, UseMnemonic = false };
                button.Width = Math.Max(24, TextRenderer.MeasureText(text, Font).Width + 14);
                button.Click += (s, e) => PerformClick(editorButton);
                if (!string.IsNullOrEmpty(editorButton.Caption))
                    (_toolTip ?? (_toolTip = new ToolTip())).SetToolTip(button, editorButton.Caption);
                _buttons.Add(button);
                Controls.Add(button);
            }
            PerformLayout();
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            int right = ClientSize.Width;
            for (int i = _buttons.Count - 1; i >= 0; i--)
            {
                right -= _buttons[i].Width;
                _buttons[i].SetBounds(right, 0, _buttons[i].Width, ClientSize.Height);
            }
            _combo.SetBounds(0, 0, Math.Max(0, right - (_buttons.Count > 0 ? 2 : 0)), ClientSize.Height);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            SyncButtons();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_boundList != null)
                    _boundList.ListChanged -= OnListChanged;
                _toolTip?.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines { Combo, Plus, Glyph }
    public enum CheckStyles { Standard, UserDefined }

    public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);

    public class ButtonPressedEventArgs : EventArgs
    {
        public ButtonPressedEventArgs(EditorButton button) { Button = button; }
        public EditorButton Button { get; }
    }

    /// <summary>A button of an editor; only Kind, Caption, Enabled and Visible are used.</summary>
    public class EditorButton
    {
        public EditorButton(ButtonPredefines kind) { Kind = kind; }

        public EditorButton(ButtonPredefines kind, string caption, int width, bool enabled, bool visible, bool isLeft,
            ImageLocation imageLocation, Image image, Utils.KeyShortcut shortcut,
            Utils.SerializableAppearanceObject appearance, Utils.SerializableAppearanceObject appearanceHovered,
            Utils.SerializableAppearanceObject appearancePressed, Utils.SerializableAppearanceObject appearanceDisabled,
            string toolTip, object tag, object superTip, bool enableImageTransparency)
        {
            Kind = kind;
            Caption = caption;
            Enabled = enabled;
            Visible = visible;
        }

        public ButtonPredefines Kind { get; set; }
        public string Caption { get; set; } = "";
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
    }

    /// <summary>A column of the lookup's drop-down; the stand-in shows only DisplayMember, so these are kept only.</summary>
    public class LookUpColumnInfo
    {
        public LookUpColumnInfo(string fieldName, string caption) { FieldName = fieldName; Caption = caption; }

        public LookUpColumnInfo(string fieldName, string caption, int width, Utils.FormatType formatType, string formatString, bool visible, Utils.HorzAlignment alignment)
            : this(fieldName, caption)
        {
            Visible = visible;
        }

        public string FieldName { get; }
        public string Caption { get; }
        public bool Visible { get; } = true;
    }
}

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>An editor's settings; changes reach the owning editor through its setters and EndInit.</summary>
    public class RepositoryItem : ISupportInitialize
    {
        internal BaseEdit Owner;
        public string Name { get; set; }
        protected void Changed() { Owner?.OnPropertiesChanged(); }
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { Changed(); }
    }

    public class RepositoryItemTextEdit : RepositoryItem { }

    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        public List<EditorButton> Buttons { get; } = new List<EditorButton>();
        public event ButtonPressedEventHandler ButtonPressed;
        internal void RaiseButtonPressed(object sender, EditorButton button) { ButtonPressed?.Invoke(sender, new ButtonPressedEventArgs(button)); }
    }

    public class RepositoryItemDateEdit : RepositoryItemButtonEdit
    {
        public RepositoryItemButtonEdit CalendarTimeProperties { get; } = new RepositoryItemButtonEdit();
    }

    public class RepositoryItemLookUpEdit : RepositoryItemButtonEdit
    {
        private object _dataSource;
        private string _displayMember = "", _valueMember = "", _nullText = "";

        public List<LookUpColumnInfo> Columns { get; } = new List<LookUpColumnInfo>();
        public object DataSource { get => _dataSource; set { _dataSource = value; Changed(); } }
        public string DisplayMember { get => _displayMember; set { _displayMember = value ?? ""; Changed(); } }
        public string ValueMember { get => _valueMember; set { _valueMember = value ?? ""; Changed(); } }
        public string NullText { get => _nullText; set { _nullText = value ?? ""; Changed(); } }
    }

    /// <summary>Check box settings; in a grid column with PictureChecked the picture marks true values.</summary>
    public class RepositoryItemCheckEdit : RepositoryItem
    {
        private string _caption = "";

        public bool AutoHeight { get; set; } = true;
        public string Caption { get => _caption; set { _caption = value ?? ""; Changed(); } }
        public CheckStyles CheckStyle { get; set; }
        public Image PictureChecked { get; set; }
    }
}

namespace DevExpress.XtraEditors.DXErrorProvider
{
    /// <summary>An ErrorProvider that can tell whether any error is shown and clear them all.</summary>
    public class DXErrorProvider : ErrorProvider
    {
        private readonly HashSet<Control> _controls = new HashSet<Control>();

        public DXErrorProvider() { }
        public DXErrorProvider(IContainer container) : base(container) { }

        public new void SetError(Control control, string text)
        {
            _controls.Add(control);
            base.SetError(control, text);
        }

        public bool HasErrors => _controls.Any(c => !string.IsNullOrEmpty(GetError(c)));

        public void ClearErrors()
        {
            foreach (var control in _controls)
                base.SetError(control, "");
            _controls.Clear();
        }
    }
}
