<%@ WebHandler Language="C#" Class="TorvaLor.LiveChat.CategoryHandler" %>
