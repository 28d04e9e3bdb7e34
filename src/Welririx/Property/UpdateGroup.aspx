<%@ Page Language="C#" Inherits="Welririx.Property.UpdateGroup" %>
<!DOCTYPE html>
<html>
<head><title>Category</title></head>
<body>
<form id="form1" runat="server">
  <w:NavigationBar id="NavigationBar1" runat="server" Title="Category" />
  <w:EditBox id="ebGroupID" runat="server" LabelText="Group ID" Bind="NEWGROUP.GroupID" />
  <w:GridColumn id="gridColumn1" runat="server" Bind="GroupKey" />
  <w:GridColumn id="gridColumn2" runat="server" Bind="GroupID" />
  <w:Button id="save" runat="server" Text="Save" RuleId="UpdateGroup" />
  <w:Button id="button1" runat="server" Text="Cancel" RuleId="CancelChanges" />
  <w:Button id="close" runat="server" Text="Close" RuleId="CancelChanges" />
</form>
</body>
</html>
