/*
 * Two plain data holders: SessionState pairs a chat session's message list with a fallback message
 * id, and FlexigridSearchCriteria gathers portal, paging, sort and text-search inputs for a grid
 * query.
 */
using System;
using System.Linq;
using System.Data.Common;
using System.Collections.Generic;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;

namespace TorvaLor.LiveChat.DataModel
{
    public class SessionState
    {
        private readonly int _messageId;

        /// <summary>
        /// Uses the MessageId of the list's last element when there are messages, otherwise the id
        /// given to the constructor; an empty list with messageId 42 yields 42. Messages must not
        /// be null here, since Count is read directly.
        /// </summary>
        public int LastMessageId => Convert.ToInt32(Messages.Count > 0 ? Messages.LastOrDefault().MessageId : _messageId);

        public List<MessageInfo> Messages { get; set; }

        public int SessionId { get; set; }

        public SessionState(List<MessageInfo> messages, int sessionId, int messageId)
        {
            Messages = messages;
            SessionId = sessionId;
            _messageId = messageId;
        }
    }

    public class FlexigridSearchCriteria
    {
        public int PortalId { get; set; }

        public int PageNumber { get; set; }

        public int PageSize { get; set; }

        public string SortColumn { get; set; }

        public EntitySpaces.DynamicQuery.esOrderByDirection SortDirection { get; set; }

        public string Query { get; set; }

        public string QueryColumns { get; set; }
    }
}
