<%@ Page Language="C#" Inherits="Welririx.Property.ContactInfo" %>
<!DOCTYPE html>
<html>
<head><title>Add Contact</title></head>
<body>
<form id="form1" runat="server">
  <w:NavigationBar id="NavigationBar1" runat="server" Title="Add Contact" />
  <w:UserControlContainer id="UserControlContainer1" runat="server" Moniker="Welririx.Resources.ContactControlApplet" />
  <w:Button id="button1" runat="server" Text="Save" RuleId="OnSave" />
  <w:Button id="button2" runat="server" Text="Continue" RuleId="__continue" />
  <w:Button id="button3" runat="server" Text="Cancel" RuleId="__back" />
</form>
</body>
</html>
