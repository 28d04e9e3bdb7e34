<%@ Control Language="C#" %>
<w:Grid id="grdParents" runat="server" Title="Parent properties" Bind="PO.PropertyParents" KeyColumn="_gcParentHierarchyKey" CanAdd="true" CanEdit="true" CanDelete="true" OnRowAddRuleId="UpdateParentsGrid" OnRowChangeRuleId="UpdateParentsGrid" OnRowDeleteRuleId="UpdateParentsGrid">
  <w:GridColumn id="_gcParentHierarchyKey" runat="server" Bind="HierarchyKey" HideAlways="true" />
  <w:GridColumn id="_gcParentPropertyId" runat="server" DisplayName="Property ID" Bind="ParentProperty.PropertyID" />
  <w:GridColumn id="_gcParentEffective" runat="server" DisplayName="Effective" Bind="EffectiveDate" Format="Date" />
  <w:GridColumn id="_gcParentExpired" runat="server" DisplayName="Expires" Bind="ExpireDate" Format="Date" />
</w:Grid>
<w:Grid id="grdChildren" runat="server" Title="Child properties" Bind="PO.PropertyChildren" KeyColumn="_gcChildHierarchyKey" CanAdd="true" CanEdit="true" CanDelete="true" OnRowAddRuleId="UpdateChildrenGrid" OnRowChangeRuleId="UpdateChildrenGrid" OnRowDeleteRuleId="UpdateChildrenGrid">
  <w:GridColumn id="_gcChildHierarchyKey" runat="server" Bind="HierarchyKey" HideAlways="true" />
  <w:GridColumn id="_gcChildPropertyId" runat="server" DisplayName="Property ID" Bind="ChildProperty.PropertyID" />
  <w:GridColumn id="_gcChildEffective" runat="server" DisplayName="Effective" Bind="EffectiveDate" Format="Date" />
  <w:GridColumn id="_gcChildExpired" runat="server" DisplayName="Expires" Bind="ExpireDate" Format="Date" />
</w:Grid>
