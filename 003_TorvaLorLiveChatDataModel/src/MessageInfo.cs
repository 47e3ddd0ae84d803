namespace TorvaLor.LiveChat.DataModel
{
    using System;

    /// <summary>
    /// Display view of a Message; Name holds the sender's name, taken from the agent when AgentId
    /// is set, otherwise from the client.
    /// </summary>
    public class MessageInfo
    {
        private int? m;
        private string n;
        private int? o;
        private DateTime? p;
        private int? q;
        private string r;
        private int? s;
        private int? t;

        public int? AgentId { get => m; set => m = value; }
        public string Body { get => n; set => n = value; }
        public int? ClientId { get => o; set => o = value; }
        public DateTime? CreatedDate { get => p; set => p = value; }
        public int? MessageId { get => q; set => q = value; }
        public string Name { get => r; set => r = value; }
        public int? PortalId { get => s; set => s = value; }
        public int? SessionId { get => t; set => t = value; }

        public MessageInfo(Message message)
        {
            AgentId = message.AgentId;
            Body = message.Body;
            ClientId = message.ClientId;
            CreatedDate = message.CreatedDate;
            MessageId = message.MessageId;
            PortalId = message.PortalId;
            SessionId = message.SessionId;

            // Agent takes precedence: a message carrying both ids is named after the agent and the
            // client is never loaded.
            if (message.AgentId.HasValue == true)
            {
                var agent = new Agent();
                // If the row is not found, Name stays null rather than failing.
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
