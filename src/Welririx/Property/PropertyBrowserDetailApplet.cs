/*
 * Drives a property browser detail view. It registers a property information component under a
 * fixed ID, loads that component by key when the view is initialized, and opens child applets for
 * the property viewer or a contact. When a child applet returns, the same component is reloaded
 * and the contacts grid is refreshed, so all of these steps rely on SetDefaultValues having added
 * the component first.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Welririx.Core.Report;
using Welririx.Core.Meta;
using Welririx. Core. Data;

namespace Welririx.Property
{
	public class PropertyBrowserDetailApplet : BrowserDetailApplet
	{
		/// <summary>
		/// ID under which the property component is stored in and looked up from CompList; every
		/// method below shares it.
		/// </summary>
		private const string CompListID = "PO";

		protected override string PageUrl {
			get { return PagePath + @"/PropertyBrowserDetailPanel.ascx";}
		}

		protected override Result SetDefaultValues() {
			Result result=base.SetDefaultValues();
			if(result.IsSuccess){
				CompList.Add("Welririx.Property.PropertyInformation",CompListID);
			}
			return result;
		}


		public override Result InitViewEx(object key, string strUccControl) {
			Result result = Result.Success;
			
			// The key may be a plain int or an IPropertyInformation; keys of 1 or less load
			// nothing. base.InitViewEx runs only when nothing was loaded or the load found the
			// property; otherwise the load result is returned.
			if(key != null){
				// we know it can be used as a key or as a business objects
				if(key is int){
					if((int)key>1){
						result=LoadProperty((int)key);
					}
				}
				else{
					int iPropKey=0;
					try{
						// A key of any other type throws on this cast and the exception is caught,
						// leaving iPropKey at 0. No load happens and base.InitViewEx still runs.
						iPropKey=((IPropertyInformation)key).PropertyKey;
					}
					catch(Exception){}
					if(result.IsSuccess && iPropKey>1){
						result=LoadProperty(iPropKey);
					}
				}
			}

			if(result.IsSuccess && !result.IsNoDataFound){
				result=base.InitViewEx(key,strUccControl);
			}
			return result;
		}

		private Result LoadProperty(int propkey) {
			Result result = Result.Success;
			
			// Reuses the component added in SetDefaultValues and sets its key before LoadByKey, so
			// the caller can check IsSuccess and IsNoDataFound on the returned result.
			IPropertyInformation propInfo = (IPropertyInformation)CompList.GetByID(CompListID);
			propInfo.PropertyKey = propkey;
			result = propInfo.LoadByKey();
			
			return result;
		}

		public Result OpenInfoViewer() {
			Result result=Result.Success;
			int key =(int) CompList.GetByID(CompListID).PrimaryKey;
			result=CallChildApplet("Welririx.Property.PropertyViewerApplet",new EventDelegate(ReturnFromChild),new object[]{"Open Property Information", key.ToString()});
			return result;
		}

		public virtual Result OnContactZoom(int key) {
			Result result=Result.Success;
			result=CallChildApplet("Welririx.Core.IdentityBrowserApplet",new EventDelegate(ReturnFromChild),new object[]{"Contact", key.ToString()});
			return result;
		}

		public Result ReturnFromChild(params  object[] parameters) {
			Result result=Result.Success;
			result=CompList.GetByID(CompListID).LoadByID();
			// The grid refresh result is combined with the reload result through +=, so both
			// outcomes are in what is returned.
			result+=((GridState)GetControlValueContaining("grdContacts")).Refresh(true);
			
			return result;
		}
	}
	
}
