<%@ Control Language="C#" %>
<w:Label id="lblAttachments" runat="server" Text="No attachments." />
