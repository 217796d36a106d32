/*
 * Runs SQL against an OLE DB source through static helpers that return an affected-row count, the
 * first row, or the first table, or run a list of statements in one transaction. Each execute
 * method follows the same path: OleDbConn builds an unopened connection, the caller opens it,
 * OleDbCmd binds the parameters, and the command runs. Failures during execution go to getError,
 * which rethrows them with the statement and values appended. Commands and connections are
 * disposed in finally blocks, so no connection outlives a call. A caller passes the connection
 * string, or an empty string to use the configured "DBConnectionString" entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using System.Data.OleDb;
using System.Configuration;

public class TAccess
{
    /// <summary>
    /// Shared by all callers; it is rewritten on every GetConnstr call and is not read anywhere
    /// else here.
    /// </summary>
    private static string connectionString = string.Empty;

    public static string GetConnstr()
    {
        // The configuration is read again on each call, so no value is held from an earlier call;
        // a missing entry makes the indexer return null and this line throw.
        connectionString = System.Configuration.ConfigurationManager.ConnectionStrings["DBConnectionString"].ConnectionString;
        return connectionString;
    }

    /// <summary>
    /// 数据库连接,建议使用 /配置连接字符串/ 的方式 创建数据库连接
    /// </summary>
    /// <param name="connstr">数据库连接字符，如果为""，则使用配置连接字符</param>
    /// <returns>执行后的数据库连接</returns>
    public static OleDbConnection OleDbConn(string connstr)
    {
        OleDbConnection cn = new OleDbConnection();
        // Only the exact empty string selects the configured string; connstr must not be null,
        // because ToString is called on it.
        if (connstr.ToString() == "")
        {
            connstr = GetConnstr();
        }
        cn.ConnectionString = connstr;
        // The connection is returned closed; the caller must Open and dispose it.
        return (cn);
    }

    /// <summary>
    /// 命令处理,此方式为为数据库参数
    /// </summary>
    /// <param name="conn">数据库对象</param>
    /// <param name="OleDb">OleDb语句或存储过程</param>
    /// <param name="p">sql语句带参数名时，表示参数名，否则为null或null长度</param>
    /// <param name="s">用于组织参数值,如果没有参数则为null</param>
    /// <returns>返回命令对象实例</returns>
    public static OleDbCommand OleDbCmd(OleDbConnection conn, string OleDb, string[] p, params object[] s)
    {
        OleDbCommand cmd = new OleDbCommand(OleDb, conn);
        // With no explicit names, parameter names are taken from the statement text in the order
        // they first appear.
        if (p == null || p.Length == 0)
        {
            // Matches '@' followed by letters or digits only, so "@user_id" yields the name
            // "@user".
            System.Text.RegularExpressions.Regex myReg = new System.Text.RegularExpressions.Regex(@"@[a-zA-Z0-9]+", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            System.Text.RegularExpressions.Match mc = myReg.Match(OleDb);

            int i = 0;
            List<string> pc = new List<string>();
            // Example: for "UPDATE t SET a=@a WHERE b=@b OR c=@a" with values {1, 2}, @a gets 1
            // and @b gets 2. The second @a is skipped without advancing i, so each distinct name
            // takes one value.
            while (mc.Success)
            {
                // Binding stops when the values run out, so extra placeholders stay unbound. If s
                // is null, this is reached only when the text has an @ name, and then it throws.
                if (i == s.Length)
                    break;

                if (!pc.Contains(mc.Value))
                {
                    cmd.Parameters.AddWithValue(mc.Value, s[i]);
                    pc.Add(mc.Value);
                    i++;
                }
                mc = mc.NextMatch();
            }
        }
        else
        {
            // Names and values are paired by index; surplus names or surplus values are ignored.
            // Here s must not be null, because s.Length is read on the first pass.
            for (int i = 0; i < p.Length; i++)
            {
                if (i == s.Length)
                    break;

                cmd.Parameters.AddWithValue(p[i], s[i]);
            }
        }
        return (cmd);
    }

    /// <summary>
    /// 抛出处理异常
    /// </summary>
    /// <param name="ex">异常</param>
    /// <param name="OleDb">OleDb语句或存储过程</param>
    /// <param name="p">sql语句带参数名时，表示参数名，否则为null或null长度</param>
    /// <param name="s">用于组织参数值,如果没有参数则为null</param>
    public static void getError(Exception ex, string OleDb, string[] p, object[] s)
    {
        // Always throws. It never returns to its caller, so code after a catch that calls it does
        // not run on failure.
        string ret = ex.Message;

        ret += "\r\n\r\nOleDb(ProcedureName)：\r\n" + OleDb;

        if (p != null)
            ret += "\r\n\r\nParams：\r\n" + string.Join(",", p);

        if (s != null)
            ret += "\r\n\r\nValues：\r\n" + string.Join("\r\n", Array.ConvertAll(s, l => l == null ? "" : l.ToString()));

        // The thrown type is plain Exception, so a caller that catches OleDbException will not see
        // errors passed through here.
        throw new Exception(ret);
    }
    //无返回值执行方式
    #region ExecuteNonQuery(OleDb)
    /// <summary>
    /// 更新表数据,INSERT语句指定所有列名，如果sql语句为存储过程，则请调用相应方法
    /// </summary>
    /// <param name="OleDb">OleDb语句或存储过程</param>
    /// <param name="s">用于组织参数值,如果没有参数则为null</param>
    /// <returns>返回受此次操作影响的行数,非常用于insert操作</returns>
    public static int ExecuteNonQuery(string OleDb, params object[] s)
    {
        // A null name array makes OleDbCmd scan the statement for @ names.
        return ExecuteNonQueryWithOther(OleDb, "", null, s);
    }

    /// <summary>
    /// 更新表数据，如果sql语句为存储过程，则请调用相应方法
    /// </summary>
    /// <param name="OleDb">OleDb语句或存储过程</param>
    /// <param name="p">sql语句带参数名时，表示参数名，否则为null或null长度</param>
    /// <param name="s">用于组织参数值,如果没有参数则为null</param>
    /// <returns>返回受此次操作影响的行数,非常用于insert操作</returns>
    public static int ExecuteNonQuery(string OleDb, string[] p, params object[] s)
    {
        return ExecuteNonQueryWithOther(OleDb, "", p, s);
    }

    /// <summary>
    /// 更新表数据,INSERT语句指定所有列名，如果sql语句为存储过程，则请调用相应方法
    /// </summary>
    /// <param name="OleDb">OleDb语句或存储过程</param>
    /// <param name="connstr">数据库连接字符，如果为""，则使用配置连接字符</param>
    /// <param name="s">用于组织参数值,如果没有参数则为null</param>
    /// <returns>返回受此次操作影响的行数,非常用于insert操作</returns>
    public static int ExecuteNonQueryWithOther(string OleDb, string connstr, params object[] s)
    {
        return ExecuteNonQueryWithOther(OleDb, connstr, null, s);
    }

    /// <summary>
    /// 更新表数据，如果sql语句为存储过程，则请调用相应方法
    /// </summary>
    /// <param name="OleDb">OleDb语句或存储过程</param>
    /// <param name="connstr">数据库连接字符，如果为""，则使用配置连接字符</param>
    /// <param name="p">sql语句带参数名时，表示参数名，否则为null或null长度</param>
    /// <param name="s">用于组织参数值,如果没有参数则为null</param>
    /// <returns>返回受此次操作影响的行数,非常用于insert操作</returns>
    public static int ExecuteNonQueryWithOther(string OleDb, string connstr, string[] p, params object[] s)
    {
        OleDbConnection conn = OleDbConn(connstr);

        // Open and parameter binding happen before the try, so their exceptions reach the caller
        // directly instead of through getError.
        conn.Open();
        OleDbCommand cmd = OleDbCmd(conn, OleDb, p, s);
        int ret = 0;
        try
        {
            ret = cmd.ExecuteNonQuery();
        }
        catch (Exception ex)
        {
            // getError rethrows, so ret is returned only when the command succeeds. The finally
            // block still disposes the command and the connection.
            getError(ex, OleDb, p, s);
        }
        finally
        {
            cmd.Dispose();
            conn.Close();
            conn.Dispose();
        }
        return ret;
    }
    #endregion

    #region ExecDr
    /// <summary>
    /// 根据sql语句，参数将取数据库中数据返回到DataRow类型中
    /// </summary>
    /// <param name="sql">OleDb语句</param>
    /// <param name="s">用于组织参数值,如果没有参数则为null</param>
    /// <returns>返回满足条件的数据集</returns>
    public static DataRow ExecDr(string sql, params object[] s)
    {
        return ExecDrWithOther(sql, "", null, s);
    }

    /// <summary>
    /// 根据sql语句，参数将取数据库中数据返回到DataRow类型中
    /// </summary>
    /// <param name="sql">OleDb语句</param>
    /// <param name="p">sql语句带参数名时，表示参数名，否则为null或null长度</param>
    /// <param name="s">用于组织参数值,如果没有参数则为null</param>
    /// <returns>返回满足条件的数据集</returns>
    public static DataRow ExecDr(string sql, string[] p, params object[] s)
    {
        return ExecDrWithOther(sql, "", p, s);
    }

    /// <summary>
    /// 根据sql语句，参数将取数据库中数据返回到DataRow类型中
    /// </summary>
    /// <param name="sql">OleDb语句</param>
    /// <param name="connstr">数据库连接字符，如果为""，则使用配置连接字符</param>
    /// <param name="s">用于组织参数值,如果没有参数则为null</param>
    /// <returns>返回满足条件的数据集</returns>
    public static DataRow ExecDrWithOther(string sql, string connstr, params object[] s)
    {
        return ExecDrWithOther(sql, connstr, null, s);
    }

    /// <summary>
    /// 根据sql语句，参数将取数据库中数据返回到DataRow类型中
    /// </summary>
    /// <param name="sql">OleDb语句</param>
    /// <param name="connstr">数据库连接字符，如果为""，则使用配置连接字符</param>
    /// <param name="p">sql语句带参数名时，表示参数名，否则为null或null长度</param>
    /// <param name="s">用于组织参数值,如果没有参数则为null</param>
    /// <returns>返回满足条件的数据集</returns>
    public static DataRow ExecDrWithOther(string sql, string connstr, string[] p, params object[] s)
    {
        // Fill runs on an already opened connection and leaves it open, so the finally block below
        // closes it.
        DataSet ds = new DataSet();
        OleDbDataAdapter sda = new OleDbDataAdapter();
        OleDbConnection myconn = OleDbConn(connstr);
        myconn.Open();

        OleDbCommand cmd = OleDbCmd(myconn, sql, p, s);
        sda.SelectCommand = cmd;
        try
        {
            sda.Fill(ds);
        }
        catch (Exception ex)
        {
            // Same error path as ExecuteNonQueryWithOther: the enriched exception propagates after
            // cleanup.
            getError(ex, sql, p, s);
        }
        finally
        {
            sda.Dispose();
            cmd.Dispose();
            myconn.Close();
            myconn.Dispose();
        }
        DataRow ret = null;
        try
        {
            // When no table or no row comes back, the index exception is swallowed and null is
            // returned. Callers must test for null rather than expect an exception.
            ret = ds.Tables[0].Rows[0];
        }
        catch { }

        // Only the first row of the first result set is returned; any further rows and tables are
        // dropped.
        ds.Dispose();
        return (ret);
    }
    #endregion

    #region ExecDt
    /// <summary>
    /// 根据sql语句，参数将取数据库中数据返回到DataTable类型中
    /// </summary>
    /// <param name="OleDb">OleDb语句或存储过程</param>
    /// <param name="s">用于组织参数值,如果没有参数则为null</param>
    /// <returns>返回满足条件的数据集</returns>
    public static DataTable ExecDt(string OleDb, params object[] s)
    {
        return ExecDtWithOther(OleDb, "", null, s);
    }

    /// <summary>
    /// 根据sql语句，参数将取数据库中数据返回到DataTable类型中
    /// </summary>
    /// <param name="OleDb">OleDb语句或存储过程</param>
    /// <param name="p">sql语句带参数名时，表示参数名，否则为null或null长度</param>
    /// <param name="s">用于组织参数值,如果没有参数则为null</param>
    /// <returns>返回满足条件的数据集</returns>
    public static DataTable ExecDt(string OleDb, string[] p, params object[] s)
    {
        return ExecDtWithOther(OleDb, "", p, s);
    }

    /// <summary>
    /// 根据sql语句，参数将取数据库中数据返回到DataTable类型中
    /// </summary>
    /// <param name="OleDb">OleDb语句或存储过程</param>
    /// <param name="connstr">数据库连接字符，如果为""，则使用配置连接字符</param>
    /// <param name="s">用于组织参数值,如果没有参数则为null</param>
    /// <returns>返回满足条件的数据集</returns>
    public static DataTable ExecDtWithOther(string OleDb, string connstr, params object[] s)
    {
        return ExecDtWithOther(OleDb, connstr, null, s);
    }

    /// <summary>
    /// 根据sql语句，参数将取数据库中数据返回到DataTable类型中
    /// </summary>
    /// <param name="OleDb">OleDb语句或存储过程</param>
    /// <param name="connstr">数据库连接字符，如果为""，则使用配置连接字符</param>
    /// <param name="p">sql语句带参数名时，表示参数名，否则为null或null长度</param>
    /// <param name="s">用于组织参数值,如果没有参数则为null</param>
    /// <returns>返回满足条件的数据集</returns>
    public static DataTable ExecDtWithOther(string OleDb, string connstr, string[] p, params object[] s)
    {
        DataSet ds = new DataSet();

        OleDbDataAdapter sda = new OleDbDataAdapter();
        OleDbConnection myconn = OleDbConn(connstr);
        myconn.Open();

        OleDbCommand cmd = OleDbCmd(myconn, OleDb, p, s);
        sda.SelectCommand = cmd;
        try
        {
            // Fill runs on an already opened connection and leaves it open, so the finally block
            // below closes it.
            sda.Fill(ds);
        }
        catch (Exception ex)
        {
            getError(ex, OleDb, p, s);
        }
        finally
        {
            sda.Dispose();
            cmd.Dispose();
            myconn.Close();
            myconn.Dispose();
        }

        DataTable ret = null;
        try
        {
            // Null only when the statement produces no result set at all. A query that matches no
            // rows still yields a table with zero rows.
            ret = ds.Tables[0];
        }
        catch { }

        ds.Dispose();
        return (ret);
    }
    #endregion

    #region ExecuteSqlTran(ArrayList SQLStringList)
    /// <summary>
    /// 执行事务
    /// </summary>
    /// <param name="SQLStringList">The SQL string list.</param>
    public static void ExecuteSqlTran(System.Collections.ArrayList SQLStringList)
    {
        // Always uses the configured connection string, and the statements run without parameters.
        using (OleDbConnection conn = OleDbConn(""))
        {
            conn.Open();
            OleDbCommand cmd = new OleDbCommand();
            cmd.Connection = conn;
            // One transaction covers the whole list, so the statements either all commit together
            // or are all rolled back.
            OleDbTransaction tx = conn.BeginTransaction();
            cmd.Transaction = tx;
            try
            {
                for (int n = 0; n < SQLStringList.Count; n++)
                {
                    // Each item is turned into SQL text through ToString, so the list may hold any
                    // object type.
                    string strsql = SQLStringList[n].ToString();
                    // Strings whose trimmed length is 0 or 1, such as "" or ";", are skipped.
                    if (strsql.Trim().Length > 1)
                    {
                        cmd.CommandText = strsql;
                        cmd.ExecuteNonQuery();
                    }
                }
                // Commit is reached only after every statement has run without an exception.
                tx.Commit();
            }
            catch (OleDbException E)
            {
                // Only an OleDbException triggers the explicit rollback. The error is rethrown as
                // plain Exception carrying only the message.
                tx.Rollback();
                throw new Exception(E.Message);
            }
        }
    }
    #endregion
}
