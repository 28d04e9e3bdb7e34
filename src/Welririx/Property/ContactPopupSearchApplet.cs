/*
 * Search applet for the contact popup. Both InitView overloads load ContactPopup.ascx, and the
 * title comes from a localised string with "Contact Search" as its fallback. OnContactAddRule
 * stores the ID of the grid that raised the add in state as CurrentGrid. It then opens
 * ContactInfoApplet as a child, with a close callback. RefreshCurrentGrid refreshes that grid, or
 * every grid state in the context when the stored ID does not resolve to one.
 */
using System.Collections;
using System.Data.SqlClient;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Search;
using Welririx.Scripting;
using Welririx.ControlLoader;
using System.Security.Permissions;
using Welririx.Core.Utilities;
using Welririx.Core.Security;
using Welririx.Lib;
using Welririx.Data;
using Welririx.Logging;
using Welririx.Resources;

namespace Welririx.Property
{
	public class ContactPopupSearchApplet : Welririx.Search.SearchApplet
	{
		public ContactPopupSearchApplet()
			: base()
		{
		}
		protected override string DefaultTitle
		{
			get
			{
				string _strTitle = "Contact Search";
				LoadLocalString(ref _strTitle, "PropContactPopupTitle");
				return _strTitle;
			}
			set
			{
				base.DefaultTitle = value;
			}
		}

		protected string CurrentGrid
		{
			get
			{
				string _value = (string)this.GetStateValue("CurrentGrid");
				// Missing state reads as an empty string, so callers never receive null.
				return _value == null ? "" : _value;
			}
			set
			{
				this.SaveStateValue("CurrentGrid", value);
			}
		}

		public override Result InitView()
		{
			return base.InitView(true, PagePath + "/ContactPopup.ascx");
		}

		public Result InitView(bool modal)
		{
			return base.InitView(modal, true, PagePath + "/ContactPopup.ascx");
		}

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			// The stored grid ID is cleared along with the base state settings.
			this.ClearStateValue("CurrentGrid");
		}

		public Result OnContactAddRule()
		{
			Result _hr = Result.Success;

			CurrentGrid = VContext.SourceID;

			// True is passed as the single argument. OnContactAddRuleClose is registered as the
			// callback and ignores the keys it receives.
			_hr = base.CallChildApplet("Welririx.Property.ContactInfoApplet", new EventDelegate(this.OnContactAddRuleClose), new object[1] { true });

			return _hr;
		}

		public Result OnContactAddRuleClose(params object[] keys)
		{
			Result _hr = Result.Success;
			return _hr;
		}

		public Result RefreshCurrentGrid()
		{
			Result _hr = Result.Success;
			object _value = GetControlValue(CurrentGrid);
			if (_value is GridState)
			{
				((GridState)_value).Refresh(true);
			}
			else
			{
				// This fallback runs when CurrentGrid is empty or does not name a GridState. Every
				// GridState among the control values is refreshed.
				IDictionaryEnumerator _objEnumerator = VContext.ControlValues.GetEnumerator();
				if (_objEnumerator != null)
				{
					while (_objEnumerator.MoveNext())
					{
						if (_objEnumerator.Value is GridState)
						{
							GridState _gridState = _objEnumerator.Value as GridState;
							_gridState.Refresh(true);
						}
					}
				}
			}

			return _hr;
		}
	}
}
