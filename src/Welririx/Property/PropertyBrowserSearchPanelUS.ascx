<%@ Control Language="C#" Inherits="PropertyApplet.PropertyBrowserSearchPanelUS" %>
<w:EditBox id="ebPropertyID" runat="server" LabelText="Property ID" Bind="PO.PropertyID" />
<w:EditBox id="ebPropertyName" runat="server" LabelText="Name" Bind="PO.PropertyName" />
<w:EditBox id="ebPropertyType" runat="server" LabelText="Type" Bind="PO.PropertyType.Code" />
<w:GroupBox id="gbParcel" runat="server" Title="Parcel">
  <w:EditBox id="ebParcelID" runat="server" LabelText="Parcel ID" />
  <w:EditBox id="ebParcelName" runat="server" LabelText="Parcel name" />
  <w:EditBox id="ebParcelType" runat="server" LabelText="Parcel type" />
  <w:EditBox id="ebParcelStatus" runat="server" LabelText="Parcel status" />
  <w:EditBox id="ebCounty" runat="server" LabelText="County" />
  <w:EditBox id="ebArea" runat="server" LabelText="Area" />
  <w:EditBox id="ebSubdivision" runat="server" LabelText="Subdivision" />
</w:GroupBox>
<w:GroupBox id="gbAddress" runat="server" Title="Address">
  <w:EditBox id="ebHouseNumber" runat="server" LabelText="Number" Bind="Address.HouseNumber" />
  <w:EditBox id="ebStreet" runat="server" LabelText="Street" Bind="Address.Street" />
  <w:EditBox id="ebCity" runat="server" LabelText="City" Bind="Address.City" />
  <w:EditBox id="ebState" runat="server" LabelText="State" Bind="Address.State" />
  <w:EditBox id="ebZip" runat="server" LabelText="Zip" Bind="Address.Zip" />
</w:GroupBox>
<w:GroupBox id="gbAsset" runat="server" Title="Asset">
  <w:EditBox id="ACAssetParam_ddl" runat="server" LabelText="Asset type" />
</w:GroupBox>
<w:CheckBox id="cbExpired" runat="server" LabelText="Include expired versions" />
