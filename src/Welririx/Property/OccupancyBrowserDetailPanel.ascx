<%@ Control Language="C#" %>
<w:EditBox id="ebOccupancyID" runat="server" LabelText="Description" Bind="PO.PropertyOccupancyID" Enabled="false" />
<w:EditBox id="ebStatus" runat="server" LabelText="Status" Bind="PO.Status.Code" Enabled="false" />
<w:EditBox id="ebType" runat="server" LabelText="Type" Bind="PO.Type.Code" Enabled="false" />
<w:EditBox id="ebLocation" runat="server" LabelText="Location" Bind="PO.Location" Enabled="false" />
<w:EditBox id="ebCode" runat="server" LabelText="Occupancy code" Bind="PO.Code" Enabled="false" />
<w:EditBox id="ebMaxOccupancy" runat="server" LabelText="Max occupancy" Bind="PO.MaxOccupancy" Enabled="false" />
<w:EditBox id="ebSqFootage" runat="server" LabelText="Sq. footage" Bind="PO.SqFootage" Enabled="false" />
<w:EditBox id="ebComments" runat="server" LabelText="Comments" Bind="PO.Comments" Enabled="false" />
<w:EditBox id="ebEffectiveDate" runat="server" LabelText="Effective date" Bind="PO.EffectiveDate" Enabled="false" />
