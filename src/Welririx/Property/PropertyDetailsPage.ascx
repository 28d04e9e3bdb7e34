<%@ Control Language="C#" Inherits="PropertyApplet.PropertyDetailsPage" %>
<w:EditBox id="ebPropertyID" runat="server" LabelText="Property ID" Bind="PO.PropertyID" Enabled="false" />
<w:EditBox id="ebPropertyName" runat="server" LabelText="Name" Bind="PO.PropertyName" Enabled="false" />
<w:Grid id="gridPropertyDetails" runat="server" Title="Groups" Bind="PO.PropertyInformationGroupLinks">
  <w:GridColumn id="gcGroupID" runat="server" DisplayName="Group ID" Bind="GroupKey.GroupID" />
  <w:GridColumn id="gcPropertyID" runat="server" DisplayName="Property ID" Bind="PropertyKey.PropertyID" />
  <w:GridColumn id="gcPropertyType" runat="server" DisplayName="Property type" Bind="PropertyKey.PropertyType.Code" />
</w:Grid>
<w:Grid id="grdOccupancy" runat="server" Title="Occupancy / Use" Bind="PO.PropertyOccupancyLinks">
  <w:GridColumn id="gcOccupancyID" runat="server" DisplayName="Description" Bind="OccupancyKey.PropertyOccupancyID" />
  <w:GridColumn id="gcOccupancyLocation" runat="server" DisplayName="Location" Bind="OccupancyKey.Location" />
  <w:GridColumn id="gcOccupancyMax" runat="server" DisplayName="Max occupancy" Bind="OccupancyKey.MaxOccupancy" />
</w:Grid>
<w:Grid id="grdVessel" runat="server" Title="Pressure Vessels" Bind="PO.PropertyVesselLinkLinks">
  <w:GridColumn id="gcVesselID" runat="server" DisplayName="Description" Bind="VesselKey.PropertyVesselID" />
  <w:GridColumn id="gcVesselSerial" runat="server" DisplayName="Serial number" Bind="VesselKey.SerialNumber" />
</w:Grid>
