/*
 * Plain holder for a client's identity and contact fields, copied from a Client entity, with two
 * display-name helpers.
 */
#region Using directives


using System.Xml.Serialization;

#endregion

namespace TorvaLor.LiveChat.DataModel
{
    public class ClientInfo
    {
        public int? ClientId { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string Ip { get; set; }
        public string LastName { get; set; }
        public int? PortalId { get; set; }
        public int? UserId { get; set; }
        
        public string FullName
        {
            get
            {
                // A null or empty LastName still leaves a trailing space, e.g. "Ann ".
                return string.Format("{0} {1}", this.FirstName, this.LastName);
            }
        }

        public string ShortName
        {
            get
            {
                // First name plus the initial of the last name, e.g. "Ann Lee" becomes "Ann L";
                // with no last name the trailing space remains.
                return string.Format("{0} {1}", this.FirstName, string.IsNullOrEmpty(this.LastName) ? string.Empty : this.LastName.Substring(0, 1));
            } 
        }

        public ClientInfo() { }
        /// <summary>
        /// Copies each field one to one; a null client throws.
        /// </summary>
        public ClientInfo(Client client)
        {
            this.ClientId = client.ClientId;
            this.Email = client.Email;
            this.FirstName = client.FirstName;
            this.Ip = client.Ip;
            this.LastName = client.LastName;
            this.PortalId = client.PortalId;
            this.UserId = client.UserId;
        }
    }
}
