/*
 * Shows key/value configuration parameters in a grid where keys are read-only, values are
 * editable, and rows cannot be added or deleted.
 */
using dorvaRel.Helpers.Classes.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace dalriRaPSPLinks.UI
{
    public partial class XtraUserControlPSPConfigParams : DevExpress.XtraEditors.XtraUserControl
    {

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<SerializableKeyValuePair> ConfigParams { get; set; } = new List<SerializableKeyValuePair>();

        public XtraUserControlPSPConfigParams()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Binds the caller's own list, so edits made in the grid change the objects the caller
        /// holds.
        /// </summary>
        public void LoadData(List<SerializableKeyValuePair> list)
        {
            ConfigParams = list;
            bindingSourceConfigParams.DataSource = list;
        }

        /// <summary>
        /// Only unbinds the grid; ConfigParams keeps the last loaded list.
        /// </summary>
        public void ClearData()
        {
            bindingSourceConfigParams.DataSource = null;
        }
    }

}
