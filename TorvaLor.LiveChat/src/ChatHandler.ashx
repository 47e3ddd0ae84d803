<%@ WebHandler Language="C#" Class="TorvaLor.LiveChat.ChatHandler" %>
