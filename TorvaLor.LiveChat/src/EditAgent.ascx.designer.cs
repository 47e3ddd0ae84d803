namespace TorvaLor.LiveChat
{
    public partial class EditAgent
    {
        protected global::System.Web.UI.WebControls.HiddenField hidAgentId;

        protected global::System.Web.UI.WebControls.DropDownList ddlDNNUsers;

        protected global::System.Web.UI.WebControls.LinkButton btnSave;

        protected global::System.Web.UI.WebControls.LinkButton btnDelete;

        protected global::System.Web.UI.WebControls.LinkButton btnCancel;
    }
}
