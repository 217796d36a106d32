/*
 * Checks TAccess against a table that the constructor fills with two rows before each test. It
 * covers parameter binding, single-row and table reads, transactions, and the error text and
 * connection cleanup after a failing statement.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using Xunit;

/// <summary>TAccess on the OLE DB stand-in, over the SQLite file that DBConnectionString names.</summary>
public class TAccessTests : ConfigTest
{
    /// <summary>
    /// A random suffix for each test instance gives each test its own table, so rows written by one
    /// test never reach another.
    /// </summary>
    readonly string table = "person" + Guid.NewGuid().ToString("N").Substring(0, 8);

    public TAccessTests()
    {
        TAccess.ExecuteNonQuery("create table " + table + " (id integer, name text, note text)");
        TAccess.ExecuteNonQuery("insert into " + table + " (id, name) values (@id, @name)", 1, "张三");
        TAccess.ExecuteNonQuery("insert into " + table + " (id, name) values (@id, @name)", 2, "李四");
    }

    [Fact]
    public void ExecuteNonQueryBindsValuesByNameOrder()
    {
        // Only two values fill three placeholders: the repeated @name reuses the second value, so
        // note becomes 王五 too.
        Assert.Equal(1, TAccess.ExecuteNonQuery("insert into " + table + " (id, name, note) values (@id, @name, @name)", 3, "王五"));
        Assert.Equal("王五", TAccess.ExecDr("select note from " + table + " where id = 3")["note"]);
        // Values follow placeholder order, so "x" goes to @note and 0 to @id. Ids 1, 2 and 3 all
        // exceed 0, so three rows change.
        Assert.Equal(3, TAccess.ExecuteNonQuery("update " + table + " set note = @note where id > @id", "x", 0));
    }

    [Fact]
    public void ExecDrGivesTheFirstRowOrNull()
    {
        Assert.Equal("张三", TAccess.ExecDr("select name from " + table + " order by id")["name"]);
        Assert.Null(TAccess.ExecDr("select name from " + table + " where id = @id", 9));
    }

    [Fact]
    public void ExecDtGivesTheRowsAnEmptyTableOrNull()
    {
        DataTable rows = TAccess.ExecDt("select id, name from " + table + " where id >= @id order by id", 1);
        // Row index 1 is id 2, and the integer column comes back as a long.
        Assert.Equal(new object[] { 2L, "李四" }, rows.Rows[1].ItemArray);
        Assert.Empty(TAccess.ExecDt("select id from " + table + " where id = @id", 9).Rows);
        // A statement with no result set gives null, unlike a query that matches nothing.
        Assert.Null(TAccess.ExecDt("update " + table + " set note = 'n'"));
    }

    [Fact]
    public void ExecuteSqlTranCommitsAllOrRollsAllBack()
    {
        // The bare ";" entry must pass. Afterwards every note is 'a' and only id 2 remains.
        TAccess.ExecuteSqlTran(new ArrayList { "update " + table + " set note = 'a'", ";", "delete from " + table + " where id = 1" });
        Assert.Equal("a", TAccess.ExecDr("select note from " + table)["note"]);
        Assert.Single(TAccess.ExecDt("select id from " + table).Rows);

        // The failing insert undoes the earlier delete, so the single row survives.
        Assert.ThrowsAny<Exception>(() => TAccess.ExecuteSqlTran(new ArrayList { "delete from " + table, "insert into no_such_table values (1)" }));
        Assert.Single(TAccess.ExecDt("select id from " + table).Rows);
    }

    [Fact]
    public void ABadStatementThrowsWithItsSqlAndValues()
    {
        Exception e = Assert.Throws<Exception>(() => TAccess.ExecuteNonQuery("insert into no_such_table values (@id)", 42));
        Assert.Contains("no_such_table", e.Message);
        Assert.Contains("insert into no_such_table values (@id)", e.Message);
        Assert.Contains("Values：\r\n42", e.Message);

        // A failed statement still closes its connection: the database file is not left open.
        int open = Directory.GetFileSystemEntries("/proc/self/fd").Length;
        // This makes sixty failures in all, so a handle leaked by each call would push the count
        // well past the allowance of ten.
        for (int i = 0; i < 20; i++)
        {
            Assert.ThrowsAny<Exception>(() => TAccess.ExecuteNonQuery("insert into no_such_table values (1)"));
            Assert.ThrowsAny<Exception>(() => TAccess.ExecDr("select * from no_such_table"));
            Assert.ThrowsAny<Exception>(() => TAccess.ExecDt("select * from no_such_table"));
        }
        Assert.InRange(Directory.GetFileSystemEntries("/proc/self/fd").Length, 0, open + 10);
    }
}
