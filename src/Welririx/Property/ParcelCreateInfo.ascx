<%@ Control Language="C#" %>
<w:EditBox id="ebParcelID" runat="server" LabelText="Parcel ID" Bind="PARCEL.ParcelID" />
<w:EditBox id="ebParcelName" runat="server" LabelText="Name" Bind="PARCEL.ParcelName" />
<w:EditBox id="ebParcelType" runat="server" LabelText="Type" Bind="PARCEL.ParcelType.Code" />
<w:EditBox id="ebParcelStatus" runat="server" LabelText="Status" Bind="PARCEL.ParcelStatus.Code" />
<w:EditBox id="ebCounty" runat="server" LabelText="County" Bind="PARCEL.County.Code" />
<w:EditBox id="ebArea" runat="server" LabelText="Area" Bind="PARCEL.Area.Code" />
<w:EditBox id="ebSubdivision" runat="server" LabelText="Subdivision" Bind="PARCEL.SubdivisionCode" />
<w:Button id="cmdSave" runat="server" Text="Save" RuleId="SaveParcelRule" />
<w:Button id="cmdCancel" runat="server" Text="Cancel" RuleId="CancelRule" />
