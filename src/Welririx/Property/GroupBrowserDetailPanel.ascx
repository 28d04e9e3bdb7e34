<%@ Control Language="C#" %>
<w:EditBox id="ebGroupID" runat="server" LabelText="Group ID" Bind="PO.GroupID" Enabled="false" />
<w:Grid id="grdOccupancy" runat="server" Title="Occupancy / Use" Bind="PO.GroupOccupancyLinks">
  <w:GridColumn id="gcOccupancyID" runat="server" DisplayName="Description" Bind="OccupancyKey.PropertyOccupancyID" />
  <w:GridColumn id="gcOccupancyLocation" runat="server" DisplayName="Location" Bind="OccupancyKey.Location" />
</w:Grid>
<w:Grid id="grdVessel" runat="server" Title="Pressure Vessels" Bind="PO.GroupVesselLinks">
  <w:GridColumn id="gcVesselID" runat="server" DisplayName="Description" Bind="VesselKey.PropertyVesselID" />
  <w:GridColumn id="gcVesselSerial" runat="server" DisplayName="Serial number" Bind="VesselKey.SerialNumber" />
</w:Grid>
