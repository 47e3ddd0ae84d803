namespace TorvaLor.LiveChat
{
    public partial class AgentChat
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.HiddenField hidAgentId;
        protected global::System.Web.UI.WebControls.HiddenField hidChatPageWebPath;
        protected global::System.Web.UI.WebControls.HiddenField hidIp;
        protected global::System.Web.UI.WebControls.HiddenField hidPortalId;
        protected global::System.Web.UI.WebControls.HiddenField hidUserId;
    }
}
