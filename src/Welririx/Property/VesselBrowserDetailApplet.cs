/*
 * Browser detail applet that loads a vessel component for its panel, given either an int key or an
 * IPropertyVessels object, then hands the key on to the base InitViewEx.
 */
namespace Welririx.Property
{
  using System;
  using Welririx.Core;
  using Welririx.Core.Business;
  using Welririx.UI.Web.Controls;
  using Welririx.CommonConstructs;


  public class VesselBrowserDetailApplet : Welririx.UI.Web.BrowserDetailApplet
  {
    private const string CompListID = "PO";

    protected override string PageUrl
    {
      get { return base.PagePath + "/VesselBrowserDetailPanel.ascx"; }
    }
    protected override Result SetDefaultValues()
    {
      Result res = base.SetDefaultValues();
      if (res.IsSuccess)
      {
        // The component is registered here so LoadVessel can always find it under CompListID.
        this.CompList.Add("Welririx.Property.PropertyVessels", CompListID);
      }

      return res;
    }
    protected override Result RetrieveStateSettings()
    {
      return base.RetrieveStateSettings();
    }

    protected override void SaveStateSettings(bool final)
    {
      base.SaveStateSettings(final);
    }

    /// <summary>
    /// Keys of 1 or less load nothing: key 5 loads vessel 5, while key 1 skips the load. A non-int
    /// key that does not cast to IPropertyVessels throws, is caught, and leaves pKey at 0, so no
    /// load happens.
    /// </summary>
    public override Result InitViewEx(object key, string strUccControl)
    {
      Result res = Result.Success;
      if (key != null)
      {

        if (key is int)
        {
          if ((int)key > 1)
            res = LoadVessel((int)key);
        }
        else
        {
          int pKey = 0;
          try
          {
            pKey = ((IPropertyVessels)key).PropertyVesselKey;
          }
          catch (System.Exception) { }

          if (res.IsSuccess && pKey > 1)
            res = LoadVessel(pKey);
        }
      }
      // The base call always runs, and its result replaces any result from LoadVessel.
      res = base.InitViewEx(key, strUccControl);
      return res;
    }


    /// <summary>
    /// Always returns Success, since the LoadByKey result is not checked; the component must
    /// already be registered under CompListID by SetDefaultValues.
    /// </summary>
    private Result LoadVessel(int vesselKey)
    {
      Result res = Result.Success;
      IPropertyVessels PropertyVessels =
        (IPropertyVessels)CompList.GetByID(CompListID);
      PropertyVessels.PropertyVesselKey = vesselKey;
      PropertyVessels.LoadByKey();
      return res;
    }

  }
}
