<%@ Control Language="C#" Inherits="PropertyApplet.PropertyBrowserDetailPanel" %>
<w:EditBox id="ebPropertyID" runat="server" LabelText="Property ID" Bind="PO.PropertyID" Enabled="false" />
<w:EditBox id="ebName" runat="server" LabelText="Name" Bind="PO.PropertyName" Enabled="false" />
<w:EditBox id="ebType" runat="server" LabelText="Type" Bind="PO.PropertyType.Code" Enabled="false" />
<w:EditBox id="ebStatus" runat="server" LabelText="Status" Bind="PO.Status.Code" Enabled="false" />
<w:EditBox id="ebLandMark" runat="server" LabelText="Landmark" Bind="PO.LandMark" Enabled="false" />
<w:EditBox id="ebCensusTrace" runat="server" LabelText="Census tract" Bind="PO.CensusTract" Enabled="false" />
<w:EditBox id="ebTaxBlock" runat="server" LabelText="Tax block" Bind="PO.TaxBlock" Enabled="false" />
<w:EditBox id="ebCounty" runat="server" LabelText="County" Bind="PO.County" Enabled="false" />
<w:EditBox id="ebSubDivision" runat="server" LabelText="Subdivision" Bind="PO.SubDivision" Enabled="false" />
<w:EditBox id="ebHealthArea" runat="server" LabelText="Health area" Bind="PO.HealthArea" Enabled="false" />
<w:EditBox id="ebLegalOwner" runat="server" LabelText="Legal owner" Bind="PO.LegalOwner" Enabled="false" />
<w:EditBox id="ebNotes" runat="server" LabelText="Notes" Bind="PO.Notes" Enabled="false" />
<w:CheckBox id="cbCityOwned" runat="server" LabelText="City owned" Bind="PO.CityOwned" Enabled="false" />
<w:CheckBox id="cbTaxExempt" runat="server" LabelText="Tax exempt" Bind="PO.TaxExempt" Enabled="false" />
<w:CheckBox id="cbVacant" runat="server" LabelText="Vacant" Bind="PO.Vacant" Enabled="false" />
<w:Button id="cmdOpen" runat="server" Text="Open property" RuleId="OpenInfoViewer" />
<w:Grid id="grdContacts" runat="server" Title="Contacts" Bind="PO.PropertyInformationContactLinks" KeyColumn="gcContactKey" OnRowChooseRuleId="OnContactZoom">
  <w:GridColumn id="gcContactKey" runat="server" Bind="ContactKey.ContactKey" HideAlways="true" />
  <w:GridColumn id="gcLastName" runat="server" DisplayName="Last name" Bind="ContactKey.LastName" />
  <w:GridColumn id="gcFirstName" runat="server" DisplayName="First name" Bind="ContactKey.FirstName" />
  <w:GridColumn id="gcDayPhone" runat="server" DisplayName="Phone" Bind="ContactKey.DayPhone" />
</w:Grid>
