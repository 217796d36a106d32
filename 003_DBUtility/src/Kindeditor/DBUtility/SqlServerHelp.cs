/*
 * Static helpers for an ASP.NET WebForms exam site: they run SQL Server queries and commands, bind
 * the results to web controls, map answer codes, show alert boxes and copy directory trees. Every
 * database method gets a fresh connection from DBCon, which reads the "ExamDB" connection string,
 * so no connection state is shared between calls. Callers mostly pass complete SQL text; string
 * values put into that text go through EscapeSql first, while the login checks use command
 * parameters. The control binders all load data through GetDataset and call DataBind last, after
 * the data source and field names are set.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.IO;

namespace Kindeditor.DBUtility
{
	public class SqlServerHelp
	{

		public static SqlConnection DBCon()
		{
		  return new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["ExamDB"].ConnectionString);
		}

		/// <summary>
		/// Looks up the gid values of groups the given id belongs to (vtype '1', given grouptype),
		/// then builds one student query per gid and joins them with UNION ALL. For two gids g1 and
		/// g2 the text becomes "base and b.gid='g1' union all base and b.gid='g2'", because the
		/// separator is added only while i &lt; sum. If no gid is found, the base query runs with
		/// no gid filter at all.
		/// </summary>
		public static System.Data.DataTable GetstuTable(string TeaId, int lx1)
		{
			System.Data.DataTable dt = new System.Data.DataTable();
			string strsql = "select distinct gid from groupinfo  where sid='" + EscapeSql(TeaId) + "' and vtype='1' and  grouptype=" + lx1 + " ";
			System.Data.DataTable dt1 = GetDataTable(strsql);

			string sqlstr = "select a.sid,a.sname,a.sid+a.sname as na from student a,groupinfo b where a.sid=b.sid   and  grouptype=" + lx1 + " and vtype='0' ";
			string select = sqlstr;
			int i = 0;
			int sum = dt1.Rows.Count;
			foreach (DataRow dr in dt1.Rows)
			{
				string gid = dr["gid"].ToString();
				sqlstr = sqlstr + " and b.gid='" + EscapeSql(gid) + "' ";
				i++;
				if (i < sum)
				{
					sqlstr = sqlstr + "  union all  " + select;
				}

			}

			dt = GetDataTable(sqlstr);

			return dt;
		}

		/// <summary>
		/// SelectedIndex is -1 when nothing is chosen; the method then returns an empty string
		/// rather than SelectedValue.
		/// </summary>
		public static string getSingleAns(System.Web.UI.WebControls.RadioButtonList rbl)
		{
			string answer = "";
			if (rbl.SelectedIndex != -1)
			{
				answer = rbl.SelectedValue;
			}
			else
			{
				answer = "";
			}
			return answer;
		}

		//返回groupid
		public static string getGroupId()
		{
			System.DateTime now = System.DateTime.Now;
			string Now2 = String.Format("{0:yyyyMMddHHmmss}", now);
			string id = "";
			string strsql = "SELECT count(*) from groupinfo";
			id = Now2 + RunSqlReturn(strsql);
			return id;
		}

		//弹出框
		public static void Show(string msg)
		{
			// JavaScriptStringEncode escapes quotes and line breaks, so the message cannot end the
			// quoted alert argument early.
			System.Web.HttpContext.Current.Response.Write("<script language='javascript'>alert('" + HttpUtility.JavaScriptStringEncode(msg) + "');</script>");
		}

		/// <summary>
		/// 返回字符值，将信息选项“A”返回数字1
		/// </summary>
		/// <param name="id">String值，如果为“A”返回真：1；“B”返回2；“C”返回3</param>
		/// <returns>
		/// 返回字符值，将信息选项“A”返回数字1
		/// </returns>
		public static String FY(String id)
		{
			String result = "1";
			if (id == "A") { result = "1"; }
			if (id == "B") { result = "2"; }
			if (id == "C") { result = "3"; }
			if (id == "D") { result = "4"; }
			if (id == "o") { result = "8"; }
			return result;
		}
		public static void Message(System.Web.UI.Page page, string nr)
		{
			// The script is registered under the key "message", and ASP.NET keeps only the first
			// script registered under a given key on a page, so only one such alert shows per
			// request.
			page.RegisterStartupScript("message", "<script language='javascript' defer>alert('" + HttpUtility.JavaScriptStringEncode(nr) + "');</script>");
		}
		/// <summary>
		/// 返回字符值，将字符数字1返回选项A
		/// </summary>
		/// <param name="id">string值，1返回A,2返回B,3返回c</param>
		/// <returns>
		/// 返回字符值，将字符数字1返回选项A
		/// </returns>
		public static String NFY(string id)
		{
			String result = "A";
			if (id == "1") { result = "A"; }
			if (id == "2") { result = "B"; }
			if (id == "3") { result = "C"; }
			if (id == "4") { result = "D"; }
			if (id == "5") { result = "A"; }
			return result;
		}


		/// <summary>
		///	功能：绑定GridView控件的数据。 
		///	参数：
		///     dg：要绑定的GridView控件。
		///	strSql：要执行的select T-SQL语句，主要数据库中某张表的数据。
		/// </summary>	
		public static void BindDG(System.Web.UI.WebControls.GridView dg, string id, string strsql, string Tname)
		{
			// The connection is not opened here; SqlDataAdapter.Fill opens a closed connection
			// itself and closes it again when done.
			SqlConnection con = SqlServerHelp.DBCon();
			SqlDataAdapter oda = new SqlDataAdapter(strsql, con);
			DataSet ds = new DataSet();
			oda.Fill(ds, Tname);
			dg.DataSource = ds.Tables[Tname];
			// The id column becomes the grid's key, so DataKeys can return each row's id on
			// postback.
			dg.DataKeyNames = new String[] { id };
			dg.DataBind();
		}


		/// <summary>
		/// 	功能：插入、删除、修改数据。设置参数，插入修改删除数据时用。
		///	参数：
		///	strSql：要执行的select T-SQL语句，主要数据库中某张表的数据。
		/// </summary>

		public static void OperateData(string strsql)
		{
			SqlConnection con = DBCon();
			// The connection is opened before try, so a failed Open throws straight to the caller;
			// once it is open, finally closes it even if the command fails.
			con.Open();
			try
			{
				SqlCommand cmd = new SqlCommand(strsql, con);
				cmd.ExecuteNonQuery();
			}
			finally
			{
				con.Close();
			}
		}

		/// <summary>
		///功能：检测学生登陆时用户名和密码是否正确、
		///参数：
		///studentNum：输入的学生学号，String型。
		///studentPwd：输入的学生密码，String型。		
		/// </summary>
		public static Boolean CheckStudent(String studentNum, String studentPwd)
		{
			System.Data.SqlClient.SqlConnection con = DBCon();
			con.Open();
			try
			{
				System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("select count(*) from tb_student where StudentNum=@StudentNum and StudentPwd=@StudentPwd", con);
				// Null inputs become empty strings because AddWithValue with a null value leaves
				// the parameter unsent and the query then fails.
				cmd.Parameters.AddWithValue("@StudentNum", studentNum ?? "");
				cmd.Parameters.AddWithValue("@StudentPwd", studentPwd ?? "");
				int count = Convert.ToInt32(cmd.ExecuteScalar());
				// Any count above zero counts as a match, so duplicate rows with the same number
				// and password still return true.
				if (count > 0)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			finally
			{
				con.Close();
			}
		}

		/// <summary>
		///  功能：根据学生Id查询学生姓名
		///	参数：
		///studentNum：输入的学号，String型。
		/// </summary>
		public static string getStuName(string sNum)
		{
			// The name is looked up by an escaped id; when no row matches, FindString returns an
			// empty string.
			string sql = "select sname from student where sid='" + EscapeSql(sNum) + "'";
			return SqlServerHelp.FindString(sql);
		}
		public static string getStuXH(string name)
		{
			string sql = "select sid from student where sname='" + EscapeSql(name) + "'";
			return SqlServerHelp.FindString(sql);
		}
		/// <summary>
		///功能：检测教师登陆时用户名和密码是否正确、
		///参数：
		///  teacherNum：输入的教师工号，String型。
		///teacherPwd：输入的教师密码，String型。		
		/// </summary>
		public static Boolean CheckTeacher(String teacherNum, String teacherPwd)
		{
			// Same pattern as CheckStudent, but against the teacher table with tid and Pwd.
			System.Data.SqlClient.SqlConnection con = SqlServerHelp.DBCon();
			con.Open();
			try
			{
				System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("select count(*) from teacher where tid=@tid and Pwd=@Pwd", con);
				cmd.Parameters.AddWithValue("@tid", teacherNum ?? "");
				cmd.Parameters.AddWithValue("@Pwd", teacherPwd ?? "");
				int count = Convert.ToInt32(cmd.ExecuteScalar());
				if (count > 0) return true; else return false;
			}
			finally
			{
				con.Close();
			}
		}
		/// <summary>
		///  功能：通过id查询教师姓名
		///参数：
		///		teacherNum：输入的教师工号，String型。
		/// </summary>
		public static string getTeaName(string teacherNum)
		{
			string sql = "select tname from teacher where tid='" + EscapeSql(teacherNum) + "' ";
			return SqlServerHelp.FindString(sql);
		}
		public static string getTeaGH(string teacher)
		{
			string sql = "select tid from teacher where tname='" + EscapeSql(teacher) + "' ";
			return SqlServerHelp.FindString(sql);
		}

		/// <summary>
		///功能：检测管理员登陆时用户名和密码是否正确、
		///参数：
		///		adminNum：输入的管理员的账号，String型。
		///		adminPwd：输入的管理员的密码，String型。	
		/// </summary>
		public static Boolean CheckAdmin(String adminNum, String adminPwd)
		{
			// Same pattern as CheckStudent, but against tb_Admin with AdminNum and AdminPwd.
			System.Data.SqlClient.SqlConnection con = DBCon();
			con.Open();
			try
			{
				System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("select count(*) from tb_Admin where AdminNum=@AdminNum and AdminPwd=@AdminPwd", con);
				cmd.Parameters.AddWithValue("@AdminNum", adminNum ?? "");
				cmd.Parameters.AddWithValue("@AdminPwd", adminPwd ?? "");
				int count = Convert.ToInt32(cmd.ExecuteScalar());
				if (count > 0) return true; else return false;
			}
			finally
			{
				con.Close();
			}
		}

		/// <summary>
		///  功能：执行SQL语句
		///参数：
		///  SQL语句
		/// </summary>
		public static void execsql(string sql)
		{
			System.Data.SqlClient.SqlConnection con = SqlServerHelp.DBCon();
			con.Open();
			try
			{
				System.Data.SqlClient.SqlCommand scGroup = new System.Data.SqlClient.SqlCommand(sql, con);
				scGroup.ExecuteNonQuery();
			}
			finally
			{
				con.Close();
			}
		}

		public static string getProblemType(string type)
		{
			// "DX" and any unrecognised code, including null, give the same single-choice label;
			// each match returns at once.
			string result = "单选题";
			if (type == "PD") { result = "判断题"; return result; }
			if (type == "JD") { result = "简答题"; return result; }
			if (type == "MX") { result = "多选题"; return result; }
			if (type == "TK") { result = "填空题"; return result; }
			if (type == "DX") { result = "单选题"; return result; }
			return result;
		}
		/// <summary>
		/// 返回数据库第一行第一列型
		/// </summary>
		public static string RunSqlReturn(string sql)
		{
			System.Data.SqlClient.SqlConnection conNum = DBCon();
			conNum.Open();
			try
			{
				System.Data.SqlClient.SqlCommand scNum = new System.Data.SqlClient.SqlCommand(sql, conNum);
				// Convert.ToString turns a null or DBNull scalar into an empty string, so an empty
				// result set yields "" rather than null.
				string result = Convert.ToString(scNum.ExecuteScalar());
				return result;
			}
			finally
			{
				conNum.Close();
			}
		}

		/// <summary>
		/// 功能：执行此次sql语句
		/// 参数：
		/// sql	要执行的SQL语句
		/// 返回值：
		/// 如果执行成功则返回一个大于0的值，执行失败返回-1。
		/// </summary>
		public static int ExecuteCmd(String sql)
		{
			SqlConnection Mysqlcon = null;
			try
			{
				Mysqlcon = DBCon();
				Mysqlcon.Open();
				SqlCommand Mycmd = new SqlCommand(sql, Mysqlcon);
				Mycmd.ExecuteNonQuery();
				return 1;
			}
			catch (Exception)
			{
				return -1;	//错误处理
			}
			finally
			{
				if (Mysqlcon != null) Mysqlcon.Close();
			}
		}

		#region  执行查询返回DataSet对象
		/// <summary>
		///  执行查询返回DataSet对象,用在GridView
		/// </summary>
		/// <param name="sql">查询的SQL文</param>
		/// <returns>DataSet</returns>
		public static DataSet GetDataset(string sql)
		{
			SqlConnection con = SqlServerHelp.DBCon();
			System.Data.DataSet ds = new System.Data.DataSet();
			System.Data.SqlClient.SqlDataAdapter MyCommand = new System.Data.SqlClient.SqlDataAdapter(sql, con);
			// Fill opens and closes the adapter's connection itself; the result table is named
			// "ds" and is also reachable as Tables[0].
			MyCommand.Fill(ds, "ds");
			closeConnection();
			return ds;
		}

		/// <summary>
		/// 执行查询返回DataSet对象
		/// </summary>
		/// <param name="sql">查询的SQL文</param>
		/// <returns>DataSet</returns>
		public static DataSet GetDataSet(string sql)
		{
			SqlConnection con = SqlServerHelp.DBCon();
			System.Data.DataSet ds = new System.Data.DataSet();
			System.Data.SqlClient.SqlDataAdapter MyCommand = new System.Data.SqlClient.SqlDataAdapter(sql, con);
			MyCommand.Fill(ds, "ds");
			closeConnection();
			return ds;
		}
		/// <summary>
		/// 执行查询返回DataTable对象
		/// </summary>
		/// <param name="sql">查询的SQL文</param>
		/// <returns>DataTable</returns>
		public static DataTable GetDataTable(string sql)
		{
			try
			{
				SqlConnection con = SqlServerHelp.DBCon();
				System.Data.SqlClient.SqlDataAdapter MyCommand = new System.Data.SqlClient.SqlDataAdapter(sql, con);
				DataTable dt = new DataTable();
				MyCommand.Fill(dt);
				return dt;
			}
			catch (Exception e)
			{
				// The wrapper keeps the original message and carries the first exception as
				// InnerException.
				throw new Exception(e.Message, e);
			}
			finally
			{
				closeConnection();
			}
		}
		/// <summary>
		/// 执行查询返回DataSet对象
		/// </summary>
		/// <param name="sql">查询的SQL文</param>
		/// <returns>DataSet</returns>
		public static DataSet select(string sql, string tablename)
		{
			SqlConnection con = DBCon();
			System.Data.DataSet ds = new System.Data.DataSet();
			System.Data.SqlClient.SqlDataAdapter MyCommand = new System.Data.SqlClient.SqlDataAdapter(sql, con);
			// The filled table is named by tablename, so callers can read it back as
			// ds.Tables[tablename].
			MyCommand.Fill(ds, tablename);
			closeConnection();
			return ds;
		}

		/// <summary>
		/// 执行查询返回单值String型
		/// </summary>
		/// <param name="sql">查询的SQL文</param>
		/// <returns>String</returns>
		public static string FindString(string sql)
		{
			SqlConnection con = DBCon();
			con.Open();
			try
			{
				SqlCommand ccmd = new SqlCommand(sql, con);
				// Returns "" when the query finds no row or a NULL value, as in RunSqlReturn.
				string result = Convert.ToString(ccmd.ExecuteScalar());
				return result;
			}
			finally
			{
				con.Close();
			}
		}

		private static string EscapeSql(string value)
		{
			// Doubling single quotes keeps a value inside its quoted SQL literal, e.g. O'Neil
			// becomes O''Neil. Null passes through, and concatenating null into the SQL gives an
			// empty literal ''.
			return value == null ? null : value.Replace("'", "''");
		}

		#endregion

		#region 绑定服务器控件

		/// <summary>
		/// 绑定DataGrid控件
		/// </summary>
		/// <param name="sql">查询的SQL文</param>
		/// <param name="dg">要绑定的控件名</param>
		public static void binddatagrid(string sql, System.Web.UI.WebControls.DataGrid dg)
		{
			System.Data.DataSet myda = SqlServerHelp.GetDataset(sql);
			// DefaultView lets the grid bind to the table's default sort and filter view.
			dg.DataSource = myda.Tables[0].DefaultView;
			SqlServerHelp.closeConnection();
			dg.DataBind();
		}
		/// <summary>
		/// 绑定DropDownList控件
		/// </summary>
		///<param name="sql">查询的SQL文</param>
		///<param name="dl">要绑定的控件名</param>
		///<param name="class_name">要显示的字段名</param>
		///<param name="id">绑定数据的ID</param>
		public static void bindDropDownList(string sql, System.Web.UI.WebControls.DropDownList dl, string class_name, string id)
		{
			System.Data.DataSet myda = SqlServerHelp.GetDataset(sql);
			dl.DataSource = myda.Tables[0].DefaultView;
			// DataTextField is the column shown to users and DataValueField the column returned by
			// SelectedValue; both must name columns in the query result.
			dl.DataTextField = class_name;
			dl.DataValueField = id;
			closeConnection();
			dl.DataBind();
		}
		/// <summary>
		/// 绑定RadioButtonList控件
		/// </summary>
		///<param name="sql">查询的SQL文</param>
		///<param name="rl">要绑定的控件名</param>
		///<param name="class_name">要显示的字段名</param>
		///<param name="id">绑定数据的ID</param>
		public static void bindRadioButtonList(string sql, System.Web.UI.WebControls.RadioButtonList rl, string class_name, string id)
		{
			System.Data.DataSet myda = SqlServerHelp.GetDataset(sql);
			rl.DataSource = myda.Tables[0].DefaultView;
			rl.DataTextField = class_name;
			rl.DataValueField = id;
			// Selects the first item, so getSingleAns sees an answer even if the user never
			// clicks.
			rl.SelectedIndex = 0;
			closeConnection();
			rl.DataBind();
		}
		//用于绑定GridView控件
		public static void bindGridView(string sql, System.Web.UI.WebControls.GridView dg)
		{
			System.Data.DataSet myda = SqlServerHelp.GetDataset(sql);
			dg.DataSource = myda.Tables[0].DefaultView;
			closeConnection();
			dg.DataBind();
		}
		public static void binddatalist(string sql, System.Web.UI.WebControls.DataList dl)
		{
			System.Data.DataSet myda = SqlServerHelp.GetDataset(sql);
			dl.DataSource = myda.Tables[0].DefaultView;
			closeConnection();
			dl.DataBind();
		}
		public static void bindrepeater(string sql, System.Web.UI.WebControls.Repeater rp)
		{
			System.Data.DataSet myda = SqlServerHelp.GetDataset(sql);
			rp.DataSource = myda.Tables[0].DefaultView;
			closeConnection();
			rp.DataBind();
		}

		private static void closeConnection()
		{
			SqlConnection MyConnection = SqlServerHelp.DBCon();
			SqlCommand MyCommand = new SqlCommand();
			if (MyConnection.State == System.Data.ConnectionState.Open)
			{
				MyConnection.Close();
				MyConnection.Dispose();
				MyCommand.Dispose();
			}
		}

		#endregion

		#region 备份目录文件夹及文件

		/// <summary>
		/// 将sPath的子目录和文件拷贝到dPath中
		/// </summary>
		/// <param name="sPath"></param>
		/// <param name="dPath"></param>
		public static void copyDirectory(string sPath, string dPath)
		{
			string[] directories = Directory.GetDirectories(sPath);
			if (!Directory.Exists(dPath))
				Directory.CreateDirectory(dPath);

			DirectoryInfo pathinfo = new DirectoryInfo(sPath);
			DirectoryInfo[] cinfo = pathinfo.GetDirectories();
			CopyFile(pathinfo, dPath);

			if (cinfo.Length > 0)
			{
				foreach (DirectoryInfo path in cinfo)
				{
					string sourceDir = path.FullName;
					string destDir = sourceDir.Replace(sPath, dPath);
					if (!Directory.Exists(destDir))
					{
						Directory.CreateDirectory(destDir);
					}
					CopyFile(path, destDir);
					copyDirectory(sourceDir, destDir);
				}
			}
		}

		/// <summary>
		/// 将文件复制到目的目录中
		/// </summary>
		/// <param name="path">复制文件的原始目录</param>
		/// <param name="desPath">目标目录名</param>
		public static void CopyFile(DirectoryInfo path, String desPath)
		{
			string filepath = path.FullName;
			FileInfo[] files = path.GetFiles();

			foreach (FileInfo file in files)
			{
				string sourceFile = file.FullName;
				string destFile = sourceFile.Replace(filepath, desPath);
				file.CopyTo(destFile, true);
			}

		}

		#endregion
	}
}
