/*
 * Runs the screen end to end through requests that reach a real SQLite file. Post URL-encodes
 * name=value fields into the query string of a request for UID02138A.aspx. ScreenHandler then
 * takes the screen name from that path, dispatches ZZEventArgs and renders the HTML into a
 * StringWriter. Assertions read that HTML with regular expressions, or query the file directly
 * through Sql. xUnit builds a new instance for each test, so the constructor's rebuild gives every
 * test a fresh schema and only the rows it inserts.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using Dot.StreamObject;
using Ixlelin.Framework.Business;
using Ixlelin.Framework.UI;
using Ixlelin.Framework.Util;
using Ixlelin.UserPanel;
using Mono.Data.Sqlite;
using Xunit;

/// <summary>
/// Each test runs requests to /UID02138A.aspx through the start's handler on a fresh database made
/// from the shipped SQL.
/// </summary>
public class ScreenTests
{
    // Read before any request: the test's App.config names the file.
    private static readonly string DB = ZZGeneral.DbName();

    /// <summary>
    /// Deleting first keeps rows from an earlier test out of counts such as the 13 in the search
    /// test; File.Delete does not throw when the file is absent.
    /// </summary>
    public ScreenTests()
    {
        File.Delete(DB);
        // Both scripts are joined and sent to Sql as one command text.
        Sql(File.ReadAllText("framework.sql") + File.ReadAllText("UID02138A.sql"));
    }

    /// <summary>
    /// Opens a new connection for each call and returns the first column of the first row;
    /// Convert.ToString turns a null result into "", which is what an INSERT gives back.
    /// </summary>
    private static string Sql(string sql)
    {
        using (SqliteConnection connection = new SqliteConnection("Data Source=" + DB))
        {
            connection.Open();
            using (SqliteCommand command = new SqliteCommand(sql, connection))
            {
                return Convert.ToString(command.ExecuteScalar());
            }
        }
    }

    // Rows as code:name.
    private static void Reasons(params string[] rows)
    {
        foreach (string row in rows)
        {
            // The appended ":Name code" supplies a default name. "R01" becomes "R01:Name R01", so
            // parts[1] is "Name R01". "A01:Wrong item" becomes "A01:Wrong item:Name A01:Wrong
            // item", so parts[1] is "Wrong item".
            string[] parts = (row + ":Name " + row).Split(':');
            // A right of 10 keeps these rows within reach of the users the tests post as; the
            // update-rights test inserts a row with 90 to fall outside it.
            Sql("INSERT INTO REASNTM (REASN_CODE, REASN_NAME01, ZSECURITY_RIGHT) VALUES ('" + parts[0] + "', '" + parts[1] + "', 10)");
        }
    }

    // One request; fields are name=value.
    private static string Post(params string[] fields)
    {
        // Each field splits at its first '=', so a value may itself hold '=' or ';', as ZZPanels
        // and "RETRIEVE;LOOKUP" do. A field with no '=' makes Substring throw.
        string query = string.Join("&", fields.Select(f => HttpUtility.UrlEncode(f.Substring(0, f.IndexOf('='))) + "=" + HttpUtility.UrlEncode(f.Substring(f.IndexOf('=') + 1))));
        StringWriter writer = new StringWriter();
        // The path fixes the screen: the handler strips ".aspx" and loads
        // Ixlelin.UserPanel.UID02138AUI.
        HttpContext context = new HttpContext(new HttpRequest("", "http://localhost/UID02138A.aspx", query), new HttpResponse(writer));
        // Code that reads HttpContext.Current during the request then sees this same context.
        HttpContext.Current = context;
        new ScreenHandler().ProcessRequest(context);
        // Pushes the buffered response into the StringWriter before it is read.
        context.Response.Flush();
        return writer.ToString();
    }

    // A post back of the page of a live block's user.
    private static string As(string block, params string[] fields)
    {
        // Adding IsPostBack=1 makes the request a post back; tests that call Post directly without
        // it act as a first open of the page.
        return Post(new[] { "ZZLiveBlock=" + block, "IsPostBack=1" }.Concat(fields).ToArray());
    }

    private static string Admin(params string[] fields)
    {
        return As("LB-ADMIN", fields);
    }

    private static string Field(string html, string name)
    {
        // Expects value right after name, which is the order that Window.Hidden and Window.Control
        // write. It returns null when no such input exists, and HtmlDecode undoes the attribute
        // encoding.
        Match match = Regex.Match(html, "name=\"" + Regex.Escape(name) + "\" value=\"([^\"]*)\"");
        return match.Success ? HttpUtility.HtmlDecode(match.Groups[1].Value) : null;
    }

    private static string Code(string html)
    {
        return Field(html, "Txt_REASNTM_REASN_CODE");
    }

    [Fact]
    public void OpenShowsFormCaptionsToolbarListAndTheLinkedRecord()
    {
        Reasons("R01", "R02");
        Sql("INSERT INTO ZZCDF VALUES ('UID02138A', 'L', 'N', 'Amount', '', 8, 2, 'ADDNEW', 1, 106000), ('UID02138A', 'N', 'L', 'Active', '', 1, 0, 'ADDNEW', 1, 107000)");
        // A first open that names a record through the lnk_ field must show that record.
        string html = Post("ZZLiveBlock=LB-ADMIN", "lnk_REASNTM_REASN_CODE=R02");
        Assert.Equal("R02", Code(html));
        Assert.Equal("Name R02", Field(html, "Txt_REASNTM_REASN_NAME01"));
        Assert.Contains("<td>Reason code *</td>", html);
        Assert.Contains("<input type=\"text\" name=\"Txt_CDF_REMARK\"", html);
        Assert.Contains("<input type=\"date\" name=\"Txt_CDF_VALID_TO\"", html);
        // Custom fields take their input from their type, whatever their code.
        Assert.Contains("<input type=\"number\" name=\"Txt_CDF_L\"", html);
        // A read-only checkbox is disabled and carries a hidden copy, so its value still posts.
        Assert.Matches("<input type=\"checkbox\" value=\"1\" disabled><input type=\"hidden\" name=\"Txt_CDF_N\"", html);
        Assert.Contains("<input type=\"hidden\" name=\"Txt_DATA_VFS_UXDIR_CODE\"", html);
        Assert.Contains("<span id=\"Txt_REASNTM_UZADD_USER\">", html);
        Assert.Contains("name=\"Txt_Quick_Search\"", html);
        Assert.Contains("RETRIEVE;FIRST", html);
        // "." does not match a newline, and each rendered row ends in "\n", so R02 must sit in the
        // row marked current.
        Assert.Matches("<tr class=\"current\">.*<td>R02</td>", html);
        Assert.Contains("<td>R01</td>", html);
        // A viewer's page lacks the audit caption.
        Assert.DoesNotContain("Txt_REASNTM_UZADD_USER", Post("ZZLiveBlock=LB-VIEWER"));
    }

    [Fact]
    public void NewFillsTheDefaultsAndGoesToAddNew()
    {
        string html = Admin("ZZEventArgs=DEFAULT", "ZZEventStatus=ADDNEW");
        Assert.Equal("New reason", Field(html, "Txt_REASNTM_REASN_NAME01"));
        Assert.Equal("ADDNEW", Field(html, "ZZVIEW_STATUS_CODE"));
        // The ">" right after maxlength shows that the code input has no step and no readonly, so
        // it is editable in ADDNEW.
        Assert.Contains("name=\"Txt_REASNTM_REASN_CODE\" value=\"\" maxlength=\"8\">", html);
    }

    [Fact]
    public void SaveInAddNewStoresTheReasonWithAuditAndSecurity()
    {
        // The code is posted with spaces around it and is expected to be stored as plain R10.
        string html = Admin("ZZEventArgs=SAVE", "ZZEventStatus=VIEW", "ZZVIEW_STATUS_CODE=ADDNEW", "Txt_REASNTM_REASN_CODE= R10 ", "Txt_REASNTM_REASN_NAME01=Late delivery");
        Assert.Equal("Late delivery|ADMIN|HQ|50", Sql("SELECT REASN_NAME01 || '|' || ZADD_USER || '|' || ZSECURITY_CODE1 || '|' || ZSECURITY_RIGHT FROM REASNTM WHERE REASN_CODE = 'R10'"));
        Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), Sql("SELECT date(ZADD_DATE) FROM REASNTM"));
        Assert.Equal("VIEW", Field(html, "ZZVIEW_STATUS_CODE"));
        Assert.Contains("<span id=\"Txt_REASNTM_UZADD_USER\">ADMIN</span>", html);
    }

    [Fact]
    public void SaveInAddNewRefusesMissingOrExistingDataAndStoresNothing()
    {
        Reasons("R01");
        string html = Admin("ZZEventArgs=SAVE", "ZZVIEW_STATUS_CODE=ADDNEW", "Txt_REASNTM_REASN_CODE=R02", "Txt_REASNTM_REASN_NAME01=");
        Assert.Contains("REASN_NAME01: DataMiss", html);
        Assert.Equal("ADDNEW", Field(html, "ZZVIEW_STATUS_CODE"));
        // A code of a single space counts as missing.
        Assert.Contains("REASN_CODE: DataMiss", Admin("ZZEventArgs=SAVE", "ZZVIEW_STATUS_CODE=ADDNEW", "Txt_REASNTM_REASN_CODE= ", "Txt_REASNTM_REASN_NAME01=Other"));
        Assert.Contains("REASN_CODE: DataExist R01", Admin("ZZEventArgs=SAVE", "ZZVIEW_STATUS_CODE=ADDNEW", "Txt_REASNTM_REASN_CODE=R01", "Txt_REASNTM_REASN_NAME01=Other"));
        // None of the three refused saves wrote a row.
        Assert.Equal("R01:Name R01", Sql("SELECT GROUP_CONCAT(REASN_CODE || ':' || REASN_NAME01) FROM REASNTM"));
    }

    [Fact]
    public void SaveInUpdateStoresTheChangedName()
    {
        Reasons("R01");
        string html = Admin("ZZEventArgs=SAVE", "ZZEventStatus=VIEW", "ZZVIEW_STATUS_CODE=UPDATE", "Txt_REASNTM_REASN_CODE=R01", "Txt_REASNTM_REASN_NAME01=Damaged");
        Assert.Equal("Damaged|ADMIN|" + DateTime.Now.ToString("yyyy-MM-dd"), Sql("SELECT REASN_NAME01 || '|' || ZCHG_USER || '|' || date(ZCHG_DATE) FROM REASNTM"));
        Assert.Equal("Damaged", Field(html, "Txt_REASNTM_REASN_NAME01"));
        Assert.Equal("VIEW", Field(html, "ZZVIEW_STATUS_CODE"));
    }

    [Fact]
    public void SaveInUpdateRefusesACodeThatIsGoneOrOutOfTheDataRights()
    {
        Reasons("R01");
        Sql("INSERT INTO REASNTM (REASN_CODE, REASN_NAME01, ZSECURITY_RIGHT) VALUES ('R90', 'Secret', 90)");
        Assert.Contains("REASN_CODE: DataNotFd", Admin("ZZEventArgs=SAVE", "ZZVIEW_STATUS_CODE=UPDATE", "Txt_REASNTM_REASN_CODE=R02", "Txt_REASNTM_REASN_NAME01=X"));
        // A row outside the admin's data rights is reported exactly as a missing code would be,
        // and it stays unchanged.
        Assert.Contains("REASN_CODE: DataNotFd", Admin("ZZEventArgs=SAVE", "ZZVIEW_STATUS_CODE=UPDATE", "Txt_REASNTM_REASN_CODE=R90", "Txt_REASNTM_REASN_NAME01=X"));
        Assert.Equal("Secret", Sql("SELECT REASN_NAME01 FROM REASNTM WHERE REASN_CODE = 'R90'"));
    }

    [Fact]
    public void DeleteRemovesTheRowAndMovesToTheNext()
    {
        Reasons("R01", "R02", "R03");
        string html = Admin("ZZEventArgs=DELETE", "ZZEventStatus=VIEW", "Txt_REASNTM_REASN_CODE=R02");
        Assert.Equal("R01,R03", Sql("SELECT GROUP_CONCAT(REASN_CODE) FROM REASNTM"));
        Assert.Equal("R03", Code(html));
    }

    [Fact]
    public void MoveGoesInCodeOrderAndReportsTheEnds()
    {
        // An empty table answers FIRST with DataBlank.
        Assert.Contains("REASN_CODE: DataBlank", Admin("ZZEventArgs=RETRIEVE;FIRST"));
        Reasons("R02", "R01", "R03");
        // Posts a move from the code "at" and returns the code shown afterwards.
        Func<string, string, string> move = (to, at) => Code(Admin("ZZEventArgs=RETRIEVE;" + to, "ZZEventStatus=VIEW", "Txt_REASNTM_REASN_CODE=" + at));
        Assert.Equal("R01", move("FIRST", "R02"));
        Assert.Equal("R03", move("LAST", "R02"));
        Assert.Equal("R02", move("NEXT", "R01"));
        Assert.Equal("R01", move("PREV", "R02"));
        Assert.Equal("R01", move("CANCEL", "R03"));
        Assert.Contains("REASN_CODE: DataEOF", Admin("ZZEventArgs=RETRIEVE;NEXT", "Txt_REASNTM_REASN_CODE=R03"));
        Assert.Contains("REASN_CODE: DataBOF", Admin("ZZEventArgs=RETRIEVE;PREV", "Txt_REASNTM_REASN_CODE=R01"));
        // With descending order FIRST gives R03, and NEXT from R02 goes down to R01.
        Sql("INSERT INTO ZZSETTING VALUES ('ZZOrderByAsc', 'NO')");
        Assert.Equal("R03", move("FIRST", "R02"));
        Assert.Equal("R01", move("NEXT", "R02"));
    }

    [Fact]
    public void LookupFindsByTheChosenColumnOrAnyColumnAndFiltersTheList()
    {
        // B01's name contains "A01". A search on the code column finds only A01, while a search on
        // any column finds both A01 and B01.
        Reasons("A01:Wrong item", "B01:Late A01 delivery", "C01:Late payment");
        string html = Admin("ZZEventArgs=RETRIEVE;LOOKUP", "ZZEventStatus=VIEW", "Txt_Quick_Search=A01", "Txt_Quick_Field=REASNTM.REASN_CODE");
        Assert.Equal("A01", Code(html));
        Assert.DoesNotContain("<td>B01</td>", html);
        html = Admin("ZZEventArgs=RETRIEVE;LOOKUP", "ZZEventStatus=VIEW", "Txt_Quick_Search=Late", "Txt_Quick_Field=REASNTM.REASN_NAME01");
        Assert.Equal("B01", Code(html));
        Assert.DoesNotContain("<td>A01</td>", html);
        Assert.Contains("<td>C01</td>", html);
        html = Admin("ZZEventArgs=RETRIEVE;LOOKUP", "ZZEventStatus=VIEW", "Txt_Quick_Search=A01", "Txt_Quick_Field=ZZLOOKUP_ANY_COLUMN");
        Assert.Equal("A01", Code(html));
        Assert.Contains("<td>B01</td>", html);
        Assert.DoesNotContain("<td>C01</td>", html);
    }

    [Fact]
    public void PickOpensTheRowOfTheList()
    {
        Reasons("R01", "R02");
        // Button attribute-encodes its script, so the quotes appear as &#39;. On first open R01 is
        // current and its button reads "&gt;", so the first Pick button belongs to R02, which the
        // test then expects to open.
        string key = Regex.Match(Post("ZZLiveBlock=LB-ADMIN"), "PICKUP&#39;,&#39;VIEW&#39;,&#39;([^&]*)&#39;\\)\">Pick").Groups[1].Value;
        string html = Admin("ZZEventArgs=RETRIEVE;PICKUP", "ZZEventStatus=VIEW", "ZZEventOpts=" + key, "Txt_REASNTM_REASN_CODE=R01");
        Assert.Equal("R02", Code(html));
        Assert.Matches("<tr class=\"current\">.*<td>R02</td>", html);
    }

    [Fact]
    public void ActiveTabBringsBackTheLastPagesLookupAndRecord()
    {
        Reasons("A01:Wrong item", "B01:Late delivery", "C01:Late payment");
        string html = Admin("ZZEventArgs=RETRIEVE;LOOKUP", "ZZEventStatus=VIEW", "Txt_Quick_Search=Late", "Txt_Quick_Field=REASNTM.REASN_NAME01");
        // The ZZPanels value from the previous page brings back the lookup and record B01 even
        // though A01 is posted.
        html = Admin("ZZEventArgs=RETRIEVE;ACTIVETAB", "ZZEventStatus=UPDATE", "ZZPanels=" + Field(html, "ZZPanels"), "Txt_REASNTM_REASN_CODE=A01");
        Assert.Equal("B01", Code(html));
        Assert.Equal("UPDATE", Field(html, "ZZVIEW_STATUS_CODE"));
        Assert.Equal("Late", Field(html, "Txt_Quick_Search"));
        Assert.Equal("REASNTM.REASN_NAME01", Field(html, "Txt_Quick_Field"));
        Assert.DoesNotContain("<td>A01</td>", html);
        // A lookup posted without an option comes back with its text and no option: no filter.
        html = Admin("ZZEventArgs=RETRIEVE;LOOKUP", "ZZEventStatus=VIEW", "Txt_Quick_Search=C01");
        Assert.Equal("C01", Code(html));
        html = Admin("ZZEventArgs=RETRIEVE;ACTIVETAB", "ZZPanels=" + Field(html, "ZZPanels"));
        Assert.Equal("C01", Field(html, "Txt_Quick_Search"));
        Assert.Equal("ZZLOOKUP_ANY_COLUMN", Field(html, "Txt_Quick_Field"));
        Assert.Contains("<td>A01</td>", html);
    }

    [Fact]
    public void BrowseListShowsFifteenRowsAPageAndMarksTheRecord()
    {
        Reasons(Enumerable.Range(1, 20).Select(i => "R" + i.ToString("00")).ToArray());
        string html = Post("ZZLiveBlock=LB-ADMIN");
        // Every row's button script holds PICKUP, so the count is the number of rows shown. With
        // 20 rows and 15 per page there are (20+15-1)/15 = 2 pages.
        Assert.Equal(15, Regex.Matches(html, "PICKUP").Count);
        Assert.Matches("<tr class=\"current\">.*<td>R01</td>", html);
        // The browse list is named Wxf, so its page field is Wxf_PAGE. Page 2 shows rows 15 to 19
        // of the list, 5 in all, and R01, the current record, is not among them.
        html = Admin("Wxf_PAGE=2", "Txt_REASNTM_REASN_CODE=R01");
        Assert.Equal(5, Regex.Matches(html, "PICKUP").Count);
        Assert.Contains("<td>R20</td>", html);
        Assert.DoesNotContain("class=\"current\"", html);
    }

    [Fact]
    public void UserDefinedActionRunsTheHookAndCommitsNothing()
    {
        Reasons("R01");
        // Process splits the event into action PRINT and code LABEL. The changed name is echoed on
        // the page but not stored.
        string html = Admin("ZZEventArgs=USERDEF;PRINT;LABEL", "ZZEventStatus=UPDATE", "Txt_REASNTM_REASN_CODE=R01", "Txt_REASNTM_REASN_NAME01=Changed");
        Assert.Equal("UPDATE", Field(html, "ZZVIEW_STATUS_CODE"));
        Assert.Equal("Changed", Field(html, "Txt_REASNTM_REASN_NAME01"));
        Assert.Equal("Name R01", Sql("SELECT REASN_NAME01 FROM REASNTM"));
    }

    [Fact]
    public void SearchFiltersTheQueryByColumnTextPairsWithKeys()
    {
        Reasons("A01:Wrong item", "B01:Late delivery", "C01:Late payment");
        // Calls the model directly, without a request. Each Tn/Vn pair filters column Tn by text
        // Vn.
        StreamContext trans = new StreamContext(DB);
        UID02138AM model = new UID02138AM();
        model.Trans = trans;
        model.ZZLOGON_ID = "ADMIN";
        model.Initialize();
        XEventArgs args = new XEventArgs();
        args.Top = 20;
        args.Data["T1"] = "REASNTM.REASN_NAME01";
        args.Data["V1"] = "Late";
        Assert.Equal(new object[] { "B01", "C01" }, model.Search(args, new UID02138AE()).Wxf.Rows.Select(row => row["REASN_CODE"]));
        // Adding a second pair leaves only C01, which matches both "Late" in the name and "C" in
        // the code.
        args.Data["T2"] = "REASN_CODE";
        args.Data["V2"] = "C";
        Wxf found = model.Search(args, new UID02138AE()).Wxf;
        Reasons(Enumerable.Range(10, 10).Select(i => "D" + i).ToArray());
        // With no pairs every row comes back: 3 plus 10 gives 13, within Top 20.
        Assert.Equal(13, model.Search(new XEventArgs { Top = 20 }, new UID02138AE()).Wxf.Rows.Count);
        trans.Close();
        // found was fetched before the close. Its single key uses the column=value Base64 form
        // that the browse list builds for PK_DATA.
        Assert.Equal(ZZGeneral.Base64Encoder("REASN_CODE=C01"), Assert.Single(found.Rows)["PK_DATA"]);
    }

    [Fact]
    public void EachActionNeedsItsRight()
    {
        Reasons("R01");
        // A user with no right gets NotAccessRight and an empty code field.
        string html = Post("ZZLiveBlock=NOBODY");
        Assert.Contains("UID02138A: NotAccessRight", html);
        Assert.Equal("", Code(html));
        Assert.Contains("UID02138A: NotAddnewRight", As("LB-VIEWER", "ZZEventArgs=SAVE", "ZZVIEW_STATUS_CODE=ADDNEW", "Txt_REASNTM_REASN_CODE=R02", "Txt_REASNTM_REASN_NAME01=X"));
        Assert.Contains("UID02138A: NotUpdateRight", As("LB-VIEWER", "ZZEventArgs=SAVE", "ZZVIEW_STATUS_CODE=UPDATE", "Txt_REASNTM_REASN_CODE=R01", "Txt_REASNTM_REASN_NAME01=X"));
        Assert.Contains("UID02138A: NotDeleteRight", As("LB-VIEWER", "ZZEventArgs=DELETE", "Txt_REASNTM_REASN_CODE=R01"));
        // None of the refused actions changed the table.
        Assert.Equal("R01:Name R01", Sql("SELECT GROUP_CONCAT(REASN_CODE || ':' || REASN_NAME01) FROM REASNTM"));
    }
}
