/*
 * Registers a student from the page's text boxes. Button1_Click first rejects an ID that already
 * has a row in the student table, then mismatched passwords, and only then inserts the row with
 * quote-escaped text and a salted hash of the password. On success the ID is stored in
 * Session["user"]. Once the insert is attempted, Bindall reloads that ID's row into GridViewNew
 * and Label1 is shown.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using DataAccess = Kindeditor.DBUtility.SqlServerHelp;

namespace kindeditor
{
    public partial class RegStu : System.Web.UI.Page
    {


        protected void Page_Load(object sender, EventArgs e)
        {

        }

        private void bindTime()
        {
            int year = 2015;
            while (year < 2030)
            {
                year = year + 1;
            }

        }

        private void Bindall(string code)
        {
            // Quote doubles single quotes, so O'Neil becomes O''Neil inside the SQL literal.
            string sql = "select * from student where stid='" + Quote(code) +
                         "'";
            DataTable dt = DataAccess.GetDataTable(sql);
            GridViewNew.DataSource = dt;
            GridViewNew.DataBind();
        }


        private void bindBANJI()
        {
        }
        //添加
        protected void Button1_Click(object sender, EventArgs e)
        {
            string stid = TextBoxid.Text;
            string name = TextBoxName.Text;
            string Tel = TextBoxTel.Text;
            string email = TextBoxEmail.Text;
            string pwd1 = TextBoxPWD.Text;
            string pwd2 = TextBoxPwd2.Text;
            string sex = RadioButtonList1.SelectedValue;          

            string sqlp = "select count(*) from student where  stid='" + Quote(stid) +
                          "'";
            // The duplicate check runs before the password check, so a taken ID is reported even
            // when the two passwords differ.
            int count = int.Parse(DataAccess.RunSqlReturn(sqlp));
            if (count > 0)
            {
                DataAccess.Message(this, "登录号有重复，请更换一个登陆号!");
                return;
            }
            // Mismatched passwords end the handler with no message, no insert and no grid refresh.
            if (pwd1 != pwd2)
            {
                return;
            }

            // The pwd column gets HashPassword's Base64 text, which holds no quote characters, so
            // it skips Quote.
            string sql = "insert into student([stid],[stname],[tel],[pwd],[email],[sex]) values('" +
                         Quote(stid) + "','" + Quote(name) + "','" + Quote(Tel) + "','" + HashPassword(pwd1) + "','" + Quote(email) + "','" + Quote(sex) + "')";

            try
            {
                DataAccess.ExecuteCmd(sql);
                Session["user"] = stid;

            }
            catch
            {
                DataAccess.Message(this, "操作失败!");
            }
            finally
            {
                // This also runs after a failed insert, so the grid shows whatever row already
                // exists for stid.
                Bindall(stid);
                Label1.Visible = true;
            }

        }

        private static string Quote(string value)
        {
            // A null value passes through unchanged.
            return value == null ? value : value.Replace("'", "''");
        }

        // The password is kept as a random 16-byte salt followed by its PBKDF2-SHA256 key
        // (100000 iterations, 32 bytes), in Base64.
        private static string HashPassword(string pwd)
        {
            using (System.Security.Cryptography.Rfc2898DeriveBytes kdf = new System.Security.Cryptography.Rfc2898DeriveBytes(pwd, 16, 100000, System.Security.Cryptography.HashAlgorithmName.SHA256))
            {
                // 16 salt bytes plus 32 key bytes make 48 bytes, which encode to 64 Base64
                // characters.
                return Convert.ToBase64String(kdf.Salt.Concat(kdf.GetBytes(32)).ToArray());
            }
        }




    }
}
