/*
 * Drives the stage master page over HTTP through a signed-in Site session, checking sign-in, the
 * list and its prefix search, paging, adding, editing, validation and Excel export. The class
 * joins the "Site" collection, so the SiteData fixture has already added stages FD and SP, and
 * test parallelization is disabled. Stages saved here stay on the site, so later lists can hold
 * them.
 */
using Xunit;

namespace PMS.Tests;

[Collection("Site")]
public class ProjectStagesMasterTests
{
    private const string Page = "PMS_ProjectStagesMaster.aspx";

    [Fact]
    public void PageWithoutSessionGoesToSignInWhichChecksTheCode()
    {
        // A session with no sign-in is sent to the login page, and Url reports the address that
        // the response finally came from.
        Site site = new Site().Get(Page);
        Assert.EndsWith("/LogIn.aspx", site.Url);
        // An unknown code shows an error. Message reads the kind from the second class name of
        // div.message.
        site.Click("btnLogIn", ("txtEmployeeCode", "X999"));
        Assert.Equal("error: Please Check Employee Code !", site.Message);
        site.Click("btnLogIn", ("txtEmployeeCode", "E003"));
        Assert.Contains("CHETAN JOSHI", site.Text("lblUser"));
        // The same cookie session now reaches the page.
        site.Get(Page);
        Assert.EndsWith("/" + Page, site.Url);
        Assert.Equal("PROJECT STAGES MASTER", site.Text("lblheader"));
    }

    [Fact]
    public void ListShowsStagesAndSearchMatchesDescriptionPrefix()
    {
        Site site = Site.SignIn("E003", Page);
        // Cells are joined with "|". Cutting up to the first "|" drops the first cell, so only
        // code, description, image flag, video flag, owner, email, mobile and active flag are
        // compared.
        Assert.Contains("FD|FIRE DETECTION|NO|NO|E003 - CHETAN JOSHI|chetan.joshi@example.com|9810000003|YES", site.RowTexts("grdMasterView").Select(r => r.Substring(r.IndexOf('|') + 1)));
        site.Click("btnSearch", ("txtSearch", "SPRINK"));
        Assert.Equal(["SP"], site.RowTexts("grdMasterView").Select(r => r.Split('|')[1]));
        // "DETECTION" sits inside "FIRE DETECTION" but does not start it, so an empty result shows
        // the search matches from the start of the description.
        site.Click("btnSearch", ("txtSearch", "DETECTION"));
        Assert.Empty(site.Rows("grdMasterView"));
        Assert.False(site.Shows("lnkExport"));
    }

    [Fact]
    public void PagingShowsTheNextTenStages()
    {
        Site site = Site.SignIn("E003", Page).Click("btnAdd");
        // The add form stays open after each save, so eleven saves in a row are enough to push the
        // list past one page of ten.
        for (int i = 0; i < 11; i++)
            site.Event("htmlSave", ("txtStageCode", "PG" + i), ("txtStageDescription", "PAGED " + i), ("txtStageOwner", "E003"));
        site.Click("btnCancel");
        List<string> first = site.RowTexts("grdMasterView");
        // PageTo posts the grid as event target with argument "Page$2".
        List<string> second = site.PageTo("grdMasterView", 2).RowTexts("grdMasterView");
        Assert.Equal(10, first.Count);
        Assert.NotEmpty(second);
        // Whole row texts are compared, so any row shown on both pages would fail this.
        Assert.Empty(first.Intersect(second));
    }

    [Fact]
    public void AddAfterCancelSavesStageWithOwnersEmailAndMobile()
    {
        Site site = Site.SignIn("E003", Page).Click("btnAdd").Click("btnCancel").Click("btnAdd");
        // Posting the owner box as its own event fills in that owner's email and mobile before
        // saving.
        site.Event("txtStageOwner", ("txtStageOwner", "E004 - DIVYA PATIL"));
        Assert.Equal("divya.patil@example.com", site.Value("txtEmailID"));
        Assert.Equal("9810000004", site.Value("txtMobile"));
        // The owner is not sent again; it is posted with the value the page now shows. Lower-case
        // input is stored upper-case, as the row below shows.
        site.Event("htmlSave", ("txtStageCode", "ad"), ("txtStageDescription", "alarm devices"), ("chkIsVideoRequired", "on"));
        Assert.Equal("success: Record added successfully !", site.Message);
        Assert.Equal("", site.Value("txtStageCode"));
        site.Click("btnCancel");
        Assert.Contains("AD|ALARM DEVICES|NO|YES|E004 - DIVYA PATIL|divya.patil@example.com|9810000004|YES", site.RowTexts("grdMasterView").Select(r => r.Substring(r.IndexOf('|') + 1)));
    }

    [Fact]
    public void SaveRefusesMissingCodeDescriptionOrUnknownOwner()
    {
        Site site = Site.SignIn("E003", Page).Click("btnAdd");
        // No code is sent, so the empty code box from the add form is posted.
        site.Event("htmlSave", ("txtStageDescription", "NO CODE"), ("txtStageOwner", "E003"));
        Assert.Equal("error: Please Check Stage Code !", site.Message);
        site.Event("htmlSave", ("txtStageCode", "NC"), ("txtStageDescription", ""));
        Assert.Equal("error: Please Check Stage Description !", site.Message);
        // The code and description errors come first, so this owner error shows that the earlier
        // code and the new description got through.
        site.Event("htmlSave", ("txtStageDescription", "NO OWNER"), ("txtStageOwner", "E999"));
        Assert.Equal("error: Please Check Stage Owner !", site.Message);
        Assert.DoesNotContain(site.Click("btnCancel").RowTexts("grdMasterView"), r => r.Contains("|NC|"));
    }

    [Fact]
    public void EditChangesStageAndActiveFlag()
    {
        Site site = SiteData.AddStage("ED", "EDIT ME", "E003").Click("btnCancel").ClickRowLink("grdMasterView", "EDIT ME", "lnkUpdate");
        Assert.Equal("EDIT ME", site.Value("txtStageDescription"));
        Assert.Equal("E003 - CHETAN JOSHI", site.Value("txtStageOwner"));
        Assert.False(site.Shows("htmlSave"));
        // A null value leaves chkIsActive out of the post, which is how an unchecked box is sent,
        // so the stage becomes inactive.
        site.Event("htmlUpdate", ("txtStageDescription", "edited"), ("chkIsImageRequired", "on"), ("chkIsActive", null));
        Assert.Equal("success: Record updated successfully !", site.Message);
        Assert.Contains("ED|EDITED|YES|NO|E003 - CHETAN JOSHI|chetan.joshi@example.com|9810000003|NO", site.RowTexts("grdMasterView").Select(r => r.Substring(r.IndexOf('|') + 1)));
        // Only the active box is sent; the other fields go back as the edit form shows them.
        site.ClickRowLink("grdMasterView", "EDITED", "lnkUpdate").Event("htmlUpdate", ("chkIsActive", "on"));
        Assert.Contains(site.RowTexts("grdMasterView"), r => r.Contains("|EDITED|") && r.EndsWith("|YES"));
    }

    [Fact]
    public void ExportSendsTheListOrTheSearchedRows()
    {
        Site site = Site.SignIn("E003", Page).Event("lnkExport");
        Assert.Equal("application/vnd.ms-excel", site.Response.Content.Headers.ContentType.MediaType);
        Assert.Contains("ProjectStagesMaster.xls", site.Response.Content.Headers.ContentDisposition.ToString());
        Assert.Contains("<th>SL#</th><th>Stage Code</th>", site.Html);
        Assert.Contains("FIRE DETECTION", site.Html);
        // A fresh session searched for "SPRINK" exports only that row, numbered 1, so the export
        // follows the current search.
        site = Site.SignIn("E003", Page).Click("btnSearch", ("txtSearch", "SPRINK")).Event("lnkExport");
        Assert.Contains("<td>1</td><td>SP</td><td>SPRINKLER PIPING</td>", site.Html);
        Assert.DoesNotContain("FIRE DETECTION", site.Html);
    }
}
