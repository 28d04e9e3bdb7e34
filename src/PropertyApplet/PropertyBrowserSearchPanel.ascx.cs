/*
 * Declares a user control with three edit boxes for a property's ID, type and name, and attaches
 * an empty Page_Load handler to Load during initialization.
 */
namespace PropertyApplet
{
    using System;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using Welririx.UI.Web.Controls;

    public class PropertyBrowserSearchPanel : System.Web.UI.UserControl
    {
        protected EditBox ebPropertyID;
        protected EditBox ebPropertyType;
        protected EditBox ebPropertyName;

        private void Page_Load(object sender, System.EventArgs e)
        {
            
        }

        protected override void OnInit(EventArgs e)
        {
            // Hooks Load before the base OnInit runs.
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }
        
    }
}
