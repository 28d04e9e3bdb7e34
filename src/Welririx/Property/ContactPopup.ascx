<%@ Control Language="C#" Inherits="PropertyApplet.ContactPopup" %>
<w:GroupBox id="GroupBox1" runat="server" Title="Name and address">
  <w:EditBox id="lastName" runat="server" LabelText="Last name" Bind="LastName" />
  <w:EditBox id="firstName" runat="server" LabelText="First name" Bind="FirstName" />
  <w:EditBox id="city" runat="server" LabelText="City" Bind="City" />
  <w:EditBox id="state" runat="server" LabelText="State" Bind="State" />
  <w:EditBox id="zip" runat="server" LabelText="Zip" Bind="Zip" />
</w:GroupBox>
<w:GroupBox id="GroupBox2" runat="server" Title="Phone and e-mail">
  <w:EditBox id="dayPhone" runat="server" LabelText="Day phone" Bind="DayPhone" />
  <w:EditBox id="eveningPhone" runat="server" LabelText="Evening phone" Bind="EveningPhone" />
  <w:EditBox id="email" runat="server" LabelText="E-mail" Bind="Email" />
</w:GroupBox>
<w:SearchGridLayout id="SearchGridLayout1" runat="server" />
<w:Grid id="ContactList" runat="server" Title="Contacts" Bind="Results" Moniker="Welririx.Resources.Contact" KeyColumn="gcContactKey">
  <w:GridColumn id="gcContactKey" runat="server" Bind="ContactKey" HideAlways="true" />
  <w:GridColumn id="gcLastName" runat="server" DisplayName="Last name" Bind="LastName" />
  <w:GridColumn id="gcFirstName" runat="server" DisplayName="First name" Bind="FirstName" />
  <w:GridColumn id="gcCity" runat="server" DisplayName="City" Bind="City" />
  <w:GridColumn id="gcDayPhone" runat="server" DisplayName="Phone" Bind="DayPhone" />
</w:Grid>
<w:Button id="cmdAddContact" runat="server" Text="New contact" RuleId="OnContactAddRule" SourceID="ContactList" />
<w:Button id="cmdRefresh" runat="server" Text="Refresh" RuleId="RefreshCurrentGrid" SourceID="ContactList" />
