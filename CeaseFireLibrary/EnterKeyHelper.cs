/*
 * Adds client-side Enter-key handling to ASP.NET controls. Each public method passes the target's
 * ClientID and either focus or click to OnEnter, which writes an onkeydown script onto the source
 * control. In the browser, keyCode 13 is Enter, and returning false stops the key's default
 * action.
 */
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace CeaseFireLibrary
{
    /// <summary>
    /// Enter in the first control moves the focus to the second control, or presses the button.
    /// </summary>
    public static class EnterKeyHelper
    {
        /// <summary>
        /// This sets the onkeydown attribute rather than adding to it, so a control keeps only its
        /// last Enter target.
        /// </summary>
        private static void OnEnter(WebControl source, string targetClientID, string action)
        {
            source.Attributes["onkeydown"] = "if (event.keyCode == 13) { document.getElementById('" + targetClientID + "')." + action + "(); return false; }";
        }

        public static void AddAttributesTxtBoxToTxtBox(TextBox source, TextBox target)
        {
            OnEnter(source, target.ClientID, "focus");
        }

        public static void AddAttributesTxtBoxToChkBox(TextBox source, CheckBox target)
        {
            OnEnter(source, target.ClientID, "focus");
        }

        public static void AddAttributesChkBoxToChkBox(CheckBox source, CheckBox target)
        {
            OnEnter(source, target.ClientID, "focus");
        }

        public static void AddAttributesChkBoxToTxtBox(CheckBox source, TextBox target)
        {
            OnEnter(source, target.ClientID, "focus");
        }

        public static void AddAttributesddlistToTxtBox(DropDownList source, TextBox target)
        {
            OnEnter(source, target.ClientID, "focus");
        }

        /// <summary>
        /// The script uses click instead of focus, so Enter in the text box clicks the button the
        /// way a mouse click would.
        /// </summary>
        public static void AddAttributesTxtBoxToButton(TextBox source, Button target)
        {
            OnEnter(source, target.ClientID, "click");
        }

        public static void AddAttributesTxtBoxToHtmlBtn(TextBox source, HtmlControl target)
        {
            OnEnter(source, target.ClientID, "click");
        }
    }
}
