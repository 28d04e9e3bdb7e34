<%@ Control Language="C#" %>
<w:GroupBox id="gbAddressSearch" runat="server" Title="Address">
  <w:EditBox id="ebHouseNumber" runat="server" LabelText="Number" Bind="HouseNumber" />
  <w:EditBox id="ebStreet" runat="server" LabelText="Street" Bind="Street" />
  <w:EditBox id="ebCity" runat="server" LabelText="City" Bind="City" />
  <w:EditBox id="ebZip" runat="server" LabelText="Zip" Bind="Zip" />
</w:GroupBox>
<w:Button id="cmdSearch" runat="server" Text="Search" RuleId="__search" />
<w:Button id="cmdChoose" runat="server" Text="OK" RuleId="OnAddressChosen" SourceID="grdAddresses" />
<w:Button id="cmdQuit" runat="server" Text="Quit" RuleId="QuitSearch" />
<w:Grid id="grdAddresses" runat="server" Title="Addresses" Bind="Results" Moniker="Welririx.Property.Address" KeyColumn="gcAddressKey">
  <w:GridColumn id="gcAddressKey" runat="server" Bind="AddressKey" HideAlways="true" />
  <w:GridColumn id="gcHouseNumber" runat="server" DisplayName="Number" Bind="HouseNumber" />
  <w:GridColumn id="gcStreet" runat="server" DisplayName="Street" Bind="Street" />
  <w:GridColumn id="gcCity" runat="server" DisplayName="City" Bind="City" />
  <w:GridColumn id="gcZip" runat="server" DisplayName="Zip" Bind="Zip" />
</w:Grid>
