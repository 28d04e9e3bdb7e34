/*
 * Child applet behind the Add Contact dialog. When defaults are set, it registers a new, cleared
 * Contact component in the component list under the ID "Contact". InitView opens ContactInfo.aspx
 * as a 773 by 309 modal window, and CheckContinue closes that modal and reports Success. OnSave
 * hands validation to a ContactControlApplet child when one is found.
 */
using System;
using System.Data.SqlClient;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.ControlLoader;
using Welririx.Core;
using Welririx.Core.Utilities;
using Welririx.Core.Security;
using Welririx.Lib;
using Welririx.Data;
using Welririx.Logging;
using Welririx.Resources;
namespace Welririx.Property
{
	public class ContactInfoApplet : ChildVisualApplet
	{
		public ContactInfoApplet()
		{
		}

		protected override Result SetDefaultValues()
		{
			Welririx.Core.Result result = base.SetDefaultValues();
			IContact _contactInfo = (IContact)ServerApplication.NewComponent("Welririx.Resources.Contact", null, base.CurrentUser);
			CompList.Add(_contactInfo, "Contact");
			// The contact is cleared after it is added, so the list holds an empty contact for the
			// form to fill.
			_contactInfo.Clear();
			return result;
		}

		public override Welririx.Core.Result InitView()
		{
			Welririx.Core.Result result = Welririx.Core.Result.Success;
			this.OpenModalWindow(PagePath + "/ContactInfo.aspx", 773, 309, "Add Contact");
			return result;
		}

		protected override Welririx.Core.Result InitialLoad()
		{
			Welririx.Core.Result result = Welririx.Core.Result.Success;
			return result;
		}
		protected override Welririx.Core.Result CheckContinue()
		{
			this.CloseModalView(true);
			return Welririx.Core.Result.Success;
		}

		/// <summary>
		/// Validation is handed to the contact control child applet; if that child is absent,
		/// Success is returned unchanged, and if it throws, the error is returned.
		/// </summary>
		public Welririx.Core.Result OnSave()
		{
			Welririx.Core.Result _hr = Welririx.Core.Result.Success;
			try
			{
				VisualDelegate _child = this.FindChild("Welririx.Resources.ContactControlApplet");
				if (_child != null)
				{
					_hr = this.CallChildApplet(_child, "OnValidate");
				}
			}
			catch (Exception e)
			{
				// An exception becomes an Error-severity result with code 100 that carries the
				// exception, so callers get a failed Result instead of a throw.
				_hr = new Welririx.Core.Result(100, Welririx.Core.ResultSeverity.Error, e);
			}
			return _hr;
		}
	}
}
