<%@ Page Language="C#" Inherits="Welririx.Property.PropertyCreate" %>
<!DOCTYPE html>
<html>
<head><title>Create Property Information</title></head>
<body>
<form id="form1" runat="server">
  <w:NavigationBar id="NavigationBar1" runat="server" Title="Create Property Information" />
  <w:GroupBox id="GroupBox1" runat="server" Title="Property">
    <w:EditBox id="ebPropertyID" runat="server" LabelText="Property ID" Bind="PO.PropertyID" />
    <w:EditBox id="ebExpireDate" runat="server" LabelText="Expire date" Bind="PO.ExpireDate" />
  </w:GroupBox>
  <w:Button id="button1" runat="server" Text="Save" RuleId="SavePropertyRule" />
  <w:Button id="button2" runat="server" Text="Close" RuleId="CloseRule" />
  <w:Button id="button3" runat="server" Visible="false" />
  <w:Button id="button4" runat="server" Visible="false" />
  <w:Button id="button5" runat="server" Visible="false" />
  <w:TabPane id="tabs" runat="server">
    <w:TabPage id="tpgInformation" runat="server" Title="Information" />
    <w:TabPage id="tabParcels" runat="server" Title="Parcels" />
    <w:TabPage id="tpgAddresses" runat="server" Title="Addresses" />
    <w:TabPage id="tpgContacts" runat="server" Title="Contacts" />
    <w:TabPage id="tpgHierarchy" runat="server" Title="Hierarchy" />
    <w:TabPage id="tpgAttachments" runat="server" Title="Attachments" />
    <w:TabPage id="tpgParcelCreateInfo" runat="server" Title="Parcel Information" />
    <w:TabPage id="tpgPropertyDistricts" runat="server" Title="Districts" />
    <w:TabPage id="tpgPropertyEasements" runat="server" Title="Easements" />
    <w:TabPage id="tpgPropertyLandUse" runat="server" Title="Land Use" />
    <w:TabPage id="tpgPropertyLegal" runat="server" Title="Legal" />
    <w:TabPage id="tpgPropertyNotices" runat="server" Title="Notices" />
    <w:TabPage id="tpgPropertyZoning" runat="server" Title="Zoning" />
  </w:TabPane>
</form>
</body>
</html>
