<%@ Control Language="C#" %>
<w:Tree id="Tree" runat="server" RootText="Property" />
