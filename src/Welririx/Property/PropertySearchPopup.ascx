<%@ Control Language="C#" Inherits="Welririx.Property.PropertySearchPopup" %>
<w:GroupBox id="GroupBox1" runat="server" Title="Property">
  <w:Label id="Label1" runat="server" Text="Property" />
  <w:EditBox id="ebPropertyID" runat="server" LabelText="Property ID" Bind="PropertyID" />
  <w:EditBox id="ebPropertyName" runat="server" LabelText="Name" Bind="PropertyName" />
  <w:Label id="Label2" runat="server" Text="Parcel" />
  <w:EditBox id="ebParcelID" runat="server" LabelText="Parcel ID" Bind="Property_Parcels.ParcelKey.ParcelID" />
  <w:EditBox id="ebParcelName" runat="server" LabelText="Parcel name" Bind="Property_Parcels.ParcelKey.ParcelName" />
  <w:Label id="Label3" runat="server" Text="Contact" Visible="false" />
  <w:EditBox id="hebLastName" runat="server" Bind="PropertyInformationContactLinks.ContactKey.LastName" Visible="false" />
  <w:EditBox id="hebFirstName" runat="server" Bind="PropertyInformationContactLinks.ContactKey.FirstName" Visible="false" />
</w:GroupBox>
<w:UserControlContainer id="uccPopupAddr" runat="server" />
<w:SearchGridLayout id="SearchGridLayout1" runat="server" />
<w:Grid id="grdSearch" runat="server" Title="Properties" Bind="Results" Moniker="Welririx.Property.PropertyInformation" KeyColumn="PropertyKey">
  <w:GridColumn id="PropertyKey" runat="server" Bind="PropertyKey" HideAlways="true" />
  <w:GridColumn id="PropertyID" runat="server" DisplayName="Property ID" Bind="PropertyID" />
  <w:GridColumn id="PropertyName" runat="server" DisplayName="Name" Bind="PropertyName" />
  <w:GridColumn id="gcVersion" runat="server" DisplayName="Version" Bind="Version" />
</w:Grid>
