<%@ Control Language="C#" Inherits="PropertyApplet.PropertyViewerInfo" %>
<w:EditBox id="ebName" runat="server" LabelText="Name" Bind="PO.PropertyName"  />
<w:EditBox id="ebType" runat="server" LabelText="Type" Bind="PO.PropertyType.Code"  />
<w:EditBox id="ebStatus" runat="server" LabelText="Status" Bind="PO.Status.Code"  />
<w:EditBox id="ebLandMark" runat="server" LabelText="Landmark" Bind="PO.LandMark"  />
<w:EditBox id="ebCensusTrace" runat="server" LabelText="Census tract" Bind="PO.CensusTract"  />
<w:EditBox id="ebTaxBlock" runat="server" LabelText="Tax block" Bind="PO.TaxBlock"  />
<w:EditBox id="ebCounty" runat="server" LabelText="County" Bind="PO.County"  />
<w:EditBox id="ebSubDivision" runat="server" LabelText="Subdivision" Bind="PO.SubDivision"  />
<w:EditBox id="ebHealthArea" runat="server" LabelText="Health area" Bind="PO.HealthArea"  />
<w:EditBox id="ebLegalOwner" runat="server" LabelText="Legal owner" Bind="PO.LegalOwner"  />
<w:EditBox id="ebNotes" runat="server" LabelText="Notes" Bind="PO.Notes"  />
<w:CheckBox id="cbCityOwned" runat="server" LabelText="City owned" Bind="PO.CityOwned"  />
<w:CheckBox id="cbTaxExempt" runat="server" LabelText="Tax exempt" Bind="PO.TaxExempt"  />
<w:CheckBox id="cbVacant" runat="server" LabelText="Vacant" Bind="PO.Vacant"  />
