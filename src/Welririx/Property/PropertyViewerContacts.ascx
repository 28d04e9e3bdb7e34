<%@ Control Language="C#" %>
<w:Grid id="grdContacts" runat="server" Title="Contacts" Bind="PO.PropertyInformationContactLinks" KeyColumn="gcContactKey" CanAdd="true" CanDelete="true" OnRowAddRuleId="ContactPopupRule" OnRowDeleteRuleId="DeleteContactLinkRule">
  <w:GridColumn id="gcContactKey" runat="server" Bind="ContactKey.ContactKey" HideAlways="true" />
  <w:GridColumn id="gcLastName" runat="server" DisplayName="Last name" Bind="ContactKey.LastName" />
  <w:GridColumn id="gcFirstName" runat="server" DisplayName="First name" Bind="ContactKey.FirstName" />
  <w:GridColumn id="gcDayPhone" runat="server" DisplayName="Phone" Bind="ContactKey.DayPhone" />
  <w:GridColumn id="gcEmail" runat="server" DisplayName="E-mail" Bind="ContactKey.Email" />
</w:Grid>
