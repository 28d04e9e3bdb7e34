/*
 * Declares the code-behind for a property creation page. It holds protected fields for the page's
 * buttons, edit boxes, group box, tab pages, tab pane and navigation bar, plus an empty Page_Load
 * that InitializeComponent attaches to Load during OnInit.
 */
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Meta;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using System;

namespace Welririx.Property {
    public class PropertyCreate : InfoViewerPage {
        protected Button button1;
        protected GroupBox GroupBox1;
        protected EditBox ebPropertyID;
        protected Button button2;
        protected Button button3;
        protected Button button5;
        protected EditBox ebExpireDate;
        protected TabPage tpgPropertyCreateInfo;
        protected TabPage tpgParcelCreateInfo;
        protected TabPage tpgAdresses;
        protected TabPage tpgContacts;
        protected TabPage tpgPropertyDistricts;
        protected TabPage tpgPropertyEasements;
        protected TabPage tpgPropertyLandUse;
        protected TabPage tpgPropertyLegal;
        protected TabPage tpgPropertyNotices;
        protected TabPage tpgHierarchy;
        protected TabPage tpgPropertyZoning;
        protected TabPage tpgAttachments;
        protected TabPage tabParcels;
        protected Button button4;
        protected TabPane tabs;
        protected NavigationBar NavigationBar1;

        private void Page_Load(object sender, EventArgs e) {

        }

        /// <summary>
        /// Page_Load is the only handler attached here, and its body is empty, so loading the page
        /// runs no code from this class.
        /// </summary>
        private void InitializeComponent() {
            this.Load += new System.EventHandler(this.Page_Load);

        }

        /// <summary>
        /// InitializeComponent runs before base.OnInit, so the Load handler is in place before the
        /// base initialization completes.
        /// </summary>
        protected override void OnInit(EventArgs e) {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }
    }
}
