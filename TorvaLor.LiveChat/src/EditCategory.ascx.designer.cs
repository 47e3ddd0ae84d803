namespace TorvaLor.LiveChat
{
    public partial class EditCategory
    {
        protected global::System.Web.UI.WebControls.HiddenField hidCategoryId;
        protected global::System.Web.UI.WebControls.TextBox txtCategoryName;
        protected global::System.Web.UI.WebControls.DropDownList ddlCategories;
        protected global::System.Web.UI.WebControls.LinkButton btnSave;
        protected global::System.Web.UI.WebControls.LinkButton btnDelete;
        protected global::System.Web.UI.WebControls.LinkButton btnCancel;
    }
}
