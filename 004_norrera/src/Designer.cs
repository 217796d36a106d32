/*
 * Shows the standard placeholder block for the control in a visual designer instead of its real
 * output.
 */
using System.Web.UI.Design;

namespace norrera
{
    public class Designer : ControlDesigner
    {
        public Designer()
        {
        }
        public override string GetDesignTimeHtml()
        {
            return this.CreatePlaceHolderDesignTimeHtml();
        }
    }
}
