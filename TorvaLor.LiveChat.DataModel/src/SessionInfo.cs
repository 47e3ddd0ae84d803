/*
 * Wraps a Session entity in a view that holds the related agent and client as objects instead of
 * bare ids. The constructor copies each Session column into a matching nullable property, then
 * loads the Agent and Client rows by their ids and wraps them in AgentInfo and ClientInfo. Right
 * after construction Agent and Client are never null, even when the session has no agent or client
 * id. CategoryName goes back to the category table on every read.
 */
using TorvaLor.LiveChat.DataModel;

namespace TorvaLor.LiveChat.DataModel
{
    /// <summary>
    /// This class contains actual reference types to the Agent and Client
    /// objects (vs integer foreign keys).
    /// </summary>

    public class SessionInfo
    {
        /// <summary>
        /// Agent and Client hold wrappers around loaded rows, and the nullable fields below mirror
        /// the Session columns one to one.
        /// </summary>
        private AgentInfo agentInfo;
        private ClientInfo clientInfo;
        private int? agentId;
        private int? categoryId;
        private int? clientId;
        private System.DateTime? createdDate;
        private bool? isActive;
        private System.DateTime? modifiedDate;
        private string notes;
        private int? portalId;
        private string question;
        private int? sessionId;
        private string urlReferrer;



        public AgentInfo Agent
        {
            get => agentInfo;
            set => agentInfo = value;
        }

        public ClientInfo Client
        {
            get => clientInfo;
            set => clientInfo = value;
        }

        public int? AgentId
        {
            get => agentId;
            set => agentId = value;
        }

        public int? CategoryId
        {
            get => categoryId;
            set => categoryId = value;
        }

        public int? ClientId
        {
            get => clientId;
            set => clientId = value;
        }

        public System.DateTime? CreatedDate
        {
            get => createdDate;
            set => createdDate = value;
        }

        public bool? IsActive
        {
            get => isActive;
            set => isActive = value;
        }

        public System.DateTime? ModifiedDate
        {
            get => modifiedDate;
            set => modifiedDate = value;
        }

        public string Notes
        {
            get => notes;
            set => notes = value;
        }

        public int? PortalId
        {
            get => portalId;
            set => portalId = value;
        }

        public string Question
        {
            get => question;
            set => question = value;
        }

        public int? SessionId
        {
            get => sessionId;
            set => sessionId = value;
        }

        public string UrlReferrer
        {
            get => urlReferrer;
            set => urlReferrer = value;
        }

        /// <summary>
        /// Nothing is cached, so each read creates a Category and loads it by primary key. A
        /// session with no CategoryId gives string.Empty, not null.
        /// </summary>
        public string CategoryName
        {
            get
            {
                var output = string.Empty;
                if (CategoryId.HasValue)
                {
                    var category = new Category();
                    // HasValue is checked just above, so the conversion never sees a null id.
                    category.LoadByPrimaryKey(System.Convert.ToInt32(CategoryId));
                    output = category.Name;
                }
                return output;
            }
        }

        public SessionInfo(Session session)
        {
            AgentId = session.AgentId;
            CategoryId = session.CategoryId;
            ClientId = session.ClientId;
            CreatedDate = session.CreatedDate;
            IsActive = session.IsActive;
            ModifiedDate = session.ModifiedDate;
            Notes = session.Notes;
            PortalId = session.PortalId;
            Question = session.Question;
            SessionId = session.SessionId;
            UrlReferrer = session.UrlReferrer;

            // Empty defaults are set first so Agent and Client stay non-null when the ids are
            // missing. The branches below replace them only when an id has a value.
            Agent = new AgentInfo();
            Client = new ClientInfo();

            if (session.AgentId.HasValue)
            {
                var agent = new Agent();
                // The id is known to be non-null here, so Convert.ToInt32 only unwraps it.
                agent.LoadByPrimaryKey(System.Convert.ToInt32(session.AgentId));
                Agent = new AgentInfo(agent);
            }

            if (session.ClientId.HasValue)
            {
                var client = new Client();
                client.LoadByPrimaryKey(System.Convert.ToInt32(session.ClientId));
                Client = new ClientInfo(client);
            }
        }
    }
}
