<%@ Control Language="C#" %>
<w:Grid id="gridAddressLinks" runat="server" Title="Addresses" Bind="PO.PropertyAddressLinks" KeyColumn="gcAddressKey" CanAdd="true" CanDelete="true" OnRowAddRuleId="AddressPopupRule" OnRowDeleteRuleId="DeleteAddressLinkRule">
  <w:GridColumn id="gcAddressKey" runat="server" Bind="AddressKey.AddressKey" HideAlways="true" />
  <w:GridColumn id="gcHouseNumber" runat="server" DisplayName="Number" Bind="AddressKey.HouseNumber" />
  <w:GridColumn id="gcStreet" runat="server" DisplayName="Street" Bind="AddressKey.Street" />
  <w:GridColumn id="gcCity" runat="server" DisplayName="City" Bind="AddressKey.City" />
  <w:GridColumn id="gcZip" runat="server" DisplayName="Zip" Bind="AddressKey.Zip" />
</w:Grid>
