<%@ Control Language="C#" %>
<w:EditBox id="ebVesselID" runat="server" LabelText="Description" Bind="PO.PropertyVesselID" Enabled="false" />
<w:EditBox id="ebStatus" runat="server" LabelText="Status" Bind="PO.Status.Code" Enabled="false" />
<w:EditBox id="ebType" runat="server" LabelText="Type" Bind="PO.Type.Code" Enabled="false" />
<w:EditBox id="ebAsmeCode" runat="server" LabelText="ASME code" Bind="PO.ASME_Code.Code" Enabled="false" />
<w:EditBox id="ebLocation" runat="server" LabelText="Location" Bind="PO.Location" Enabled="false" />
<w:EditBox id="ebCapacity" runat="server" LabelText="Capacity" Bind="PO.Capacity" Enabled="false" />
<w:EditBox id="ebMfg" runat="server" LabelText="Manufacturer" Bind="PO.Mfg" Enabled="false" />
<w:EditBox id="ebSerialNumber" runat="server" LabelText="Serial number" Bind="PO.SerialNumber" Enabled="false" />
<w:CheckBox id="cbSteam" runat="server" LabelText="Steam" Bind="PO.Steam" Enabled="false" />
