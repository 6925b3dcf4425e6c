<%@ WebService Language="C#" CodeBehind="Service1.asmx.cs" Class="webServiceTalroTix.Service1" %>
