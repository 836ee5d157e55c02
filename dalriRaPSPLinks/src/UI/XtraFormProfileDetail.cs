/*
 * Builds a fixed-size, non-resizable dialog around the profile details control, with OK and Cancel
 * below it. Cancel closes the dialog through its DialogResult. OK has no DialogResult and closes
 * only when its handler finds the details valid, so invalid input keeps the dialog open.
 */
using System;
using System.Windows.Forms;

namespace dalriRaPSPLinks.UI
{
    /// <summary>
    /// The new profile dialog; OK closes it only when the profile details are valid.
    /// </summary>
    public class XtraFormProfileDetail : DevExpress.XtraEditors.XtraForm
    {
        public XtraUserControlProfileDetails XtraUserControlProfileDetails { get; } = new XtraUserControlProfileDetails();

        private readonly DevExpress.XtraEditors.SimpleButton simpleButtonOK = new DevExpress.XtraEditors.SimpleButton();
        private readonly DevExpress.XtraEditors.SimpleButton simpleButtonCancel = new DevExpress.XtraEditors.SimpleButton();

        public XtraFormProfileDetail()
        {
            Text = "Profil konfiguracyjny";
            ClientSize = new System.Drawing.Size(445, 195);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = false;

            XtraUserControlProfileDetails.Dock = DockStyle.Top;
            XtraUserControlProfileDetails.Height = 153;

            simpleButtonOK.Text = "OK";
            simpleButtonOK.SetBounds(277, 162, 75, 23);
            simpleButtonOK.Click += simpleButtonOK_Click;

            simpleButtonCancel.Text = "Anuluj";
            simpleButtonCancel.SetBounds(358, 162, 75, 23);
            simpleButtonCancel.DialogResult = DialogResult.Cancel;

            Controls.AddRange(new Control[] { XtraUserControlProfileDetails, simpleButtonOK, simpleButtonCancel });
            // Enter goes through the same click handler, so it is validated like a mouse click;
            // Escape cancels.
            AcceptButton = simpleButtonOK;
            CancelButton = simpleButtonCancel;
        }

        private void simpleButtonOK_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes a modal form. When ValidateData returns false, nothing
            // is set and the user stays to correct the fields.
            if (XtraUserControlProfileDetails.ValidateData())
                DialogResult = DialogResult.OK;
        }
    }
}
