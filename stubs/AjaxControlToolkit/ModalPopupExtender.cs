// Stand-in for the AjaxControlToolkit package, which the package registry does not serve.
// ModalPopupExtender here holds only what the pages use: PopupControlID names the popup panel,
// and Show() and Hide() make that panel visible or hidden on the server side.
using System.Web.UI;

namespace AjaxControlToolkit
{
    public class ModalPopupExtender : Control
    {
        public string PopupControlID { get; set; }

        public void Show()
        {
            PopupControl.Visible = true;
        }

        public void Hide()
        {
            PopupControl.Visible = false;
        }

        private Control PopupControl
        {
            get { return NamingContainer.FindControl(PopupControlID); }
        }
    }
}
