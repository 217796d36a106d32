/*
 * Fills in RegStu.aspx on port 8081 and checks the result both in the returned HTML and in the
 * student table through SqlServerHelp. Each test uses a new id, "S" plus eight hex digits from a
 * Guid, so repeated runs start with no row for it.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using Kindeditor.DBUtility;
using Xunit;

public class RegStuTests : ConfigTest
{
    static string Register(string id, string pwd2)
    {
        WebForm page = new WebForm(8081);
        page.Get("RegStu.aspx");
        // Every field is the same on each call except the id and the second password. "pw" matches
        // TextBoxPWD, and any other value makes the two differ.
        return page.Post("RegStu.aspx", "TextBoxid", id, "TextBoxName", "王小明", "TextBoxTel", "13800000000",
            "TextBoxEmail", "wang@example.com", "TextBoxPWD", "pw", "TextBoxPwd2", pwd2, "RadioButtonList1", "女", "Button1", "注册");
    }

    [Fact]
    public void ANewStudentIsShownAndARepeatedIdGetsTheAlert()
    {
        string id = "S" + Guid.NewGuid().ToString("N").Substring(0, 8);
        string html = Register(id, "pw");
        string pwd = SqlServerHelp.RunSqlReturn("select pwd from student where stid='" + id + "'");
        Assert.Contains("<td>" + id + "</td><td>王小明</td><td>13800000000</td><td>" + pwd + "</td><td>wang@example.com</td><td>女</td>", html);
        // The password is kept as its 16-byte salt followed by the PBKDF2-SHA256 key, in Base64.
        byte[] stored = Convert.FromBase64String(pwd);
        // Stored bytes 0 to 15 are the salt. The rest must equal 32 bytes of PBKDF2 from "pw" with
        // that salt and 100000 iterations.
        Assert.Equal(stored.Skip(16), new Rfc2898DeriveBytes("pw", stored.Take(16).ToArray(), 100000, HashAlgorithmName.SHA256).GetBytes(32));
        Assert.Contains("注册成功", html);

        Assert.Contains("alert('登录号有重复，请更换一个登陆号!')", Register(id, "pw"));
        // The second registration with the same id only alerts, so exactly one row exists.
        Assert.Equal("1", SqlServerHelp.RunSqlReturn("select count(*) from student where stid='" + id + "'"));
    }

    [Fact]
    public void DifferentPasswordsInsertNothing()
    {
        string id = "S" + Guid.NewGuid().ToString("N").Substring(0, 8);
        Assert.DoesNotContain("注册成功", Register(id, "other"));
        Assert.Equal("0", SqlServerHelp.RunSqlReturn("select count(*) from student where stid='" + id + "'"));
    }
}
