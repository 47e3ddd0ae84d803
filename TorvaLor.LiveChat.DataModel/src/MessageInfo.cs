/*
 * Copies a Message row's columns into a plain object and resolves a sender display name for it.
 * The name comes from the agent's linked user when AgentId is set, otherwise from the client's
 * short name when ClientId is set. If neither id is set, or the lookup finds no row, Name stays
 * null.
 */
namespace TorvaLor.LiveChat.DataModel
{
    using System;

    public class MessageInfo
    {
        private int? agentId;
        private string body;
        private int? clientId;
        private DateTime? createdDate;
        private int? messageId;
        private string name;
        private int? portalId;
        private int? sessionId;

        public int? AgentId { get => agentId; set => agentId = value; }
        public string Body { get => body; set => body = value; }
        public int? ClientId { get => clientId; set => clientId = value; }
        public DateTime? CreatedDate { get => createdDate; set => createdDate = value; }
        public int? MessageId { get => messageId; set => messageId = value; }
        public string Name { get => name; set => name = value; }
        public int? PortalId { get => portalId; set => portalId = value; }
        public int? SessionId { get => sessionId; set => sessionId = value; }

        public MessageInfo(Message message)
        {
            AgentId = message.AgentId;
            Body = message.Body;
            ClientId = message.ClientId;
            CreatedDate = message.CreatedDate;
            MessageId = message.MessageId;
            PortalId = message.PortalId;
            SessionId = message.SessionId;

            // Agent wins when both ids are set, so ClientId is then ignored for naming; each
            // branch runs one primary-key load per MessageInfo built.
            if (message.AgentId.HasValue == true)
            {
                var agent = new Agent();
                // Convert.ToInt32 unwraps the id; HasValue was checked just above, so it is never
                // null here.
                if (agent.LoadByPrimaryKey(Convert.ToInt32(message.AgentId)))
                {
                    Name = agent.UpToUserByUserId.DisplayName;
                }
            }
            else if (message.ClientId.HasValue == true)
            {
                var client = new Client();
                if (client.LoadByPrimaryKey(Convert.ToInt32(message.ClientId)))
                {
                    // Client names show as first name plus last initial, e.g. "Anna Smith" becomes
                    // "Anna S"; an empty LastName leaves "Anna ".
                    Name = new ClientInfo(client).ShortName;
                }
            }
        }
    }
}
