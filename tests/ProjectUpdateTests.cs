/*
 * Drives the project update page, where a project's owner and members list their projects, post
 * stage statuses with an optional image and close projects. The SiteData fixture builds the shared
 * project on JO-P02, owned by E003, with FD worked by E004 and E005 and SP by E004. Two tests
 * first create their own project through SiteData.CreateProject. Status posts go through
 * PostStatus, which opens a stage row's form and sends it, as a multipart upload when a file is
 * given.
 */
using Xunit;

namespace PMS.Tests;

[Collection("Site")]
public class ProjectUpdateTests
{
    private const string Page = "PMS_ProjectUpdate.aspx";
    /// <summary>
    /// The bytes of the image that is uploaded and later compared with what the site serves back.
    /// </summary>
    private static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg==");

    /// <summary>
    /// Signs in and opens the stage list of the project on the given job order through its
    /// lnkUpdate link.
    /// </summary>
    private static Site OpenStages(string employee, string orderCode) => Site.SignIn(employee, Page).ClickRowLink("grdMasterView", orderCode, "lnkUpdate");

    private static Site PostStatus(Site site, string rowText, string status, string remarks = "WORK DONE", string fileName = null, byte[] file = null)
    {
        site.ClickRowLink("grdProjectStage", rowText, "lnkProjectStageUpdate");
        // The status date defaults to today, formatted dd/MM/yyyy.
        Assert.Equal(Site.Day(0), site.Value("txtStatusDate"));
        (string, string)[] fields = [("ddlStatus", status), ("txtRemarks", remarks)];
        // With a file, Upload sends the form as multipart with the bytes in the fuDocumment field.
        return fileName == null ? site.Click("btnUpdateStatusSave", fields) : site.Upload("btnUpdateStatusSave", fileName, file, fields);
    }

    [Fact]
    public void MyProjectsAreListedSearchedAndExported()
    {
        foreach (string employee in new[] { "E003", "E004", "E005" })
            Assert.Contains(Site.SignIn(employee, Page).RowTexts("grdMasterView"), r => r.Contains("JO-P02|TECH PARK|FIRE SAFETY|E003 - CHETAN JOSHI"));
        // E001 is neither owner nor member of JO-P02, so it is not listed.
        Assert.DoesNotContain(Site.SignIn("E001", Page).RowTexts("grdMasterView"), r => r.Contains("JO-P02"));
        Site site = Site.SignIn("E004", Page).Click("btnSearch", ("txtSearch", "ZZ"));
        Assert.Empty(site.Rows("grdMasterView"));
        site.Click("btnSearch", ("txtSearch", "TECH"));
        Assert.Single(site.Rows("grdMasterView"));
        site.Event("lnkExport");
        Assert.Equal("application/vnd.ms-excel", site.Response.Content.Headers.ContentType.MediaType);
        Assert.Contains("<td>1</td>", site.Html);
        Assert.Contains("<td>TECH PARK</td><td>FIRE SAFETY</td>", site.Html);
        // Without a search, a new session's export still holds the project.
        Assert.Contains("<td>TECH PARK</td>", Site.SignIn("E004", Page).Event("lnkExport").Html);
    }

    [Fact]
    public void OnlyMyOwnOpenStageRowsOfferTheUpdateLink()
    {
        Site site = OpenStages("E005", "JO-P02");
        Assert.Equal("FIRE SAFETY", site.Text("lblProjectName"));
        // There is one row per stage member: FD with E004, FD with E005 and SP with E004.
        Assert.Equal(3, site.Rows("grdProjectStage").Count);
        // Splitting the row text on " - " puts the member name third, cut at the line break. Only
        // E005's own row carries a link.
        Assert.Equal(["ESHA KULKARNI"], site.Rows("grdProjectStage").Where(r => r.QuerySelector("a") != null).Select(r => r.TextContent.Split(" - ")[2].Split('\n')[0].Trim()));
    }

    [Fact]
    public void StatusUpdatesLandOnTheirStageAndKeepTheDocument()
    {
        // The file name holds an apostrophe and a space, which the opening link must carry
        // through.
        Site site = PostStatus(OpenStages("E004", "JO-P02"), "SP - SPRINKLER PIPING", "STARTED", "PIPES ON SITE", "gate's pipes.png", Png);
        Assert.Equal("information: Record updated successfully !", site.Message);
        Assert.False(site.Shows("pnlUpdateStatus"));
        Assert.Contains(site.RowTexts("grdProjectStage"), r => r.StartsWith("SP - SPRINKLER PIPING") && r.Contains("|STARTED|"));
        // E004 also works on FD, so this checks that the status landed only on the chosen stage
        // row.
        Assert.DoesNotContain(site.RowTexts("grdProjectStage"), r => r.StartsWith("FD - FIRE DETECTION") && r.Contains("|STARTED|"));
        PostStatus(site, "FD - FIRE DETECTION", "IN PROGRESS", "CABLING");
        Assert.Equal("information: Record updated successfully !", site.Message);

        site.Click("btnBack").ClickRowLink("grdMasterView", "JO-P02", "lnkView");
        Assert.Contains(site.RowTexts("grdProjectStatusView"), r => r.StartsWith("SP - SPRINKLER PIPING|E004 - DIVYA PATIL|" + Site.Day(0) + "|STARTED|PIPES ON SITE|Open"));
        // A status posted with no file shows no "Open" link.
        Assert.Contains(site.RowTexts("grdProjectStatusView"), r => r.StartsWith("FD - FIRE DETECTION|E004 - DIVYA PATIL|" + Site.Day(0) + "|IN PROGRESS|CABLING|") && !r.EndsWith("Open"));
        string script = site.ClickRowLink("grdProjectStatusView", "PIPES ON SITE", "lbtnOpenfile").Html;
        // The regex takes the single-quoted script string, allowing backslash escapes, and
        // Unescape turns it back into the plain URL.
        string url = System.Text.RegularExpressions.Regex.Unescape(System.Text.RegularExpressions.Regex.Match(script, @"window.open\('((?:[^'\\]|\\.)*)'").Groups[1].Value);
        // The stored name is a run of word characters, an underscore, then the uploaded name.
        Assert.Matches("^http://127.0.0.1:8080/Documents/\\w+_gate's pipes.png$", url);
        site.Bytes(url, out byte[] served);
        Assert.Equal(Png, served);
    }

    [Fact]
    public void StatusUpdateRefusesOtherFilesNoStatusAndEmptyRemarks()
    {
        Site site = OpenStages("E005", "JO-P02");
        // After the refused file the form stays open, so the next two posts click its save button
        // directly.
        Assert.Equal("error: Ony JPG/JPEG/PNG allowed !", PostStatus(site, "ESHA", "ON HOLD", "NOTE", "note.txt", "text"u8.ToArray()).Message);
        Assert.Equal("error: Please Select Status !", site.Click("btnUpdateStatusSave", ("ddlStatus", ""), ("txtRemarks", "NOTE")).Message);
        Assert.Equal("error: Please Check Remarks !", site.Click("btnUpdateStatusSave", ("ddlStatus", "ON HOLD"), ("txtRemarks", "")).Message);
        // Only the markup after the first mention of grdProjectStage is searched, and it must not
        // hold the refused status.
        Assert.DoesNotContain("ON HOLD", site.Click("btnUpdateStatusCancel").Html.Split("grdProjectStage")[1]);
    }

    [Fact]
    public void ClosedStatusClosesTheStage()
    {
        SiteData.CreateProject("E001", "30000000-0000-0000-0000-000000000001", ("FD", ["E002"]));
        // E002's only row on the new project is matched by its member name.
        Site site = PostStatus(OpenStages("E002", "JO-H01"), "BINA RAO", "CLOSED", "HANDED OVER");
        Assert.Equal("information: Record updated successfully !", site.Message);
        Assert.Contains("|CLOSED|", site.RowTexts("grdProjectStage").Single());
        // A closed stage row no longer offers the update link.
        Assert.Null(site.RowLink("grdProjectStage", "BINA RAO", "lnkProjectStageUpdate"));
    }

    [Fact]
    public void OwnerClosesTheProjectOnceEveryStageIsClosed()
    {
        SiteData.CreateProject("E003", "30000000-0000-0000-0000-000000000005", ("FD", ["E004"]));
        Site owner = Site.SignIn("E003", Page).ClickRowLink("grdMasterView", "JO-P03", "lnkClose");
        // The owner's close is refused while E004's stage is still open.
        Assert.Equal("error: All Stages Of The Project is not Closed!", owner.Message);
        Assert.Null(Site.SignIn("E004", Page).RowLink("grdMasterView", "JO-P03", "lnkClose"));
        PostStatus(OpenStages("E004", "JO-P03"), "DIVYA", "CLOSED");
        // The owner's session still holds the list from the refused attempt, so the same link is
        // clicked again.
        owner.ClickRowLink("grdMasterView", "JO-P03", "lnkClose");
        Assert.Equal("information: The Project is Closed Successfully!", owner.Message);
        // A closed project leaves the list of both owner and member.
        Assert.DoesNotContain(owner.RowTexts("grdMasterView"), r => r.Contains("JO-P03"));
        Assert.DoesNotContain(Site.SignIn("E004", Page).RowTexts("grdMasterView"), r => r.Contains("JO-P03"));
    }
}
