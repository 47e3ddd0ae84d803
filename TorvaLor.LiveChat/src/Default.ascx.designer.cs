namespace TorvaLor.LiveChat
{
    public partial class Default
    {
        protected global::System.Web.UI.WebControls.HyperLink lnkChat;
        protected global::System.Web.UI.WebControls.Panel pnlSignIntoDifferentAccount;
        protected global::System.Web.UI.WebControls.TextBox txtWelcomeMessage;
        protected global::System.Web.UI.WebControls.TextBox txtChatOnlineMessage;
        protected global::System.Web.UI.WebControls.TextBox txtChatOfflineMessage;
        protected global::System.Web.UI.WebControls.TextBox txtQueueTimeout;
        protected global::System.Web.UI.WebControls.TextBox txtQueueTimeoutMessage;
        protected global::System.Web.UI.WebControls.Button btnSave;
    }
}
