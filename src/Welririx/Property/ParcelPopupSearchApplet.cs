/*
 * Opens the parcel popup search view from ParcelPopup.ascx, either with the base class's default
 * modality or with one chosen by the caller, and launches the parcel creation applet as a child
 * whose close callback returns success without using the keys it receives.
 */
using Welririx.Core;
using Welririx.Search;
using Welririx.UI.Web.Events;

namespace Welririx.Property
{
    public class ParcelPopupSearchApplet : SearchApplet
    {
        public ParcelPopupSearchApplet()
            : base()
        {
        }

        protected override string DefaultTitle
        {
            get
            {
                string title = "Parcel Popup";
                // The English title is the fallback; LoadLocalString gets it by ref and may swap
                // in the localized text for this key.
                LoadLocalString(ref title, "PropParcelPopupTitle");
                return title;
            }
            set
            {
                base.DefaultTitle = value;
            }
        }

        public override Result InitView()
        {
            return base.InitView(true, PagePath + "/ParcelPopup.ascx");
        }

        public Result InitView(bool modal)
        {
            return base.InitView(modal, true, PagePath + "/ParcelPopup.ascx");
        }

        public Result OnParcelAddRule()
        {
            Result result = Result.Success;

            result = CallChildApplet("Welririx.Property.ParcelCreateInfoApplet", new EventDelegate(OnParcelAddRuleClose), new object[] { "CreateParcelInfo", "1" });
            return result;
        }

        public Result OnParcelAddRuleClose(params object[] keys)
        {
            Result result = Result.Success;

            return result;
        }
    }

}
