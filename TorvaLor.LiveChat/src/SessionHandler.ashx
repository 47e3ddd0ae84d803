<%@ WebHandler Language="C#" Class="TorvaLor.LiveChat.SessionHandler" %>
