<%@ Control Language="C#" Inherits="PropertyApplet.PropertyDetailPanel" %>
<w:Grid id="gridProperty" runat="server" />
