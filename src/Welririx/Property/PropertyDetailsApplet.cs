using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Database;
using Welririx.UI.Web.Controls;
using Welririx.Resources;

namespace Welririx.Property
{
	/// <summary>
	/// Read-only detail applet that loads one property with its group, occupancy and vessel links
	/// under component list id "PO".
	/// </summary>
	public class PropertyDetailsApplet : Welririx.UI.Web.BrowserDetailApplet
	{
		private const string CompListID = "PO";
		//provide URL of this applet to the container control.
		protected override string PageUrl
		{
			get
			{
				return PagePath + "/PropertyDetailsPage.ascx";
			}
		}

		//calls the bus obj to create a new bus obj, where it can have some default data.
		protected override Welririx.Core.Result SetDefaultValues()
		{
			Welririx.Core.Result result = base.SetDefaultValues();
			if (result.IsSuccess)
			{
				CompList.Add("Welririx.Property.PropertyInformation", CompListID);
			}
			return result;
		}
	
		public Welririx.Core.Result InitView(string med , string node)
		{
			return Welririx.Core.Result.Success;
		}
		
		/// <summary>
		/// The key may be an int or an IPropertyInformation. Any other type is ignored by the empty
		/// catch. Keys of 1 or less are treated as no property. The base call runs only when nothing
		/// was loaded or the load found the property; otherwise the load result is returned.
		/// </summary>
		public override Welririx.Core.Result InitViewEx(object key, string strUccControl)
		{
			Welririx.Core.Result result = Welririx.Core.Result.Success;

			if (key != null)
			{
				if (key is System.Int32)
				{
					if ((int)key > 1)
					{
						result = LoadProperty((int)key);
					}
				}
				else
				{
					int lookupKey = 0;

					try
					{
						lookupKey = ((IPropertyInformation)key).PropertyKey;
					}
					catch (System.Exception)
					{}
					
					// load the lookup data
					if (result.IsSuccess && lookupKey > 1)
					{
						result = LoadProperty(lookupKey);
					}

				}
			}
			if (result.IsSuccess && !result.IsNoDataFound)
				result = base.InitViewEx(key, strUccControl);
			return result;
		}
	
		//initial load: get the container to fill up the applet and fill up the containers use to paint.
		protected override Welririx.Core.Result InitialLoad(string ID)  
		{
			Welririx.Core.Result result = Welririx.Core.Result.Success;
				
			// The sizes read here are not used anywhere, so InitialLoad only returns success.
			Welririx.UI.Web.Controls.Grid gridOccupancy = (Grid)FindControl("grdOccupancy");
			if(gridOccupancy !=null)
			{
				System.Web.UI.WebControls.Unit height = gridOccupancy.Height;
				string heightText = height.ToString();
				string widthText = gridOccupancy.Width.ToString();
			}
			string instance = this.Context.InstanceId; 

			return (result);
		}

		/// <summary>
		/// Returns the property's load result; the link collections' results are discarded. It
		/// needs the "PO" component added by SetDefaultValues.
		/// </summary>
		private Welririx.Core.Result LoadProperty(int propkey)
		{
			Welririx.Core.Result result = Welririx.Core.Result.Success;

			IPropertyInformation propInfo = (IPropertyInformation)CompList.GetByID(CompListID);
			propInfo.ProcessCollectionsRecursively=true;
			// load the data
			propInfo.PropertyKey = propkey;
		
			result = propInfo.LoadByKey();
			// Each link collection is loaded explicitly after the main LoadByKey.
			propInfo.PropertyInformationGroupLinks.LoadByKey();
			int groupLinkCount = propInfo.PropertyInformationGroupLinks.Count;
			string propertyID = propInfo.PropertyID;
			object gKey = propInfo.PropertyInformationGroupLinks.GroupKey;
			object pKey = propInfo.PropertyInformationGroupLinks.PropertyKey;
			propInfo.PropertyOccupancyLinks.LoadByKey();
			int occupancyLinkCount = propInfo.PropertyOccupancyLinks.Count;
			propInfo.PropertyVesselLinkLinks.LoadByKey();
			string vesselLinkCount = propInfo.PropertyVesselLinkLinks.Count.ToString();
			return result;
		}
	}
}
