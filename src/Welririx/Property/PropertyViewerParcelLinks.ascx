<%@ Control Language="C#" Inherits="PropertyApplet.PropertyViewerParcelLinks" %>
<w:Grid id="grdProperty2Parcels" runat="server" Title="Parcels" Bind="PO.Property_Parcels" KeyColumn="gcParcelKey" CanAdd="true" CanDelete="true" OnRowAddRuleId="ParcelPopupRule" OnRowDeleteRuleId="DeleteParcelRule">
  <w:GridColumn id="gcParcelKey" runat="server" Bind="ParcelKey.ParcelKey" HideAlways="true" />
  <w:GridColumn id="gcParcelID" runat="server" DisplayName="Parcel ID" Bind="ParcelKey.ParcelID" />
  <w:GridColumn id="gcParcelName" runat="server" DisplayName="Name" Bind="ParcelKey.ParcelName" />
  <w:GridColumn id="gcType" runat="server" DisplayName="Type" Bind="ParcelKey.ParcelType.Code" />
  <w:GridColumn id="gcStatus" runat="server" DisplayName="Status" Bind="ParcelKey.ParcelStatus.Code" />
  <w:GridColumn id="gcArea" runat="server" DisplayName="Area" Bind="ParcelKey.Area.Code" />
  <w:GridColumn id="gridColumn1" runat="server" DisplayName="County" Bind="ParcelKey.County.Code" />
  <w:GridColumn id="gcParcelID1" runat="server" DisplayName="Subdivision" Bind="ParcelKey.SubdivisionCode" />
</w:Grid>
