/// <summary>
/// The message line that every page shows its success, error and information texts in.
/// </summary>
public partial class Message : System.Web.UI.UserControl
{
    public enum MessageType
    {
        Success,
        Error,
        Information
    }

    public void Show(MessageType messageType, string message)
    {
        divMessage.Attributes["class"] = "message " + messageType.ToString().ToLower();
        lblMessage.Text = Server.HtmlEncode(message);
        Visible = true;
    }
}
