using System.Net;
using System.Text.RegularExpressions;
using AngleSharp.Dom;
using AngleSharp.Html.Dom;
using AngleSharp.Html.Parser;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PMS.Tests;

/// <summary>
/// One browser session on the running site (http://127.0.0.1:8080): it GETs a page, then posts the
/// form back as a browser does, with its hidden state, the fields it shows and the control that
/// posts (a button's name, or __EVENTTARGET for a link or an AutoPostBack box).
/// </summary>
public class Site
{
    public const string Root = "http://127.0.0.1:8080/";
    private readonly HttpClient http = new(new HttpClientHandler { CookieContainer = new CookieContainer() });
    public HttpResponseMessage Response;
    public string Url, Html;
    public IHtmlDocument Page;

    public static Site SignIn(string employeeCode, string page = null)
    {
        Site site = new Site().Get("LogIn.aspx").Click("btnLogIn", ("txtEmployeeCode", employeeCode));
        return page == null ? site : site.Get(page);
    }

    public Site Get(string path) => Load(http.GetAsync(Root + path).Result);

    private Site Load(HttpResponseMessage response)
    {
        Response = response;
        Url = response.RequestMessage.RequestUri.ToString();
        Html = response.Content.ReadAsStringAsync().Result;
        Page = new HtmlParser().ParseDocument(Html);
        return this;
    }

    public Site Click(string button, params (string Name, string Value)[] fields) => Post(button, null, null, null, fields);

    public Site Event(string target, params (string Name, string Value)[] fields) => Post(null, target, "", null, fields);

    public Site PageTo(string grid, int page) => Post(null, grid, "Page$" + page, null, []);

    public Site Upload(string button, string fileName, byte[] file, params (string Name, string Value)[] fields) => Post(button, null, null, (fileName, file), fields);

    /// <summary>Posts back for the link with this ID suffix in the row of the grid that holds the text.</summary>
    public Site ClickRowLink(string grid, string rowText, string link) => Event(RowLink(grid, rowText, link));

    public string RowLink(string grid, string rowText, string link)
    {
        IElement a = Rows(grid).Where(r => r.TextContent.Contains(rowText)).SelectMany(r => r.QuerySelectorAll("a"))
            .FirstOrDefault(e => Regex.IsMatch(e.Id ?? "", "_" + link + "(_\\d+)?$"));
        return a == null ? null : Regex.Match(a.GetAttribute("href"), "__doPostBack\\('([^']+)'").Groups[1].Value;
    }

    private Site Post(string button, string target, string argument, (string Name, byte[] Data)? file, (string Name, string Value)[] fields)
    {
        var form = new Dictionary<string, string>();
        foreach (IHtmlInputElement input in Page.QuerySelectorAll("input").OfType<IHtmlInputElement>())
        {
            if (!input.IsDisabled && !new[] { "submit", "button", "file" }.Contains(input.Type) && (input.Type != "checkbox" || input.IsChecked))
                form[input.Name] = input.Type == "checkbox" ? "on" : input.Value;
        }
        foreach (IHtmlSelectElement select in Page.QuerySelectorAll("select").OfType<IHtmlSelectElement>())
            form[select.Name] = select.Value;
        form["__EVENTTARGET"] = target ?? "";
        form["__EVENTARGUMENT"] = argument ?? "";
        if (button != null)
            form[button] = Page.GetElementById(button).GetAttribute("value") ?? "";
        foreach (var (name, value) in fields)
        {
            // A box the page shows disabled can't be typed into, so its value is not posted.
            if (value == null || Page.QuerySelector("[name='" + name + "'][disabled]") != null) form.Remove(name); else form[name] = value;
        }
        HttpContent content = new FormUrlEncodedContent(form);
        if (file != null)
        {
            var multipart = new MultipartFormDataContent();
            foreach (var pair in form) multipart.Add(new StringContent(pair.Value), pair.Key);
            multipart.Add(new ByteArrayContent(file.Value.Data), "fuDocumment", file.Value.Name);
            content = multipart;
        }
        return Load(http.PostAsync(Url, content).Result);
    }

    public Site Bytes(string url, out byte[] body)
    {
        body = http.GetByteArrayAsync(url).Result;
        return this;
    }

    /// <summary>The shown message as "kind: text", or null when none shows.</summary>
    public string Message
    {
        get
        {
            IElement message = Page.QuerySelector("div.message");
            return message == null ? null : message.ClassName.Split(' ')[1] + ": " + message.TextContent;
        }
    }

    public bool Shows(string id) => Page.GetElementById(id) != null;

    public string Value(string id) => ((IHtmlInputElement)Page.GetElementById(id)).Value;

    public string Text(string id) => Page.GetElementById(id).TextContent;

    /// <summary>The data rows of a grid (its header and pager rows left out).</summary>
    public List<IElement> Rows(string grid)
    {
        IElement table = Page.GetElementById(grid);
        return table == null ? new List<IElement>() : table.QuerySelectorAll("tr").Where(r => r.ParentElement.ParentElement == table || r.ParentElement == table)
            .Where(r => r.QuerySelector("th") == null && r.QuerySelector("table") == null).ToList();
    }

    /// <summary>Each data row of a grid as its cells' texts, joined with "|".</summary>
    public List<string> RowTexts(string grid) => Rows(grid).Select(r => string.Join("|", r.Children.Select(c => c.TextContent.Trim()))).ToList();

    public static string Day(int daysFromToday) => DateTime.Today.AddDays(daysFromToday).ToString("dd/MM/yyyy");
}

/// <summary>
/// What several tests share, made once through the pages themselves: the stages FD and SP and, on
/// job order JO-P02 (TECH PARK, branch), a project owned by E003 with FD worked on by E004 and E005
/// and SP by E004.
/// </summary>
public class SiteData
{
    public const string TechPark = "30000000-0000-0000-0000-000000000004";

    public SiteData()
    {
        AddStage("FD", "FIRE DETECTION", "E003");
        AddStage("SP", "SPRINKLER PIPING", "E003");
        CreateProject("E003", TechPark, ("FD", ["E004", "E005"]), ("SP", ["E004"]));
    }

    public static Site AddStage(string code, string description, string owner)
    {
        Site site = Site.SignIn("E003", "PMS_ProjectStagesMaster.aspx").Click("btnAdd")
            .Event("htmlSave", ("txtStageCode", code), ("txtStageDescription", description), ("txtStageOwner", owner));
        Assert.Equal("success: Record added successfully !", site.Message);
        return site;
    }

    /// <summary>The owner creates the order's project on the Project Creation page, one stage after another.</summary>
    public static void CreateProject(string owner, string jobOrderID, params (string Stage, string[] Members)[] stages)
    {
        Site site = Site.SignIn(owner, "PMS_ProjectCreation.aspx?JobOrderID=" + jobOrderID);
        for (int i = 0; i < stages.Length; i++)
        {
            site.Click("btnAssign", ("txtProjectName", "FIRE SAFETY"), ("txtProjectOwner", owner), ("txtStartDate", Site.Day(0)), ("txtEndDate", Site.Day(30)),
                ("txtRemarks", "FIRST PHASE"), ("txtProjectStage", stages[i].Stage), ("txtSequence", (i + 1).ToString()), ("txtDependentOn", i.ToString()),
                ("txtProjectStageStartDate", Site.Day(0)), ("txtProjectStageEndDate", Site.Day(30)));
            foreach (string member in stages[i].Members)
            {
                site.Click("btnAddMember", ("txtMemberName", member));
                Assert.Equal("success: Record added successfully !", site.Message);
            }
        }
    }
}

[CollectionDefinition("Site")]
public class SiteCollection : ICollectionFixture<SiteData>
{
}
