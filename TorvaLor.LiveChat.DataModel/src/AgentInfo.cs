/*
 * Flat view of one agent: its key fields are copied from an Agent, and name properties are read
 * from a User record loaded once in the constructor when the agent has a UserId.
 */
using System;

namespace TorvaLor.LiveChat.DataModel
{
    public class AgentInfo
    {
        public Int32? AgentId { get; set; }
        public Boolean? IsLoggedIn { get; set; }
        public Int32? PortalId { get; set; }
        public Int32? UserId { get; set; }

        public string DisplayName
        {
            get { return _user.DisplayName; }
        }

        public string FullName
        {
            get { return String.Format("{0} {1}", _user.FirstName, _user.LastName); }
        }

        public string ShortName
        {
            // First name plus last-name initial, e.g. "Ann" and "Lee" give "Ann L"; an empty last
            // name gives "Ann " with a trailing space.
            get { return String.Format("{0} {1}", _user.FirstName, String.IsNullOrEmpty(_user.LastName) ? String.Empty : _user.LastName.Substring(0, 1)); }
        }

        /// <summary>
        /// Never reloaded; after the parameterless constructor or a null UserId, the name
        /// properties read from this empty User.
        /// </summary>
        private readonly User _user = new User();

        public AgentInfo()
        {
        }

        public AgentInfo(Agent agent)
        {
            AgentId = agent.AgentId;
            IsLoggedIn = agent.IsLoggedIn;
            PortalId = agent.PortalId;
            UserId = agent.UserId;
            if (agent.UserId.HasValue)
                _user.LoadByPrimaryKey(Convert.ToInt32(agent.UserId));
        }
    }
}
