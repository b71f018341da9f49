/*
 * End-to-end tests of the project creation page, run through the Site helper, which signs in by
 * employee code and posts forms. They cover office scoping of the job order list, search and Excel
 * export, opening an order, day counting, assignment checks, and building a project from stages
 * and members that the update page then shows. A row's text is its cell texts joined by '|'.
 */
using Xunit;

namespace PMS.Tests;

/// <summary>
/// Tests in the same xUnit collection do not run in parallel, which matters because one of them
/// saves records.
/// </summary>
[Collection("Site")]
public class ProjectCreationTests
{
    private const string Page = "PMS_ProjectCreation.aspx";

    /// <summary>
    /// This takes cell 1 of each grid row as the order code.
    /// </summary>
    private static List<string> OrderCodes(Site site) => site.RowTexts("grdMasterView").Select(r => r.Split('|')[1]).ToList();

    [Fact]
    public void OrderListIsTheOfficesOrEveryOfficesForHeadOfficeWithSearchAndExport()
    {
        // The expected lists show E003 seeing only its office's JO-P orders, while E001 at the
        // head office also sees the JO-H orders.
        Site branch = Site.SignIn("E003", Page);
        Assert.Equal(["JO-P01", "JO-P02", "JO-P03"], OrderCodes(branch));
        Assert.Equal(["JO-H01", "JO-H02", "JO-P01", "JO-P02", "JO-P03"], OrderCodes(Site.SignIn("E001", Page)));
        branch.Click("btnSearch", ("txtSearch", "TECH"));
        Assert.Equal(["JO-P02"], OrderCodes(branch));
        // The export follows the filtered list: after the TECH search only JO-P02 is sent,
        // numbered 1, while a fresh sign-in exports all three orders, putting JO-P03 at row 3.
        branch.Event("lnkExport");
        Assert.Equal("application/vnd.ms-excel", branch.Response.Content.Headers.ContentType.MediaType);
        Assert.Contains("<td>1</td><td>JO-P02</td>", branch.Html);
        Assert.DoesNotContain("JO-P01", branch.Html);
        Assert.Contains("<td>3</td><td>JO-P03</td>", Site.SignIn("E003", Page).Event("lnkExport").Html);
    }

    [Fact]
    public void OrderOpensFromTheListOrByItsIdAndAnUnknownIdShowsTheList()
    {
        Site site = Site.SignIn("E003", Page).ClickRowLink("grdMasterView", "JO-P03", "lnkUpdate");
        Assert.Equal("GREEN SCHOOL", site.Text("lblCustomerName"));
        Assert.Equal("BANER, PUNE", site.Text("lblAddress"));
        // An order opens straight from JobOrderID in the query string. An unknown ID shows an
        // error, hides the project form and leaves the list showing.
        site.Get(Page + "?JobOrderID=" + SiteData.TechPark);
        Assert.Equal("JO-P02", site.Text("lblOrderCode"));
        Assert.Null(site.Message);
        site.Get(Page + "?JobOrderID=" + Guid.NewGuid());
        Assert.Equal("error: Job Order Detail Not Found !", site.Message);
        Assert.False(site.Shows("txtProjectName"));
        Assert.NotEmpty(site.Rows("grdMasterView"));
    }

    [Fact]
    public void TotalDaysCountBothEndDates()
    {
        Site site = Site.SignIn("E003", Page + "?JobOrderID=" + SiteData.TechPark);
        // Both end days are counted. Day 0 to day 9 is 9 days apart plus 1, giving 10, and day 2
        // to day 4 gives 3.
        site.Event("txtEndDate", ("txtStartDate", Site.Day(0)), ("txtEndDate", Site.Day(9)));
        Assert.Equal("10", site.Value("txtTotalDays"));
        site.Event("txtProjectStageEndDate", ("txtProjectStageStartDate", Site.Day(2)), ("txtProjectStageEndDate", Site.Day(4)));
        Assert.Equal("3", site.Value("txtProjectStageTotalDays"));
    }

    [Fact]
    public void AssignOpensThePopupOnlyForValidProjectAndStage()
    {
        Site site = Site.SignIn("E001", Page + "?JobOrderID=30000000-0000-0000-0000-000000000002");
        (string, string)[] valid = [("txtProjectName", "WARD"), ("txtProjectOwner", "E001"), ("txtStartDate", Site.Day(1)), ("txtEndDate", Site.Day(10)),
            ("txtProjectStage", "FD - FIRE DETECTION"), ("txtSequence", "1"), ("txtDependentOn", "0"), ("txtProjectStageStartDate", Site.Day(1)), ("txtProjectStageEndDate", Site.Day(10))];
        Assert.False(site.Shows("pnlAssign"));
        // Each entry changes one field of an otherwise valid form and expects that field's error,
        // with the popup kept closed. For example, a stage start on day 0 falls before the project
        // start on day 1.
        var refused = new Dictionary<string, (string, string)[]>
        {
            ["Start Date can not be less than today date !"] = [("txtStartDate", Site.Day(-1))],
            ["End Date must be greater Start Date !"] = [("txtEndDate", Site.Day(0))],
            ["Please Check Project Stage !"] = [("txtProjectStage", "ZZ")],
            ["Stage Start Date must be between Project Start Date and End Date !"] = [("txtProjectStageStartDate", Site.Day(0))],
            ["Stage End Date must be between Project Start Date and End Date !"] = [("txtProjectStageEndDate", Site.Day(11))],
        };
        foreach (var (message, change) in refused)
        {
            site.Click("btnAssign", valid.Concat(change).ToArray());
            Assert.Equal("error: " + message, site.Message);
            Assert.False(site.Shows("pnlAssign"));
        }
        // The unchanged valid form opens the popup with no message.
        site.Click("btnAssign", valid);
        Assert.Null(site.Message);
        Assert.True(site.Shows("pnlAssign"));
    }

    [Fact]
    public void MembersAddedToTwoStagesMakeOneProject()
    {
        Site site = Site.SignIn("E003", Page).ClickRowLink("grdMasterView", "JO-P01", "lnkUpdate");
        (string, string)[] project = [("txtProjectName", "tower safety"), ("txtProjectOwner", "E003 - CHETAN JOSHI"), ("txtStartDate", Site.Day(0)),
            ("txtEndDate", Site.Day(20)), ("txtRemarks", "ground floor first"), ("txtSequence", "1"), ("txtDependentOn", "0"),
            ("txtProjectStageStartDate", Site.Day(0)), ("txtProjectStageEndDate", Site.Day(10))];
        // Choosing a member fills email and phone from the employee record. A stage can be typed
        // as its code alone, as here, or as CODE - NAME.
        site.Click("btnAssign", project.Append(("txtProjectStage", "FD")).ToArray()).Event("txtMemberName", ("txtMemberName", "E004 - DIVYA PATIL"));
        Assert.Equal("divya.patil@example.com", site.Value("txtEmailID"));
        Assert.Equal("9810000004", site.Value("txtPhoneNo"));
        site.Click("btnAddMember");
        Assert.Equal("success: Record added successfully !", site.Message);
        // A malformed email is refused. The next click posts a corrected email, and the second
        // member is added.
        site.Event("txtMemberName", ("txtMemberName", "E005")).Click("btnAddMember", ("txtEmailID", "esha.example.com"));
        Assert.Equal("error: Please Check EmailID !", site.Message);
        site.Click("btnAddMember", ("txtEmailID", "esha@example.com"));
        Assert.Equal(["E004 - DIVYA PATIL|divya.patil@example.com|9810000004", "E005 - ESHA KULKARNI|esha@example.com|9810000005"], site.RowTexts("grdMember"));

        // Closing the popup and assigning SP with sequence 2, dependent on 1, adds a second stage
        // to the same project. Its member grid lists only the member added to it.
        site.Click("btnAssignClose").Click("btnAssign", ("txtProjectStage", "SP"), ("txtSequence", "2"), ("txtDependentOn", "1"))
            .Click("btnAddMember", ("txtMemberName", "E003"));
        Assert.Equal(["E003 - CHETAN JOSHI|chetan.joshi@example.com|9810000003"], site.RowTexts("grdMember"));
        Assert.Equal(["TOWER SAFETY|FD - FIRE DETECTION|1|0", "TOWER SAFETY|SP - SPRINKLER PIPING|2|1"], site.RowTexts("grdProjectStage").Select(r => string.Join("|", r.Split('|').Take(4))));
        // Reopening FD shows its two members again, so members are kept per stage.
        Assert.Equal(2, site.Click("btnAssign", ("txtProjectStage", "FD")).Rows("grdMember").Count);

        // The update page lists one row per stage and member pair: two for FD plus one for SP
        // gives 3.
        Site update = Site.SignIn("E003", "PMS_ProjectUpdate.aspx").ClickRowLink("grdMasterView", "JO-P01", "lnkUpdate");
        Assert.Equal("ground floor first", update.Text("lblRemarks"));
        Assert.Equal(3, update.Rows("grdProjectStage").Count);
    }
}
