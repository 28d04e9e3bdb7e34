using System;

using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.Property
{
  /// <summary>
  /// Detail panel that shows one occupancy record, held in the component list under the "PO" ID.
  /// </summary>
  public class OccupancyBrowserDetailApplet : BrowserDetailApplet
  {
    private const string CompListID = "PO";

    protected override string PageUrl
    {
      get
      {
        return PagePath + "/" + "OccupancyBrowserDetailPanel.ascx";
      }
    }

    protected override Result SetDefaultValues()
    {
      Result result = base.SetDefaultValues();
      if (result.IsSuccess)
      {
        // Registers the occupancy component under "PO" so LoadOccupancy can fetch it by that ID
        // later.
        CompList.Add("Welririx.Property.PropertyOccupancy", CompListID);
      }
      return result;
    }

    public override Result InitViewEx(object key, string strUccControl)
    {
      Result result = Result.Success;

      // Keys of 0 or 1 load nothing; only values above 1 are loaded.
      if (key != null)
      {
        if(key is Int32)
        {
          if ((Int32)key > 1)
          {
            result = LoadOccupancy((Int32)key);
          }
        }
        else
        {
          // A key that is not an IPropertyOccupancy throws inside the try and leaves occupancyKey at 0,
          // so nothing is loaded.
          int occupancyKey = 0;
          try
          {
            occupancyKey = ((IPropertyOccupancy)key).PropertyOccupancyKey;
          }
          catch (Exception){}
          if (result.IsSuccess)
          {
            if (occupancyKey > 1)
            {
              result = LoadOccupancy(occupancyKey);
            }
          }
        }
      }

      // This replaces any load result, so a failed LoadOccupancy is not reported.
      result = base.InitViewEx(key, strUccControl);

      return result;
    }

    private Result LoadOccupancy(int occupancyKey)
    {
      Result result = Result.Success;
      IPropertyOccupancy prop;
      prop = (IPropertyOccupancy)CompList.GetByID(CompListID);
      prop.PropertyOccupancyKey = occupancyKey;
      prop.LoadByKey();
      return result;
    }


  }
}
