<%@ Control Language="C#" %>
<w:GroupBox id="gbParcelSearch" runat="server" Title="Parcel">
  <w:EditBox id="ebParcelID" runat="server" LabelText="Parcel ID" Bind="ParcelID" />
  <w:EditBox id="ebParcelName" runat="server" LabelText="Name" Bind="ParcelName" />
  <w:EditBox id="ebSubdivision" runat="server" LabelText="Subdivision" Bind="SubdivisionCode" />
</w:GroupBox>
<w:SearchGridLayout id="SearchGridLayout1" runat="server" />
<w:Grid id="grdParcels" runat="server" Title="Parcels" Bind="Results" Moniker="Welririx.Property.Parcel" KeyColumn="gcParcelKey">
  <w:GridColumn id="gcParcelKey" runat="server" Bind="ParcelKey" HideAlways="true" />
  <w:GridColumn id="gcParcelID" runat="server" DisplayName="Parcel ID" Bind="ParcelID" />
  <w:GridColumn id="gcParcelName" runat="server" DisplayName="Name" Bind="ParcelName" />
  <w:GridColumn id="gcSubdivision" runat="server" DisplayName="Subdivision" Bind="SubdivisionCode" />
</w:Grid>
<w:Button id="cmdNewParcel" runat="server" Text="New parcel" RuleId="OnParcelAddRule" SourceID="grdParcels" />
