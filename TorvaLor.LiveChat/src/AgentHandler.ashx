<%@ WebHandler Language="C#" Class="TorvaLor.LiveChat.AgentHandler" %>
