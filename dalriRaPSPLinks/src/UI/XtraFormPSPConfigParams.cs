/*
 * Builds a profile editing dialog entirely in code. A caption and a text box for the database
 * connection string sit at the top, the provider parameter control fills the middle, and OK and
 * Cancel sit in a bottom strip. Both buttons close the form only through their DialogResult, so
 * the input is not checked here.
 */
using System.Windows.Forms;

namespace dalriRaPSPLinks.UI
{
    /// <summary>
    /// The profile edit dialog: the system's connection string and the provider's parameters.
    /// </summary>
    public class XtraFormPSPConfigParams : DevExpress.XtraEditors.XtraForm
    {
        public XtraUserControlPSPConfigParams XtraUserControlPSPConfigParams { get; } = new XtraUserControlPSPConfigParams();

        private readonly DevExpress.XtraEditors.TextEdit textEditConnectionString = new DevExpress.XtraEditors.TextEdit();

        public string ConnectionString
        {
            get { return textEditConnectionString.Text; }
            set { textEditConnectionString.Text = value; }
        }

        public XtraFormPSPConfigParams()
        {
            Text = "Parametry profilu";
            ClientSize = new System.Drawing.Size(600, 450);
            StartPosition = FormStartPosition.CenterParent;

            var labelConnectionString = new Label { Text = "Parametry połączenia z bazą danych systemu", Dock = DockStyle.Top, Height = 20 };
            textEditConnectionString.Dock = DockStyle.Top;
            XtraUserControlPSPConfigParams.Dock = DockStyle.Fill;

            var panelButtons = new Panel { Dock = DockStyle.Bottom, Size = new System.Drawing.Size(600, 35) };
            var simpleButtonOK = new DevExpress.XtraEditors.SimpleButton { Text = "OK", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Top | AnchorStyles.Right };
            var simpleButtonCancel = new DevExpress.XtraEditors.SimpleButton { Text = "Anuluj", DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Top | AnchorStyles.Right };
            // These are fixed positions in the 600-pixel strip: Cancel ends at 588, and OK ends at
            // 507, 6 pixels to its left. The Right anchor keeps both buttons against the right
            // edge when the form is resized.
            simpleButtonOK.SetBounds(432, 6, 75, 23);
            simpleButtonCancel.SetBounds(513, 6, 75, 23);
            panelButtons.Controls.AddRange(new Control[] { simpleButtonOK, simpleButtonCancel });

            // Docking runs from the end of the Controls collection back to its start. The button
            // strip therefore docks first at the bottom, then the label takes the top, then the
            // text box goes under it. The parameter control docks last and fills what remains.
            Controls.AddRange(new Control[] { XtraUserControlPSPConfigParams, textEditConnectionString, labelConnectionString, panelButtons });
            AcceptButton = simpleButtonOK;
            CancelButton = simpleButtonCancel;
        }
    }
}
