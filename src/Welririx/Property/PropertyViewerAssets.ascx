<%@ Control Language="C#" Inherits="PropertyApplet.PropertyViewerAssets" %>
<w:Grid id="grdAssets" runat="server" Title="Assets" Bind="PO.AssetProperties" KeyColumn="gcCompPropLinkKey" CanEdit="true" OnRowChangeRuleId="UpdateRoadwayDistance">
  <w:GridColumn id="gcCompPropLinkKey" runat="server" Bind="AssetPropertyKey" HideAlways="true" />
  <w:GridColumn id="gcAssetKey" runat="server" Bind="AssetKey.AssetKey" HideAlways="true" />
  <w:GridColumn id="GridColumn1" runat="server" DisplayName="Asset" Bind="AssetKey.AssetID" />
  <w:GridColumn id="GridColumn2" runat="server" DisplayName="Type" Bind="AssetKey.AssetType.Description" />
  <w:GridColumn id="gcDescription" runat="server" DisplayName="Description" Bind="AssetKey.Description" />
  <w:GridColumn id="gcFeetFrom" runat="server" DisplayName="Feet from" Bind="FeetFromEntity" />
  <w:GridColumn id="gcFeetTo" runat="server" DisplayName="Feet to" Bind="FeetToEntity" />
  <w:GridColumn id="gcExpired" runat="server" DisplayName="Metres from" Bind="MetersFromEntity" />
  <w:GridColumn id="gcComments" runat="server" DisplayName="Comments" Bind="Comments" />
</w:Grid>
<w:Button id="cmdAddAsset" runat="server" Text="Add asset" RuleId="AddAssetPropLinkRule" SourceID="grdAssets" />
