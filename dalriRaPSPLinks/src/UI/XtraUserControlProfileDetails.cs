/*
 * Edits one configuration profile: a name, plus a payment-provider id and a billing-system id,
 * each picked from a list of (display name, id) tuples. The Load handler binds whatever lists the
 * fields hold at that moment, so InitData has to be called before the control loads. LoadData
 * fills the editors, the properties read the values back, and ValidateData marks empty fields with
 * error icons.
 */
using dalriRaPSPLinks.Models.XML;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace dalriRaPSPLinks.UI
{
    public partial class XtraUserControlProfileDetails : DevExpress.XtraEditors.XtraUserControl
    {
        /// <summary>
        /// Item1 is the text shown in the lookup and Item2 is the id stored as its value; InitData
        /// replaces both lists.
        /// </summary>
        private List<Tuple<string, int>> _listPSP = new List<Tuple<string, int>>();
        private List<Tuple<string, int>> _listSystem = new List<Tuple<string, int>>();

        public XtraUserControlProfileDetails()
        {
            InitializeComponent();
        }

        public string ProfileName { get { return textEditProfileName.Text ?? ""; } }

        /// <summary>
        /// Is null when nothing is chosen or the edit value is not a boxed int.
        /// </summary>
        public int? PSPId { get { return lookUpEditPSP.EditValue as int?; } }

        public int? SystemId { get { return lookUpEditSystem.EditValue as int?; } }

        private void XtraUserControlProfileDetails_Load(object sender, EventArgs e)
        {
            dxErrorProvider1.SetIconAlignment(textEditProfileName, ErrorIconAlignment.MiddleRight);
            dxErrorProvider1.SetIconAlignment(lookUpEditPSP, ErrorIconAlignment.MiddleRight);
            dxErrorProvider1.SetIconAlignment(lookUpEditSystem, ErrorIconAlignment.MiddleRight);

            bindingSourcePSPList.DataSource = _listPSP;
            bindingSourceSystemList.DataSource = _listSystem;
        }

        /// <summary>
        /// Only swaps the fields; once Load has run, the binding sources keep showing the old
        /// lists.
        /// </summary>
        public void InitData(List<Tuple<string, int>> listPSP, List<Tuple<string, int>> listSystem)
        {
            _listPSP = listPSP;
            _listSystem = listSystem;
        }

        public void LoadData(string profileName, int pspId, int systemId)
        {
            textEditProfileName.EditValue = profileName;
            lookUpEditPSP.EditValue = pspId;
            lookUpEditSystem.EditValue = systemId;
        }

        /// <summary>
        /// Returns false at once, without touching error icons, if the form's own validation fails.
        /// Otherwise it clears old errors and sets one per empty field so that every problem shows
        /// together. It returns true only when no error is set.
        /// </summary>
        public bool ValidateData()
        {
            if (Validate())
            {
                dxErrorProvider1.ClearErrors();
                if (string.IsNullOrEmpty(textEditProfileName.Text))
                    dxErrorProvider1.SetError(textEditProfileName, "Podaj nazwę dla profilu konfiguracyjnego.");

                if (lookUpEditPSP.EditValue == null)
                    dxErrorProvider1.SetError(lookUpEditPSP, "Wybierz dostawcę bramki płatniczej.");

                if (lookUpEditSystem.EditValue == null)
                    dxErrorProvider1.SetError(lookUpEditSystem, "Wybierz system fakturujący.");

                return !dxErrorProvider1.HasErrors;
            }
            else
                return false;
        }
    }
}
