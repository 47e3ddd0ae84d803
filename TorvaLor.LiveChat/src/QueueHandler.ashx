<%@ WebHandler Language="C#" Class="TorvaLor.LiveChat.QueueHandler" %>
