using System;
using System.Data;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Kindeditor.DBUtility;
using Xunit;

/// <summary>SqlServerHelp against the SQL Server stand-in that ./test.sh starts; each test makes its own rows.</summary>
public class SqlServerHelpTests : ConfigTest
{
    readonly string key = Guid.NewGuid().ToString("N").Substring(0, 8);

    void AddStudents()
    {
        // The sids are key+"1" and key+"2", with names that end in the key. Students orders by
        // sid, so row 0 is always key+"1".
        SqlServerHelp.execsql("insert into student (sid, sname) values ('" + key + "1', '张三" + key + "')");
        SqlServerHelp.execsql("insert into student (sid, sname) values ('" + key + "2', '李四" + key + "')");
    }

    string Students(string columns)
    {
        // The prefix match on key keeps other tests' students out of the result.
        return "select " + columns + " from student where sid like '" + key + "%' order by sid";
    }

    [Fact]
    public void CodeMappings()
    {
        Assert.Equal("3", SqlServerHelp.FY("C"));
        Assert.Equal("8", SqlServerHelp.FY("o"));
        Assert.Equal("1", SqlServerHelp.FY("X"));
        Assert.Equal("D", SqlServerHelp.NFY("4"));
        Assert.Equal("A", SqlServerHelp.NFY("5"));
        Assert.Equal("A", SqlServerHelp.NFY("9"));
        Assert.Equal("简答题", SqlServerHelp.getProblemType("JD"));
        Assert.Equal("单选题", SqlServerHelp.getProblemType("XX"));
        RadioButtonList answers = new RadioButtonList();
        answers.Items.Add("A");
        answers.Items.Add("B");
        // With no item selected, getSingleAns gives an empty string. Once index 1 is selected, it
        // gives that item's text.
        Assert.Equal("", SqlServerHelp.getSingleAns(answers));
        answers.SelectedIndex = 1;
        Assert.Equal("B", SqlServerHelp.getSingleAns(answers));
    }

    [Fact]
    public void StatementsChangeRowsAndExecuteCmdGivesMinusOneOnBadSql()
    {
        Assert.Equal(1, SqlServerHelp.ExecuteCmd("insert into teacher (tid, tname) values ('" + key + "', 'a')"));
        // A statement that fails gives -1 instead of an exception.
        Assert.Equal(-1, SqlServerHelp.ExecuteCmd("insert into no_such_table values (1)"));
        SqlServerHelp.OperateData("update teacher set tname = 'b' where tid = '" + key + "'");
        Assert.Equal("b", SqlServerHelp.getTeaName(key));
        SqlServerHelp.execsql("delete from teacher where tid = '" + key + "'");
        Assert.Equal("0", SqlServerHelp.RunSqlReturn("select count(*) from teacher where tid = '" + key + "'"));
    }

    [Fact]
    public void QueriesReadTheRows()
    {
        AddStudents();
        DataTable table = SqlServerHelp.GetDataTable(Students("sid, sname"));
        Assert.Equal(new object[] { key + "2", "李四" + key }, table.Rows[1].ItemArray);
        // GetDataSet and GetDataset both name their table "ds".
        Assert.Equal(2, SqlServerHelp.GetDataSet(Students("sid")).Tables["ds"].Rows.Count);
        Assert.Equal(2, SqlServerHelp.GetDataset(Students("sid")).Tables["ds"].Rows.Count);
        Assert.Equal(key + "1", SqlServerHelp.select(Students("sid"), "stu").Tables["stu"].Rows[0]["sid"]);
        // The ORDER BY is removed because SQL Server rejects ordering by sid in an aggregate query
        // that has no GROUP BY.
        Assert.Equal("2", SqlServerHelp.RunSqlReturn(Students("count(*)").Replace("order by sid", "")));
        // When no row matches, FindString gives an empty string.
        Assert.Equal("", SqlServerHelp.FindString("select sname from student where sid = 'none" + key + "'"));
    }

    [Fact]
    public void ListControlsAreBound()
    {
        AddStudents();
        GridView grid = new GridView();
        SqlServerHelp.BindDG(grid, "sid", Students("sid, sname"), "stu");
        Assert.Equal(2, grid.Rows.Count);
        // BindDG takes sid as the data key, so DataKeys[1] is the second student's sid.
        Assert.Equal(key + "2", grid.DataKeys[1].Value);
        GridView view = new GridView();
        SqlServerHelp.bindGridView(Students("sid, sname"), view);
        Assert.Equal("李四" + key, view.Rows[1].Cells[1].Text);
        DropDownList list = new DropDownList();
        SqlServerHelp.bindDropDownList(Students("sid, sname"), list, "sname", "sid");
        Assert.Equal("张三" + key, list.Items[0].Text);
        Assert.Equal(key + "1", list.Items[0].Value);
        RadioButtonList radios = new RadioButtonList();
        SqlServerHelp.bindRadioButtonList(Students("sid, sname"), radios, "sname", "sid");
        Assert.Equal(key + "2", radios.Items[1].Value);
        // bindRadioButtonList selects the first item after binding.
        Assert.Equal(0, radios.SelectedIndex);
    }

    [Fact]
    public void LoginsCheckTheNumberAndPassword()
    {
        // The doubled quote in the SQL literal stores the password pw'1. So CheckStudent must pass
        // a password containing a quote through intact.
        SqlServerHelp.execsql("insert into tb_student values ('" + key + "', 'pw''1')");
        SqlServerHelp.execsql("insert into teacher (tid, tname, Pwd) values ('" + key + "', 't', 'pw2')");
        SqlServerHelp.execsql("insert into tb_Admin values ('" + key + "', 'pw3')");
        Assert.True(SqlServerHelp.CheckStudent(key, "pw'1"));
        Assert.False(SqlServerHelp.CheckStudent(key, "pw"));
        Assert.True(SqlServerHelp.CheckTeacher(key, "pw2"));
        Assert.False(SqlServerHelp.CheckTeacher(key, "pw3"));
        Assert.True(SqlServerHelp.CheckAdmin(key, "pw3"));
        Assert.False(SqlServerHelp.CheckAdmin("other" + key, "pw3"));
        // More checks than the pool's 10 connections (tests/App.config): each must give its connection back.
        for (int i = 0; i < 11; i++)
            Assert.False(SqlServerHelp.CheckStudent(key, "pw") || SqlServerHelp.CheckTeacher(key, "pw") || SqlServerHelp.CheckAdmin(key, "pw"));
    }

    [Fact]
    public void NamesAndNumbersAreLookedUp()
    {
        AddStudents();
        SqlServerHelp.execsql("insert into teacher (tid, tname) values ('" + key + "', '王老师" + key + "')");
        Assert.Equal("李四" + key, SqlServerHelp.getStuName(key + "2"));
        Assert.Equal(key + "1", SqlServerHelp.getStuXH("张三" + key));
        Assert.Equal("王老师" + key, SqlServerHelp.getTeaName(key));
        Assert.Equal(key, SqlServerHelp.getTeaGH("王老师" + key));
    }

    [Fact]
    public void GroupsOfATeacherGiveTheirMembers()
    {
        AddStudents();
        foreach (string row in new[] { "g1" + key + "', 'T" + key + "', '1", "g2" + key + "', 'T" + key + "', '1",
                                       "g1" + key + "', '" + key + "1', '0", "g2" + key + "', '" + key + "2', '0" })
            SqlServerHelp.execsql("insert into groupinfo (gid, sid, vtype, grouptype) values ('" + row + "', 7)");
        // The teacher row (vtype 1) belongs to groups g1 and g2 with type 7. Each student (vtype
        // 0) shares one of them, so both students come back.
        DataTable members = SqlServerHelp.GetstuTable("T" + key, 7);
        Assert.Equal(2, members.Rows.Count);
        // na is the sid followed by the name, for example key+"1" then "张三"+key.
        Assert.Equal(key + "1张三" + key, members.Rows[0]["na"]);
        Assert.Equal(key + "2李四" + key, members.Rows[1]["na"]);

        string count = SqlServerHelp.RunSqlReturn("SELECT count(*) from groupinfo");
        string id = SqlServerHelp.getGroupId();
        // getGroupId is a 14-digit yyyyMMddHHmmss time followed by the count of groupinfo rows
        // read just before it.
        Assert.Equal(count, id.Substring(14));
        DateTime stamp = DateTime.ParseExact(id.Substring(0, 14), "yyyyMMddHHmmss", null);
        Assert.InRange(stamp, DateTime.Now.AddMinutes(-1), DateTime.Now);
    }

    [Fact]
    public void AlertsGoToTheResponseAndThePage()
    {
        StringWriter output = new StringWriter();
        // Response output goes to a StringWriter, so Show's script can be read after Flush.
        HttpContext.Current = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(output));
        SqlServerHelp.Show("保存成功'");
        HttpContext.Current.Response.Flush();
        Assert.Contains("alert('保存成功\\u0027');", output.ToString());
        // The context is cleared so later tests on this thread don't see the fake request.
        HttpContext.Current = null;

        Page page = new Page();
        SqlServerHelp.Message(page, "已提交");
        // Message registers its script as a startup script under the key "message".
        Assert.True(page.IsStartupScriptRegistered("message"));
    }

    [Fact]
    public void CopyDirectoryCopiesTheTree()
    {
        string from = Path.Combine(Path.GetTempPath(), "from" + key), to = Path.Combine(Path.GetTempPath(), "to" + key);
        Directory.CreateDirectory(Path.Combine(from, "sub"));
        File.WriteAllText(Path.Combine(from, "a.txt"), "a");
        File.WriteAllText(Path.Combine(from, "sub", "b.txt"), "b");
        // The nested sub folder must be copied too. Both temp trees are deleted afterwards.
        SqlServerHelp.copyDirectory(from, to);
        Assert.Equal("a", File.ReadAllText(Path.Combine(to, "a.txt")));
        Assert.Equal("b", File.ReadAllText(Path.Combine(to, "sub", "b.txt")));
        Directory.Delete(from, true);
        Directory.Delete(to, true);
    }
}
